/*
 * Scene helper, published statically in Start, that swaps one GameUISwitch panel out and another
 * in.
 */
using UnityEngine;

public class GameUISwitchMag : MonoBehaviour, IClearInterface {
    public static GameUISwitchMag instance;
    
    void Start() {
        instance = this;
        SwitchToSelectSceneMag.Instance.RegisterStaticReference(instance);
    }

    public void ClearStaticReference() {
        instance = null;
    }
    
    void Update() {
        
    }

    /// <summary>
    /// The outgoing alpha fades over 0.1 s and its position reverses after that delay. The incoming
    /// panel moves at once and fades in over 1 s after 0.1 s.
    /// </summary>
    public void SwitchUIState(GameUISwitch current, GameUISwitch next) {
        current.tweenAlp.delay = 0f;
        current.tweenAlp.duration = 0.1f;
        current.tweenPos.delay = 0.1f;
        current.tweenPos.duration = 0.1f;
        current.tweenPos.PlayReverse();
        current.tweenAlp.PlayReverse();

        next.tweenAlp.delay = 0.1f;
        next.tweenAlp.duration = 1f;
        next.tweenPos.delay = 0f;
        next.tweenPos.duration = 0.1f;
        next.tweenPos.PlayForward();
        next.tweenAlp.PlayForward();
    }

    private void InitialUIState() {
        
    }
}
