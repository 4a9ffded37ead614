/*
 * Throttles and spawns floating damage labels. Update reopens a single show slot every half second
 * and ShowDamage consumes it, so at most one label appears per interval and extra calls are
 * dropped. The label comes from UIPool. It is placed by mapping the target through the main camera
 * to screen space, then through the UI camera into UI world space. It is set to rise, fade and
 * grow before Open starts it.
 */
using UnityEngine;

public class AttackTypeShow : MonoBehaviour
{
    const float dis = 100;
    const int min = 0;
    const int max = 50;
    const int bound = 40;
    const float mul = 1.5f;
    const float duration = 0.5f;
    const float gapTime = 0.5f;

    float timer;
    float previousTime;
    bool showable;
    float posDelay;
    float scaleDur = 0.1f;
    float scaleDelay = 0.1f;
    float posDur = 0.8f;
    float alpDur = 0.5f;
    float alpDelay = 0.3f;

    void Start()
    {
    }
    void Update()
    {
        // previousTime starts at 0, so the first label can show only after half a second of play.
        if (Time.time - previousTime > gapTime)
        {
            showable = true;
            previousTime = Time.time;
        }
    }

    public void ShowDamage(Transform target, int damage = 1, bool isKeyAttack = false)
    {
        if (!showable)
        {
            return;
        }
        showable = false;
        int realDamage = damage;
        Vector3 viewPos = Camera.main.WorldToScreenPoint(target.position);
        // Converts the main-camera screen point into the UI camera's world space, so the label
        // sits over the target.
        Vector3 worldPos = UICamera.currentCamera.ScreenToWorldPoint(viewPos);
        UILabel critiLabel = UIPool.Instance.GetUI(UIType.Criti_Attack_Label).GetComponent<UILabel>();
        ShowAttackLabel(worldPos, critiLabel, damage, target);
    }

    void ShowAttackLabel(Vector3 targetPos, UILabel label, int damage, Transform target)
    {
        AttackShowLabelBase labelBase = label.GetComponent<AttackShowLabelBase>();
        // The label rises 100 units over 0.8s, fades 1 to 0 over 0.5s after a 0.3s delay, and
        // grows to 1.5x over 0.1s after a 0.1s delay.
        labelBase.InitialTweenPos(targetPos, targetPos + Vector3.up * dis, posDur, posDelay);
        labelBase.InitialTweenAlpha(1, 0, alpDur, alpDelay);
        labelBase.InitialTweenSca(Vector3.one, Vector3.one * mul, scaleDur, scaleDelay);
        labelBase.SetFollow(target);
        // For example, a damage of 25 shows "-25".
        string text = "-" + damage;
        labelBase.SetText(text);
        labelBase.Open();
    }
}
