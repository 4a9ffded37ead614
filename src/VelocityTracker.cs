/*
 * Estimates velocity from the last ten movement samples. Start clears the buffers and sets the
 * base time, and each Update stores a delta with the time since the previous call. GetVelocityX/Y
 * divide the mean delta by the mean interval.
 */
using UnityEngine;

public class VelocityTracker {

	private static int sampleSize = 10;
	private int numSamples = 0; 	// Samples count.
	private float[] meanX = new float[sampleSize];
	private float[] meanY = new float[sampleSize];
	private float[] meanTime = new float[sampleSize];
	public float lastTime;

	/** Resets the samples. */
	public void Start(float timeStamp) {
		numSamples = 0;

		for (int i = 0; i < sampleSize; i++) {
			meanX[i] = 0;
			meanY[i] = 0;
			meanTime[i]= 0;
		}

		lastTime = timeStamp;
	}
	
	/** Adds movement. */
	public void Update(Vector2 delta, float timeStamp) {
		float currentTime = timeStamp;
		float timeInteval = currentTime - lastTime;
		lastTime = currentTime;

		// Works as a ring buffer: the eleventh sample overwrites slot 0.
		int index = numSamples % sampleSize;
		meanX[index] = delta.x;
		meanY[index] = delta.y ;        
		meanTime[index] = timeInteval;
		numSamples += 1;
		
	}


	/** Gets velocity in x direction, in code units per second. */
	public float GetVelocityX () {
		float meanX = GetAverage (this.meanX, numSamples);
		float meanTime = GetAverage (this.meanTime, numSamples);
		
		if (meanTime == 0) {
			return 0;
		}
		
		// Both means share one count, so the result is total distance over total time; for
		// example, dx 2, 4, 6 at 0.1 s each gives 12 / 0.3 = 40 per second.
		return meanX / meanTime;
	}

	/** Gets velocity in y direction, in code units per second. */
	public float GetVelocityY () {
		float meanY = GetAverage (this.meanY, numSamples);
		float meanTime = GetAverage (this.meanTime, numSamples);
		
		if (meanTime == 0) {
			return 0;
		}
		
		return meanY / meanTime;
	}

	private float GetAverage(float[] values, int numSamples) {
		// Before any Update the count clamps to 1 and reads a zero time, so both velocities return
		// 0.
		numSamples = Mathf.Clamp(numSamples, 1, sampleSize);
		
		float sum = 0;
		for (int i = 0; i < numSamples; i++) {
			sum += values[i];
		}
		return sum / numSamples;
	}
	
}
