/*
 * Pairs a position tween and an alpha tween for one panel. Forward starts the position tween
 * first, reverse starts the alpha tween first, and subclasses may override both.
 */
using UnityEngine;

public class GameUISwitch : MonoBehaviour {
    public TweenPosition tweenPos;
    public TweenAlpha tweenAlp;
   
    void Start() {
        
    }
    
    void Update() {
        
    }

    public virtual void MyPlayForwardTween() {
        tweenPos.PlayForward();
        tweenAlp.PlayForward();
    }

    public virtual void MyPlayReverseTween() {
        tweenAlp.PlayReverse();
        tweenPos.PlayReverse();
    }
}
