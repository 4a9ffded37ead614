/*
 * Runs the dressing screen for four characters, each with four outfits, plus face-skin colouring.
 * Start loads owned outfits, saved face colours and slider values from PlayerPrefs, wires the
 * cloth and skin toggles, and shows the current character. ChangePlayer, driven by the left and
 * right buttons, sets the four outfit icons, brings the chosen model into view and applies outfit
 * 1. ChangeCloth applies an outfit and switches the price button between Buy and Save, and
 * PriceBtn either spends coins to record a purchase or saves the outfit, character and face
 * colour.
 */
using UnityEngine;
using System.Collections;

public class DressUIManage : MonoBehaviour {
    public UIToggle cloth;
    private UISprite clothSprite;
    public UIToggle skin;
    private UISprite skinSprite;


    public Transform itemContainer;
    public Transform sliderTrans;

    public Texture[] manTexs;
    public Texture[] manReferTexs;
    public Transform[] body;
     //女人
    public Texture[] womanTexs;
    public Texture[] womanReferTexs;
    public Transform[] womanBody;
    //胖子
    public Texture[] fattyTexs;
    public Texture[] fattyReferTexs;
    public Transform[] fattyBody;

     //老人
    public Texture[] oldManTexs ;
    public Texture[] oldManReferTexs ;
    public Transform[] oldManBody ;

    public Transform[] player;

    public UISprite[] sprites;
    //页面音效
    public AudioClip clip;
    private AsyncOperation myOperation;

    public GameObject tipsUI;
    public SkinColorSlider skinColor;
    //老人
    public AudioClip oldManClip;

    //男人
    public AudioClip manClip;

    //女人
    public AudioClip womanClip;

    public UILabel firstLabel;
    public UISprite priceSprite;
    public UILabel secondLabel;

    private Color color=Color.white;
    private bool isFirst = true;
    private int price;

    public TopContainerUIManage topManage;
    
    /// <summary>
    /// Index 0 to 3 of the shown character; it is static, so it keeps its value across scene loads.
    /// The branches below use 0 man, 1 old man, 2 woman, 3 fatty.
    /// </summary>
    public static int playerID = 0;
    //先得到权限，得到脸部颜色数组。
    public static bool getColor=false;
    /// <summary>
    /// Together with getColor, this makes the saved face colours get parsed only once per run.
    /// </summary>
    public static Color[] playerColor = new Color[4];

    /// <summary>
    /// Same once-per-run guard for faceColorValue, which holds one slider value per character, or
    /// -1 when none was saved.
    /// </summary>
    public static bool getValue = false;
    public static float[] faceColorValue = new float[4];
    public static bool recover = false;
    
    /// <summary>
    /// Owned flags for 16 outfits, four per character, indexed as playerID * 4 + outfit - 1; index
    /// 0 is always owned.
    /// </summary>
    private int[] playerCloth = new int[16];//可换衣服的个数
    private string playerClothStr = "PlayerCloth";//换衣服的string
    private string currPlayerStr = "currentPlayer";//人物标识string
    public string colorValueStr = "faceColorValue";//颜色slider值string
    public string skinColorStr = "skinColorStr";
    private string clothStr = "clothIndex";
    /// <summary>
    /// The outfit currently shown, 1 to 4; it stays -1 until the first outfit is applied.
    /// </summary>
    private int currClothIndex = -1;
    public TweenScale leftTween;
    public TweenScale rightTween;
    //纹理
    public Texture[] texs;
    public Texture[] refTexs;
    public Renderer[] renders;
    private Texture2D texture;
    /// <summary>
    /// Decides what PriceBtn does: true buys the outfit, false saves.
    /// </summary>
    private bool isBuy = true;
    /// <summary>
    /// Prefix of the outfit icon sprite names; ChangePlayer completes it with a two-digit number.
    /// </summary>
    private string clothSpriteName = "yifu_";
    public GameObject desc;
    void Start()
    {
        recover = false;
        // Marks every character's face skin to be set again on its first use.
        for (int i = 0; i < SkinSetColor.firstSet.Length; i++)
        {
            //将人物的脸部皮肤颜色第一次设为true
            SkinSetColor.firstSet[i] = true;
        }
        AndroidAPI.getTex = true;
        // Outfit 0 is free; the others come from PlayerPrefs keys PlayerCloth1 to PlayerCloth15,
        // defaulting to not owned.
        for (int i = 0; i < playerCloth.Length; i++)
        {
            if (i == 0)
            {
                playerCloth[i] = 1;
            }
            else
            {
                playerCloth[i] = PlayerPrefs.GetInt(playerClothStr + i, 0);
            }
        }

        if (!getColor)
        {
            getColor = true;
            // A stored colour is "r,g,b" text; splitting on commas and line breaks with a limit of
            // 3 yields the parts, which are parsed with invariant culture so the decimal point
            // does not depend on the device locale.
            char[] delimiterChars = { ',', '\n', '\r' };
            for (int i = 0; i < playerColor.Length; i++)
            {

                string faceRgb = PlayerPrefs.GetString(AndroidAPI.faceColorStr + i, string.Empty);
                // A character with nothing saved keeps its default colour.
                if (faceRgb != string.Empty)
                {

                    string[] faceC = faceRgb.Split(delimiterChars, 3, System.StringSplitOptions.RemoveEmptyEntries);
                    playerColor[i].r = float.Parse(faceC[0], System.Globalization.CultureInfo.InvariantCulture);
                    playerColor[i].g = float.Parse(faceC[1], System.Globalization.CultureInfo.InvariantCulture);
                    playerColor[i].b = float.Parse(faceC[2], System.Globalization.CultureInfo.InvariantCulture);
                }
            }
        }
        if (!getValue)
        {
            getValue = true;

            for (int i = 0; i < faceColorValue.Length; i++)
            {
                faceColorValue[i] = PlayerPrefs.GetFloat(colorValueStr + i, -1f);
            }
        }
        clothSprite = cloth.GetComponent<UISprite>();
        skinSprite = skin.GetComponent<UISprite>();
        // The sprite alpha encodes the toggle look: cloth starts nearly transparent (0.01) and
        // skin nearly opaque (0.99); each onChange sets alpha to 1 - a, so 0.01 becomes 0.99.
        color.a = 0.01f;
        clothSprite.color = color;
        color.a = .99f;
        skinSprite.color = color;
        color.a = 1f;
        // Toggling swaps the visible panel: outfit items for cloth, the colour slider for skin.
        cloth.onChange.Add(new EventDelegate(ClothShow));
        skin.onChange.Add(new EventDelegate(SkinShow));

        //音效
        SoundManage.Instance.bgAudio.loop = true;
        SoundManage.Instance.PlayBgClip(clip);
        Platform.HideFeatureView();
        // InitialFace loads saved face textures over several frames while ChangePlayer shows the
        // current character at once.
        StartCoroutine(InitialFace());
        ChangePlayer();
        // The info panel opens on its own only the first time, tracked by the FirstChangeFace key.
        if (PlayerPrefs.GetInt("FirstChangeFace", -1) < 0)
        {
            PlayerPrefs.SetInt("FirstChangeFace", 1);
            OpenInfo();
        }
    }

    /// <summary>
    /// On the first frame, after every Start and Update has run, hides the outfit items and shows
    /// the slider, so the screen opens on the skin panel.
    /// </summary>
    void LateUpdate()
    {
        if (isFirst)
        {
            isFirst = false;
            NGUITools.SetActive(itemContainer.gameObject, false);
            NGUITools.SetActive(sliderTrans.gameObject, true);
        }
    }

    /// <summary>
    /// Activates the tips panel with all its children, places it at the origin and sets its text.
    /// </summary>
    public void OpenTips(string desc)
    {
        tipsUI.SetActiveRecursively(true);
        tipsUI.GetComponent<Tips>().OpenTips(Vector3.zero);
        tipsUI.GetComponent<Tips>().SetTips(desc);
    }

    public void ClothShow()
    {

        color.a = 1f - clothSprite.color.a;
        clothSprite.color = color;
        NGUITools.SetActive(itemContainer.gameObject, true);
        NGUITools.SetActive(sliderTrans.gameObject, false);
    }

    public void SkinShow()
    {
        color.a = 1f - skinSprite.color.a;
        skinSprite.color = color;

        NGUITools.SetActive(itemContainer.gameObject, false);
        NGUITools.SetActive(sliderTrans.gameObject, true);
    }

    public void BackBtn()
    {
        LoadNextSence();
    }

    public void LoadNextSence()
    {
        GameVar.ClearDelegate();
        TopContainerUIManage.Instance.ClearStaticReference();

        SoundManage.Instance.longAudio.loop = false;
        SoundManage.Instance.longAudio.Stop();

        // Scene 0 is loaded next; the value 2 is stored under loadLevelNum before the load starts.
        PlayerPrefs.SetInt("loadLevelNum", 2);
        StartCoroutine(LoadNextScene());

    }

    IEnumerator LoadNextScene()
    {
        myOperation = Application.LoadLevelAsync(0);

        yield return myOperation;
    }

    /// <summary>
    /// Applies outfit index (1 to 4) to the current character: swaps the main and reference
    /// textures on each body renderer using the arrays at index - 1, plays the character's clip,
    /// then updates the price button.
    /// </summary>
    private void InterChangeCloth(int index)
    {
        currClothIndex = index;
        //男人
        if (playerID == 0)
        {
            for (int i = 0; i < body.Length; i++)
            {
                body[i].renderer.materials[0].SetTexture("_MainTex", manTexs[index - 1]);
                body[i].renderer.materials[0].SetTexture("_ReferenceTex", manReferTexs[index - 1]);
            }
            //播放音效
            SoundManage.Instance.shortAudio.volume = 1f;
            SoundManage.Instance.PlayOneShot(manClip);
        }
        //老人会面
        else if (playerID == 1)
        {
            for (int i = 0; i < oldManBody.Length; i++)
            {
                oldManBody[i].renderer.material.SetTexture("_MainTex", oldManTexs[index - 1]);
                oldManBody[i].renderer.material.SetTexture("_ReferenceTex", oldManReferTexs[index - 1]);
            }
            //播放音效
            SoundManage.Instance.PlayOneShot(oldManClip);
        }
        //女人会面
        else if (playerID == 2)
        {
            for (int i = 0; i < womanBody.Length; i++)
            {
                womanBody[i].renderer.material.SetTexture("_MainTex", womanTexs[index - 1]);
                womanBody[i].renderer.material.SetTexture("_ReferenceTex", womanReferTexs[index - 1]);
            }
            //播放音效
            SoundManage.Instance.PlayOneShot(womanClip);
        }
        else if (playerID == 3)
        {
            for (int i = 0; i < fattyBody.Length; i++)
            {
                fattyBody[i].renderer.material.SetTexture("_MainTex", fattyTexs[index - 1]);
                fattyBody[i].renderer.material.SetTexture("_ReferenceTex", fattyReferTexs[index - 1]);
            }
            //播放音效
            SoundManage.Instance.PlayOneShot(manClip);
        }

        // Example: playerID 2 with outfit 3 gives 2 * 4 + 3 - 1 = 10.
        int reallyClothIndex = playerID * 4 + index - 1;
        if (playerCloth[reallyClothIndex] > 0)
        {
            ShowPrice(false, 0);
        }
        else
        {
            // For an outfit not yet owned, the price depends on the other outfits in this
            // character's block of four: 2500 if none is owned, else 3500. The man always owns
            // index 0, so each of his others costs 3500.
            int cIndexStar = playerID * 4;
            int cIndexEnd = (playerID + 1) * 4;

            int sum = 0;
            for (int i = cIndexStar; i < cIndexEnd; i++)
            {
                if (i == reallyClothIndex) continue;
                else sum += playerCloth[i];
            }
            if (sum == 0)
            {                
                ShowPrice(true, 2500);
            }
            else
            {
                ShowPrice(true, 3500);
            }
        }
    }
    /// <summary>
    /// 换衣服
    /// </summary>
    public void ChangeCloth()
    {
        // The clicked button's name must be the outfit number as text, such as "3"; int.Parse
        // throws on anything else.
        string clothUIParent = UIButton.current.name;//得到button名字

        int clothIndex = int.Parse(clothUIParent);

        InterChangeCloth(clothIndex);

    }

    /// <summary>
    /// Stores price for PriceBtn and switches the button between "Buy", showing "x" and the price,
    /// and "Save", with the price icon hidden.
    /// </summary>
    public void ShowPrice(bool show, int price=0)
    {
        this.price = price;
        if (show)
        {
            firstLabel.text = "Buy";
            priceSprite.gameObject.SetActiveRecursively(true);
            secondLabel.text = "x" + price;
            isBuy = true;
        }
        else
        {
            firstLabel.text = "Save";
            priceSprite.gameObject.SetActiveRecursively(false);
            isBuy = false;
        }
    }
    /// <summary>
    /// 购买类扣除点券，保存或者显示购买金额。
    /// </summary>
    public void PriceBtn()
    {
        // When SetCoins(-price) returns true, the outfit is marked owned in memory and in
        // PlayerPrefs and the button turns to Save; a false result opens the money shop instead.
        if (isBuy)
        {
            if (GameVar.SetCoins(-price))
            {
                int reallyClothIndex = playerID * 4 + currClothIndex - 1;
                playerCloth[reallyClothIndex] = 1;
                PlayerPrefs.SetInt(playerClothStr + reallyClothIndex, 1);
                ShowPrice(false, 0);
				
				GameVar.UpdateBossDressCount(1);
					
            }
            else
            {
                topManage.OpenMoneyShopUI();
            }
        }
        else
        {
            // Saving stores the outfit and character, this character's slider value in memory and
            // PlayerPrefs, and the current skin colour as invariant "r,g,b" text.
            PlayerPrefs.SetInt(clothStr, currClothIndex);
            PlayerPrefs.SetInt(currPlayerStr, playerID);
            faceColorValue[playerID] = SkinSetColor.value;
            PlayerPrefs.SetFloat(colorValueStr + playerID, SkinSetColor.value);
            
			// Needs a GameObject named Parent that carries SkinSetColor.
			Color saveColor = GameObject.Find("Parent").GetComponent<SkinSetColor>().skinColor;
            
			string saveStr = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1},{2}",saveColor.r,saveColor.g,saveColor.b);
            
			PlayerPrefs.SetString(skinColorStr + playerID, saveStr);
            // After a face reset, the character's saved-face flag becomes 0, so InitialFace no
            // longer loads its custom texture.
            if (recover)
            {
                PlayerPrefs.SetInt(AndroidAPI.playerFaceStr+playerID,0);
            }
            OpenTips("Save successful");
            // The event id is 1600 + playerID * 4 + outfit; for example, woman outfit 2 gives 1600
            // + 8 + 2 = 1610.
            int id = playerID * 4 + currClothIndex;
            Platform.FlurryLogEvent(1600 + id);
        }
    }

    /// <summary>
    /// Wraps the index within 0 to 3: from 0, -1 + 4 = 3. It also stops the button's tween.
    /// </summary>
    public void LeftBtn()
    {
        playerID--;
        if (playerID < 0)
        {
            playerID += 4;
        }
        playerID %= 4;
        leftTween.enabled = false;
        ChangePlayer();
    }

    /// <summary>
    /// Wraps forward: from 3, 4 % 4 = 0.
    /// </summary>
    public void RightBtn()
    {
        playerID++;
        playerID %= 4;
        rightTween.enabled = false;
        ChangePlayer();
    }

    public void ChangePlayer()
    {
        recover = false;
        // The four outfit icons are numbered playerID * 4 + 1 to + 4 and zero-padded to two
        // digits; character 2 gives yifu_09, yifu_10, yifu_11, yifu_12.
        int id = playerID * 4+1;
        string number=null;
        if (id < 10)
        {
            number = clothSpriteName + "0" + id;
        }
        else
        {
            number = clothSpriteName + id;
        }
        
        sprites[0].spriteName = number;
        sprites[0].MakePixelPerfect();
        id++;
        if (id < 10)
        {
            number = clothSpriteName + "0" + id;
        }
        else
        {
            number = clothSpriteName + id;
        }

        sprites[1].spriteName = number;
        sprites[1].MakePixelPerfect();

        id++;
        if (id < 10)
        {
            number = clothSpriteName + "0" + id;
        }
        else
        {
            number = clothSpriteName + id;
        }
        sprites[2].spriteName = number;
        sprites[2].MakePixelPerfect();

        id++;
        if (id < 10)
        {
            number = clothSpriteName + "0" + id;
        }
        else
        {
            number = clothSpriteName + id;
        }
        sprites[3].spriteName = number;
        sprites[3].MakePixelPerfect();


        // Every other character is shifted by (100, 0, 100) out of view, and the shift is added
        // again on each call; the chosen one goes to x 0, z 0, keeping its height.
        for (int i = 0; i < player.Length; i++)
        {
            Vector3 disapValue = new Vector3(100, 0, 100);
            Vector3 apValue = new Vector3(0, 0, 0);
            if (i != playerID)
            {
                player[i].position += disapValue;
            }
            else
            {
                apValue.y = player[i].position.y;
                player[i].position = apValue;
            }
        }
        // Every character change starts on outfit 1.
        InterChangeCloth(1);
        // The skin colour is reapplied on every change except the first one, which Start makes.
        if (firstDress)
        {
            firstDress = false;
        }
        else
        {
            skinColor.SetSkinColor();
        }
    }

    /// <summary>
    /// Restores the default face: the Custom/Skin shader, the stock textures and this character's
    /// average colour from manFaceAvg. It then sets recover, so the next save clears the saved-face
    /// flag, and reapplies the skin colour.
    /// </summary>
    public void RecoverBtn()
    {
        renders[playerID].material.shader = Shader.Find("Custom/Skin");
        renders[playerID].material.SetTexture("_MainTex", texs[playerID]);
        renders[playerID].material.SetTexture("_ReferenceTex", refTexs[playerID]);
        renders[playerID].material.SetColor("_AvgColor", manFaceAvg[playerID]);
        recover = true;
        skinColor.SetSkinColor();
    }

    /// <summary>
    /// Checks the four characters in order and, for each one with a saved-face flag, starts loading
    /// its texture, waiting 0.5 seconds between loads.
    /// </summary>
    IEnumerator InitialFace()
    {
        int id = 0;
        while (id < 4)
        {
            if (PlayerPrefs.GetInt(AndroidAPI.playerFaceStr + id, 0) > 0)
            {
                
                StartCoroutine(Initial(id));
                yield return new WaitForSeconds(0.5f);
            }
            id ++;
        }
    }

    IEnumerator Initial(int id)
    {
        // The face image is read from a file named after the character index in
        // persistentDataPath.
        string path = "file://"+Application.persistentDataPath+"/"+id;
        WWW www = new WWW(path);
        do
        {} while (!www.isDone);

        yield return www;
        if (www.texture == null)
        {
        }
        else
        {
            // When a texture loads, that face renderer switches to Unlit/Texture showing the
            // image; a null texture leaves the face unchanged.
            texture = www.texture;
            renders[id].material.shader = Shader.Find("Unlit/Texture");
            renders[id].material.mainTexture = texture;
        }
    }

    /// <summary>
    /// Marks the ChangePlayer call made from Start.
    /// </summary>
    bool firstDress = true;
    /// <summary>
    /// Average face colours in playerID order, used by RecoverBtn.
    /// </summary>
    Color[] manFaceAvg = new Color[] { new Color(.91f,0.678f,0.541f) ,
        new Color(0.771f,0.603f,0.509f),new Color(0.74f,0.465f,0.34f),
        new Color(0.667f,0.48f,0.369f)};

    public void OpenInfo()
    {
        desc.gameObject.SetActiveRecursively(true);
    }

    public void CloseInfo()
    {
        desc.gameObject.SetActiveRecursively(false);
    }
}
