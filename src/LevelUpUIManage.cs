/*
 * Shows the popup for a new player level. Reward icon, amount and an optional weapon unlock come
 * from the config entry for level − 1; a weapon id of −1 hides the second reward slot. Opening
 * clears the "LevelUP" key the win screen checks and plays a grow-then-settle scale tween. Closing
 * restores the win-screen state, calls the static onCloseLevelUp delegate, and deactivates the
 * popup.
 */
using UnityEngine;

public class LevelUpUIManage : MonoBehaviour {

    const float scaleMul = 1.2f;
    const float bgDur = 0.01f;
    const float mainDur = 0.24f;
    const float secMainDur = 0.14f;
    const float delayTime = 0f;

    public Transform bg;
    public TweenScale myTweenScale;
    private Transform _myTransform;

	public UISprite firstRewardSprite;
    public UILabel firstRewardLabel;
	public UISprite secondRewardSprite;
    public UILabel secondRewardLabel;

	public UILabel levelLabel;

    public AudioClip clip;

    GameObject uiRoot;


    string gemName = "ui_img_zuanshi";
    string coinName = "ui_img_jinbi";

    public delegate void OnCloseLevelUp();
    /// <summary>
    /// Static and added to by the win screen, so subscribers remain after this popup closes.
    /// </summary>
    public static OnCloseLevelUp onCloseLevelUp;

	void Awake () {
        _myTransform = transform;
        uiRoot = GameObject.Find("UI Root");
        
	}

    void InitialLevelUpUI() {
        int levelor = (int)GameVar.GetLevels();
        levelLabel.text = "lv." + levelor;
        // Config is keyed from 0, so level 5 reads entry 4.
        int playerLevelInfoID = levelor - 1;
        int unLockWeapon = ReadConfigTable.PlayerLevelInfoDict[playerLevelInfoID].unlock;
        int rewardType = ReadConfigTable.PlayerLevelInfoDict[playerLevelInfoID].reward_type;
        // Type 1 uses the coin sprite and type 2 the gem sprite; any other value keeps the current
        // sprite.
        if (rewardType == 1) {
            firstRewardSprite.spriteName = coinName;
        }
        else if (rewardType == 2) {
            firstRewardSprite.spriteName = gemName;
        }
        firstRewardLabel.text = ReadConfigTable.PlayerLevelInfoDict[playerLevelInfoID].reward_number.ToString();
        if(unLockWeapon == -1) {
            NGUITools.SetActive(secondRewardSprite.gameObject, false);
            NGUITools.SetActive(secondRewardLabel.gameObject, false);
        }
        else {
            NGUITools.SetActive(secondRewardSprite.gameObject, true);
            NGUITools.SetActive(secondRewardLabel.gameObject, true);
            int weaponID = ReadConfigTable.PlayerLevelInfoDict[playerLevelInfoID].unlock;
            secondRewardSprite.spriteName = WeaponVar.GetWeaponSpriteName(weaponID);
            // The unlock is recorded while the popup is being filled in, before it is shown.
            WeaponVar.SetLevelUnlockWeapon(weaponID);
        }
    }

	/// <summary>
	/// 打开升级ui
	/// </summary>
	public void OpenLevelUpUIManage () {
        SoundManage.Instance.PlaySingle(clip);
        InitialLevelUpUI();

        CancelInvoke();
        PlayMainTweenScale();
        // Clears the flag so the win screen will not open this popup again for the same level.
        PlayerPrefs.SetInt("LevelUP", 0);
    }

	/// <summary>
	/// 关闭升级ui
	/// </summary>
	public void CloseLevelUpUIManage () {

        CancelInvoke();

        SetMainTweenScale(Vector3.one, Vector3.one * scaleMul, secMainDur);
        myTweenScale.PlayForward();
        Invoke("CloseTweenScale", myTweenScale.duration);

        // The popup is only reached from the win screen, so closing returns there.
        uiRoot.GetComponent<UIManageScene>().currentState = UIState.GameWinUI;
        if (onCloseLevelUp != null) {
            onCloseLevelUp();
        }

        gameObject.SetActiveRecursively(false);
	}


    private void SetMainTweenScale(Vector3 from, Vector3 to, float duration = 1, float delay = 0) {
        myTweenScale.from = from;
        myTweenScale.to = to;
        myTweenScale.duration = duration;
        myTweenScale.delay = delay;
    }

    private void PlayMainTweenScale() {
        NGUITools.SetActive(bg.gameObject, true);

        // Grows from 0 to 1.2 over 0.24 s, then RevMainTweenScale settles it back to 1 over 0.14
        // s.
        SetMainTweenScale(Vector3.zero, Vector3.one * scaleMul, mainDur);
        myTweenScale.PlayForward();
        Invoke("RevMainTweenScale", myTweenScale.duration);
    }

    private void RevMainTweenScale() {
        SetMainTweenScale(Vector3.one, Vector3.one * scaleMul, secMainDur);
        myTweenScale.PlayReverse();

        SetAnchor();
    }

    void SetAnchor() {
        UIWidget widget = _myTransform.GetComponent<UIWidget>();
        widget.SetAnchor(uiRoot.transform);

        widget.leftAnchor.absolute = -2;
        widget.rightAnchor.absolute = 2;
        widget.topAnchor.absolute = 2;
        widget.bottomAnchor.absolute = -2;
    }

    private void CloseTweenScale() {
        SetMainTweenScale(Vector3.zero, Vector3.one * scaleMul, 0.38f);
        myTweenScale.PlayReverse();
        Invoke("CloseBg", myTweenScale.duration);
    }

    private void CloseBg() {
        NGUITools.SetActive(_myTransform.gameObject, false);
    }
}
