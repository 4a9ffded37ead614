/*
 * Boots a battle scene and turns raw touch input into a shared gesture state. Awake reads three
 * PlayerPrefs flags to choose normal play or one of three small game modes. Start runs after every
 * Awake: it creates and registers the player, weapon and UI entities, sets the countdown and
 * consumes whichever flag was set. Each Update classifies touches through InputHandle and
 * TouchMove into static fields (touch count, current and previous phase, handleTouch) that other
 * code reads through the static properties, then dispatches input messages and ticks the three
 * entities. The static IsStopRun flag freezes Update and LateUpdate.
 */
using UnityEngine;

public class ExecuteEnter : MonoBehaviour, IClearInterface
{
    /// <summary>
    /// Seconds a single touch must be held before release to count as Ended rather than as a tap
    /// reported as Began.
    /// </summary>
    private const float touchTime = 0.4f;
    /// <summary>
    /// Seconds a stationary touch must last, while no phase has been published yet, before it is
    /// published as Stationary.
    /// </summary>
    private const float stationaryTime = 0.01f;
    /// <summary>
    /// Per-frame movement in pixels that a touch must exceed on either axis to count as Moved.
    /// </summary>
    private const float miniMoveDis = 5f;
    private static ExecuteEnter instance;
    private static bool isStopRun;
    private Player player;
    private Weapon weapon;
    private UIManage myUIManage;
    private Camera myCamera;
    /// <summary>
    /// Set true by Update when a two-finger pinch is handled; Start resets it to false.
    /// </summary>
    public static bool handleTwoTouch;
    private PublicWeaponData weaponData;

    public static bool inSmallGameMode = false;//进入小游戏模式
    /// <summary>
    /// Set together with inSmallGameMode, for the small games stored at index 2 and index 1
    /// respectively; both stay false for the small game at index 0.
    /// </summary>
    public static bool inSGameFPS;
    public static bool inSGameFace;
    public Transform sGamePos;

    private Vector2 firstBeganPos;
    private Vector2 secondBeganPos;

    /// <summary>
    /// Shared with other code through the static properties; InputHandle sets both on two-finger
    /// frames, and TouchMove refreshes firstTouch on every tracked one-touch frame.
    /// </summary>
    private static Touch firstTouch;
    private static Touch secondTouch;

    /// <summary>
    /// 0, 1 or 2: how many touches InputHandle saw on the last frame it classified.
    /// </summary>
    private static int touchNumber;
    /// <summary>
    /// Both start as Canceled, which InputHandle treats as no gesture yet; on the tracked paths
    /// preTouchPhase receives the old currTouchPhase before each change.
    /// </summary>
    private static TouchPhase currTouchPhase = TouchPhase.Canceled;
    private static TouchPhase preTouchPhase = TouchPhase.Canceled;

    /// <summary>
    /// Measures how long the current tracked touch has lasted; stationTimer measures how long it
    /// has stayed still while no phase was published.
    /// </summary>
    private float timer;
    private static bool handleTouch;
    private float stationTimer;
    /// <summary>
    /// True while InputHandle follows one touch over several frames; false means the next frame
    /// starts classification afresh.
    /// </summary>
    private bool oneTouch;
    private bool oneInputMove;
    private int inputMoveCount;
    private bool touchBoss;//是否触到了boss

    public delegate void SmallGameHandler();
    /// <summary>
    /// Raised in Start once a small game is entered; ClearStaticReference drops all subscribers.
    /// </summary>
    public static event SmallGameHandler smallGameEvent;

    public static ExecuteEnter Instance
    {
        get
        {
            return instance;
        }
        set
        {
            instance = value;
        }
    }

    public static bool IsStopRun
    {
        get
        {
            return isStopRun;
        }
        set
        {
            isStopRun = value;
        }
    }

    /// <summary>
    /// Only reads the flags; Start, which runs later, is what clears them. Index 0 is checked
    /// first, then 2, then 1, so if several flags are set only the first one found applies.
    /// </summary>
    void Awake()
    {
        instance = this;

        inSmallGameMode = false;
        inSGameFPS = false;
        inSGameFace = false;

        if (PlayerPrefs.GetInt(GameVar.smallGameArr[0], 0) > 0)
        {
            inSmallGameMode = true;
        } else if (PlayerPrefs.GetInt(GameVar.smallGameArr[2], 0) > 0)
        {
            inSmallGameMode = true;
            inSGameFPS = true;
        }
        else if (PlayerPrefs.GetInt(GameVar.smallGameArr[1], 0) > 0)
        {
            inSmallGameMode = true;
            inSGameFace = true;
        }
    }

    /// <summary>
    /// Resets the singleton and removes every smallGameEvent handler; the other statics, including
    /// IsStopRun and the touch state, keep their values.
    /// </summary>
    public void ClearStaticReference()
    {
        instance = null;
        smallGameEvent = null;
    }

    /// <summary>
    /// Creates and registers the three entities under the fixed IDs that the message dispatches
    /// below and in Update address.
    /// </summary>
    void Start()
    {
        player = new Player((int)EntityName.m_boss, this);
        EntityManager.Instance().RegisterEntity(player.GetID(), player);

        weapon = new Weapon((int)EntityName.m_weapon);
        EntityManager.Instance().RegisterEntity(weapon.GetID(), weapon);

        myUIManage = new UIManage((int)EntityName.m_uimanage);
        EntityManager.Instance().RegisterEntity(myUIManage.GetID(), myUIManage);

        Input.multiTouchEnabled = true;

        myCamera = Camera.main;
        handleTwoTouch = false;
        weaponData = Camera.main.GetComponent<PublicWeaponData>();

        // When this key holds its default of 0 on level 1, the countdown's second argument is
        // true.
        int guide = PlayerPrefs.GetInt("ThirdGuideUI",0);

        // Skipped in any small game because Awake already set inSmallGameMode; the small game
        // branches below set a fixed 60 second countdown instead.
        if (!inSmallGameMode)
        {
            int level = 90;
            if (!GameVar.inEndlessMode)
            {
                // Config rows are keyed by level number plus 8000, so level 3 reads the row with
                // key 8003.
                int key = GameVar.CurrentLevelNum + 8000;
                level = ReadConfigTable.GameLevelInfoDict[key].time_limit;
            }
            else
            {
                level = 90;
            }
            
            if (guide == 0 && GameVar.CurrentLevelNum == 1)
            {
                 GameObject.Find("UI Root/Camera").GetComponent<GameRunUI>().SetCountDown(level,true);
            }
            else if (GameVar.inEndlessMode)
            {
                 GameObject.Find("UI Root/Camera").GetComponent<GameRunUI>().SetCountDown(level, true);
            }
             else
            {
                 GameObject.Find("UI Root/Camera").GetComponent<GameRunUI>().SetCountDown(level, false);
            }
        }

        // Uses the same flag order as Awake; each branch resets its flag to 0, so a small game is
        // entered once per request, and then notifies smallGameEvent listeners.
        if (PlayerPrefs.GetInt(GameVar.smallGameArr[0], 0) > 0)
        {
            inSmallGameMode = true;
            WeaponVar.operateMode = WeaponOperateMode.First_Person;
            weaponData.selectWeapon = PublicWeaponData.WeaponID.Bow_ID;
            DispatchMessage.Instance().MessageDispatch(0, (int)EntityName.m_boss, Message.RUN_FORREST_RUN, 0.0, null);
            PlayerPrefs.SetInt(GameVar.smallGameArr[0], 0);
            if (smallGameEvent != null)
            {
                smallGameEvent();
            }

            GameVar.SetSgameCoin(0);

            GameVar.SGameHitCount = 0;
            GameObject.Find("UI Root/Camera").GetComponent<GameRunUI>().SetCountDown(60, false);
            // Moves the main camera to z 4.7 for this mode and keeps x and y.
            Vector3 cameraPos = Camera.main.transform.position;
            cameraPos.z = 4.7f;
            Camera.main.transform.position = cameraPos;
        }
        else if (PlayerPrefs.GetInt(GameVar.smallGameArr[2], 0) > 0)
        {
            inSmallGameMode = true;
            WeaponVar.operateMode = WeaponOperateMode.First_Person;
            NGUITools.SetActive(sGamePos.gameObject,true);
            weaponData.selectWeapon = PublicWeaponData.WeaponID.AK_id;
            PlayerPrefs.SetInt(GameVar.smallGameArr[2], 0);

            GameVar.SetSgameCoin(0);
            inSmallGameMode = true;
            inSGameFPS = true;
            if (smallGameEvent != null)
            {
                smallGameEvent();
            }
            GameObject.Find("UI Root/Camera").GetComponent<GameRunUI>().SetCountDown(60, false);
        } else if (PlayerPrefs.GetInt(GameVar.smallGameArr[1], 0) > 0) {
            inSmallGameMode = true;
            DispatchMessage.Instance().MessageDispatch(0, (int)EntityName.m_boss, Message.To_FaceHit, 0.0, null);
            PlayerPrefs.SetInt(GameVar.smallGameArr[1], 0);

            GameVar.SGameHitCount = 0;
            GameVar.faceHitExp = 0;

            if (smallGameEvent != null)
            {
                smallGameEvent();
            }
            GameObject.Find("UI Root/Camera").GetComponent<GameRunUI>().SetCountDown(60, false);
        }
        else
        {
            // Normal play starts the boss attack at once through a message to the boss entity.
            DispatchMessage.Instance().MessageDispatch(0, (int)EntityName.m_boss, Message.StartAttack, 0.0, null);
        }
    }

    void Update()
    {
        if (isStopRun)
            return;

        // Touch handling and input messages run only outside first-person mode; the entity updates
        // below run in every mode.
        if (WeaponVar.operateMode != WeaponOperateMode.First_Person)
        {
            InputHandle();
            if (touchNumber == 1)
            {
                // A single touch over an NGUI object tagged UI is ignored; this return also skips
                // the three entity updates for the frame.
                if (UICamera.hoveredObject != null && UICamera.hoveredObject.CompareTag("UI"))
                    return;

                // Tells the player and the weapon entities, with no delay, to act on the shared
                // touch state for this frame.
                DispatchMessage.Instance().MessageDispatch(0, (int)EntityName.m_boss, Message.User_Input_Player, 0.0, null);
                DispatchMessage.Instance().MessageDispatch(0, (int)EntityName.m_weapon, Message.User_Input_Weapon, 0.0, null);

            }
            else if (touchNumber == 2)
            {
                if (GameVar.UniqueSkillMode)
                    return;

                // Pinch zoom works only in scenes with build index 5 or more, and is off while
                // UniqueSkillMode is active.
                if (Application.loadedLevel >= 5)
                {
                    handleTwoTouch = true;
                    ScaleScreen();
                }
            }
        }
        // Player, then weapon, then UI are ticked in this order on every frame that IsStopRun does
        // not freeze.
        player.Update();
        weapon.Update();
        myUIManage.Update();
    }

    void LateUpdate()
    {
        if (isStopRun)
            return;

        player.LateUpdate();
    }

    /// <summary>
    /// Not gated by IsStopRun, so player physics keeps stepping while Update and LateUpdate are
    /// frozen.
    /// </summary>
    void FixedUpdate()
    {
        player.FixedUpdate();
    }

    /// <summary>
    /// Reads the player state machine's current state; valid only after Start has created the
    /// player.
    /// </summary>
    public State<Player> GetCurrentState()
    {
        return player.GetFSM().GetCurrentState();
    }

    /// <summary>
    /// Moves the main camera along its own forward axis by a pinch amount: the x delta of the
    /// right-hand touch plus the y delta of the upper touch, counting only touches in the Moved
    /// phase. For example, a right finger moving +10 px in x and an upper finger moving +5 px in y
    /// give 15, which over a 0.02 s frame moves the camera 15 × 0.02 × 8 = 2.4 units forward.
    /// Returns true whenever two touches exist.
    /// </summary>
    private bool ScaleScreen()
    {
        bool scale = false;
        if (Input.touchCount < 2)
            return scale;

        // These locals hide the static touch fields, so pinching does not change what FirstTouch
        // and SecondTouch report.
        Touch firstTouch = Input.GetTouch(0);
        Touch secondTouch = Input.GetTouch(1);

        Vector2 firstMovePos = Vector2.zero;
        Vector2 secondMovePos = Vector2.zero;
        float scalarVector = 0.0f;

        if (firstTouch.phase == TouchPhase.Began)
        {
            firstBeganPos = firstTouch.position;
        }
        else if (firstTouch.phase == TouchPhase.Moved)
        {
            firstMovePos = firstTouch.deltaPosition;
        }

        if (secondTouch.phase == TouchPhase.Began)
        {
            secondBeganPos = secondTouch.position;
        }
        else if (secondTouch.phase == TouchPhase.Moved)
        {
            secondMovePos = secondTouch.deltaPosition;
        }

        // Ties on either axis go to the second touch.
        if (firstTouch.position.x > secondTouch.position.x)
        {
            scalarVector = firstMovePos.x;
        }
        else
        {
            scalarVector = secondMovePos.x;
        }

        if (firstTouch.position.y > secondTouch.position.y)
        {
            scalarVector += firstMovePos.y;
        }
        else
        {
            scalarVector += secondMovePos.y;
        }

        Camera.main.transform.Translate(0, 0, scalarVector * Time.deltaTime * 8);
        scale = true;

        return scale;
    }

    public static Touch FirstTouch
    {
        set
        {
            firstTouch = value;
        }
        get
        {
            return firstTouch;
        }
    }

    public static Touch SecondTouch
    {
        set
        {
            secondTouch = value;
        }
        get
        {
            return secondTouch;
        }
    }

    /// <summary>
    /// Read-only from outside; only InputHandle and InputHandlePC change the phase.
    /// </summary>
    public static TouchPhase CurrTouchPhase 
    {
        get 
        {
            return ExecuteEnter.currTouchPhase;
        }
    }

    public static TouchPhase PreTouchPhase
    {
        get 
        {
            return ExecuteEnter.preTouchPhase;
        }

    }
    public static bool HandleTouch
    {
        set
        {
            handleTouch = value;
        }
        get
        {
            return handleTouch;
        }
    }

    //单向输入移动
    void InputHandle()
    {
        // Nothing is classified once the game-end state is active, so the shared touch state keeps
        // its last values.
        if (GameEndState<Player>.Instance ().inEndState) 
        {
            return;
        }
    
        // While tracking, a single touch is classified as Moved, Stationary, Ended or a tap; a
        // second finger ends tracking and switches to the two-touch state.
        if (oneTouch)
        {
            timer += Time.deltaTime;

            if (Input .touchCount == 1)
            {
                ExecuteEnter.touchNumber = 1;
                // TouchMove also refreshes firstTouch, which the phase checks below read, so it
                // must run first.
                if (TouchMove())//检测最小移动量
                {
                    ExecuteEnter.preTouchPhase = ExecuteEnter.CurrTouchPhase;
                    ExecuteEnter.currTouchPhase = TouchPhase.Moved;
                    ExecuteEnter.handleTouch = false;
                }
                else if (firstTouch.phase == TouchPhase.Stationary)
                {
                        // Stationary is published only as the first phase of a gesture; once any
                        // phase is set, the stationary timer resets every frame. At 60 fps one
                        // frame adds about 0.017 s, so the 0.01 s threshold is passed on the first
                        // stationary frame.
                        if (ExecuteEnter.currTouchPhase == TouchPhase.Canceled )
                        {
                            stationTimer += Time.deltaTime;
                            if (stationTimer > ExecuteEnter.stationaryTime)
                            {
                                ExecuteEnter.preTouchPhase = ExecuteEnter.CurrTouchPhase;
                                ExecuteEnter.currTouchPhase = TouchPhase.Stationary;
                                ExecuteEnter.handleTouch = false;

                            }
                        }
                        else
                        {
                            stationTimer = 0;
                        }
                }
                else if (firstTouch.phase == TouchPhase.Ended)
                {
                    // Trace: a release after 0.6 s gives Ended; a release after 0.2 s without a
                    // drag gives Began, so a tap is reported on release. A release after a drag
                    // shorter than 0.4 s leaves the phase at Moved.
                    if (timer > ExecuteEnter.touchTime)
                    {
                        ExecuteEnter.preTouchPhase = ExecuteEnter.CurrTouchPhase;
                        ExecuteEnter.currTouchPhase = TouchPhase.Ended;
                    }
                    else if (timer < ExecuteEnter.touchTime && ExecuteEnter.currTouchPhase != TouchPhase.Moved)
                    {
                        ExecuteEnter.preTouchPhase = ExecuteEnter.CurrTouchPhase;
                        ExecuteEnter.currTouchPhase = TouchPhase.Began;
                        ExecuteEnter.handleTouch = false;
                    }

                    // Tracking stops here. The next frame has no touches and sets Canceled, so a
                    // tap's Began lasts only for the rest of this frame, when Update dispatches
                    // it.
                    oneTouch = false;
                    timer = 0;
                }
            }
            else if (Input.touchCount == 2)
            {
                oneTouch = false;
                timer = 0;

                ExecuteEnter.touchNumber = 2;
                ExecuteEnter.FirstTouch = Input.GetTouch(0);
                ExecuteEnter.SecondTouch = Input.GetTouch(1);
            }
        }
        else
        {
            // Not tracking: the touch count decides whether to reset, start tracking or enter the
            // two-touch state.
            if (Input.touchCount <= 0)
            {
                ExecuteEnter.touchNumber = 0;
                ExecuteEnter.preTouchPhase = ExecuteEnter.CurrTouchPhase;
                ExecuteEnter.currTouchPhase = TouchPhase.Canceled;

                oneTouch = false;
            }         
            else if (Input.touchCount == 1)
            {            
                oneTouch = true;
                firstTouch = Input.GetTouch(0);

                //触点在boss上
                if (touchBoss)
                {
                    // After a touch has begun on the boss, tracking stays off and the raw touch
                    // phase is copied through on each frame until it ends, which clears touchBoss;
                    // preTouchPhase is not updated on this path.
                    oneTouch = false;
                    currTouchPhase = firstTouch.phase;
                    ExecuteEnter.touchNumber = 1;
                    ExecuteEnter.handleTouch = false;
                    if (currTouchPhase == TouchPhase.Ended)
                    {
                        touchBoss = false;
                    }
                }
                //触点接触boss
                if ( firstTouch.phase == TouchPhase.Began &&Physics.Raycast(myCamera.ScreenPointToRay(firstTouch.position), 100.0f, 1 << 9))
                {
                    // Reached when a touch begins and a ray from the camera hits layer 9 within
                    // 100 units; from the next frame the boss path above owns the gesture.
                    oneTouch = false;
                    currTouchPhase = TouchPhase.Began;
                    ExecuteEnter.touchNumber = 1;
                    ExecuteEnter.handleTouch = false;
                    touchBoss = true;
                }
            }
            else if (Input.touchCount > 1)
            {
                // Three or more touches also count as two, and only the first two are kept.
                ExecuteEnter.touchNumber = 2;
                oneTouch = false;
                ExecuteEnter.FirstTouch = Input.GetTouch(0);
                ExecuteEnter.SecondTouch = Input.GetTouch(1);
            }
        }
    }

    //单向输入移动PC
    void InputHandlePC()
    {
        // Mouse counterpart of InputHandle, with button 0 in place of a single touch; it has no
        // drag or stationary detection of its own.
        if (GameEndState<Player>.Instance().inEndState)
        {
            return;
        }

        if (oneTouch)
        {
            timer += Time.deltaTime;
            if (Input.GetMouseButton(0))
            {
                ExecuteEnter.touchNumber = 1;
                if (Input.GetMouseButtonUp(0))
                {
                    if (timer > ExecuteEnter.touchTime)
                    {
                        ExecuteEnter.preTouchPhase = ExecuteEnter.CurrTouchPhase;
                        ExecuteEnter.currTouchPhase = TouchPhase.Ended;
                    }
                    else if (timer < ExecuteEnter.touchTime && ExecuteEnter.currTouchPhase != TouchPhase.Moved)
                    {
                        ExecuteEnter.preTouchPhase = ExecuteEnter.CurrTouchPhase;
                        ExecuteEnter.currTouchPhase = TouchPhase.Began;
                        ExecuteEnter.handleTouch = false;
                    }

                    oneTouch = false;
                    timer = 0;
                }
            }
        }
        else
        {
            if (!Input.GetMouseButton(0))
            {
                ExecuteEnter.touchNumber = 0;
                ExecuteEnter.preTouchPhase = ExecuteEnter.CurrTouchPhase;
                ExecuteEnter.currTouchPhase = TouchPhase.Canceled;

                oneTouch = false;
            }
            else
            {
               
                oneTouch = true;

                //触点在boss上
                if (touchBoss)
                {
                    oneTouch = false;
                    // On the boss path a held button is reported as Began on its press frame and
                    // as Moved after that.
                    currTouchPhase = (Input.GetMouseButtonDown(0)) ? TouchPhase.Began : TouchPhase.Moved;
                    ExecuteEnter.touchNumber = 1;
                    ExecuteEnter.handleTouch = false;
                    if (currTouchPhase == TouchPhase.Ended)
                    {
                        touchBoss = false;
                    }
                }

                //触碰到boss
                if (Physics.Raycast(myCamera.ScreenPointToRay(Input.mousePosition), 100.0f, 1 << 9))
                {
                    // Unlike the touch version, this check is not limited to the press frame: any
                    // held frame with the cursor over layer 9 reports Began.
                    oneTouch = false;
                    currTouchPhase = TouchPhase.Began;
                    ExecuteEnter.touchNumber = 1;
                    ExecuteEnter.handleTouch = false;
                    touchBoss = true;
                }
            }
        }
    }


    //触动最小移动距离
    bool TouchMove()
    {
        
        // Compares the absolute per-frame delta on each axis with miniMoveDis: a delta of (-6, 2)
        // becomes (6, 2) and counts as movement because 6 > 5, while (5, 5) does not.
        firstTouch = Input.GetTouch(0);
        Vector2 firstMovePos = firstTouch.deltaPosition;

        firstMovePos.x = firstMovePos.x > 0 ? firstMovePos.x : -firstMovePos.x;
        firstMovePos.y = firstMovePos.y > 0 ? firstMovePos.y : -firstMovePos.y;
        if (firstMovePos.x > ExecuteEnter.miniMoveDis || firstMovePos.y > ExecuteEnter.miniMoveDis)
        {
            return true;
        }
        return false;
    }
}
