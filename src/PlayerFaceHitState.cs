/*
 * Runs the face-slap phase of a generic player state machine: a horizontal swipe faster than 2
 * pixels per frame plays facehit_L or facehit_R. Each slap briefly shows a hand prop, counts the
 * hit, updates the combo display and plays a sound. The constructor is reached only through the
 * lazy Instance singleton. It finds the scene objects and uses the saved currentPlayer index to
 * place the camera and the left and right hand anchors. Each frame, Execute reads the first
 * touch's delta, hides the hand after 0.2 s, and makes the sides alternate within one touch. A
 * GameEndState message switches the machine to GameEndState.
 */
using System;
using UnityEngine;

public class PlayerFaceHitState<entity_type> : State<entity_type> where entity_type : Player
{

    private static PlayerFaceHitState<entity_type> instance;
    public override void ClearStateInstance()
    {
        base.ClearStateInstance();
        PlayerFaceHitState<entity_type>.instance = null;
    }

    //得到实例
    public static PlayerFaceHitState<entity_type> Instance()
    {
        // While IsStopRun is set it returns null and creates nothing.
        if (ExecuteEnter.IsStopRun)
        {
            return null;
        }
        if (PlayerFaceHitState<entity_type>.instance == null)
        {
            instance = new PlayerFaceHitState<entity_type>();

            // Registers the PlayerFaceHitState<Player> field, which is the same field as instance
            // when entity_type is Player.
            SwitchToSelectSceneMag.Instance.RegisterStaticReference(PlayerFaceHitState<Player>.instance);
        }
        return PlayerFaceHitState<entity_type>.instance;
    }

    /// <summary>
    /// These bounds apply to touch.deltaPosition.x in a single frame, not to the total distance
    /// swiped.
    /// </summary>
    private const float LOWER = -2;
    private const float UPPER = 2;

    private Animation player_Animation;

    //动画之间融合的时间
    private float fadeTime = 0.1f;
    private float preDeltaX = 1f;

    private PublicSenceData senceData;
    private float leftDeltaX, rightDeltaX;

 
    //一次权限控制
    private bool leftPlayed = true;
    /// <summary>
    /// After a left-side slap rightPlayed turns false, so another rightward swipe is refused until
    /// a leftward slap or the end of the touch re-arms it; the mirror holds for the other side.
    /// </summary>
    private bool rightPlayed = true;

    //每个角色的相机位置
    private Vector3[] cameraPos = new Vector3[4]{
       new Vector3(1.83908f, 1.277092f, 4.320828f),
       new Vector3(1.83836f, 1.628556f, 4.32761f),
       new Vector3( 1.838893f, 1.368783f, 4.322597f),
       new Vector3(1.883263f, 0.954501f,4.316139f)
    };
    //左右相机里面手的位置
    private Vector3[] hitPos = new Vector3[8]{
        new Vector3(-0.01733218f,0.1919927f,-0.1197748f),
        new Vector3(-0.01733262f,0.191992f,0.1113465f),
        new Vector3(-0.06953207f,0.1872802f,-0.1197749f),
        new Vector3(-0.07154584f,0.1870977f,0.1113464f),
        new Vector3(-0.01733218f,0.1919927f,-0.1197748f),
        new Vector3(-0.01733262f,0.191992f,0.1113465f),
        new Vector3(-0.01733218f,0.1919927f,-0.1197748f),
        new Vector3(-0.01733262f,0.191992f,0.1113465f)
    };
    private Transform left, right;
    private Transform hitFacePos;
    private GameObject handPre, handIns;
    private UIManageScene sceneUIManage;
    private int count;

    //是否是第一次进来
    private bool isFirstEnter = true;
    AudioClip clip;
    private PlayerFaceHitState()
    {
        senceData = Camera.main.GetComponent<PublicSenceData>();
        player_Animation = senceData.player_animation;

        hitFacePos = GameObject.Find("HitFacePos").transform;
        // HitFacePos is parented to the head at its origin, so the Left and Right anchors follow
        // the head as it moves.
        hitFacePos.parent = senceData.head;
        hitFacePos.localPosition = Vector3.zero;

        left = hitFacePos.FindChild("Left");
        right = hitFacePos.FindChild("Right");

        handPre = Resources.Load("Hand", typeof(GameObject)) as GameObject;
        // One hand instance is created and reused for every slap, starting hidden.
        handIns = UnityEngine.Object.Instantiate(handPre.gameObject) as GameObject;

        NGUITools.SetActive(handIns, false);

        GameObject sceneUIManageObj = GameObject.Find("UI Root");
        sceneUIManage = sceneUIManageObj.GetComponent<UIManageScene>();

        // The index must be 0 to 3. It picks one camera position and a pair of hand offsets:
        // player 2 uses hitPos[4] for the left anchor and hitPos[5] for the right.
        int currentPlayer = PlayerPrefs.GetInt("currentPlayer", 0);
        Camera.main.transform.position = cameraPos[currentPlayer];

        left.localPosition = hitPos[currentPlayer * 2];
        right.localPosition = hitPos[currentPlayer * 2 + 1];

    }


    //复写进入方法
    public override void Enter(entity_type player)
    {
        //载入受击的声音
        clip = Resources.Load("Sound/HitFace", typeof(AudioClip)) as AudioClip;
        // The hit sound is loaded again on every Enter.
        base.Enter(player);
        player_Animation.clip = player_Animation["breathe"].clip;
        player_Animation.wrapMode = WrapMode.Loop;
        player_Animation.Play();
    }
    float deltaX;
    bool leftAni, rightAni;
    private bool isFirst = true;
    float timer;
    public override void Execute(entity_type player)
    {
        if (GameWinUIManage.winTheGame)
        {
            player_Animation.CrossFade("breathe");
            return;
        }
        // While the pointer is over any UI object other than DragDropSurface, the frame is skipped
        // entirely, including reading the touch.
        if (UICamera.hoveredObject != null && UICamera.hoveredObject.name != "DragDropSurface")
        {
            return;
        }
        base.Execute(player);
        ExecuteEnter.HandleTouch = true;
        FetchTouch();
        CancelHand();
        // A rightward move of more than 2 pixels in one frame, for example 5, plays facehit_L with
        // the hand on the left anchor.
        if (deltaX > UPPER)
        {
            if (!rightPlayed)
            {
                return;
            }
            // Also waits while an earlier facehit_L is between 0 and 80% of its length, so a slap
            // is not cut off early.
            if (player_Animation["facehit_L"].normalizedTime < 0.8f && player_Animation["facehit_L"].normalizedTime > 0)
            {
                return;
            }
            // Resetting the timer lets CancelHand keep the hand visible for 0.2 seconds.
            timer = 0f;
            NGUITools.SetActive(handIns.gameObject, true);
            handIns.transform.parent = left;
            handIns.transform.localPosition = Vector3.zero;

            rightPlayed = false;
            leftPlayed = true;
            player_Animation.CrossFade("facehit_L", fadeTime);
            GameVar.SGameHitCount++;
            sceneUIManage.ShowComboCount(1);
            SoundManage.Instance.PlayOneShot(clip);
        }
        else if (deltaX < LOWER)
        {
            if (!leftPlayed)
            {
                return;
            }
            if (player_Animation["facehit_R"].normalizedTime < 0.8f && player_Animation["facehit_R"].normalizedTime > 0)
            {
                return;
            }
            timer = 0f;
            NGUITools.SetActive(handIns.gameObject, true);
            handIns.transform.parent = right;
            handIns.transform.localPosition = Vector3.zero;

            leftPlayed = false;
            rightPlayed = true;
            player_Animation.CrossFade("facehit_R", fadeTime);
            GameVar.SGameHitCount++;
            sceneUIManage.ShowComboCount(1);
            SoundManage.Instance.PlayOneShot(clip);
        }
        else
        {
            // Deltas within plus or minus 2 blend back to breathing.
            player_Animation.CrossFade("breathe");
        }
    }

    //复写离开方法
    public override void Exit(entity_type player)
    {
        base.Exit(player);

    }

    //处理消息
    public override bool OnMessage(entity_type player, ref Telegram message)
    {

        if (message.msg == Message.GameEndState)
        {
            player.GetFSM().ChangeState(GameEndState<Player>.Instance());

        }



        return base.OnMessage(player, ref message);
    }
    #region 手指处理
    void FetchTouch()
    {
        //判断触控点数
        if (Input.touchCount > 0)
        {
            // Only the first touch is read. A Stationary phase leaves deltaX at the last Moved
            // value, so a finger that stops after a fast move keeps the old delta.
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began)
            {
                deltaX = 0;
                count = 0;
            }
            else if (touch.phase == TouchPhase.Moved)
            {
                deltaX = touch.deltaPosition.x;
            }
            else if (touch.phase == TouchPhase.Ended)
            {
                deltaX = 0;
                // Lifting the finger re-arms both sides, so the next touch may start with either
                // slap.
                leftPlayed = true;
                rightPlayed = true;

                count = 0;
            }
        }
    }

    void HandleDeltax()
    {
        // Adds positive deltas to leftDeltaX and negative ones to rightDeltaX. leftAni is set once
        // leftDeltaX passes 2, but only if rightDeltaX is already below −2 or this is the first
        // time; that also resets rightDeltaX. For example, moves of +1.5 then +1 give 2.5 and set
        // leftAni on the first pass.
        if (deltaX > 0)
        {
            leftDeltaX += deltaX;
        }
        else if (deltaX < 0)
        {
            rightDeltaX += deltaX;
        }

        if (!leftAni && leftDeltaX > UPPER)
        {
            if (rightDeltaX < LOWER || isFirst)
            {
                leftAni = true;
                rightDeltaX = 0f;
                isFirst = false;
            }
        }
        else if (!rightAni && rightDeltaX < LOWER)
        {
            if (leftDeltaX > UPPER || isFirst)
            {
                rightAni = true;
                leftDeltaX = 0;
                isFirst = false;
            }
        }
    }
    #endregion

    void CancelHand()
    {
        // Once 0.2 seconds have passed since the last slap, the hand is hidden, and it is set
        // inactive again on every later frame.
        timer += Time.deltaTime;

        if (timer >= 0.2f)
        {
            NGUITools.SetActive(handIns.gameObject, false);
        }
    }
}
