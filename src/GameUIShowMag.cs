/*
 * Global state of UIManage's state machine. Only Instance can create it, and it is registered with
 * SwitchToSelectSceneMag so that ClearStateInstance can drop it.
 */
using UnityEngine;

public class GameUIShowMag<entity_type> : State<entity_type> 
where entity_type : UIManage {
    private static GameUIShowMag<entity_type> instance = null;
    
    private GameUIShowMag() { }
    
    public override void Enter(entity_type player) {
        base.Enter(player);
    }
    
    public override void Execute(entity_type player) {
        base.Execute(player);
    }
    
    public override void Exit(entity_type player) {
        base.Exit(player);
    }
    
    public override bool OnMessage(entity_type player, ref Telegram message) {
        // A LIFE_IS_CHANGE telegram refreshes the in-game UI; every message then goes to the base
        // state, whose result is returned.
        if(message.msg == Message.LIFE_IS_CHANGE) {
            GameRunUIManage.Instance.UpdateGameRunUI();
        }
        return base.OnMessage(player, ref message);
    }
   
    public static GameUIShowMag<entity_type> Instance() {
        if(instance == null) {
            instance = new GameUIShowMag<entity_type>();
            SwitchToSelectSceneMag.Instance.RegisterStaticReference(GameUIShowMag<UIManage>.instance);
        }
        return instance;
    }

    public override void ClearStateInstance() {
        base.ClearStateInstance();
        instance = null;
    }
}
