/*
 * Moves the player into a posed end-of-game display. Enter freezes the physics root, drops the
 * weapon by message, reparents the model under the UI root at a fixed pose and scale, and plays a
 * win or lose animation chosen by GameVar.gameWin. Execute reapplies the pose on every update.
 * Exit, or an ExitGameRun message, detaches the model and puts it at the world origin. One lazily
 * created instance caches the scene references and is registered so the scene switcher can clear
 * it.
 */
using UnityEngine;

public class GameEndState<entity_type> : State<entity_type> where entity_type : Player
{

    //需要初始化

    private Animation playerAnimation;
    public PublicSenceData senceData;
    public Transform uiRoot;
    private static GameEndState<entity_type> instance = null;
    public bool inEndState = false;

    private PublicWeaponData weaponData;

    /// <summary>
    /// Reads components from Camera.main and finds "UI Root" by name, so the instance can only be
    /// built while both exist in the loaded scene.
    /// </summary>
    private GameEndState()
	{
        senceData = Camera.main.GetComponent<PublicSenceData>();
        weaponData = Camera.main.GetComponent<PublicWeaponData>();
        playerAnimation = senceData.player_animation;
        uiRoot = GameObject.Find("UI Root").transform;
    }

    /// <summary>
    /// 玩家进入游戏结束状态
    /// </summary>
    /// <param name="player"></param>
    public override void Enter(entity_type player)
    {
        // With freeze set, the root body keeps a solid collider but has its position and rotation
        // locked, and the bone bodies turn kinematic; gravity on the root is then switched off as
        // well.
        PlayerRagdollControl.Instance.CloseRagdoll(senceData.player, true);

        //玩家布娃娃关闭 设置为防御状态才打开布娃娃
        senceData.player.rigidbody.useGravity = false;

        inEndState = true;

        DispatchMessage.Instance().MessageDispatch(1, 1, Message.TO_NULL_WEAPON, 0, null);
        senceData.player.parent = uiRoot;
        //玩家移动 人物变大
        senceData.player.localPosition = new Vector3(0,-205,-400);
        senceData.player.localEulerAngles = new Vector3(0, 180, 0);
        senceData.player.localScale = new Vector3(320f,320f,320f);
        // NGUITools.SetLayer puts the object and all of its children on layer 12.
        NGUITools.SetLayer(senceData.player.gameObject,12);

        playerAnimation.wrapMode = WrapMode.Once;
        if (GameVar.gameWin)
            {
                playerAnimation.Play("winbegin");
                playerAnimation["win"].wrapMode = WrapMode.Loop;
                // The intro clip plays once, and because of QueueMode.CompleteOthers the looping
                // clip cross-fades in over 0.5 s only after the intro has finished.
                playerAnimation.CrossFadeQueued("win", 0.5f, QueueMode.CompleteOthers);
            }
        else
        {
            playerAnimation.Play("losebegin");

            playerAnimation["lose"].wrapMode = WrapMode.Loop;
            playerAnimation.CrossFadeQueued("lose", 0.5f, QueueMode.CompleteOthers);
        }
    }

    public override void Execute(entity_type player)
    {
        // Reasserting the pose on every update keeps the model in place even if physics or
        // animation shifts it.
        senceData.player.localPosition = new Vector3(0, -205, -400);
        senceData.player.localEulerAngles = new Vector3(0,180,0);
    }

	public override void Exit(entity_type player)
	{
	    playerAnimation.Stop();
		senceData.player.parent = null;
		senceData.player.position = Vector3.zero;
	}

	public override bool OnMessage (entity_type player, ref Telegram message)
	{
        if (message.msg == Message.ExitGameRun)
        {
        	Exit(player); 
        }
        return base.OnMessage(player, ref message);
	}

    public static new GameEndState<entity_type> Instance()
    {
        if (instance == null)
        {
            instance = new GameEndState<entity_type>();
            SwitchToSelectSceneMag.Instance.RegisterStaticReference(GameEndState<Player>.instance);
        }

        return instance;
    }
    public override void ClearStateInstance()
    {
        base.ClearStateInstance();
        // Nulling the field makes the next Instance call build a fresh state that holds the new
        // scene's references.
        instance = null;
    }
}
