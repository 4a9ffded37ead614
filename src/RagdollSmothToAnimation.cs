/*
 * Smoothly blends the player's skeleton from its ragdoll pose into an animation. CrossFadeAnim
 * drives it: CopyPos moves the player object onto the ground under the pelvis bone. AssignPos then
 * puts that bone back where it was and records every tracked bone's local pose. The animation is
 * then played or cross-faded. Each LateUpdate, while both isShouldStartUpdate and
 * smoothFromRagdoll are set, the bones are blended from the recorded pose toward the animated pose
 * with a growing weight. When the weight reaches 1, a STANDUP_TO_STAND message is dispatched
 * unless a smooth attack is running.
 */
using System.Collections.Generic;
using UnityEngine;
public class RagdollSmothToAnimation:MonoBehaviour,IClearInterface
{//用于实现ragdoll到目标动画姿势的平滑过渡
	/// <summary>
	/// Recorded local rotation per bone name, filled by AssignPos and refreshed after every
	/// smoothing step; two bones with the same name share one entry, the later bone in the list
	/// winning.
	/// </summary>
	private Dictionary<string,Quaternion> rotations;
	private Dictionary<string,Vector3> positions;
	public float smoothFromRagdollOverSeconds;
	public float smoothAmount;  // Reaches 1 when finished smoothing
	/// <summary>
	/// Seconds since PlayAnimFromRagdoll reset it; LateUpdate divides it by
	/// smoothFromRagdollOverSeconds to get smoothAmount.
	/// </summary>
	public float smoothCounter;
	private bool smoothFromRagdoll;
	private float groundY = 0.03f;
	private Transform l_foot;
	private Transform r_foot;
	private Animation receiveAnimation;
	private bool isShouldStartUpdate;
	private Vector3 rootBonePos;
	private Quaternion rootBoneRot;
	private bool stopFlag;
	private RaycastHit l_hit;
	private RaycastHit r_hit;
	private PublicSenceData senceData;
	/// <summary>
	/// Filled once by InitialBone; every smoothing and dictionary method loops over this list.
	/// </summary>
	private List<Transform>bones=new List<Transform> ();
	public static RagdollSmothToAnimation instance=null;
	private Transform playerTransform;
	public static bool aniCross;
	public static bool shouldStand;

	/// <summary>
	/// Needs Camera.main to carry PublicSenceData and this object to have a direct child named
	/// "player"; registering instance lets the scene manager null it later through
	/// ClearStaticReference.
	/// </summary>
	void  Start (){
		instance = this;
		rotations=new Dictionary<string,Quaternion> ();
		positions=new Dictionary<string, Vector3> ();
		senceData = Camera.main.GetComponent<PublicSenceData> ();
		l_foot = senceData.l_foot;
		r_foot = senceData.r_foot;
		playerTransform = transform.FindChild ("player");
		SwitchToSelectSceneMag.Instance.RegisterStaticReference (instance);
		InitialBone (senceData.player);
	}

	public void ClearStaticReference ()
	{
		instance = null;	
	}

	/// <summary>
	/// Animation has already been evaluated when LateUpdate runs, so the bones hold the animated
	/// pose here; each frame blends from the stored pose toward it and then stores the blend, so
	/// the next frame starts from what was shown.
	/// </summary>
	void  LateUpdate (){

        if (ExecuteEnter.IsStopRun)
        {
            return;
        }
        if (stopFlag)
        {
            return;
        }
		if (isShouldStartUpdate&&smoothFromRagdoll) 
		{
				// The flags are cleared here, but the rest of the block still runs this frame with
				// a weight of at least 1, so the bones land on the animated pose.
				if (smoothAmount >= 1) 
			{

				shouldStand = true;
				smoothFromRagdoll = false;
                if (!PlayerSmothAtkState<Player>.inSmoothAttk)
                {
                    DispatchMessage.Instance().MessageDispatch(0, 0, Message.STANDUP_TO_STAND, 0, null);
                }
				isShouldStartUpdate=false;
			}
                SmoothBoneRotations(playerTransform);
                SmoothBonePostions(playerTransform);
				// The weight is computed before the counter advances, so the first frame uses 0
				// and keeps the recorded ragdoll pose; with a duration of 2 seconds and a counter
				// of 1.0 the weight is 0.5.
				smoothAmount = smoothCounter / smoothFromRagdollOverSeconds;
				smoothCounter += Time.deltaTime;
                UpdateBoneRotationsDictionary(playerTransform);
                UpdateBonePositionsDictionary(playerTransform);
		}
	}

	/// <summary>
	/// Walks the hierarchy with a stack, descending only into children tagged "root" or
	/// "collision", so a tagged bone under an untagged one is never collected; a start transform
	/// with no children leaves the list empty.
	/// </summary>
	void InitialBone(Transform bone)
	{
		Stack<Transform>b_stack=new Stack<Transform> ();
		Transform tmp = bone;
		b_stack.Push (tmp);
		while (tmp.childCount>0&&b_stack.Count>0) {
			for(int i=0;i<tmp.childCount;i++)
			{
				if(tmp.GetChild(i).CompareTag("root")||tmp.GetChild(i).CompareTag("collision"))
				{
						bones.Add(tmp.GetChild(i));
					if(tmp.GetChild(i).childCount>0)
					{
						b_stack.Push(tmp.GetChild(i));
					}
				}
			}
			// The start transform sits at the bottom of the stack and is popped last, which
			// empties the stack and ends the loop.
			tmp=b_stack.Pop();
		}
	}

    public void SetShouldStartUpdate(bool tmp)
    {
        isShouldStartUpdate = tmp;
    }
	
	/// <summary>
	/// Arms LateUpdate's smoothing; CrossFadeAnim calls AssignPos right after, so the dictionaries
	/// are filled before the first smoothing frame reads them.
	/// </summary>
	void  PlayAnimFromRagdoll (float overSeconds){
		smoothFromRagdoll = true;

		smoothCounter = 0;
		smoothAmount = 0;
		smoothFromRagdollOverSeconds = overSeconds;
		isShouldStartUpdate = true; 
	}

	/// <summary>
	/// Smoothing is set up only when nothing is playing. When another clip is playing, the pose is
	/// re-anchored and cross-faded without resetting the counters. If aniName is already playing,
	/// only shouldStand is cleared.
	/// </summary>
	public void CrossFadeAnim(Animation myAnimation,float overSeconds,string aniName)
	{
        shouldStand = false;
		if(!myAnimation.isPlaying)
		{
			// CopyPos must come before AssignPos: it saves the pelvis pose and moves the parent,
			// and AssignPos restores that saved pose afterwards.
			CopyPos (playerTransform);
            PlayAnimFromRagdoll(overSeconds);
			AssignPos (playerTransform);
			myAnimation.Play (aniName);
			
		}else
		{
		if(!myAnimation.IsPlaying(aniName))
		{
		CopyPos(playerTransform);
	    AssignPos(playerTransform);
		myAnimation.CrossFade(aniName,overSeconds);
		aniCross=true;
            }
    }

 }
    
    void Change()
    {
        DispatchMessage.Instance().MessageDispatch(0, 0, Message.STANDUP_TO_STAND, 0, null);
    }

	void  UpdateBoneRotationsDictionary (Transform bone){

		for (int i = 0; i < bones.Count; ++i) {
			rotations [bones [i].name] = bones [i].localRotation;
		}
	}

	/// <summary>
	/// Slerp clamps the weight to 0..1, so weights past 1 give the animated rotation.
	/// </summary>
	void  SmoothBoneRotations (Transform bone){

		for (int i = 0; i < bones.Count; ++i) {
			Quaternion tmp=Quaternion.Slerp(rotations [bones[i].name] , bones[i].localRotation, smoothAmount);
			bones [i].localRotation=tmp;
		}
	}

	/// <summary>
	/// Same blend as the rotations; Lerp also clamps the weight.
	/// </summary>
	void  SmoothBonePostions (Transform bone){
		
		for (int i = 0; i < bones.Count; ++i) {
			Vector3 tmp=Vector3.Lerp(positions [bones[i].name] , bones[i].localPosition, smoothAmount);
			bones [i].localPosition=tmp;
		}
	}

	void  UpdateBonePositionsDictionary (Transform bone){

		for (int i =0; i < bones.Count; ++i) {
			positions [bones [i].name] = bones [i].localPosition;
		}
	}

	/// <summary>
	/// Casts a ray 100 units down from each foot, against layers 15 and 11, or only layer 20 when
	/// loaded level is 5. The object moves only when both rays hit.
	/// </summary>
	void StandPos()
	{
		Vector3 pos=Vector3.zero;
		Vector3 direction=new Vector3(0,-1,0);
		int layer = 1 << 15 | 1 << 11 ;
		float dis = 100f;
		if(Application.loadedLevel==5)
		{
			layer=1<<20;
		}
		if(Physics.Raycast(l_foot.position,direction,out l_hit,dis,layer))
		{
			if(Physics.Raycast(r_foot.position,direction,out r_hit,dis,layer))
			{
				// When both colliders share a tag, the lower hit wins; otherwise the higher one
				// does. For example, left at 0.1 and right at 0.4 on the same tag gives 0.1, and
				// on different tags gives 0.4.
				if(l_hit.point.y<r_hit.point.y)
				{
					if(r_hit.collider.CompareTag(l_hit.collider.tag))
					{
						pos=l_hit.point;
					}else
					{
		               pos=r_hit.point;
					}
				}else
				{
					if(r_hit.collider.CompareTag(l_hit.collider.tag))
					{
						pos=r_hit.point;
					}else
					{
		               pos=l_hit.point;
					}
				}
				// A root below -0.5 overrides the ground height with -2.
				if (senceData.root.position.y < -0.5f) {
					pos.y = -2.0f;
				}
				transform.position=new Vector3(transform.position.x,pos.y,transform.position.z);
				// Only the height is changed; the rotation is reset to zero.
				transform.eulerAngles=Vector3.zero;
			}
		}
	}

    /// <summary>
    /// Uses the same foot raycasts and hit choice as StandPos. If either ray misses, pos stays
    /// zero, so the player is placed at height 0, or at -2 when the root is below -0.5.
    /// </summary>
    void CopyPos(Transform bone)
    {

        Transform myBone = bone.FindChild("Bip001");
        rootBonePos = myBone.position;
        rootBoneRot = myBone.rotation;
        Vector3 pos = Vector3.zero;
        int layer = 1 << 15 | 1 << 11;
        float dis = 100f;
        if (Application.loadedLevel == 5)
        {
            layer = 1 << 20;
        }
        if (Physics.Raycast(l_foot.position, Vector3.down, out l_hit, dis, layer))
        {
            if (Physics.Raycast(r_foot.position, Vector3.down, out r_hit, dis, layer))
            {
                if (l_hit.point.y < r_hit.point.y)
                {
                    if (r_hit.collider.CompareTag(l_hit.collider.tag))
                    {
                        pos = l_hit.point;
                    }
                    else
                    {
                        pos = r_hit.point;
                    }
                }
                else
                {
                    if (r_hit.collider.CompareTag(l_hit.collider.tag))
                    {
                        pos = r_hit.point;
                    }
                    else
                    {
                        pos = l_hit.point;
                    }
                }
              
            }
        }
        if (senceData.root.position.y < -0.5f)
        {
            pos.y = -2.0f;
        }
        // Moving the parent also drags Bip001 along in world space; AssignPos later puts Bip001
        // back at the saved world pose.
        playerTransform.position = new Vector3(rootBonePos.x, pos.y, rootBonePos.z);
    }

    /// <summary>
    /// Restores the pelvis to its pre-move world pose so the body does not visibly jump. It then
    /// records the pose as the blend start and allows LateUpdate to run.
    /// </summary>
    void AssignPos(Transform bone)
    {
        Transform myBonePos = bone.FindChild("Bip001");
        myBonePos.position = rootBonePos;
        myBonePos.rotation = rootBoneRot;
        UpdateBonePositionsDictionary(playerTransform);
        UpdateBoneRotationsDictionary(playerTransform);
        isShouldStartUpdate = true;
    }
}
