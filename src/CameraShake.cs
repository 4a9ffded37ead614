/*
 * Shakes a camera along the (1,1,0) diagonal once SetShake starts it. Each Update past the
 * _shakeCD interval uses up one of a random number of shakes and offsets the camera randomly from
 * CurrentPosition. Non-positive offsets also clamp the camera to a fixed range. The instance is
 * published through Instance and registered so a scene switch can clear it.
 */
using UnityEngine;


public class CameraShake : MonoBehaviour, IClearInterface {
	public Transform cameraTransform;
	Vector3 _currentPosition;
	
	float _shakeTime = 0;	
	bool _startShake = false;
	
	float _shakeCD = 0.01f;
	int _shakeCount = -1;
	float _offset = 0.1f;
	int _shakeCountUpBound = 100;
	int _shakeCountBottomBound = 80;
	
	float scene01Left = 5.416023f;
	float scene01Right = -4.98867f;
	float scene01Top = 3f;
	float scene01Bottom = 2f;
	
	Vector3 _cameraPos;
	private static CameraShake instance;
	bool isFirst = true;
	
	public static CameraShake Instance{
		get{
			return instance;
		}
	}
	
	public Vector3 CurrentPosition{
		get{
			return _currentPosition;
		}set{
			_currentPosition = value;
		}
	}
	
	public Vector3 CameraPos{
		get{
			return _cameraPos;
		}set{
			_cameraPos = value;
		}
	}
	
	void Start () {
		instance = this;
		if(cameraTransform == null)
			cameraTransform = transform;
		_currentPosition = cameraTransform.position;
		_shakeCount = Random.Range(_shakeCountBottomBound,_shakeCountUpBound);

		SwitchToSelectSceneMag.Instance.RegisterStaticReference(instance);
	}
	
	public void ClearStaticReference()
	{
		instance = null;
	}
	
	void Update () {
		if(isFirst){
			// The first Update replaces _shakeCD with 1/60 s, overwriting any value SetShake set
			// earlier.
			_shakeCD = (float)1/60.0f;
			isFirst = false;
		}
		if(_startShake && _shakeTime + (_shakeCD) < Time.time && _shakeCount > 0)
		{
			_shakeCount --;
			float shakeOffset = Random.Range(-1.0f*_offset,1.0f*_offset);
			// Counts run N−1 down to 0. The step that leaves 1 uses zero offset and the next is
			// random again; after that, shaking stops until SetShake is called.
			if(_shakeCount == 1){
				shakeOffset = 0;
			}
			
			_shakeTime = Time.time;			
			cameraTransform.position = _currentPosition + (new Vector3(1,1.0f,0))*shakeOffset;

			if(shakeOffset <= 0){
				_cameraPos = cameraTransform.position;
				
				// x is clamped to [-4.98867, 5.416023] and y to [2, 3]; positive offsets skip
				// this.
				if(_cameraPos.x > scene01Left){
					_cameraPos.x = scene01Left;
				}else if(_cameraPos.x < scene01Right){
					_cameraPos.x = scene01Right;
				}
				
				if(_cameraPos.y > scene01Top){
					_cameraPos.y = scene01Top;
				}else if(_cameraPos.y < scene01Bottom){
					_cameraPos.y = scene01Bottom;
				}
				
				cameraTransform.position = _cameraPos;
			}
		}
	}
	
	
	/// <summary>
	/// Sets the shake.
	/// </summary>
	/// <param name='startShake'>
	/// If set to <c>true</c> start shake.
	/// </param>
	/// <param name='shakeCountUpBonund'>
	/// Shake count up bonund.
	/// </param>
	/// <param name='shakeCountBottomBound'>
	/// Shake count bottom bound.
	/// </param>
	/// <param name='shakeCD'>
	/// Shake CD.
	/// </param>
	public void SetShake(bool startShake,float offset,int shakeCountUpBonund, int shakeCountBottomBound, float shakeCD)
	{
		_startShake = startShake;
		_offset = offset;
		_shakeCountUpBound = shakeCountUpBonund;
		_shakeCountBottomBound = shakeCountBottomBound;
		_shakeCD = shakeCD;
		 // Random.Range on ints excludes the upper bound, so bounds 80 and 100 give 80 to 99
		 // shakes.
		 _shakeCount = Random.Range(_shakeCountBottomBound,_shakeCountUpBound);
	}
}
