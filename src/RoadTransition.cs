/*
 * Bounces the player off the edge barrier by pushing its extra collider upward while it stays in
 * the trigger.
 */
using UnityEngine;

public class RoadTransition : MonoBehaviour
{
    private Transform playerTrans;
    private PublicSenceData senceData;

    void Start()
    {
        senceData = Camera.main.GetComponent<PublicSenceData>();
        playerTrans = senceData.player;
    }

    void Update()
    {

    }

    void OnTriggerStay(Collider other)//当人在边缘的隔板处弹跳
    {
		
        if (other == null)
        {
            return;
        }
        if (other.collider.CompareTag("PlayerExtra"))
        {
            // Applies only while the player's current state is walking and only to a non-kinematic
            // rigidbody; the force is added on every physics step the contact lasts.
            if (ExecuteEnter.Instance.GetCurrentState() is PlayerWalkState<Player>)//人物状态为walk状态
            {
                if (other.rigidbody && !other.rigidbody.isKinematic)//如果人物不是休眠状态
                {
                    other.rigidbody.AddForce(Vector3.up * 500);//给一个跳跃之外的力
                }
            }
        }
    }
}
