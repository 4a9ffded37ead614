using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static BattleScene;
using WID = PublicWeaponData.WeaponID;

// Issue 13: G2 in-battle weapon bar and shop, G3/J10 view switch, G4/J28 unique skill and +30 s, S20/J27 endless mode.
public class BattleBarTests : GameTest
{
    static PublicWeaponData Wd { get { return Cam.GetComponent<PublicWeaponData>(); } }
    static State<Weapon> WeaponState { get { return ((Weapon)EntityManager.Instance().GetGameEntityByID(1)).GetFSM().GetCurrentState(); } }
    static WeaponInfoUI Info { get { return GameObject.Find("UI Root/WeaponInfo(Clone)").GetComponent<WeaponInfoUI>(); } }
    static string Tip { get { return Ui.tipsUI.GetComponentInChildren<UILabel>().text; } }

    // The battle scene's shop (under the HUD, moved onto the bar when opened), its item and details prefabs,
    // the bar's shop button, the view button and the scene's task tracker.
    static void Shop(int scene)
    {
        GameObject bar = RunUi.transform.Find("BottomScrollView/WeaponBar").gameObject;
        Btn(bar, "ShopBtn", RunMag.SwitchToWeaponShop);
        GameObject fp = RunUi.transform.Find("First_Person").gameObject;
        fp.A<UISprite>(); fp.A<UIButton>().onClick.Add(new EventDelegate(RunMag.ChangeOperateMode));
        UiRoot.A<MissionManage>();
        GameObject shop = N("WeaponShop", RunUi);
        shop.A<UIWidget>();
        var ws = Ui.weaponShop = shop.A<WeaponShopUIManage>();
        ws.bg = N("Bg", shop).transform; ws.weaponBg = new Transform[0];
        GameObject sv = N("Scroll View", shop);
        sv.A<UIPanel>();
        var tm = RunMag.toggle = ws.toggle = ws.toggleManage = N("Tabs", shop).A<WeaponToggleManage>();
        tm.mainBgs = N("MainBgs", shop); tm.scroll = sv.A<UIScrollView>(); tm.grid = W<UIGrid>(sv, "Grid");
        ws.grid = tm.grid.transform; tm.weaponShop = tm.shopUIManage = ws;
        UiRoot.GetComponent<UIPool>().weaponShopPre = Prefab("ShopItem", g =>
        {
            var i = g.A<WeaponShopItem>();
            i.widget = g.A<UISprite>();
            i.name = W<UILabel>(g, "Name"); i.priceType = W<UISprite>(g, "PriceType"); i.price = W<UILabel>(g, "Price");
            i.weaponSprite = W<UISprite>(g, "Weapon");
            GameObject icon = i.weaponSprite.gameObject;
            icon.A<UIButton>(); icon.A<BoxCollider>(); icon.A<WeaponShopDragDropItem>().cloneOnDrag = true;
        });
        Ui.weaponInfoPre = Prefab("WeaponInfo", g =>
        {
            g.A<UIPanel>();
            var inf = g.A<WeaponInfoUI>();
            inf.myTweenScale = g.A<TweenScale>();
            inf.bg = N("Bg", g).transform;
            inf.weaponLevelLabel = W<UILabel>(g, "Level"); inf.weaponNameLabel = W<UILabel>(g, "Name");
            inf.attackLabel = W<UILabel>(g, "Attack"); inf.rangeLabel = W<UILabel>(g, "Range"); inf.coinLabel = W<UILabel>(g, "Coin");
            inf.descLabel = W<UILabel>(inf.bg.gameObject, "Desc");
            inf.weaponSprite = W<UISprite>(g, "Weapon"); inf.priceSprite = W<UISprite>(g, "PriceSprite");
            inf.btn = Btn(g, "Btn", null); inf.equipBtn = Btn(g, "EquipBtn", null);
            Btn(g, "CloseBtn", inf.CloseWeaponInfoUI);
        });
    }

    static void Tap(string path) { Click(path); Engine.Run(1f); }
    static void TapIcon(string img)
    {
        WeaponShopItem item = Ui.weaponShop.grid.GetComponentsInChildren<WeaponShopItem>().First(i => i.weaponSprite.spriteName == img);
        Assert.True(UICamera.Click(item.weaponSprite.gameObject));
        Engine.Run(1f);
    }

    [Fact]
    public void G2_TheBarOpensTheShopWhereAWeaponIsBoughtUpgradedAndEquippedAsTheSelectedOne()
    {
        Build(2, Shop);
        Engine.Run(1.5f);
        Transform bar = RunUi.transform.Find("BottomScrollView/WeaponBar");
        Assert.Equal(new Vector3(0, 49, 0), bar.localPosition);

        Tap("UI Root/GameRunUI/BottomScrollView/WeaponBar/ShopBtn");
        Assert.Equal(new Vector3(0, 467, 0), bar.localPosition);
        Assert.Equal(bar, Ui.weaponShop.transform.parent);
        TapIcon("3");
        Assert.Equal(UIState.WeaponInfoUI, Ui.currentState);
        Assert.Equal(new[] { "Hammer", "x300", "BUY" }, new[] { Info.weaponNameLabel.text, Info.coinLabel.text, Info.descLabel.text });

        Tap("UI Root/WeaponInfo(Clone)/Btn");
        Tap("UI Root/WeaponInfo(Clone)/Btn");
        Assert.Equal(1000, GameVar.GetCoins());
        Assert.Equal("1000", RunMag.moneyLabel.text);
        Assert.Equal(new[] { "Lv.2", "15 -> 20", "x400" }, new[] { Info.weaponLevelLabel.text, Info.attackLabel.text, Info.coinLabel.text });

        Tap("UI Root/WeaponInfo(Clone)/EquipBtn");
        Assert.Equal(UIState.GameRunUI, Ui.currentState);
        Assert.False(Info.gameObject.activeSelf);
        Assert.Equal(WID.Hammer_ID, Wd.selectWeapon);
        Assert.Equal("3(Clone)", PlayerPrefs.GetString("weaponStoreSprite1"));
        Assert.Equal("Bg2", bar.Find("WeaponCircle").parent.name);

        // A weapon made only by combining is not bought here.
        TapIcon("45");
        Tap("UI Root/WeaponInfo(Clone)/Btn");
        Assert.Equal("Can not combine in the mission.", Tip);
        Assert.True(Ui.tipsUI.activeSelf);
        Assert.False(WeaponVar.WeaponIsUnlock(2066));
        Assert.Equal(1000, GameVar.GetCoins());

        Tap("UI Root/GameRunUI/ArrowBtn");
        Assert.Equal(new Vector3(0, 49, 0), bar.localPosition);
        Assert.False(RunMag.openWeaponShop);
        Assert.Empty(Engine.Errors);
    }
}
