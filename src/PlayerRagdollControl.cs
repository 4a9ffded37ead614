/*
 * Switches the player between two physics modes. ActiveRagdoll makes the root body kinematic with
 * a trigger collider and hands physics to the bone rigidbodies and colliders. CloseRagdoll does
 * the reverse: the root moves physically and the bones become kinematic triggers. Initial fills
 * the bone lists at Start. The collider helpers toggle trigger flags on the root or on its
 * descendants and set the attack collider the opposite way.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerRagdollControl : MonoBehaviour, IClearInterface
{
    public static PlayerRagdollControl Instance;
    public Transform testTransform;
    private Transform player;
    public Collider attack;
    private List<Rigidbody> boneRig = new List<Rigidbody>();
    private List<Collider> boneColl = new List<Collider>();
    private PublicSenceData senceData;
    private GameObject leftLegs;
    private GameObject rightLegs;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        senceData = Camera.main.GetComponent<PublicSenceData>();
        player = senceData.player;
        // The bone lists are still empty at this point, so this call only changes the root's
        // rigidbody and collider; Initial fills the lists a few lines below.
        CloseRagdoll(senceData.player);
        SwitchToSelectSceneMag.Instance.RegisterStaticReference(Instance);
        leftLegs = GameObject.Find("Bip001 L Thigh");
        rightLegs = GameObject.Find("Bip001 R Thigh");
        Instance.Initial(senceData.player);
    }

    public void ClearStaticReference()
    {
        Instance = null;
    }

    /// <summary>
    /// The thigh bones are looked up by name at Start; if a name is not found, the field stays null
    /// and that leg is skipped.
    /// </summary>
    public void SetLegWeightLess()
    {
        LegWeightless(leftLegs);
        LegWeightless(rightLegs);
    }

    public void LegWeightless( GameObject bone )
    {
        // Follows only the first child at each level down the chain, so sibling branches below a
        // bone are not changed.
        while(bone != null)
        {
            if (bone.rigidbody)
            {
                bone.rigidbody.useGravity = false;
            }
            if(bone.transform.childCount > 0)
            {
                bone = bone.transform.GetChild(0).gameObject;
            }
            else
            {
                break;
            }
        }
    }

    private void Initial(Transform bone)
    {
        // Uses an explicit stack instead of recursion. Only the children of each visited node are
        // examined, so the root's own body and collider are never added to the lists.
        Stack<Transform> childStack = new Stack<Transform>();
        Transform trans = bone;
        childStack.Push(trans);
        while (trans.childCount > 0 && childStack.Count > 0)
        {
            for (int i = 0; i < trans.childCount; i++)
            {
                Transform childTransform = trans.GetChild(i);
                if (childTransform.rigidbody)
                {
                    boneRig.Add(childTransform.rigidbody);
                }
                if (childTransform.collider)
                {
                    boneColl.Add(childTransform.collider);
                }
                if (childTransform.childCount > 0)
                {
                    childStack.Push(childTransform);
                }
            }
            trans = childStack.Pop();
        }
    }

    public void CloseRagdoll(Transform bone, bool freeze = false)
    {
        bone.rigidbody.isKinematic = false;
        bone.rigidbody.useGravity = true;
        bone.collider.isTrigger = false;
        
        if (freeze)
        {
            // Freezing rotation and every position axis holds the root body still even though it
            // is non-kinematic with gravity on. GameEndState passes true for this before posing
            // the model.
            bone.rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ
                | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY;
        }
        // Bone colliders become triggers and bone bodies become kinematic without gravity, so the
        // bones stop reacting to physics.
        for (int i = 0; i < boneColl.Count; i++)
        {
            boneColl[i].isTrigger = true;
        }
        for (int i = 0; i < boneRig.Count; i++)
        {
            boneRig[i].useGravity = false;
            boneRig[i].isKinematic = true;
        }
    }

    public void ActiveRagdoll(Transform bone, bool useGravity )
    {
        // With the root kinematic and its collider a trigger, the bones carry the body. useGravity
        // applies to the root and to every listed bone.
        bone.rigidbody.isKinematic = true;
        bone.rigidbody.useGravity = useGravity;
        bone.collider.isTrigger = true;
        for (int i = 0; i < boneColl.Count; i++)
        {
            boneColl[i].isTrigger = false;
        }
        for (int i = 0; i < boneRig.Count; i++)
        {
            boneRig[i].isKinematic = false;
            boneRig[i].useGravity = useGravity;
        }
    }
    //外部
    public void CloseExternalCollider(Transform bone)
    {
        bone.collider.isTrigger = true;
    }
    public void OpenExternalCollier(Transform bone)
    {
        bone.collider.isTrigger = false;
    }
    //内部
    public void CloseInternalCollider(Transform bone)
    {
        Stack<Transform> childStack = new Stack<Transform>();
        Transform trans = bone;
        childStack.Push(trans);
        while (trans.childCount > 0 && childStack.Count > 0)
        {
            for (int i = 0; i < trans.childCount; i++)
            {
                if (trans.GetChild(i).collider)
                {
                    trans.GetChild(i).collider.isTrigger = true;
                }
                if (trans.GetChild(i).childCount > 0)
                {
                    childStack.Push(trans.GetChild(i));
                }
            }
            trans = childStack.Pop();
        }
        // After the descendants become triggers, the attack collider is made solid;
        // OpenInternalCollider below reverses both. attack is a public field and must be set
        // before either call.
        attack.isTrigger = false;
    }
    public void OpenInternalCollider(Transform bone)
    {
        Stack<Transform> childStack = new Stack<Transform>();
        Transform trans = bone;
        childStack.Push(trans);
        while (trans.childCount > 0 && childStack.Count > 0)
        {
            for (int i = 0; i < trans.childCount; i++)
            {
                if (trans.GetChild(i).collider)
                {
                    trans.GetChild(i).collider.isTrigger = false;
                }
                if (trans.GetChild(i).childCount > 0)
                {
                    childStack.Push(trans.GetChild(i));
                }
            }
            trans = childStack.Pop();
        }
        attack.isTrigger = true;
    }
}
