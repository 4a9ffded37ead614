/*
 * Drives the player from a ragdoll fall back into an animated attack. Enter turns the ragdoll on
 * and resets the RagdollSmothToAnimation helper. LateUpdate lets the body fall freely for duration
 * seconds, then has the helper blend the ragdoll pose into the "behit" clip. Once the helper's
 * smoothAmount passes 1, or it sets shouldStand, the state hands off to StandState. At medium
 * quality or higher, every fourth entry skips the ragdoll path and goes straight to
 * PlayerInAttackState.
 */
using UnityEngine;

//平滑攻击 从跌倒状态  平滑自己上身动画  到攻击状态
public class PlayerSmothAtkState<type>:State<type> where type:Player
{
	/// <summary>
	/// Lazily created shared instance returned by Instance and cleared by ClearStateInstance.
	/// </summary>
	static PlayerSmothAtkState<type> instance;
	PublicSenceData senceData;//缓存
	PublicWeaponData weaponData;//缓存
	Animation playerAni;
	/// <summary>
	/// Blend time for the crossfade into "behit"; Enter overwrites it with that clip's length minus
	/// 0.1 seconds.
	/// </summary>
	float crossDur=0.4f;
	public static bool inSmoothAttk;
	/// <summary>
	/// Seconds of free ragdoll fall before the crossfade into "behit" begins.
	/// </summary>
	public static float duration = 0.6f;
	/// <summary>
	/// Static, so the count survives ClearStateInstance; it is only advanced at medium quality or
	/// above.
	/// </summary>
	public static int attackCount;

	PlayerSmothAtkState ()
	{
		// Needs the main camera to carry both components when Instance is first called.
		senceData=Camera.main.GetComponent<PublicSenceData>();	
		weaponData=Camera.main.GetComponent<PublicWeaponData>();
	}

	public static PlayerSmothAtkState<type> Instance()
	{
		if(instance==null)
		{
			instance=new PlayerSmothAtkState<type>();
			
			SwitchToSelectSceneMag.Instance.RegisterStaticReference(PlayerSmothAtkState<Player>.instance);
		}
		
		return instance;
	}
	
	public override void Enter (type player)
	{
		if(GlobalInf.CurrentQuality>= Quality.Medium)
		{
			// Entries 1, 2 and 3 take the ragdoll path and entry 4 redirects; below medium quality
			// the counter is left alone.
			PlayerSmothAtkState<type>.attackCount++;
			if(PlayerSmothAtkState<type>.attackCount%4==0)
			{
				player.GetFSM().ChangeState(PlayerInAttackState<Player>.Instance());	
				HelpStand.instance.StandHandle(1.0f,null,0);
				// Returns before base.Enter, so inSmoothAttk is not raised on this path.
				return;
			}
		}
		
		//开始平滑攻击
		crossDur=senceData.player.animation["behit"].length-0.1f;
		
		PlayerSmothAtkState<type>.inSmoothAttk=true;
		
		base.Enter (player);
		
		playerAni=senceData.player_animation;
	
		// Stopping the animation leaves the pose to the ragdoll physics during the fall.
		playerAni.Stop();

		//启动玩家刚体
		PlayerRagdollControl.Instance.ActiveRagdoll(senceData.player,true);//active the ragdoll
		
		// Restarting the fall timer lets LateUpdate measure duration from this entry.
		timer=0;
		play=true;
		
		
		RagdollSmothToAnimation.aniCross=false;
		// The helper stays off during the fall; LateUpdate switches it on when the crossfade
		// starts.
		RagdollSmothToAnimation.instance.SetShouldStartUpdate(false);
		
	  hitInUp=0;
	

	playerAni["behit"].normalizedTime=0.0f;
	RagdollSmothToAnimation.instance.smoothAmount=0;
	// Zeroing smoothAmount and shouldStand keeps LateUpdate's finish check from firing on
	// leftovers of an earlier run.
	RagdollSmothToAnimation.shouldStand=false;
	}

	

	bool play;
	float  timer;
	int hitInUp=0;
	public override void LateUpdate (type player)
	{		
		if(GameVar.UniqueSkillMode==true)
		{
			RagdollSmothToAnimation.instance.SetShouldStartUpdate(false);

			RagdollSmothToAnimation.instance.smoothAmount=0;
		
			playerAni.Stop();
			player.GetFSM().ChangeState(PlayerInAttackState<Player>.Instance() );			
		}
		
	base.LateUpdate(player);
		
	// The timer only advances while the fall phase is active.
	if(play)
			timer+=Time.deltaTime;
		else
			timer=0;

		// With duration 0.6, the frame where the timer first exceeds 0.6 clears play, so the
		// crossfade starts exactly once.
		if(timer>duration&&play)
		{
			play=false;
			playerAni.wrapMode=WrapMode.Once;
			RagdollSmothToAnimation.instance.SetShouldStartUpdate(true);
			RagdollSmothToAnimation.instance.CrossFadeAnim(playerAni,crossDur,"behit");
		}
		else
		if(RagdollSmothToAnimation.instance.smoothAmount>1.0f||RagdollSmothToAnimation.shouldStand==true)
		{
			// The blend counts as done when smoothAmount exceeds 1 or shouldStand is set, and the
			// helper is reset before leaving.
			RagdollSmothToAnimation.instance.SetShouldStartUpdate(false);

			 RagdollSmothToAnimation.instance.smoothAmount=0;
			// After a win in endless mode the player stays in this state rather than standing.
			if(GameVar.inEndlessMode&&GameVar.gameWin)
			{
				return;
			}
			player.GetFSM().ChangeState(StandState<Player>.Instance() );
		}
	}
	
	
public override void Exit (type player)
	{
		//到达动作平滑结束点，结束攻击
		inSmoothAttk=false;
		base.Exit(player);
	}
	
public override bool OnMessage (type player, ref Telegram message)
	{		
		if(message.msg==Message.GameEndState){
			player.GetFSM().ChangeState(GameEndState<Player>.Instance());
			
		}else
		if(message.msg==Message.SmoothAttackToStand)
		{
			// Uses the same endless-mode win guard as LateUpdate before standing.
			if(!GameVar.inEndlessMode||!GameVar.gameWin)
			{
				player.GetFSM().ChangeState(StandState<Player>.Instance() );
			}
		}else
		if( message.msg==Message.Attack_To_StandUp && GameVar.inEndlessMode&&!GameVar.gameWin  && GameRunUIManage.reset)
		{
			// The reset flag is consumed here, so one reset yields one stand-up.
			GameRunUIManage.reset=false;	
			player.GetFSM().ChangeState(PlayerStandUpState<Player>.Instance());	

		}
		
	
	// Checked outside the if-else chain, so it runs whatever message matched above.
	if(GameVar.UniqueSkillMode==true && message.msg==Message.Stand_To_InAttack)
	{
		player.GetFSM().ChangeState(PlayerInAttackState<Player>.Instance());
	}

		return base.OnMessage (player, ref message);
	}
	

	public override void ClearStateInstance ()
	{
		base.ClearStateInstance ();
		// The next Instance call builds a fresh object and caches the scene data again; the static
		// fields keep their values.
		PlayerSmothAtkState<type>.instance=null;
	}
}
