/*
 * Runs the result panel of a mini game. Opening plays a pop-in scale tween and fills the reward
 * sprite and count label for the current game type, and in scene 5 it also shows one icon per gift
 * won. Closing swells the panel and shrinks it away, then deactivates it. The tween steps chain
 * through Invoke, each timed to the tween before it, and CancelInvoke at each entry point drops a
 * half-finished chain.
 */
using UnityEngine;

public class SmallGameAccount : MonoBehaviour
{

    /// <summary>
    /// The peak scale of the pop, 1.2 times normal size.
    /// </summary>
    private const float scaleMul = 1.2f;

    private const float bgDur = 0.01f;

    /// <summary>
    /// 乌鸦浮现出来的时间
    /// </summary>
    private const float mainDur = 0.24f;

    /// <summary>
    /// 乌鸦浮现出来的时间
    /// </summary>
    private const float secMainDur = 0.14f;

    /// <summary>
    /// 在乌鸦浮现出来的时间基础上的延时
    /// </summary>
    private const float delayTime = 0.0f;

    public UILabel coinLabel;

    public TweenScale myTweenScale;

    public Transform bg;

    private Transform _myTransform;

    public UISprite[] props;

    public UISprite reward;

    public UIAtlas publicAtlas;

    void Awake()
    {
        _myTransform = transform;
    }

    public void SetCoinLabel()
    {
        if (ExecuteEnter.inSGameFace)
        {
            for (int i = 0; i < props.Length; i++)
            {
                props[i].gameObject.SetActiveRecursively(false);
            }

            // The experience total is reset first, so the label shows only this game's reward.
            GameVar.faceHitExp = 0.0f;

            GameWinUIManage.winTheGame = true;

            int reward = ReadConfigTable.GetRewardNum(2, GameVar.SGameHitCount);
            int level = (int)GameVar.GetLevels();

            // The reward is a percentage of the level's exp from the config table, with a floor of
            // 200. For example, exp 1000 at 15 gives 150, which is raised to 200.
            float gotReward = ReadConfigTable.PlayerLevelInfoDict[level].exp * reward / 100.0f;
            if (gotReward < 200)
            {
                gotReward = 200;
            }
            GameVar.SetLevels(gotReward);
            GameVar.faceHitExp += gotReward;

            this.reward.spriteName = "exp";
            this.reward.MakePixelPerfect();
            // Scales the sprite to a width of 110 while keeping its aspect, truncating to whole
            // pixels; for example, 220×100 becomes 110×50.
            float ratio = 110f / this.reward.width;
            this.reward.width = (int)(this.reward.width * ratio);
            this.reward.height = (int)(this.reward.height * ratio);

            coinLabel.text = ((int)GameVar.faceHitExp).ToString();
        }
        else if (Application.loadedLevel == 3)
        {
            for (int i = 0; i < props.Length; i++)
            {
                props[i].gameObject.SetActiveRecursively(false);
            }

            this.reward.spriteName = "ui_img_denglu_11";
            this.reward.MakePixelPerfect();
            float ratio = 110f / this.reward.width;
            this.reward.width = (int)(this.reward.width * ratio);
            this.reward.height = (int)(this.reward.height * ratio);

            coinLabel.text = GameVar.smallGameCoinCount.ToString();
        }
        else
        {
            // Other scenes only show the number of gifts as text.
            coinLabel.text = "Item * " + ThirdSGame.GiftIDs.Count.ToString();
        }
    }

    public void OpenSmallGamAccount()
    {
        CancelInvoke();
        PlayMainTweenScale();

        // Sets the label and credits the reward once, now.
        SetCoinLabel();
        // SetProp runs after SetCoinLabel and hides the reward sprite that SetCoinLabel filled.
        if (Application.loadedLevel == 5)
        {
            SetProp();
        }
    }

    public void CloseSmallGamAccount()
    {
        CancelInvoke();

        // Closing first swells the panel from 1 to 1.2 times over 0.14 s; CloseTweenScale then
        // shrinks it.
        SetMainTweenScale(Vector3.one, Vector3.one * scaleMul, secMainDur, delayTime);
        myTweenScale.PlayForward();

        Invoke("CloseTweenScale", myTweenScale.duration);
    }


    public void SetProp()
    {
        reward.gameObject.SetActiveRecursively(false);
        // Each gift fills the prop slot with the same index, so GiftIDs must not hold more entries
        // than props. An ID of -1 gets a placeholder sprite from the public atlas.
        for (int i = 0; i < ThirdSGame.GiftIDs.Count; i++)
        {
            int propID = ThirdSGame.GiftIDs[i];
            if (propID != -1)
            {
                props[i].spriteName = ReadConfigTable.PropInfoDict[propID].img;
            }
            else
            {
                props[i].atlas = publicAtlas;
                props[i].spriteName = "ui_img_denglu_11";
            }
        }

        int l = ThirdSGame.GiftIDs.Count;
        // Slots beyond the gift count are hidden.
        for (int i = l; i < props.Length; i++)
        {
            props[i].gameObject.active = false;
        }
    }


    public void MenuBtn()
    {
        SwitchToSelectSceneMag.Instance.LoadingScene(2);
    }

    public void OkBtn()
    {
        SwitchToSelectSceneMag.Instance.LoadingScene(2);
    }


    private void SetMainTweenScale(Vector3 from, Vector3 to, float duration = 1.0f, float delay = 0.0f)
    {
        myTweenScale.from = from;
        myTweenScale.to = to;
        myTweenScale.duration = duration;
        myTweenScale.delay = delay;
    }

    private void PlayMainTweenScale()
    {
        NGUITools.SetActive(bg.gameObject, true);

        // Grows from zero to 1.2 times over 0.24 s; RevMainTweenScale then settles it back.
        SetMainTweenScale(Vector3.zero, Vector3.one * scaleMul, mainDur, delayTime);
        myTweenScale.PlayForward();
        Invoke("RevMainTweenScale", myTweenScale.duration);
    }

    private void RevMainTweenScale()
    {
        // Playing the 1 to 1.2 tween in reverse brings the panel from 1.2 times down to normal
        // size over 0.14 s.
        SetMainTweenScale(Vector3.one, Vector3.one * scaleMul, secMainDur, delayTime);
        myTweenScale.PlayReverse();
    }


    private void CloseTweenScale()
    {

        // Plays in reverse from 1.2 times to zero over 0.38 s (0.24 + 0.14), after which CloseBg
        // deactivates the whole panel object.
        SetMainTweenScale(Vector3.zero, Vector3.one * scaleMul, mainDur + 0.14f, delayTime);
        myTweenScale.PlayReverse();

        Invoke("CloseBg", myTweenScale.duration);
    }

    private void CloseBg()
    {
        NGUITools.SetActive(_myTransform.gameObject, false);
    }
}
