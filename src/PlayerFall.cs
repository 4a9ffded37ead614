/*
 * Watches for the player being on a roof. Once GlobalCameraManage reports this, it polls every 0.1
 * s with a 20-unit downward ray on layer 11 until the ray hits a collider tagged "ground". It then
 * activates the ragdoll, sends Stand_To_InAttack and asks HelpStand to wait for the player to
 * land.
 */
using UnityEngine;
using System.Collections;

public class PlayerFall : MonoBehaviour
{
    private Transform playerTrans;

    private const float fallIp = -4.8f;
    private bool inTest = false;

	private PublicSenceData senceData;
	
	void Awake()
	{
	}
	
	void Start () {
	    senceData = Camera.main.GetComponent<PublicSenceData>();
		
		playerTrans = senceData.player;
	}
	
	void Update()
	{
	    //设置玩家的坠落高度
	    //*******屋顶
		if (GlobalCameraManage.Instance != null)
		{
			if (!inTest && GlobalCameraManage.Instance.PlayerInRoof())
			{
				// inTest stops a second coroutine from starting while one is polling. It is
				// cleared at the end, so a later roof visit can trigger again.
				inTest = true;
				StartCoroutine(TestPlayerFall());
			}
		}
	}
	
	/// <summary>
	/// 屋顶随机坠落
	/// </summary>
	/// <returns></returns>
	private IEnumerator TestPlayerFall()
    {
		bool fall = false;
		
		while(!fall)
		{
			yield return new WaitForSeconds(0.1f);
			RaycastHit hit;
			if(Physics.Raycast(senceData.root.position,-Vector3.up, out hit, 20f, 1 << 11) )
			{
				if(hit.collider.CompareTag("ground"))
				{
					fall = true;
					PlayerRagdollControl.Instance.ActiveRagdoll(senceData.player, true);
					break;
				}
			}
		}
		DispatchMessage.Instance().MessageDispatch(0, 0, Message.Stand_To_InAttack, 0, null);
        HelpStand.instance.StandHandle(2f);
		inTest = false;
	}
}
