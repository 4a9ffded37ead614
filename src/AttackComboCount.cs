/*
 * Keeps a running hit combo shown on two labels and hides the display after a second with no new
 * hit. ShowComboCount adds to the count and resets the idle timer that Update advances. It also
 * starts a short scale-up tween, at most once every 0.2 seconds, and FinishScale plays each tween
 * back down faster when it finishes. OnEnable resets the count and timers, so each time the object
 * is enabled the combo starts over.
 */
using UnityEngine;

public class AttackComboCount : MonoBehaviour
{

    [SerializeField]
    private UILabel					comboLabel;
    [SerializeField]
    private TweenScale				comboTweenSca;
    [SerializeField]
    private UILabel					shadowLabel;
    [SerializeField]
    private TweenScale				shadowTweenSca;
    [SerializeField]
    private UILabel comboTex;

    private float					enableTime;
    private float					intervalTime;
    /// <summary>
    /// Seconds with no ShowComboCount call before Update hides the display.
    /// </summary>
    private const float				maxIntervalTime = 1;

    private const float				comboTweenScaDur = 0.2f;

    private Transform				myTransform;

    private int						comboCount;
    private float					lastPlayTime;

    GameObject                      coinPre;
    GameObject                      coinIns;

    private PublicSenceData     senceData;

    void Start()
    {
        myTransform = transform;
        // Start runs once per component, so FinishScale is hooked up once rather than on every
        // enable.
        comboTweenSca.AddOnFinished(new EventDelegate(FinishScale));
        shadowTweenSca.AddOnFinished(new EventDelegate(FinishScale));

        coinPre = Resources.Load("Coin", typeof(GameObject)) as GameObject;

        senceData = Camera.main.GetComponent<PublicSenceData>();
    }

    void Update()
    {
        // For example, with hits at 0.0 and 0.8 seconds the display hides only once 1.8 seconds
        // have passed. Deactivating this object also stops Update, so the timer halts while
        // hidden.
        intervalTime += Time.deltaTime;
        if (intervalTime > maxIntervalTime)
        {
            NGUITools.SetActive(myTransform.gameObject, false);
            NGUITools.SetActive(shadowLabel.gameObject, false);
            NGUITools.SetActive(comboTex.gameObject, false);
        }
    }

    void OnEnable()
    {
        enableTime = Time.time;
        // Zero lets the first hit after enabling start the tween once the game has run for more
        // than 0.2 seconds.
        lastPlayTime = 0;
        intervalTime = 0.0f;
        comboCount = 0;
    }

    public void ShowComboCount(int count)
    {
        comboCount += count;
        GameVar.SetComboPointCount(comboCount);
        intervalTime = 0.0f;
        comboLabel.text = comboCount + "\n";
        shadowLabel.text = comboCount + string.Empty;

        NGUITools.SetActive(comboTex.gameObject, true);

        // The labels update on every hit, but the tween restarts only after the throttle: hits at
        // 5.00, 5.10 and 5.25 play it at 5.00, skip it at 5.10 (0.10 is not above 0.2) and play it
        // again at 5.25.
        if (Time.time - lastPlayTime > comboTweenScaDur)
        {
            comboTweenSca.duration = comboTweenScaDur;
            comboTweenSca.PlayForward();
            shadowTweenSca.duration = comboTweenScaDur;
            shadowTweenSca.PlayForward();
            lastPlayTime = Time.time;
        }
    }

    void FinishScale()
    {
        // The shrink runs in 0.1 seconds, half the 0.2-second grow.
        comboTweenSca.duration = 0.1f;
        comboTweenSca.PlayReverse();
        shadowTweenSca.duration = 0.1f;
        shadowTweenSca.PlayReverse();
    }

    /// <summary>
    /// Hides the same three objects as the idle timeout, but immediately. The count itself resets
    /// on the next OnEnable.
    /// </summary>
    public void CloseComboCount()
    {
        NGUITools.SetActive(myTransform.gameObject, false);
        NGUITools.SetActive(shadowLabel.gameObject, false);
        NGUITools.SetActive(comboTex.gameObject, false);
    }
}
