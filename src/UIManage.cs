/*
 * Wraps a StateMachine<UIManage> in an entity. The constructor installs GameUIShowMag as the
 * global state, Update steps the machine once per call, and HandleMessage routes telegrams to it.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// Inherit from entity;
/// </summary>
public class UIManage : BaseEntity {
    private StateMachine<UIManage> stateMachine;
    
    #region constructor
    public UIManage(int id):base(id) {
        stateMachine = new StateMachine<UIManage>(this);
        stateMachine.SetGlobalState(GameUIShowMag<UIManage>.Instance());
    }
    #endregion
    
    #region called each time of frame;
    
    public void Update() {
        stateMachine.Update();
    }
    #endregion
    
    public StateMachine<UIManage> GetFSM() {
        return stateMachine;
    }
    
    public override bool HandleMessage(ref Telegram message) {
        return stateMachine.HandleMessage(ref message);
    }
}
