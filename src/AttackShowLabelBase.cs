/*
 * Base for floating combat labels. A caller sets the text and the tween ranges through the Initial
 * methods, then calls Open, which restarts the position, scale and alpha tweens. After delayInvok
 * it eases the scale back to 1. Update hides the label once duration has passed. LateUpdate can
 * keep its x over a world target.
 */
using UnityEngine;

public class AttackShowLabelBase : MonoBehaviour {
	
	/// <summary>
	/// Total seconds a label stays visible after Open.
	/// </summary>
	private float duration = 0.8f;
	private float scaleDur = 0.1f;	//缩放到1倍所需的时间
	/// <summary>
	/// Seconds after Open before ScaleFinish replaces the scale tween.
	/// </summary>
	private float delayInvok = 0.2f;
	
	protected TweenPosition tweenPos;
	protected TweenScale tweenSca;
	protected TweenAlpha tweenAlp;
	protected UIWidget widget;
	protected UILabel label;
	
	private float timer;
	private bool startTime;			//开始计时
	
	private bool follow;
	private Transform target;
	
	void Start ()
	{
	
	}
	
	void Update ()
	{
		if (startTime)
		{
			timer += Time.deltaTime;
			if (timer > duration)
			{
				startTime = false;
				
				timer = 0f;
				// Restores the scale so the next Open starts from a clean state.
				transform.localScale = Vector3.one;									//缩放值还原
				widget.color = new Color(widget.color.r, widget.color.g, widget.color.b, 255f);			//透明度还原
				follow = false;
				
				NGUITools.SetActive(transform.gameObject, false);
			}
		}
	}
	
	void LateUpdate ()
	{
		if (follow)
		{
			// Projects the target through the main camera, then back into the UI camera. Only x is
			// copied so the position tween still drives y.
			Vector3 screenPos = Camera.main.WorldToScreenPoint(target.position);
			Vector3 pos = transform.position;
			pos.x = UICamera.currentCamera.ScreenToWorldPoint(screenPos).x;
			transform.position = pos;
		}
	}
	
	/// <summary>
	/// Caches the components on the first enable. The null checks make later enables reuse them,
	/// and Open and the Initial methods need them set.
	/// </summary>
	protected void OnEnable()
	{
		if (tweenPos == null)
		{
			tweenPos = transform.GetComponent<TweenPosition>();
		}
		if (tweenSca == null)
		{
			tweenSca = transform.GetComponent<TweenScale>();
		}
		if (tweenAlp == null)
		{
			tweenAlp = transform.GetComponent<TweenAlpha>();
		}
		if (widget == null)
		{
			widget = transform.GetComponent<UIWidget>();
		}
		if (label == null)
		{
			label = transform.GetComponent<UILabel>();
		}
	}
	
	protected void OnDisable()
	{
		
	}
	
	public virtual void SetText(string text)
	{
		label.text = text;
	}
	
	/// <summary>
	/// 初始化位置动画
	/// </summary>
	/// <param name="from">开始位置</param>
	/// <param name="to">目标位置</param>
	/// <param name="duration">动画时间</param>
	/// <param name="delay">延迟时间</param>
	public virtual void InitialTweenPos(Vector3 from, Vector3 to, float duration, float delay)
	{
		tweenPos.from = from;
		tweenPos.to = to;
		tweenPos.duration = duration;
		tweenPos.delay = delay;
	}
	
	/// <summary>
	/// 初始化缩放动画
	/// </summary>
	public virtual void InitialTweenSca(Vector3 from, Vector3 to, float duration, float delay)
	{
		tweenSca.from = from;
		tweenSca.to = to;
		tweenSca.duration = duration;
		tweenSca.delay = delay;
	}
	
	/// <summary>
	/// 初始化透明度动画
	/// </summary>
	public virtual void InitialTweenAlpha(float from, float to, float duration, float delay)
	{
		tweenAlp.from = from;
		tweenAlp.to = to;
		tweenAlp.duration = duration;
		tweenAlp.delay = delay;
	}
	
	public virtual void Open()
	{
		startTime = true;
		timer = 0f;
		tweenPos.ResetToBeginning();
		tweenPos.PlayForward();
		tweenSca.ResetToBeginning();
		tweenSca.PlayForward();
		tweenAlp.ResetToBeginning();
		tweenAlp.PlayForward();
		
		// ScaleFinish cuts the scale tween short. If the label has popped to 1.5 at 0.2 s, it
		// eases from 1.5 to 1 over 0.1 s.
		Invoke("ScaleFinish", delayInvok);
	}
	
	//缩放结束，从当前缩放值无延迟地缩放回1倍
	protected void ScaleFinish()
	{
		tweenSca.from = transform.localScale;
		tweenSca.to = Vector3.one;
		tweenSca.delay = 0.0f;
		tweenSca.duration = scaleDur;
		
		tweenSca.ResetToBeginning();
		tweenSca.PlayForward();
	}
	
	//跟随
	public void SetFollow(Transform target)
	{
		// Following lasts until Update hides the label and clears it.
		follow = true;
		this.target = target;
	}
	
	public virtual void Close()
	{
		
	}
}
