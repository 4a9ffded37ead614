/*
 * Shows and hides the quit-game dialog through a grow-then-settle TweenScale chain driven by
 * Invoke. It records the dialog as the current screen, either on the level map's state stack or in
 * the main menu manager's state fields. With network access and ads not turned off, opening it
 * shows the small full-screen exit ad and spreads the buttons apart; otherwise the compact layout
 * is used. While the ad is up, Back needs two calls to close the dialog, the first switching to
 * the compact layout; ConfirmBtn quits the application.
 */
using UnityEngine;

/// 退出游戏动画变化界面管理
public class QuitGameUI : MonoBehaviour {

	private const float scaleMul = 1.2f; // 界面缩放系数
	private const float bgDur = 0.01f; // 背景变化时间
	private const float mainDur = 0.2f; // 界面出现时间
	private const float secMainDur = 0.1f; // 界面消失时间
	private const float delayTime = 0.0f; // 延迟执行时间
	
	public MainPageSceneManage uiManage; // 数据管理类
	
	// 界面显示变形效果
	[SerializeField] private TweenScale myTweenScale;
	public Transform bg; // 背景相关

	[SerializeField] private Transform _myTransform; // 自身动画相关
	[SerializeField] private float _delayOpenBg; // 延迟打开背景的时间

	public AudioClip clip; // AD播放音效
	
	public Transform yesBtn;
	public Transform moreGameBtn;
	public Transform noBtn;
	public Transform exitLabel;
	
	private int closeCount; // 关闭时计算广告是否打开 0 可以关闭 1 为界面加载完毕时 2 为游戏刚开始打开时	
	
	void Awake () 
	{			
		_myTransform = transform;
	}

	/// 打开界面
	public void OpenQuitGameUI()
	{
		if( _myTransform == null ){
			_myTransform = transform;
		}
		
		// Back counts this down: the first call while an ad is shown switches to the compact
		// layout, and the second closes the dialog.
		closeCount = 2;
		
		NGUITools.SetActive( _myTransform.gameObject, true );
		// Drops any pending close step, so a CloseBg scheduled by an earlier BackBtn cannot hide
		// the dialog that was just reopened.
		CancelInvoke();
	
		PlayMainTweenScale();
		
		// The level map (scene 2) keeps its screens on a stack; the main menu has a state field.
		if (Application.loadedLevel == 2) {
			UIManageSelectLevel.stateStack.Push(UIState.GameQuitUI);
		} else {
			uiManage.previousState = uiManage.currentState;
			uiManage.currentState = UIState.GameQuitUI;
		}
		
		SoundManage.Instance.PlayOneShot( clip );
		
		if(Platform.IsNetworkAccess()){
			if(GameVar.ADFree==1){
				SetAdsFree();
			}else{
				SetAds();
				Platform.ShowFullScreenExitSmall();
				Platform.HideFeatureView();
			}
		}else{
			SetAdsFree();
		}
	}
	
	// 播放动画后设置激活Bg
	void DelayActiveBg()
	{
		NGUITools.SetActive(bg.gameObject, true);
	}
	
	// 退出游戏
	public void ConfirmBtn()
	{
		SoundManage.Instance.PlayOneShot( clip );
		Application.Quit();
	}
	
	// 退出退出界面
	public void BackBtn()
	{
		// AD播放音效
		SoundManage.Instance.PlayOneShot( clip );
		
		CancelInvoke();
		// 设置缩小效果的播放
		SetMainTweenScale( Vector3.one , Vector3.one * scaleMul , secMainDur , 0 );
		myTweenScale.PlayForward();
		Invoke( "CloseTweenScale" , myTweenScale.duration );
		
		if (Application.loadedLevel == 2) {
			UIManageSelectLevel.stateStack.Pop();
		} else {
			uiManage.previousState = uiManage.currentState;
			uiManage.currentState = UIState.MainPage;
		}
				
		Platform.HideFullScreenSmall();
		if(GameVar.ADFree==0){
			Platform.ShowFeatureView();
		}
	}
	
	public void Back(){
		// Closes at once when no exit ad can be showing: ads turned off, no network, or the
		// platform reporting ads free.
		if(GameVar.ADFree==1||!Platform.IsNetworkAccess()||Platform.IsAdsFree()){
			BackBtn();
			uiManage.currentState = UIState.MainPage;
		}else{
			closeCount--;
			if(closeCount==1){
				SoundManage.Instance.PlayOneShot( clip );
				SetAdsFree();
			}else if(closeCount==0){
				BackBtn();
				uiManage.currentState = UIState.MainPage;
			}
		}
	}
	
	// 设置界面取消激活
	void DelayUnactiveQuitUI() 
	{
		NGUITools.SetActive( _myTransform.gameObject, false );
	}
	
	public void MoreGameBtn()
	{
		SoundManage.Instance.PlaySingle( clip );
		Platform.ShowMoreGames();
	}
	
	public void SetAdsFree(){
		// Compact layout puts the buttons at y -50 and the label at y 50, keeping x and z.
		yesBtn.localPosition=new Vector3(yesBtn.localPosition.x,-50,yesBtn.localPosition.z);
		moreGameBtn.localPosition=new Vector3(moreGameBtn.localPosition.x,-50,moreGameBtn.localPosition.z);
		noBtn.localPosition=new Vector3(noBtn.localPosition.x,-50,noBtn.localPosition.z);
		exitLabel.localPosition=new Vector3(exitLabel.localPosition.x,50f,exitLabel.localPosition.z);
	}
	
	public void SetAds(){
		// The layout used with the ad pushes the buttons down to y -320 and the label up to 310.
		yesBtn.localPosition=new Vector3(yesBtn.localPosition.x,-320,yesBtn.localPosition.z);
		moreGameBtn.localPosition=new Vector3(moreGameBtn.localPosition.x,-320,moreGameBtn.localPosition.z);
		noBtn.localPosition=new Vector3(noBtn.localPosition.x,-320,noBtn.localPosition.z);
		exitLabel.localPosition=new Vector3(exitLabel.localPosition.x,310,exitLabel.localPosition.z);
	}
	
	/// tween动画设置
	// 设置主题动画数值
	void SetMainTweenScale ( Vector3 from, Vector3 to , float duration = 1 , float delay = 0 )
	{
		myTweenScale.from = from;
		myTweenScale.to = to;
		myTweenScale.duration = duration;
		myTweenScale.delay = delay;
	}
	
	// 主体将至动画
	void PlayMainTweenScale ()
	{
		NGUITools.SetActive( bg.gameObject, true );
		// mainUI设置起始大小
		SetMainTweenScale( Vector3.one * 0.5f, Vector3.one * scaleMul , mainDur , 0 );
		myTweenScale.PlayForward();
		Invoke( "RevMainTweenScale" , myTweenScale.duration );
	}

	// 背景缩小到一定比例
	void RevMainTweenScale ()
	{
		// 三级动画
		SetMainTweenScale( Vector3.one, Vector3.one * scaleMul, secMainDur , 0 ); // 设定quitUI的缩小相关数值
		myTweenScale.PlayReverse();
	}
		
	void CloseTweenScale ()
	{
		// 背景消失
		SetMainTweenScale( Vector3.one * 0.5f, Vector3.one * scaleMul , 0.3f , 0 );
		myTweenScale.PlayReverse();
		Invoke( "CloseBg" , myTweenScale.duration );
	}
	
	void CloseBg ()
	{
		// 设置背景消失
		NGUITools.SetActive( bg.gameObject, false );
		NGUITools.SetActive( transform.gameObject, false );
	}
}
