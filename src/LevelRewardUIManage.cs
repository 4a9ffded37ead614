/*
 * Builds and runs a scrolling panel of 18 level rewards. Start clones a template once per reward
 * and marks it available for every five player levels reached, plus a set flag. Each clone's name
 * encodes its index, which UpdateLevelRewardUI uses to find it and GetRewardBtn parses back into a
 * 1-based config key. Opening and closing play chained TweenScale steps linked by Invoke: grow
 * from 0 to 1.2 then settle to 1, or grow to 1.2 then shrink to 0 and deactivate. Start subscribes
 * to GameVar's player-level and ad-free events.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelRewardUIManage : MonoBehaviour {
    
    /// <summary>
    /// Also the upper bound for click ids in GetRewardBtn; renamed entries go above it so that
    /// later clicks are ignored.
    /// </summary>
    const int levelRewardSpriteNumber = 18;
    const float Delay_CoinGems_Time = 1f;
    
    const float scaleMul = 1.2f;
    const float bgDur = 0.01f;
    const float mainDur = 0.24f;
    const float secMainDur = 0.14f;
    const float delayTime = 0f;
    
    UIManageSelectLevel uiManage;
    public TweenPosition _myTweenPos;

    public UIGrid _myGrid;
    public GameObject levelReward2;
    public UIScrollView _myScrollView;

    int level;
    Dictionary<int, LevelRewardInfo> levelRewardInfoDict;
    Transform coinGemsEffect;
    public Transform spritePosFlag;
    enum MoneySign {COIN, GEM};
    MoneySign currentEffect;
    int currentEffectNumber;

    public GameObject backBtn;
    private Transform _myTransform;
    private Vector4 ADFreeAnchor = new Vector4(24f, 116f, 12f, 90f);
    public UIScrollBar scrollBar;
    
    string coinSpriteName = "ui_img_zuanshi";
    /// <summary>
    /// One reward becomes available per 5 player levels.
    /// </summary>
    int levelDiv = 5;
    /// <summary>
    /// Indexes below this get a leading "0", so names are two digits, e.g. "07".
    /// </summary>
    int nameDiv = 10;
    /// <summary>
    /// Offset added to the index of unavailable-flag entries so their names parse to ids above 18.
    /// </summary>
    int levelRewardNumber = 40;
    UILabel coinNumLabel;
    UILabel gemNumLabel;

    public TweenScale myTweenScale;
    public Transform bg;
    
    void Awake() {
        _myTransform = transform;
        uiManage = GameObject.Find("UI Root").GetComponent<UIManageSelectLevel>();
        coinGemsEffect = GameObject.Find("CoinGemsEffect").transform;
        coinNumLabel = GameObject.Find("MoneyCountBack/MoneyLabel").GetComponent<UILabel>();
        gemNumLabel = GameObject.Find("StoneCountBack/StoneLabel").GetComponent<UILabel>();
    }

    void Start() {
        levelRewardInfoDict = ReadConfigTable.LevelRewardInfoDict;
        level = (int)GameVar.GetLevels();
        BetterList<Transform> _list = _myGrid.GetChildList();

        // E.g. level 17 gives 3, so clones 0 to 2 go down the available branch.
        int rewardGotNumber = level / levelDiv;

        UISprite spriteFlag = spritePosFlag.transform.GetComponent<UISprite>();
        for(int i = 0; i < levelRewardSpriteNumber; i ++) {
            GameObject rewardGo = GameObject.Instantiate(levelReward2) as GameObject;

            if(i < rewardGotNumber) {
                int temp = i;
                if (GameVar.GetLevelRewardFlag(i)) { // 已经领取
                    UIWidget Got = rewardGo.transform.Find("Got").GetComponent<UIWidget>();
                    Got.color = new Color(255, 255, 255, 255);
                    rewardGo.transform.Find("Btn").GetComponent<UIButton>().onClick.Add(new EventDelegate(GetRewardBtn));
                 }
                else {                                                 // 还没领取
                    Transform temp1 = rewardGo.transform.Find("Got");
                    Transform temp2 = rewardGo.transform.Find("Btn");
                    // Makes the name i + 41, e.g. index 2 becomes "43", which GetRewardBtn rejects
                    // as above 18.
                    temp += (levelRewardNumber + 1);
                    UISprite[] _sprites = rewardGo.GetComponentsInChildren<UISprite>(true);
                    for(int j = 0; j < _sprites.Length; j ++) {
                        _sprites[j].color = Color.black;
                    }

                     temp1.GetComponent<UIWidget>().color = new Color(0, 0, 0, 0);
                     temp2.GetComponent<UIWidget>().color = new Color(0, 0, 0, 0);
                }

                // For temp 3, (3/10) is 0, so the name is "03"; int.Parse later reads it as 3.
                if(temp < nameDiv) {
                    rewardGo.name = (temp / nameDiv).ToString() + string.Empty + i.ToString();
                }
                else {
                    rewardGo.name = temp.ToString();
                }
            }
            else {
                if(i < nameDiv) {
                    rewardGo.name = (i / nameDiv).ToString() + string.Empty + i.ToString();
                }
                else {
                    rewardGo.name = i.ToString();
                }

                UISprite[] _sprites = rewardGo.GetComponentsInChildren<UISprite>(true);
                for(int j = 0; j < _sprites.Length; j ++) {
                    _sprites[j].color = Color.black;
                }
                
                // Entries past the reached level stay dark with a disabled button until
                // UpdateLevelRewardUI enables them.
                UIButton btn = rewardGo.transform.FindChild("Btn").GetComponent<UIButton>();
                btn.isEnabled = false;
            }

            UISprite levelRewardSprite = rewardGo.GetComponent<UISprite>();
            // Placed at the marker's position under its parent; the marker is destroyed after the
            // loop.
            levelRewardSprite.transform.parent = spriteFlag.transform.parent;
            levelRewardSprite.transform.position = spriteFlag.transform.position;
            levelRewardSprite.MakePixelPerfect();

            Transform levelTransform = levelRewardSprite.transform.FindChild("LevelLabel");
            if(levelTransform != null) {
                UILabel levelLabel = levelTransform.GetComponent<UILabel>();
                // The config dictionary is keyed from 1, so clone i reads entry i + 1.
                levelLabel.text = levelRewardInfoDict[i + 1].level.ToString();
            }

            Transform coinTransform = levelRewardSprite.transform.FindChild("coinLabel");
            if (coinTransform != null) {
                UILabel coinLabel = coinTransform.GetComponent<UILabel>();
                int coinValue = levelRewardInfoDict[i + 1].price_gold;
                // A zero gold price means the reward is gems, so the gem count is shown instead.
                if (coinValue != 0) {
                    coinLabel.text = coinValue.ToString();
                }
                else {
                    coinLabel.text = levelRewardInfoDict[i + 1].gems.ToString();
                }
            }

            // Every fourth entry (indexes 3, 7, 11, 15) uses the coinSpriteName sprite.
            if((i + 1) % 4 == 0) {
                Transform coinSpriteTransform = levelRewardSprite.transform.FindChild("coin");
                if (coinSpriteTransform != null) {
                    UISprite coinSprite = coinSpriteTransform.GetComponent<UISprite>();
                    coinSprite.spriteName = coinSpriteName;
                }
            }
        }
        NGUITools.Destroy(spritePosFlag.gameObject);
        // Re-lays out the grid with the new children and scrolls back to the start.
        _myGrid.repositionNow = true;
        scrollBar.value = 0;


        GameVar.levelRewardPlayerLevelEvent += UpdateLevelRewardUI;
        GameVar.adFreeEvent += SetUIAnchor;
		// Restores each child to unit scale after it was placed.
		for(int i = 0;i<_myGrid.transform.childCount;i++)
			_myGrid.GetChild(i).localScale = Vector3.one;
    }

    public void BackBtn() {
        CloseLevelRewardUI();
        GameSelectLevelUIMag.Instance.OpenOrCloseSelectLevelUI(true);
        SoundManage.Instance.PlaySingle(AudioClipEnum.Btn);

    }

    public void OpenLevelRewardUI() {

        // Cancels any pending step from an earlier open or close so the two tween chains do not
        // interleave.
        CancelInvoke();
        PlayMainTweenScale();

        uiManage.currentState = UIState.LevelRewardUI;
        if(GameVar.ADFree == 0) {
            Platform.ShowFeatureView();
        }
    }

    public void CloseLevelRewardUI() {
        CancelInvoke();

        SetMainTweenScale(Vector3.one, Vector3.one * scaleMul, secMainDur, 0);
        myTweenScale.PlayForward();
        Invoke("CloseTweenScale", myTweenScale.duration);

        // Pops the entry pushed for this panel, so it must run once per open.
        UIManageSelectLevel.stateStack.Pop();
        uiManage._selectLevelUI.GetComponent<GameSelectLevelUIMag>().BottomContainerMove(false);
    }

    void UpdateLevelRewardUI() {
        int levelVal = (int)GameVar.playerLevels;
        // Index of the reward just reached, e.g. player level 15 gives 15/5 - 1 = 2 and name "02",
        // matching the name Start gave that entry.
        int gotRewardIndex = levelVal / levelDiv - 1;
        string rewardName;
        if(gotRewardIndex < nameDiv) {
            rewardName = (gotRewardIndex / nameDiv) + string.Empty + gotRewardIndex;
        }
        else {
            rewardName = gotRewardIndex.ToString();
        }

        // The name lookup must match Start's naming; a level that is not a multiple of 5 resolves
        // to the previous entry's name.
        UISprite gotSprite = _myGrid.transform.FindChild(rewardName).GetComponent<UISprite>();
        if (gotSprite == null) {
            return;
        }

        UISprite[] gotChildUISprite = gotSprite.GetComponentsInChildren<UISprite>();
        for (int i = 0; i < gotChildUISprite.Length; i++) {

            gotChildUISprite[i].color = Color.white;
        }

        UIButton gotBtn = gotSprite.transform.FindChild("Btn").GetComponent<UIButton>();
        gotBtn.isEnabled = true;
        gotBtn.onClick.Add(new EventDelegate(GetRewardBtn));
        _myGrid.repositionNow = true;
    }

    void SetChildLabelValue(Transform parent) {
        UILabel[] labelArray = parent.GetComponentsInChildren<UILabel>();
        int guidingLevel = (int)GameVar.GetLevels() / levelDiv;
        for(int i = 0; i < labelArray.Length; i ++) {
            if(labelArray[i].name.Equals("LevelLabel")) {
                int value = levelRewardInfoDict[guidingLevel].level;
                labelArray[i].text = value.ToString();
            }
            else if(labelArray[i].name.Equals("coinLabel")) {
                int value = levelRewardInfoDict[guidingLevel].price_gold;
                if(value == 0) {
                    value = levelRewardInfoDict[guidingLevel].gems;
                    UISprite[] sprites = parent.GetComponentsInChildren<UISprite>();
                    for(int j = 0; j < sprites.Length; j ++) {
                        if(sprites[j].name.Equals("coin")) {
                            sprites[j].spriteName = coinSpriteName;
                        }
                    }
                }
                labelArray[i].text = value.ToString();
            }
        }
    }

    private void GetRewardBtn() {
        // The clicked object is the button; its parent is the reward entry whose name holds the
        // index.
        Transform temp = UICamera.currentTouch.current.transform;
        string gotName = temp.transform.parent.name;
        // Name "03" gives id 4, the same config key Start used for that entry.
        int gotID = int.Parse(gotName) + 1;
        if (gotID > levelRewardSpriteNumber) {
            return;
        }
        
        Platform.FlurryLogEvent(2100 + gotID);
        
        int coinVal = levelRewardInfoDict[gotID].price_gold;
        int gemVal = levelRewardInfoDict[gotID].gems;

        // Gold is granted when gems are 0 and gems when gold is 0; if both are non-zero, neither
        // branch runs but the flag is still set.
        if(GameVar.GetLevelRewardFlag(gotID - 1)) {
            // 获得金币
            if (gemVal == 0) {
                coinGemsEffect.GetComponent<CoinGemsEffect>().GetCoinEffect(temp.position, false);
                currentEffectNumber = coinVal;
                currentEffect = MoneySign.COIN;

                int startValue = GameVar.GetCoins();
                int endValue = startValue + coinVal;
                // Animates the visible counter from the current total to the total after adding
                // this reward.
                coinGemsEffect.GetComponent<CoinGemsEffect>().SetNumberJump(coinNumLabel, startValue, endValue);
                GameVar.coinGemEff = true;
                DelaySetCoinGems();
            }
            else if (coinVal == 0) {
                coinGemsEffect.GetComponent<CoinGemsEffect>().GetGemsEffect(temp.position);
                currentEffectNumber = gemVal;
                currentEffect = MoneySign.GEM;

                int startValue = GameVar.GetGems();
                int endValue = startValue + currentEffectNumber;
                coinGemsEffect.GetComponent<CoinGemsEffect>().SetNumberJump(gemNumLabel, startValue, endValue);
                GameVar.coinGemEff = true;
                DelaySetCoinGems();
            }

            GameVar.SetLevelRewardFlag(gotID - 1);
            
            // Renames the entry to a value above 18 so any further click on it returns early.
            temp.parent.name = (gotID + levelRewardSpriteNumber).ToString();
            Transform gotObj = temp.parent.FindChild("Got");
            Transform btnObj = temp.parent.FindChild("Btn");
            UISprite[] childrenUISprite = temp.parent.GetComponentsInChildren<UISprite>(true);
            for(int i = 0; i < childrenUISprite.Length; i ++) {
                childrenUISprite[i].color = Color.black;
            }
            btnObj.gameObject.active = false;
            gotObj.gameObject.active = false;
            _myGrid.repositionNow = true;
        }

        // The clicked button is destroyed whether or not the reward branch ran.
        Destroy(temp.gameObject);
    }

    /// <summary>
    /// Passes the stored amount to the coin or gem setter that matches the effect just played.
    /// </summary>
    void DelaySetCoinGems () {
        switch(currentEffect) {
            case MoneySign.COIN: GameVar.SetCoins(currentEffectNumber); break;
            case MoneySign.GEM: GameVar.SetGems(currentEffectNumber); break;
        }
    }

    public void SetUIAnchor() {
        uiManage.SetUIAnchor(backBtn, transform, ADFreeAnchor);
    }

    /// <summary>
    /// Shared by every tween step; each step overwrites all four values before playing.
    /// </summary>
    private void SetMainTweenScale(Vector3 from, Vector3 to, float duration = 1, float delay = 0) {
        myTweenScale.from = from;
        myTweenScale.to = to;
        myTweenScale.duration = duration;
        myTweenScale.delay = delay;
    }

    private void PlayMainTweenScale() {
        NGUITools.SetActive(bg.gameObject, true);

        // Pops from 0 to 1.2 in 0.24 s; RevMainTweenScale then brings it back to 1.
        SetMainTweenScale(Vector3.zero, Vector3.one * scaleMul, mainDur);
        myTweenScale.PlayForward();
        Invoke("RevMainTweenScale", myTweenScale.duration);
    }

    private void RevMainTweenScale() {
        // Playing 1 → 1.2 in reverse settles the panel from 1.2 down to 1 in 0.14 s.
        SetMainTweenScale(Vector3.one, Vector3.one * scaleMul, secMainDur);
        myTweenScale.PlayReverse();

        Vector3 temp = _myGrid.transform.localPosition;
        // Resets the grid's horizontal offset so the list starts from its first entry.
        temp.x = 0;
        _myGrid.transform.localPosition = temp;

        SetAnchor();
    }
    
    void SetAnchor() {
        UIWidget widget = _myTransform.GetComponent<UIWidget>();
        widget.SetAnchor(uiManage.transform);

        widget.leftAnchor.absolute = -2;
        widget.rightAnchor.absolute = 2;
        widget.topAnchor.absolute = 2;
        widget.bottomAnchor.absolute = -2;
    }

    private void CloseTweenScale() {
        // Reversing 0 → 1.2 shrinks from the enlarged size to 0 over 0.38 s before the panel is
        // disabled.
        SetMainTweenScale(Vector3.zero, Vector3.one * scaleMul, 0.38f, 0);
        myTweenScale.PlayReverse();
        Invoke("CloseBg", myTweenScale.duration);
    }

    private void CloseBg() {
        NGUITools.SetActive(_myTransform.gameObject, false);
    }
}
