/*
 * Lets a touch grab a rigidbody on layer 9 and drag it through a spring joint, then waits for the
 * ragdoll to settle on layer 11 before dispatching DRAG_TO_STANDUP. Execute raycasts from the
 * first touch and, on a hit, attaches that body to a kinematic dragger object (created once, then
 * reused) and starts DragObject. DragObject moves the dragger every frame until the touch ends,
 * keeps it above nearby ground, and jolts the root and limbs with random z impulses. On release it
 * restores the body's drag and starts PlayerStandUp, which waits for a second of grounded samples
 * with no car near. The static inDrag flag is true only while the drag loop runs.
 */
using UnityEngine;
using System.Collections;
public class DragRigidbody : MonoBehaviour, IClearInterface
{
	public float damper;
	public float drag;
	public float maxDistance = 100f;
	public float distance;
	public bool attachToCenterOfMass;
    private float spring = 5000f;
    public float angularDrag = 5f;

    public bool isFirst;
    private SpringJoint springJoint;
    private float m_timer;
    private Transform trap;
    public bool isStartCompare;
    
    private bool isFall;
    private Vector3 randomForce;
    private float maxHigh = 3.8f;
    private float bombTimer;

    public int forceForRandom = 10;
    private Transform playerRoot;
    private Camera mainCamera;
    private static bool newTouch;
    private static bool inDrag;

    private PublicSenceData senceData;


    /// <summary>
    /// Awake and ClearStaticReference both set this to the current component, and Start registers
    /// it with SwitchToSelectSceneMag.
    /// </summary>
    public static DragRigidbody Instance = null;
    public static bool InDrag
    {
        get
        {
            return inDrag;
        }
    }
    void Awake()
    {
        Instance = this;
        isFirst = true;
        m_timer = 1.5f;
        isStartCompare = false;
    }
    void Start()
    {
        senceData = Camera.main.GetComponent<PublicSenceData>();

        SwitchToSelectSceneMag.Instance.RegisterStaticReference(DragRigidbody.Instance);
        
        playerRoot = senceData.root;

        mainCamera = Camera.main;
        newTouch = true;
    }

    public void ClearStaticReference()
    {
        Instance = this;
    }

    private Transform hitTrans;
    private float eyeZ = 0.3f;
    private float eyeY = 0.5f;
    public bool changeState;
    private Vector3 curPos;
    private Vector3 prePos;

    public void Execute(Player player)
    {
        RaycastHit hit;
       
        Touch touch = ExecuteEnter.FirstTouch;
        //射线检测碰撞 
        int ignoreLayer = 9;
        // The mask is 1 << 9 = 512, so only colliders on layer 9 can be grabbed.
        int layerMask = 1 << ignoreLayer;

        if (!Physics.Raycast(mainCamera.ScreenPointToRay(touch.position)
                               , out hit, maxDistance, layerMask))
        {
            // With no hit the method leaves the touch flags, the smooth move and any running
            // stand-up check untouched.
            return;
        }

        MoveScreen.SmoothMove = false;
        ExecuteEnter.HandleTouch = true;
        changeState = false;
        isStartCompare = false;
        // The string form is used because PlayerStandUp is started by name, so a new grab cancels
        // a stand-up check left over from the previous release.
        StopCoroutine("PlayerStandUp");
        if (!springJoint)
        {

            GameObject go = new GameObject("Rigidbody dragger");
            Rigidbody body = go.AddComponent<Rigidbody>();
            springJoint = go.AddComponent<SpringJoint>();
			// The dragger is kinematic, so it moves only when its position is set and acts as a
			// fixed point that the spring pulls the grabbed body toward.
			go.rigidbody.isKinematic = true ;
        }

        springJoint.transform.position = hit.point;
        if (attachToCenterOfMass)
        {
            Vector3 anchor = transform.TransformDirection(hit.rigidbody.centerOfMass) + hit.rigidbody.transform.position;
            // The anchor is turned into the dragger's local space because SpringJoint.anchor is
            // local to the joint's own object.
            anchor = springJoint.transform.InverseTransformPoint(anchor);
            springJoint.anchor = anchor;
        }
        else
        {
            springJoint.anchor = Vector3.zero;
        }

        springJoint.spring = spring;
        springJoint.damper = damper;
        // The field distance sets the joint's slack; DragObject's distance parameter is a separate
        // value, the length of the touch ray to the hit.
        springJoint.maxDistance = distance;
        springJoint.connectedBody = hit.rigidbody;
        hitTrans = hit.transform;
        // Passing hit.distance keeps the grab point at the same depth along each new touch ray.
        StartCoroutine(DragObject(hit.distance));
    }

    IEnumerator DragObject(float distance)
    {
        StopCoroutine("PlayerStandUp");
        isStartCompare = false;

        // The body's drag values are saved here so they can be restored when it is released.
        float oldDrag = springJoint.connectedBody.drag;
        float oldAngularDrag = springJoint.connectedBody.angularDrag;
        springJoint.connectedBody.drag = drag;
        springJoint.connectedBody.angularDrag = angularDrag;

        Camera cam = FindCamera();

        // Runs one pass per frame; HandleTouch and inDrag are set again each pass so other code
        // sees the drag as active until the touch ends or is canceled.
        while (ExecuteEnter.CurrTouchPhase != TouchPhase.Ended && ExecuteEnter.CurrTouchPhase != TouchPhase.Canceled)
        {
            ExecuteEnter.HandleTouch = true;
            inDrag = true;

           
            Ray ray = cam.ScreenPointToRay(ExecuteEnter.FirstTouch.position);
            curPos = ray.GetPoint(distance);

            //检测是否到达地面
            Vector3 originPos = senceData.root.position;
            originPos.y += 0.3f;
            RaycastHit hitGround;
            // The ray starts 0.3 above the root and reaches 0.6 down on layer 11, so it hits only
            // ground lying within 0.3 below the root.
            if (Physics.Raycast(originPos, Vector3.down, out hitGround, 0.6f, 1 << 11))
            {
                float high = hitGround.point.y + 0.2f;

                // While the finger is moving down or still, the target is pinned 0.2 above the
                // ground, and the depth shrinks by 0.08 per frame while it is at least 1. From 1.5
                // it takes seven frames to reach 0.94, where it stops. This reads
                // Input.GetTouch(0) directly rather than ExecuteEnter's touch.
                if (Input.GetTouch(0).deltaPosition.y <= 0)
                {
                    curPos.y = high;

                    if (distance >= 1.0f)
                    {
                        distance -= 0.08f;
                    }
                }
            }

            springJoint.transform.position = curPos;
            // Random.Range with int arguments excludes the maximum, so with the default of 10 the
            // z impulse is one of -10 to 9. The same vector is applied as a velocity change to the
            // root, both thighs and both hands.
            randomForce = new Vector3(0, 0, Random.Range(-(forceForRandom), forceForRandom));
            senceData.root.rigidbody.AddForce(randomForce, ForceMode.VelocityChange);

			senceData.l_thigh.rigidbody.AddForce(randomForce, ForceMode.VelocityChange);
			senceData.r_thigh.rigidbody.AddForce(randomForce, ForceMode.VelocityChange);
			
			senceData.l_hand.rigidbody.AddForce(randomForce, ForceMode.VelocityChange);
			senceData.r_hand.rigidbody.AddForce(randomForce, ForceMode.VelocityChange);
            yield return null;

        }
        // The connected body is checked first because it may have been destroyed during the drag.
        if (springJoint.connectedBody)
        {
            springJoint.connectedBody.drag = oldDrag;
            springJoint.connectedBody.angularDrag = oldAngularDrag;
            springJoint.connectedBody = null;
        }

        inDrag = false;

        changeState = true;
        shouldStandTime = 0;
        isStartCompare = true;
        // Clearing inGround lets the PlayerStandUp loop run; isStartCompare marks that the settle
        // check is in progress.
        inGround = false; //玩家自动站起走，结束二次触发，下面的循环
        StartCoroutine("PlayerStandUp");
    }

    void SendMessage() 
    {
		// Dispatches the same DRAG_TO_STANDUP message that PlayerStandUp sends once the player has
		// settled.
		DispatchMessage.Instance().MessageDispatch(0, 0,Message.DRAG_TO_STANDUP, 0, null);
    }
    public bool inGround;
    private float shouldStandTime;

    private int hitCountRoof = 0;
    private int hitCountGround = 0;

    IEnumerator PlayerStandUp()
    {
        hitCountRoof = 0;
        hitCountGround = 0;
        // Samples every 0.1 seconds until a stand-up has been dispatched or the coroutine is
        // stopped by a new grab.
        while (!inGround)
        {
            yield return new WaitForSeconds(0.1f);

            Vector3 pos = playerRoot.position;
            pos.y += 0.4f;
            RaycastHit hit;
            // The ray starts 0.4 above the root and reaches 100 down on layer 11. A miss skips the
            // sample without resetting the grounded count.
            if (!Physics.Raycast(pos, -Vector3.up, out hit
                        , 100, 1 << 11))
            {
                continue;
            }

            float dist = playerRoot.position.y - hit.point.y;

            //查看玩家是否已经触地了
            if (dist <= 1)
            {
                hitCountGround++;
                if (hitCountGround >= 10)
                {
                    // If a car is near or GameVar.CarHit is set, the count restarts, and ten more
                    // grounded samples are needed before standing up.
                    if (CarArrive() || GameVar.CarHit) {
                        hitCountGround = 0;
                    } else
                    {
                        DispatchMessage.Instance().MessageDispatch(0, 0, Message.DRAG_TO_STANDUP, 0, null);
                        inGround = true;
                        isStartCompare = false;
                        hitCountGround = 0;
                    }
                }
            }
            else
            {
                hitCountGround = 0;
            }
  
        }
    }


    /// <summary>
    /// Casts ten rays, left and right for 10 units on layer 22, from the root and from four
    /// offsets: z plus or minus eyeZ (0.3) and y plus or minus eyeY (0.5). The first hit returns
    /// true.
    /// </summary>
    bool CarArrive()
    {
        int layerMask = 1 << 22;
        float delt = 10;
        Vector3 position = playerRoot.position;
        Vector3 temp = position;
        if (Physics.Raycast(temp, Vector3.right, delt, layerMask) || Physics.Raycast(temp, Vector3.left, delt, layerMask))
        {
            return true;
        }
        temp = position;
        temp.z = position.z + eyeZ;
        if (Physics.Raycast(temp, Vector3.right, delt, layerMask) || Physics.Raycast(temp, Vector3.left, delt, layerMask))
        {
            return true;
        }
        temp = position;
        temp.z = position.z - eyeZ;
        if (Physics.Raycast(temp, Vector3.right, delt, layerMask) || Physics.Raycast(temp, Vector3.left, delt, layerMask))
        {
            return true;
        }
        temp = position;
        temp.y = position.y + eyeY;
        if (Physics.Raycast(temp, Vector3.right, delt, layerMask) || Physics.Raycast(temp, Vector3.left, delt, layerMask))
        {
            return true;
        }
        temp = position;
        temp.y = position.y - eyeY;
        if (Physics.Raycast(temp, Vector3.right, delt, layerMask) || Physics.Raycast(temp, Vector3.left, delt, layerMask))
        {
            return true;
        }

        return false;
    }

    Camera FindCamera()
    {
        // Prefers a Camera component on this object and falls back to Camera.main.
        if (camera) {
            return camera;
        }
        return Camera.main;
    }


}
