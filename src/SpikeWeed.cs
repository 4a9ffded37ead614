/*
 * Runs a ground spike trap. Each activation lowers the spike to its start position and begins a 10
 * s lifetime, after which Update hands the object back to the trap pool. The first matching
 * trigger contact per activation plays the looping stab animation.
 */
using UnityEngine;

public class SpikeWeed : MonoBehaviour
{
    private PublicWeaponData weaponData;

	public Animation myAni;

    private bool attack;

    public Transform spike;
    //僅啓用一次，所以開始相等
    private float enableTime;
    private float duration = 10;
    private Vector3 localPos = new Vector3(0, -0.8310874f, 0);

    public Renderer[] renders;

    void OnEnable()
    {        
        attack = false;
        spike.localPosition = localPos;
        enableTime = Time.time;
    }
    // Use this for initialization
    void Start()
    {
        myAni["StabAni"].wrapMode = WrapMode.Loop;
        weaponData = Camera.main.GetComponent<PublicWeaponData>();
    }

    // Update is called once per frame
    void Update()
    {
        // The lifetime counts from the latest OnEnable, so a re-enabled trap gets a fresh 10 s.
        if(Time.time - enableTime > duration)
        {
            weaponData.trapPool.RecycleTrap(PublicWeaponData.WeaponID.TrapGround_ID, transform);
        }
    }
    private void OnTriggerEnter(Collider other)
    {
        if (attack)
        {
            return;
        }
        // && binds tighter than ||, so the stand or walk state check applies only to PlayerExtra;
        // the root and collision tags trigger in any state.
        if ((other.CompareTag("PlayerExtra")) && 
            (ExecuteEnter.Instance.GetCurrentState() is StandState<Player> || ExecuteEnter.Instance.GetCurrentState() is PlayerWalkState<Player>) || other.CompareTag("root") || other.CompareTag("collision"))
        {
            attack = true;
            myAni.Play("StabAni");
        }
    }

}
