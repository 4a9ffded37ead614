/*
 * Animates four side pieces together with position tweens. SetTweenMode and SetTweenFromAndDur
 * make them pulse ping-pong from 18 units out over 0.08s, and OpenShotStar plays them forward.
 * CloseShotStar switches to a single reverse run from 15 units out over 0.1s, and SetColor tints
 * all four widgets.
 */
using UnityEngine;

public class ShotStarUIManage : MonoBehaviour
{
    public TweenPosition topTweenPos;
    public TweenPosition bottomTweenPos;
    public TweenPosition leftTweenPos;
    public TweenPosition rightTweenPos;

    /// <summary>
    /// Offsets along each piece's own direction: top starts at (0, mid, 0) and left at (-mid, 0,
    /// 0).
    /// </summary>
    private int min = 15;
    private int mid = 18;
    private int max = 25;
    private float shortDur = 0.08f;
    private float longDur = 0.1f;

    void Start()
    {

    }

    void Update()
    {

    }

    public void OpenShotStar()
    {
        topTweenPos.PlayForward();
        bottomTweenPos.PlayForward();
        leftTweenPos.PlayForward();
        rightTweenPos.PlayForward();
    }

    /// <summary>
    /// Changes only the style; from and duration are set separately.
    /// </summary>
    public void SetTweenMode()
    {
        topTweenPos.style = UITweener.Style.PingPong;
        bottomTweenPos.style = UITweener.Style.PingPong;
        leftTweenPos.style = UITweener.Style.PingPong;
        rightTweenPos.style = UITweener.Style.PingPong;
    }

    public void SetTweenFromAndDur()
    {
        topTweenPos.from = Vector3.up * mid;
        bottomTweenPos.from = Vector3.down * mid;
        leftTweenPos.from = Vector3.left * mid;
        rightTweenPos.from = Vector3.right * mid;

        topTweenPos.duration = shortDur;
        bottomTweenPos.duration = shortDur;
        leftTweenPos.duration = shortDur;
        rightTweenPos.duration = shortDur;
    }

    public void SetColor(Color color)
    {
        topTweenPos.GetComponent<UIWidget>().color = color;
        bottomTweenPos.GetComponent<UIWidget>().color = color;
        leftTweenPos.GetComponent<UIWidget>().color = color;
        rightTweenPos.GetComponent<UIWidget>().color = color;
    }

    /// <summary>
    /// Style goes back to Once before the reverse run, so the pieces move once toward their 15-unit
    /// offsets and stop instead of pulsing.
    /// </summary>
    public void CloseShotStar()
    {
        topTweenPos.style = UITweener.Style.Once;
        bottomTweenPos.style = UITweener.Style.Once;
        leftTweenPos.style = UITweener.Style.Once;
        rightTweenPos.style = UITweener.Style.Once;

        topTweenPos.from = Vector3.up * min;
        bottomTweenPos.from = Vector3.down * min;
        leftTweenPos.from = Vector3.left * min;
        rightTweenPos.from = Vector3.right * min;

        topTweenPos.duration = longDur;
        bottomTweenPos.duration = longDur;
        leftTweenPos.duration = longDur;
        rightTweenPos.duration = longDur;

        topTweenPos.PlayReverse();
        bottomTweenPos.PlayReverse();
        leftTweenPos.PlayReverse();
        rightTweenPos.PlayReverse();
    }
}
