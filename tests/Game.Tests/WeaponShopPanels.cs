/*
 * Builds the scene's weapon screens as prefabs on a map from LevelMapScene.Build and stores each
 * where the scene will instantiate it: the shop item and combine part item in m.pool, and the
 * shop, details panel, recommendation popup and combine screen in UIManageSelectLevel fields. The
 * tests call Add right after Build and before the first Engine.Step. Buttons are hooked to handler
 * methods on the components made here, and the shop, its tab manager and its bar grid are
 * cross-linked while they are built. The static shopBtn and combinBtn keep the two bottom buttons
 * so tests can tap them, and WeaponTab turns a tab button's click into
 * WeaponToggleManage.WeaponSpriteShow.
 */
using UnityEngine;
using static LevelMapScene;

// Scene 2's weapon panels as its prefabs hold them: the shop (tabs, grid, weapon bar), the weapon details,
// the recommendation popup and the combine screen (rows, part items, gems-price popup).
public static class WeaponShopPanels
{
    /// <summary>
    /// Static, so each call to Add replaces them with the newest map's buttons.
    /// </summary>
    public static UIButton shopBtn, combinBtn;

    public static void Add(LevelMap m)
    {
        UIManageSelectLevel u = m.usl;
        // A "Camera" child is added only when the root has none, so a root that already has one
        // never gets a second.
        if (!m.root.transform.Find("Camera")) Child(m.root, "Camera");
        shopBtn = Button(m.bottom, "WeaponShop", m.gsl.SwitchToWeaponShop);
        combinBtn = Button(m.bottom, "Combin", m.gsl.SwitchToCombin);

        // Shop item: name, price, and the weapon icon the player taps or drags.
        GameObject it = Prefab("ShopItem");
        // The item's widget is its own root sprite, and the labels and sprites below are its named
        // children.
        var wsi = it.AddComponent<WeaponShopItem>();
        wsi.widget = it.AddComponent<UISprite>();
        wsi.name = Add<UILabel>(it, "Name");
        wsi.priceType = Add<UISprite>(it, "PriceType");
        wsi.price = Add<UILabel>(it, "Price");
        wsi.weaponSprite = Add<UISprite>(it, "Weapon");
        // The icon gets a button, a collider and a drag item, so it both takes the tap that opens
        // the details and can be dragged onto a bar slot; cloneOnDrag is set true.
        wsi.weaponSprite.gameObject.AddComponent<UIButton>();
        wsi.weaponSprite.gameObject.AddComponent<BoxCollider>();
        wsi.weaponSprite.gameObject.AddComponent<WeaponShopDragDropItem>().cloneOnDrag = true;
        m.pool.weaponShopPre = it;

        // Shop: tabs 1-4, the item grid, the four-slot weapon bar ("Init" slots), close button.
        GameObject sh = Prefab("WeaponShopAndBg");
        sh.AddComponent<UIWidget>();
        var ws = sh.AddComponent<WeaponShopUIManage>();
        ws.myTweenScale = Tw<TweenScale>(sh);
        ws.bg = Child(sh, "Bg").transform;
        // An empty array rather than null.
        ws.weaponBg = new Transform[0];
        GameObject ui = Child(sh, "WeaponShopUI");
        GameObject bar = Child(ui, "WeaponBar");
        var wb = bar.AddComponent<WeaponBarManage>();
        GameObject bg = Child(bar, "Grid");
        // The bar's grid is both its UIGrid and a UIDragDropContainer, so icons dropped on it land
        // among the Init slots.
        Set(wb, "myGrid", bg.AddComponent<UIGrid>());
        bg.AddComponent<UIDragDropContainer>();
        // Bg1..Bg4 are siblings of the grid, while Init1..Init4 are grid children tagged
        // "weaponBar" and spaced 100 apart: i = 1 sits at x = 100, and i = 4 sits at x = 400.
        for (int i = 1; i <= 4; i++)
        {
            Child(bar, "Bg" + i);
            GameObject s = Child(bg, "Init" + i);
            s.AddComponent<UISprite>();
            s.tag = "weaponBar";
            s.transform.localPosition = new Vector3(100 * i, 0, 0);
        }
        Child(bar, "WeaponCircle");
        ws.weaponBar = bar.transform;
        GameObject sv = Child(ui, "Scroll View");
        sv.AddComponent<UIPanel>();
        GameObject grid = Child(sv, "Grid");
        ws.grid = grid.transform;
        // The tab manager shares the scroll view and its grid with the shop, so a tab click
        // refills the same grid the shop reads.
        var tm = Child(ui, "Tabs").AddComponent<WeaponToggleManage>();
        tm.mainBgs = Child(ui, "MainBgs");
        tm.scroll = sv.AddComponent<UIScrollView>();
        tm.grid = grid.AddComponent<UIGrid>();
        // The links run both ways: both of the manager's fields point to the shop, and both of the
        // shop's fields point back to the manager.
        tm.weaponShop = tm.shopUIManage = ws;
        ws.toggle = ws.toggleManage = tm;
        for (int i = 1; i <= 4; i++)
        {
            // Each tab's "Btn" child calls that tab's Click, so the tab object itself, not the
            // button, reaches WeaponSpriteShow.
            var tab = Child(tm.gameObject, "Tab" + i).AddComponent<WeaponTab>();
            tab.toggle = tm;
            Button(tab.gameObject, "Btn", tab.Click);
        }
        Button(ui, "CloseBtn", ws.SwitchToSelectLevel);
        u.weaponShopPre = sh;

        // Weapon details: name, level, attack, range, price, buy/level-up and equip buttons.
        GameObject wi = Prefab("WeaponInfo");
        wi.AddComponent<UIPanel>();
        var inf = wi.AddComponent<WeaponInfoUI>();
        inf.myTweenScale = Tw<TweenScale>(wi);
        inf.bg = Child(wi, "Bg").transform;
        inf.weaponLevelLabel = Add<UILabel>(wi, "Level");
        inf.weaponNameLabel = Add<UILabel>(wi, "Name");
        inf.attackLabel = Add<UILabel>(wi, "Attack");
        inf.rangeLabel = Add<UILabel>(wi, "Range");
        inf.coinLabel = Add<UILabel>(wi, "Coin");
        // Desc is placed under Bg rather than directly under the panel root.
        inf.descLabel = Add<UILabel>(inf.bg.gameObject, "Desc");
        inf.weaponSprite = Add<UISprite>(wi, "Weapon");
        inf.priceSprite = Add<UISprite>(wi, "PriceSprite");
        // Btn and EquipBtn get no handler here.
        inf.btn = Button(wi, "Btn", null);
        inf.equipBtn = Button(wi, "EquipBtn", null);
        Button(wi, "CloseBtn", inf.CloseWeaponInfoUI);
        u.weaponInfoPre = wi;

        // Recommendation popup after a won level.
        GameObject wr = Prefab("WeaponRecom");
        wr.AddComponent<UIWidget>();
        var rec = wr.AddComponent<WeaponRecommend>();
        rec.weaponSprite = Add<UISprite>(wr, "Weapon");
        rec.weaponName = Add<UILabel>(wr, "Name");
        rec.atkLabel = Add<UILabel>(wr, "Attack");
        rec.rangeLabel = Add<UILabel>(wr, "Range");
        rec.priceSprite = Add<UISprite>(wr, "PriceSprite");
        rec.priceLabel = Add<UILabel>(wr, "Price");
        Button(wr, "BuyBtn", rec.Buy);
        Button(wr, "CloseBtn", rec.CloseWeaponRecomUI);
        u.weaponRecomPre = wr;

        // Combine screen: 17 rows (Resources "UIPrefab/Item") in a scroll view whose first rows sit in the
        // band the rows bind in; each row takes four pooled part/weapon items.
        GameObject ci = Prefab("CombinItem");
        ci.AddComponent<UISprite>();
        ci.AddComponent<UIButton>();
        Add<UILabel>(ci, "Label");
        m.pool.combinItemPre = ci;
        // The row prefab is registered under "UIPrefab/Item" and is never put in the pool.
        GameObject row = Prefab("Item");
        row.AddComponent<WeaponCombinUIManage>();
        Resources.Register("UIPrefab/Item", row);
        GameObject cp = Prefab("Combin");
        GameObject cu = Child(cp, "CombinUI");
        cu.AddComponent<UIWidget>();
        var gc = cu.AddComponent<GameCombinUIMag>();
        gc.myTweenPosition = Tw<TweenPosition>(cu);
        gc.myAlpha = Tw<TweenAlpha>(cu);
        GameObject cb = Child(cp, "Bottom");
        // One TweenPosition is stored in two places, as the bottom bar's tweenPos and as
        // gc.bottomTweenPosition.
        cb.AddComponent<CombinBottomUIManage>().tweenPos = gc.bottomTweenPosition = Tw<TweenPosition>(cb);
        Button(cb, "ShopBtn", gc.ShopBtn);
        Button(cb, "BackBtn", gc.SwitchToSelectLevelUI);
        GameObject csv = Child(cu, "Scroll View");
        gc.myScrollView = csv.AddComponent<UIScrollView>();
        csv.AddComponent<UIPanel>();
        GameObject cg = Child(csv, "Grid");
        // With a scale of 0.003125 (1/320), each 93-unit row cell is 93 × 0.003125 ≈ 0.29 units
        // apart in the scroll view's space.
        cg.transform.localPosition = new Vector3(0, 7.5f, 0);
        cg.transform.localScale = Vector3.one * 0.003125f;
        gc._myGrid = cg.AddComponent<UIGrid>();
        // One cell per line, so the grid stacks the rows in a single column.
        gc._myGrid.maxPerLine = 1;
        gc._myGrid.cellHeight = 93;
        // The gems popup sits under its own UIPanel, apart from the scroll view's panel.
        GameObject cull = Child(cu, "CullsionPanel");
        gc.cullPanel = cull.AddComponent<UIPanel>();
        GameObject gp = Child(cull, "GemsPriceUI");
        // priceBg is the popup's own transform, not its "Bg" child; that child goes to gpm.bg.
        gc.priceBg = gp.transform;
        var gpm = gp.AddComponent<GemsPriceUIManage>();
        gpm.myTweenScale = Tw<TweenScale>(gp);
        gpm.myTween = Tw<TweenPosition>(gp);
        gpm.bg = Child(gp, "Bg").transform;
        gpm.weaponSprite = Add<UISprite>(gp, "Weapon");
        gpm.weaponPrice = Add<UILabel>(gp, "Price");
        gpm.label = Add<UILabel>(gp, "Name");
        Button(gp, "OkBtn", gpm.CostGems);
        Button(gp, "BackBtn", gpm.BackBtn);
        u.combinPre = cp;
    }
}

// A tab button's click as the scene binds it: WeaponSpriteShow with the tab object (named 1-4) as its argument.
public class WeaponTab : MonoBehaviour
{
    /// <summary>
    /// Set by Add to the Tabs object's WeaponToggleManage; Click has nothing to call until it is
    /// set.
    /// </summary>
    public WeaponToggleManage toggle;
    public void Click() { toggle.WeaponSpriteShow(gameObject); }
}
