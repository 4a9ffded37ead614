/*
 * Pulses the material's "_Alpha" each frame: rises from 0 to 1 over one second, falls back to 0
 * over the next, then repeats.
 */
using UnityEngine;

public class CircleControl : MonoBehaviour 
{

	[SerializeField]
	private MeshRenderer renderer;

	private float timer;

	private float value;

	void Start () 
	{
	}
	
	void Update () 
	{
		timer += Time.deltaTime;
		value = timer;
		if (timer >= 1f && timer <= 2f)
		{
			value = 2f - timer;
		}
		else if (timer >= 2f)
		{
			value = 0f;
			timer = 0f;
		}
		renderer.material.SetFloat("_Alpha", value);
	}

	void OnEnable()
	{
		timer = 0f;
	}
}
