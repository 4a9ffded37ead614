/*
 * Tests drive the fitting-room scene, level 7, on a hierarchy built by hand and check its visible
 * results and saved preferences. Enter installs a scene loader that runs Build only for level 7,
 * loads that level and runs one frame. Build creates the UI, the four characters, the camera and
 * its managers, and stores them in this class's fields, which each test then reads. A test sets
 * preferences or coins before Enter so the scene starts from them, then acts through Click, which
 * presses a button and runs a frame. Each test ends by asserting that the engine logged no errors.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Scene 7 (fitting room), on a scene built as the fitting room holds it.
public class FittingRoomTests : GameTest
{
    DressUIManage dress;
    DressSceneManage sceneMag;
    TopContainerUIManage top;
    MoneyShopUIManage shop;
    UISlider slider;
    Transform items, sliderPage;
    GameObject left, right, price, back, info, closeInfo, topShop, clothTab, skinTab;
    readonly Renderer[] face = new Renderer[4], body = new Renderer[4];

    /// <summary>
    /// Walks a slash-separated path below t, reusing a child of that name or creating one, so
    /// "Energy/Full" and "Energy/Count" share one "Energy" node. With a null t, each step makes a
    /// new parentless object, so Path(null, "Players") always builds a fresh root rather than
    /// finding an old one.
    /// </summary>
    static Transform Path(Transform t, string path)
    {
        foreach (string n in path.Split('/'))
        {
            Transform c = t != null ? t.Find(n) : null;
            if (c == null) { c = new GameObject(n).transform; if (t != null) c.parent = t; }
            t = c;
        }
        return t;
    }
    /// <summary>
    /// Adds the component to the last node of the path, creating any missing nodes on the way.
    /// </summary>
    static T Add<T>(Transform t, string path) where T : Component { return Path(t, path).gameObject.AddComponent<T>(); }
    /// <summary>
    /// The object is named by the last path part, which is how tests later find buttons such as
    /// "Recover" or outfit "2".
    /// </summary>
    static GameObject Button(Transform t, string path, EventDelegate.Callback call)
    {
        UIButton b = Add<UIButton>(t, path);
        b.onClick.Add(new EventDelegate(call));
        return b.gameObject;
    }
    /// <summary>
    /// Uses reflection on a non-public instance field; a wrong field name gives a null FieldInfo
    /// and the call throws.
    /// </summary>
    static void SetPrivate(object o, string field, object v) { o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, v); }
    /// <summary>
    /// Four 1x1 textures named n1 to n4; tests identify which texture a renderer shows by these
    /// names, such as "man2" or "fatty1".
    /// </summary>
    static Texture[] Texs(string n) { return Enumerable.Range(1, 4).Select(i => (Texture)new Texture2D(1, 1) { name = n + i }).ToArray(); }
    static Transform[] One(Renderer r) { return new[] { r.transform }; }

    void Build()
    {
        // The sound manager gets four separate AudioSources and a single clip.
        SoundManage snd = new GameObject("SoundManage").AddComponent<SoundManage>();
        snd.myAudio = snd.gameObject.AddComponent<AudioSource>();
        snd.shortAudio = snd.gameObject.AddComponent<AudioSource>();
        snd.longAudio = snd.gameObject.AddComponent<AudioSource>();
        snd.bgAudio = snd.gameObject.AddComponent<AudioSource>();
        snd.clips = new[] { new AudioClip() };
        // A null parent makes "UI Root" a scene root; every UI part below hangs from it.
        Transform root = Add<UIRoot>(null, "UI Root").transform;

        top = Add<TopContainerUIManage>(root, "Top");
        Transform tt = top.transform;
        top.moneyLabel = Add<UILabel>(tt, "Coins"); top.gemLabel = Add<UILabel>(tt, "Gems");
        top.energySprite = Add<UISprite>(tt, "Energy"); top.energyFullLabel = Add<UILabel>(tt, "Energy/Full");
        top.energyCountLabel = Add<UILabel>(tt, "Energy/Count"); top.energyTimeLabel = Add<UILabel>(tt, "Energy/Time");
        top.levelLabel = Add<UILabel>(tt, "Level"); top.levelSprite = Add<UISprite>(tt, "Level/Fill");
        // The top bar's add-coins button opens the money shop; a test clicks it to reach the shop
        // without buying.
        topShop = Button(tt, "AddCoins", top.OpenMoneyShopUI);

        // The shop widget sits under a panel (scene 7 has no "MoneyShopUI/" prefix on its rows).
        Transform st = Path(Add<UIPanel>(root, "ShopPanel").transform, "MoneyShop");
        st.gameObject.AddComponent<UIWidget>();
        shop = top.moneyShopUI = st.gameObject.AddComponent<MoneyShopUIManage>();
        shop._myScale = st.gameObject.AddComponent<TweenScale>();
        shop.bg = Path(st, "Bg").gameObject; shop.backBtn = Path(st, "Back").gameObject;
        shop.shopCenter = Path(st, "ShopCenter");
        // Six shop entries; a test reads ItemBg1's button label and coin label to check their
        // price and amount formats.
        shop.items = Enumerable.Range(1, 6).Select(i =>
        {
            Transform it = Path(shop.shopCenter, "ItemBg" + i);
            Add<UISprite>(it, "Coin"); Add<UILabel>(it, "CoinLabel"); Add<UILabel>(it, "Btn/Label");
            return it;
        }).ToArray();
        shop.coinBtn = Add<UISprite>(st, "CoinBtn").gameObject.AddComponent<UIButton>();
        shop.gemBtn = Add<UISprite>(st, "GemBtn").gameObject.AddComponent<UIButton>();
        shop.giftBtn = Add<UISprite>(st, "GiftBtn").gameObject.AddComponent<UIButton>();
        shop.giftBtn.onClick.Add(new EventDelegate(shop.GiftBtn));
        shop.scrollView = Add<UIScrollView>(st, "Center/ShopBg/Scroll View");
        // Seven gift rows named 1 to 7, each with a name, a price and a buy button; a test buys
        // through row 3's button.
        for (int i = 1; i <= 7; i++)
        {
            Transform row = Path(st, "Center/ShopBg/Scroll View/Grid/" + i);
            Add<UILabel>(row, "GiftBg/Name"); Add<UILabel>(row, "PriceBg/Label"); Add<UIButton>(row, "BuyBtn");
        }

        // The four characters, each a face and a body; the man's body has two materials.
        Transform players = Path(null, "Players");
        var player = new Transform[4];
        // Index i holds character i for faces, bodies and transforms alike; the AndroidAPI heads
        // and SkinSetColor renderers below use the same order.
        for (int i = 0; i < 4; i++)
        {
            player[i] = Path(players, "P" + i);
            face[i] = Add<Renderer>(player[i], "Face");
            body[i] = Add<Renderer>(player[i], "Body");
        }
        // Tests read the outfit texture from material 0 and the skin value "_LerpMul" from
        // material 1 of this body.
        body[0].materials = new[] { new Material(Shader.Find("Custom/Skin")), new Material(Shader.Find("Custom/Skin")) };

        dress = Add<DressUIManage>(root, "DressUI");
        Transform dt = dress.transform;
        dress.cloth = Add<UISprite>(dt, "ClothTab").gameObject.AddComponent<UIToggle>();
        dress.skin = Add<UISprite>(dt, "SkinTab").gameObject.AddComponent<UIToggle>();
        // Both toggles share group 1 and the skin tab starts on, so the skin slider page shows
        // first and the outfit items start hidden.
        dress.cloth.group = dress.skin.group = 1;
        dress.skin.value = true;
        clothTab = dress.cloth.gameObject; skinTab = dress.skin.gameObject;
        dress.itemContainer = items = Path(dt, "Items");
        // Four outfit buttons named "1" to "4", all calling ChangeCloth; Outfit(n) finds them by
        // these names.
        for (int i = 1; i <= 4; i++) Button(items, i.ToString(), dress.ChangeCloth);
        dress.sliderTrans = sliderPage = Path(dt, "SkinSlider");
        slider = sliderPage.gameObject.AddComponent<UISlider>();
        dress.skinColor = sliderPage.gameObject.AddComponent<SkinColorSlider>();
        // The colour component gets this slider through a private field, as this scene has no
        // other path to it.
        SetPrivate(dress.skinColor, "mySlider", slider);
        // Any change of slider.value calls SetSkinColor, so a test that sets the value sees the
        // tint without clicking.
        slider.onChange.Add(new EventDelegate(dress.skinColor.SetSkinColor));
        dress.manTexs = Texs("man"); dress.manReferTexs = Texs("manRef"); dress.body = One(body[0]);
        dress.oldManTexs = Texs("old"); dress.oldManReferTexs = Texs("oldRef"); dress.oldManBody = One(body[1]);
        dress.womanTexs = Texs("woman"); dress.womanReferTexs = Texs("womanRef"); dress.womanBody = One(body[2]);
        dress.fattyTexs = Texs("fatty"); dress.fattyReferTexs = Texs("fattyRef"); dress.fattyBody = One(body[3]);
        dress.texs = Texs("face"); dress.refTexs = Texs("faceRef"); dress.renders = face;
        dress.player = player;
        dress.sprites = Enumerable.Range(0, 4).Select(i => Add<UISprite>(dt, "Outfits/" + i)).ToArray();
        dress.manClip = new AudioClip();
        // The tips object starts hidden with a Label child, whose text the save test reads once it
        // shows.
        dress.tipsUI = Add<Tips>(dt, "Tips").gameObject;
        Add<UILabel>(dress.tipsUI.transform, "Label");
        dress.tipsUI.SetActive(false);
        // One price button carries both the first label and the cost, so the same click buys or
        // saves, depending on what the label says.
        price = Button(dt, "Price", dress.PriceBtn);
        dress.firstLabel = Add<UILabel>(price.transform, "First");
        dress.priceSprite = Add<UISprite>(price.transform, "Coin");
        dress.secondLabel = Add<UILabel>(price.transform, "Second");
        dress.topManage = top;
        left = Button(dt, "Left", dress.LeftBtn); dress.leftTween = left.AddComponent<TweenScale>();
        right = Button(dt, "Right", dress.RightBtn); dress.rightTween = right.AddComponent<TweenScale>();
        back = Button(dt, "Back", dress.BackBtn);
        info = Button(dt, "Info", dress.OpenInfo);
        // The info panel starts hidden; the first-visit test expects the scene itself to show it
        // during Enter.
        dress.desc = Path(dt, "Desc").gameObject;
        closeInfo = Button(dress.desc.transform, "Close", dress.CloseInfo);
        dress.desc.SetActive(false);
        Button(dt, "Recover", dress.RecoverBtn);

        SkinSetColor skin = new GameObject("Parent").AddComponent<SkinSetColor>();
        skin.bodyRender = body[0]; skin.faceRender = face[0];
        skin.oldManRenders = new[] { face[1], body[1] };
        skin.womanRenders = new[] { face[2], body[2] };
        skin.fattyRenders = new[] { face[3], body[3] };

        // The tag lets Camera.main find this object, which the photo test uses to send its
        // message.
        GameObject cam = new GameObject("Main Camera") { tag = "MainCamera" };
        cam.AddComponent<Camera>();
        AndroidAPI api = cam.AddComponent<AndroidAPI>();
        api.head = face[0].transform; api.oldManHead = face[1].transform;
        api.womanHead = face[2].transform; api.fattyHead = face[3].transform;
        sceneMag = cam.AddComponent<DressSceneManage>();
        // The scene manager gets the slider page, the dress UI and the shop, and the tests read
        // its currentState.
        sceneMag.sliderObj = sliderPage.gameObject; sceneMag.dressUIManage = dress; sceneMag.moneyShop = shop;
    }

    // Scene 7 loads and runs its first frame.
    void Enter()
    {
        // Each Enter builds a fresh hierarchy and reassigns every field, so after a second Enter
        // the assertions read the new objects.
        Application.SceneLoader = i => { if (i == 7) Build(); };
        Application.LoadLevel(7);
        Engine.Step();
    }

    /// <summary>
    /// Fails with the object's name if the click was not taken, then runs a frame so the handlers'
    /// results can be seen.
    /// </summary>
    void Click(GameObject go) { Assert.True(UICamera.Click(go), go.name); Engine.Step(); }
    // The outfit buttons are on the clothes tab (the skin tab shows first).
    GameObject Outfit(int n)
    {
        // Switches to the clothes tab only while the items are hidden, so calling it twice does
        // not toggle back.
        if (!items.gameObject.activeSelf) Click(clothTab);
        return items.Find(n.ToString()).gameObject;
    }
    /// <summary>
    /// A missing key reads as "" rather than null.
    /// </summary>
    static string Key(string k) { return PlayerPrefs.GetString(k, ""); }

    [Fact]
    public void SwitchCharacterWrapsAndShowsItsOutfits()
    {
        Enter();
        Click(left);
        // Pressing left from character 0 wraps to 3. The chosen character moves to the origin and
        // character 0 moves to x = 100.
        Assert.Equal(3, DressUIManage.playerID);
        Assert.Equal(new[] { "yifu_13", "yifu_14", "yifu_15", "yifu_16" }, dress.sprites.Select(s => s.spriteName));
        Assert.Equal(Vector3.zero, dress.player[3].position);
        Assert.Equal(100f, dress.player[0].position.x);
        Assert.Equal("fatty1", body[3].material.mainTexture.name);
        Assert.Equal("Buy", dress.firstLabel.text);
        Assert.Equal("x2500", dress.secondLabel.text);
        Click(right);
        Assert.Equal(0, DressUIManage.playerID);
        Assert.Equal("yifu_01", dress.sprites[0].spriteName);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PreviewOutfitShowsSaveIfOwnedElsePrice()
    {
        // Owning key PlayerCloth1 makes outfit button 2 show "Save" with no coin icon, while the
        // unowned button 3 shows "Buy" and its price.
        PlayerPrefs.SetInt("PlayerCloth1", 1);
        Enter();
        Click(Outfit(2));
        Assert.Equal("man2", body[0].materials[0].mainTexture.name);
        Assert.Equal("Save", dress.firstLabel.text);
        Assert.False(dress.priceSprite.gameObject.activeSelf);
        Click(Outfit(3));
        Assert.Equal("manRef3", body[0].materials[0].GetTexture("_ReferenceTex").name);
        Assert.Equal("Buy", dress.firstLabel.text);
        Assert.Equal("x3500", dress.secondLabel.text);
        Assert.True(dress.priceSprite.gameObject.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BuyOutfitTakesCoinsAndSavesIt()
    {
        // Starting from 5000 coins, buying outfit 2 leaves 3000, so it costs 2000. The top bar
        // label follows, and both the outfit key and "BossDressUp" are set to 1.
        GameVar.SetCoins(5000);
        Enter();
        Click(Outfit(2));
        Click(price);
        Assert.Equal(3000, GameVar.GetCoins());
        Assert.Equal("3000", top.moneyLabel.text);
        Assert.Equal(1, PlayerPrefs.GetInt("PlayerCloth1"));
        Assert.Equal(1, PlayerPrefs.GetInt("BossDressUp"));
        Assert.Equal("Save", dress.firstLabel.text);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void NotEnoughCoinsOpensMoneyShop()
    {
        Enter();
        Click(Outfit(2));
        Click(price);
        // The default coin count cannot pay for outfit 2, so nothing changes but the state. The
        // shop object is only active after half a second of running.
        Assert.Equal(GameVar.DEFAULT_PLAYER_COINS, GameVar.GetCoins());
        Assert.Equal(0, PlayerPrefs.GetInt("PlayerCloth1"));
        Assert.Equal("Buy", dress.firstLabel.text);
        Assert.Equal(UIState.MoneyShopUI, sceneMag.currentState);
        Engine.Run(0.5f);
        Assert.True(shop.gameObject.activeInHierarchy);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SaveStoresOutfitAndSkinForBattleScenes()
    {
        // The colour string joins three floats with commas, so the test expects invariant
        // formatting; a German decimal comma would make the parts impossible to split apart.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE"); // a comma decimal separator
        PlayerPrefs.SetInt("PlayerCloth1", 1);
        Enter();
        // Slider 0.8 is expected to store 0.6 as faceColorValue0, and the colour 63,35,27 out of
        // 255.
        slider.value = 0.8f;
        Click(Outfit(2));
        Click(price);
        Assert.Equal(2, PlayerPrefs.GetInt("clothIndex"));
        // A default of -1 tells a missing key apart from a stored character 0.
        Assert.Equal(0, PlayerPrefs.GetInt("currentPlayer", -1));
        Assert.Equal(0.6f, PlayerPrefs.GetFloat("faceColorValue0"), 4);
        Assert.Equal(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1},{2}", 63f / 255f, 35f / 255f, 27f / 255f), Key("skinColorStr0"));
        Assert.True(dress.tipsUI.activeSelf);
        Assert.Equal("Save successful", dress.tipsUI.GetComponentInChildren<UILabel>().text);
        // Entering the room again shows the saved skin at once.
        Enter();
        // After a second Enter and one more frame, the body's skin value and the face colour come
        // from the saved preferences, not from the slider.
        Engine.Step();
        Assert.Equal(0.6f, body[0].materials[1].GetFloat("_LerpMul"), 4);
        Assert.Equal(new Color(63f / 255f, 35f / 255f, 27f / 255f), face[0].material.GetColor("_MainColor"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TabsSwitchPagesAndSliderTintsSkin()
    {
        Enter();
        Engine.Step();
        Assert.True(sliderPage.gameObject.activeSelf);
        Assert.False(items.gameObject.activeSelf);
        Click(clothTab);
        Assert.True(items.gameObject.activeSelf);
        Assert.False(sliderPage.gameObject.activeSelf);
        Click(skinTab);
        Assert.True(sliderPage.gameObject.activeSelf);
        Assert.False(items.gameObject.activeSelf);
        // Slider 0.2 is expected to give _LerpMul 0.36 and the face colour 244,209,187 out of 255.
        slider.value = 0.2f;
        Assert.Equal(0.36f, body[0].materials[1].GetFloat("_LerpMul"), 4);
        Assert.Equal(new Color(244f / 255f, 209f / 255f, 187f / 255f), face[0].material.GetColor("_MainColor"));
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// Writes a 20x20 PNG of one colour into the persistent data folder, where the scene looks for
    /// photos.
    /// </summary>
    static void WritePhoto(string file)
    {
        var tex = new Texture2D(20, 20);
        for (int x = 0; x < 20; x++) for (int y = 0; y < 20; y++) tex.SetPixel(x, y, new Color(0.8f, 0.5f, 0.4f));
        File.WriteAllBytes(Application.persistentDataPath + "/" + file, tex.EncodeToPNG());
    }

    /// <summary>
    /// Deletes both photo files the tests write; File.Delete does not throw when the file is
    /// absent.
    /// </summary>
    public override void Dispose()
    {
        foreach (string f in new[] { "0", "photo.png" }) File.Delete(Application.persistentDataPath + "/" + f);
        base.Dispose();
    }

    [Fact]
    public void FacePhotoGoesOnHeadAndGivesSkinColour()
    {
        Enter();
        // The slider starts at 0.1 so that its move to 0.5 below shows the photo was handled.
        slider.value = 0.1f;
        WritePhoto("photo.png");
        // The message name is used as it stands; the argument is the photo's file name.
        Camera.main.SendMessage("messgae", "photo.png");
        Engine.Step();
        Assert.Equal("exist", Key("face"));
        Assert.Equal("photo.png", Key("loadTexName"));
        Assert.Equal(0, PlayerPrefs.GetInt("playerFaceID", -1));
        Assert.Equal("Unlit/Texture", face[0].material.shader.name);
        Assert.Equal(20, ((Texture2D)face[0].material.mainTexture).width);
        Assert.Equal(0.5f, slider.value);
        float[] rgb = Key("playerFaceColor0").Split(',').Select(float.Parse).ToArray();
        // PNG stores 8-bit channels, so 0.8, 0.5 and 0.4 come back as 204, 128 (127.5 rounded) and
        // 102 out of 255, compared within 1e-4.
        Assert.Equal(new[] { 204 / 255f, 128 / 255f, 102 / 255f }, rgb, (a, b) => System.Math.Abs(a - b) < 1e-4);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void RecoverRestoresDefaultFaceAndSaveForgetsPhoto()
    {
        // Together, this flag and the file "0" make the room start with the photo already on
        // character 0's face.
        PlayerPrefs.SetInt("playerFaceStr0", 1);
        WritePhoto("0");
        Enter();
        Engine.Step();
        Assert.Equal("Unlit/Texture", face[0].material.shader.name);
        // Recover puts back the skin shader and the default face textures "face1" and "faceRef1";
        // the following save then stores 0 for the photo flag.
        Click(dress.transform.Find("Recover").gameObject);
        Assert.Equal("Custom/Skin", face[0].material.shader.name);
        Assert.Equal("face1", face[0].material.mainTexture.name);
        Assert.Equal("faceRef1", face[0].material.GetTexture("_ReferenceTex").name);
        Click(price);
        Assert.Equal(0, PlayerPrefs.GetInt("playerFaceStr0", -1));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void InfoPanelOpensOnFirstVisitAndOnRequest()
    {
        Enter();
        Assert.True(dress.desc.activeSelf);
        // The first visit is recorded under "FirstChangeFace", which is set to 1.
        Assert.Equal(1, PlayerPrefs.GetInt("FirstChangeFace"));
        Click(closeInfo);
        Assert.False(dress.desc.activeSelf);
        Click(info);
        Assert.True(dress.desc.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BackGoesThroughLoaderToLevelMap()
    {
        Enter();
        Click(back);
        // Back goes to loader level 0 with 2 stored as the level to load next.
        Assert.Equal(0, Application.loadedLevel);
        Assert.Equal(2, PlayerPrefs.GetInt("loadLevelNum"));
        Assert.Null(TopContainerUIManage.Instance);
        // Reads a private static event through reflection, as the test has no other way to check
        // that it was cleared.
        Assert.Null(typeof(GameVar).GetField("coinNumberEvent", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
        // Unity's overloaded == reports a destroyed object as null; Assert.Null would see the C#
        // reference that still exists.
        Assert.True(dress == null);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void MoneyShopOpensFromTopBarAndEscapeClosesIt()
    {
        Enter();
        Click(topShop);
        Assert.Equal(UIState.MoneyShopUI, sceneMag.currentState);
        Engine.Run(0.5f);
        Assert.True(shop.gameObject.activeInHierarchy);
        // The game is paused while the shop is open, and escape restores timeScale 1 without
        // leaving level 7.
        Assert.Equal(0f, Time.timeScale);
        Assert.StartsWith("$", shop.shopCenter.Find("ItemBg1/Btn/Label").GetComponent<UILabel>().text);
        Assert.StartsWith("x", shop.shopCenter.Find("ItemBg1/CoinLabel").GetComponent<UILabel>().text);
        Input.SetKey(KeyCode.Escape, true);
        Engine.Step();
        Assert.Equal(UIState.DressUI, sceneMag.currentState);
        Assert.False(shop.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(7, Application.loadedLevel);
        // Gifts: refused without gems (the shop is already open), then gift 3 (Over Time) is bought.
        Click(topShop);
        Engine.Run(0.5f);
        Click(shop.giftBtn.gameObject);
        GameObject overTime = shop.scrollView.transform.Find("Grid/3/BuyBtn").gameObject;
        // Gems are set from the negated current count. After paying exactly the price of config
        // entry 12003, the test expects zero gems and OverTime saved.
        GameVar.SetGems(-GameVar.GetGems());
        Click(overTime);
        Assert.Equal(0, PlayerPrefs.GetInt("OverTime"));
        GameVar.SetGems(ReadConfigTable.PayPropInfoDict[12003].price);
        Click(overTime);
        Assert.Equal(0, GameVar.GetGems());
        Assert.Equal(1, PlayerPrefs.GetInt("OverTime"));
        // A gift purchase leaves the shop open.
        Assert.Equal(UIState.MoneyShopUI, sceneMag.currentState);
        Assert.Empty(Engine.Errors);
    }

    // The top bar's own energy countdown in this room: whole intervals away are added at once, and
    // the last point due shows the bar full.
    [Fact]
    public void TopBarEnergyCatchesUpCountsDownAndShowsFull()
    {
        // Energy 13 with the last update 2390 seconds ago: on entering, one point is added at once
        // and the next is due in 1190 to 1191 seconds.
        GameVar.SetEnergy(13);
        GameVar.SetCurrentTime(System.DateTime.Now.Ticks - 2390 * System.TimeSpan.TicksPerSecond);
        Enter();
        Assert.Equal(14f, PlayerPrefs.GetFloat("PlayerEnergy"));
        Assert.InRange(GameVar.EnergyTimeSpan() / System.TimeSpan.TicksPerSecond, 1190, 1191);
        Assert.Equal("00:09", top.energyTimeLabel.text);
        // After ten more seconds the energy reaches 15, so the timer label is cleared and the full
        // label turns on.
        Engine.Run(10);
        Assert.Equal(15f, PlayerPrefs.GetFloat("PlayerEnergy"));
        Assert.Equal("15", top.energyCountLabel.text);
        Assert.Null(top.energyTimeLabel.text);
        Assert.True(top.energyFullLabel.enabled);
        Assert.Empty(Engine.Errors);
    }
}
