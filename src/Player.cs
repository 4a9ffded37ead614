/*
 * Wraps the player's finite state machine. The constructor starts it in StartAttackState with
 * GlobalCameraState as the global state. Update, LateUpdate and FixedUpdate forward to the
 * machine, and HandleMessage routes telegrams to it. The class also tracks a life value and
 * exposes the most recently constructed instance statically.
 */
using UnityEngine;

public class Player : BaseEntity
{
	// Player FSM
	private StateMachine<Player> stateMachine;
    private int life = 60;
	private int myLife = 4;

	//单例
	public static Player instance;

    public MonoBehaviour executeEnter;
	
	public Player (int id, MonoBehaviour executeEnter): base(id)
	{
		instance = this;
		
		// 创建状态机
		stateMachine = new StateMachine<Player>(this);
		// 设置总是执行的状态，初始状态，失败状态
		stateMachine.SetCurrentState(StartAttackState<Player>.Instance());
        stateMachine.SetGlobalState(GlobalCameraState<Player>.Instance());
        
		SwitchToSelectSceneMag.Instance.RegisterStaticReference(instance);
	}


	public int Life
	{
		get
		{
			return life;
		}
	}

	public int MyLife
	{
		get
		{
			return myLife;
		}
	}

	//每帧状态机执行的
	public void Update()
	{
		stateMachine.Update();
	}
	
	public void LateUpdate()
	{
		stateMachine.LateUpdate();;
	}

    public void FixedUpdate()
    {
        stateMachine.FixedUpdate();
    }
	
    //execute的板定的state
	public StateMachine<Player> GetFSM()
	{
		return stateMachine;
	}
	
	//接受消息使用的
	public override bool HandleMessage (ref Telegram message)
	{
		return stateMachine.HandleMessage(ref message);
	}

	//场景切换的时候把静态的_instance 清空
	public virtual void ClearStaticReference()
	{
		instance = null;
	}

    public int GetLife()
    {
        return life;
    }

    public void SetLife()
    {
        life = 60;
    }

    public void AttackLife(int damage)
    {
        // Life is not clamped and can go below zero. AttackSelf subtracts the same way, and
        // SetLife restores the value to 60.
        life = life - damage;
    }

    public void AttackSelf( int damage)
    {
        life = life - damage;
    }
}
