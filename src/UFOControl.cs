/*
 * Drives the UFO weapon. The remote-control object is parked under the main camera's UFOPos child,
 * and the StartAttack setter raises attackEvent so ActiveUFO places the UFO above the remote's
 * circle. While startAttack holds, Update spins the UFO and moves it one unit per second toward
 * targetPos. After hovering four seconds it raises targetPos three units and sets
 * finishFirstStage, which UFOAttack reads to release the player. Reaching the higher point ends
 * the attack. OnEnable and OnDisable reset state around AutoState<Weapon> entry and exit.
 */
using UnityEngine;

public class UFOControl : MonoBehaviour 
{
    Transform myTrans;
    public Transform ufoTrans;
    public Transform ufoControlTrans;
    PublicSenceData senceData;
    Transform ufoControlPos;
    Vector3 targetPos;
    public AudioClip clip;

    public GameObject effect;
    public Renderer render;

    float rotateSpeed = 3.1415927f;
    
    /// <summary>
    /// Static, so every instance reads and writes the same attack flag.
    /// </summary>
    private static bool startAttack = false;
   
    float timer;
    float duration = 4f;
    public bool finishFirstStage;
    bool finishSecondStage;

    bool isFirst = true;
    

    public delegate void AttackHandler();
    public static event AttackHandler attackEvent;
    /// <summary>
    /// Setting StartAttack invokes attackEvent, so a subscriber (Start adds ActiveUFO) must be
    /// registered first; invoking a null event throws.
    /// </summary>
    public static bool StartAttack
    {
        get { return startAttack; }
        set
        {
            startAttack = value;
            attackEvent();
        }
    }

	void Awake () 
    {
        myTrans = transform;

	}
	
    void OnEnable()
    {      
        if (AutoState<Weapon>.enterState)
        {
            senceData = Camera.main.GetComponent<PublicSenceData>();
            ufoControlPos = Camera.main.transform.FindChild("UFOPos");
            ufoControlTrans.parent = ufoControlPos;
            ufoControlTrans.localPosition = Vector3.zero;
            ufoControlTrans.localEulerAngles = Vector3.zero;
            startAttack = false;
            // isFirst is cleared by the first Start, so only later enables detach and hide the UFO
            // and show the remote.
            if (!isFirst)
            {
                ufoTrans.parent = null;
                ufoTrans.gameObject.active = false;
                NGUITools.SetActive(ufoControlTrans.gameObject, true);   
            }
        }    
    }

    void Start()
    {
        // Each Start adds ActiveUFO; Clear removes all handlers.
        attackEvent += ActiveUFO;
        if (isFirst)
        {
            NGUITools.SetActive(ufoTrans.gameObject, false);
            NGUITools.SetActive(ufoControlTrans.gameObject, true);
            isFirst = false;
        }
    }

	void Update () 
    {
        // Keeps the remote pinned at the UFOPos origin every frame.
        ufoControlTrans.localPosition = Vector3.zero; 
        if (startAttack)
        {
            UFOAttack();
        }
        else
        {
            // While idle, reattaches the UFO detached in OnEnable.
            if (ufoTrans.parent == null)
            {
                ufoTrans.parent = myTrans;
            }
        }
    }

    public void UFOAttack()
    {
        SoundManage.Instance.PlayLongClip(clip, true);
        myTrans.RotateAroundLocal(Vector3.up, rotateSpeed * Time.deltaTime);
       
        myTrans.position = Vector3.MoveTowards(myTrans.position, targetPos, Time.deltaTime);
        // Exact equality holds because MoveTowards returns the target itself once it is within one
        // step.
        if (myTrans.position.y == targetPos.y)
        {
            if (!finishFirstStage)
            {
                timer += Time.deltaTime;
                if (timer >= duration)
                {
                    // For example, with a root y of 1 the hover target is y 5; it now becomes y 8
                    // for the rise.
                    targetPos.y += 3;
                    finishFirstStage = true;
                }
            }
            else
            {
                if (!finishSecondStage)
                {
                    // finishSecondStage is never set, so this block runs on arrival at the raised
                    // point and ends the attack.
                    finishFirstStage = false;
                    finishSecondStage = false;
                    timer = 0;
                    
                    ufoTrans.gameObject.active = false;
                    startAttack = false;
                    effect.SetActiveRecursively(false);
                    SoundManage.Instance.StopLongClip();
                }
            }
        }
    }

    public void ActiveUFO()
    {
        if (startAttack == true)
        {
            NGUITools.SetActive(myTrans.gameObject, true);
            Vector3 position = ufoControlTrans.GetComponent<RemoteControl>().circle.transform.position;
            // The target sits 4 units above the ragdoll root at the circle's x, offset in z by the
            // UFO child's local z.
            position.y = senceData.root.position.y + 4;
            position.z -= ufoTrans.localPosition.z;
            targetPos = position;
            position.y += 3;
            // The UFO starts 3 units above the target, so it descends first: a target at y 5 means
            // a start at y 8.
            myTrans.position = position;
        }
        else
        {
            NGUITools.SetActive(myTrans.gameObject, false);
        }
    }

    public static void Clear()
    {
        // Drops every handler, so StartAttack needs a new subscriber before it is set again.
        attackEvent = null;     
    }

    void OnDisable()
    {
        //退出场景
        if (AutoState<Weapon>.exitState)
        {
            // On weapon exit, the attack is reset, the stages and timer are cleared, and the
            // remote is reparented here and hidden.
            startAttack = false;
            ufoControlTrans.parent = myTrans;
            finishFirstStage = false;
            finishSecondStage = false;
            timer = 0;
            NGUITools.SetActive(ufoControlTrans.gameObject, false);
        }    
    }
}
