/*
 * Board weapon that turns about y toward targetEuler each frame until the turn stalls. It then
 * recycles itself after 0.2 s and, if no finger is touching, sends TO_NULL_WEAPON.
 */
using UnityEngine;

public class BoardControl : MonoBehaviour {
	
	private Transform myTrans;
	
	private PublicWeaponData weaponData;
	
	public bool equal;									//判断板子方向旋转是否允许攻击标志
	
	private float speed = 30f;					//旋转速度
	public float targetEuler = -179f;			//目标欧拉角
	
	private float previousEuler = 10f;			//用于与当前欧拉角比较，如果相差很小则退出
	
	/// <summary>
	/// Set on disable so the next enable resets the rotation once.
	/// </summary>
	private bool disable = true;				//退出的时候，第一次重新激活的时候
	
	void Awake ()
	{
		myTrans = transform;
	}
	
	void OnEnable()
	{
		if(disable){
			myTrans.eulerAngles = Vector3.zero;
			disable = false;
		}
	}
	
	// Use this for initialization
	void Start () {
		weaponData = Camera.main.GetComponent<PublicWeaponData>();
	}
	
	// Update is called once per frame
	void Update () {
		if (!equal)
		{
			Attack();
		}
	}
	
	public void Attack()
	{
		previousEuler = myTrans.eulerAngles.y;			//记录上一次欧拉角
		
		//板子绕y轴旋转
		myTrans.eulerAngles = new Vector3(myTrans.eulerAngles.x, Mathf.MoveTowardsAngle(myTrans.eulerAngles.y, targetEuler, speed), myTrans.eulerAngles.z);
		
		// A change under 0.01 degree means the target is reached. Setting equal stops Update from
		// calling Attack again.
		if (Mathf.Abs(myTrans.eulerAngles.y - previousEuler) < 0.01f)
		{
			Invoke("CloseBoard", 0.2f);
			HelpStand.instance.StandHandle(1f, null, 0);
			equal = true;
		}
		
	}
	
	private void CloseBoard()
	{
		weaponData.RecycleWeapon(myTrans);
		
		if (Input.touchCount <= 0)
		{
			DispatchMessage.Instance().MessageDispatch((int)EntityName.m_weapon, (int)EntityName.m_weapon, Message.TO_NULL_WEAPON, 0.0, null);
		}
	}
	
	void OnDisable()
	{
		//取消所有正在等待执行的Invoke
		CancelInvoke();
		
		disable = true;
		equal = false;
	}
}
