/*
 * Animates a coin or gem pickup flying to its counter in the UI. SetCoinGemPosition places it,
 * picks a small random point nearby and turns movement on. Update first eases the pickup to that
 * point, then moves it at a fixed speed to pos, and on arrival plays the matching UI tween and
 * deactivates the object. OnDisable lowers a shared per-kind count of live effects and stops the
 * tween once that count runs out.
 */
using UnityEngine;

public class CoinGemMove : MonoBehaviour
{
	private const float Separate_Time = 0.1f;//分散延迟时间。
	
	private Transform _myTransform;
	public Transform pos;
	private Vector3 targetPos;
	private Vector3 speed = Vector3.zero;
	public float Cohesion_Time = 0.04f;
	bool startMove = false;
	bool open = false;
	public int turn = 0;
	public UIManageSelectLevel uiManage;
	
	void Awake()
	{
		_myTransform = transform;
	}
	
	void Start()
	{
		
		// In the small-game and FPS modes the fly-to target is not looked up here, so pos keeps
		// whatever value it already has.
		if (!ExecuteEnter.inSmallGameMode && !ExecuteEnter.inSGameFPS)
		{
			// The kind is chosen by object name: a name containing "Coin" flies to CoinPos,
			// otherwise one containing "Gem" flies to GemPos.
			if (_myTransform.name.Contains("Coin"))
			{
				pos = GameObject.Find("CoinPos").transform;
				
			}
			else if (_myTransform.name.Contains("Gem"))
			{
				pos = GameObject.Find("GemPos").transform;
			}
		}
		GameObject obj = GameObject.Find("UI Root");
		uiManage = obj.GetComponent<UIManageSelectLevel>();
	}
	
	void Update()
	{
		if (!open) return;
		if (!startMove)
		{
			// Phase one: SmoothDamp spreads the pickup toward its scattered point over roughly
			// Separate_Time seconds.
			_myTransform.position = Vector3.SmoothDamp(_myTransform.position, targetPos, ref speed, Separate_Time);
		}
		
		// Unity's Vector3 equality is approximate; once startMove is set, phase one stops running
		// until arrival resets it.
		if (_myTransform.position == targetPos)
		{
			startMove = true;
		}
		
		if (startMove)
		{
			float sp = 1.0f;
			
			// Outside the level-select flow the pickup flies ten times faster, 10 units per second
			// instead of 1.
			if(ExecuteEnter.inSmallGameMode||ExecuteEnter.inSGameFPS||GameVar.inEndlessMode)
				sp = 10.0f;
			else 
				sp = 1.0f;
			_myTransform.position = Vector3.MoveTowards(_myTransform.position, pos.position, sp * Time.deltaTime);
			// Arrival is a squared distance below 0.0001, which means within 0.01 units.
			if (Vector3.SqrMagnitude(_myTransform.position - pos.position) < .0001f)
			{
				if (!ExecuteEnter.inSGameFPS && !ExecuteEnter.inSmallGameMode&&!GameVar.inEndlessMode)
				{
					// type 1 is handled as a coin and 2 as a gem, as passed to SetCoinGemPosition.
					if(type==1)
					{
						uiManage.PlayCoinTween(true);
					}
					else if (type == 2)
					{
						uiManage.PlayGemTween(true);
					}
				}
				
				startMove = false;
				gameObject.active = false;
			}
		}
		
		
	}
	
	void OnEnable()
	{
		
		Cohesion_Time = 0.04f;
	}
	
	void OnDisable()
	{
		if (type == 1)
		{
			// Each disable takes one from the shared count; the coin tween is stopped once the
			// count reaches zero or below.
			CoinGemsEffect.coinEffectNumber--;
		}
		if (type == 2)
		{
			CoinGemsEffect.gemEffectNumber--;
		}
		if (CoinGemsEffect.coinEffectNumber <= 0 && !ExecuteEnter.inSGameFPS
		    && !ExecuteEnter.inSmallGameMode
		    && !GameVar.inEndlessMode
		    && type == 1)
		{
			
			uiManage.PlayCoinTween(false);
		}
		if (CoinGemsEffect.gemEffectNumber < 1 && !ExecuteEnter.inSGameFPS 
		    && !ExecuteEnter.inSmallGameMode 
		    && type == 2)
		{
			
			uiManage.PlayGemTween(false);
		}
		
	}
	/// <summary>
	/// Stays 0 until SetCoinGemPosition is called, so neither the tweens nor the counters are
	/// touched before then.
	/// </summary>
	int type = 0;
	public void SetCoinGemPosition(Vector3 position, int type)
	{
		Cohesion_Time = .04f;
		open = true;
		_myTransform.position = position;
		// insideUnitCircle has length at most 1 and z of zero, so dividing by 5 scatters the point
		// by up to 0.2 units in x and y.
		Vector3 coefficient = Random.insideUnitCircle / 5f;
		targetPos = this._myTransform.position + coefficient;
		startMove = false;
		// Cohesion_Time grows by 0.04 per turn; for example, turn 2 gives 0.04 + 0.08 = 0.12.
		Cohesion_Time += turn * 0.04f;
		this.type = type;
	}
}
