/*
 * Shows one weapon in the shop: its name, its price with a gold or diamond icon, and the weapon
 * sprite scaled to fit. WeaponUnlocked must be called first to set the id, since InitItem and
 * UpdateInfo check unlock state by it; with id unset, weapon 0 is checked. A locked weapon shows
 * either a Combine label or its price, while an unlocked one hides all price elements.
 * UpdateWeaponItem hides them again after a weapon becomes unlocked.
 */
using UnityEngine;

public class WeaponShopItem : MonoBehaviour 
{
    private Transform myTransform;
    public UILabel name;
    public UISprite priceType;
    public UILabel price;
    public UISprite weaponSprite;
    /// <summary>
    /// Indexed by moneyType, so moneyType must be 0 or 1 or UpdateInfo throws.
    /// </summary>
    private string[] moneySpriteStr = new string[] { "ui_img_jinbi", "ui_img_zuanshi" };

    private string nameVal;
    private int moneyType;///0金币购买；1钻石购买
    private int priceVal;
    private string spriteName;
    private int id;

    public UIFont font;
    private UILabel combinLabel;

    public UIWidget widget;

    void Awake()
    {
        myTransform = transform;

        // From level index 2 on, at quality below 200, the background sprite is hidden and the
        // name label gets fixed anchor offsets and font size 25.
        if ((Application.loadedLevel >= 2) && (int)GlobalInf.CurrentQuality < 200)
        {
            myTransform.GetComponent<UISprite>().enabled = false;
            name.leftAnchor.absolute = -18;
            name.rightAnchor.absolute = 18;
            name.bottomAnchor.absolute = -25;
            name.topAnchor.absolute = 27;
            name.fontSize = 25;
        }
    }

    public void UpdateWeaponItem()
    {//更新武器信息
        if (WeaponVar.WeaponIsUnlock(id))
        {
            if (price != null) { price.gameObject.active = false; }
            if (priceType != null) { priceType.gameObject.active = false; }
            if (combinLabel != null) { combinLabel.gameObject.active = false; }
            widget.SetDirty();
        }
    }
    
    ///初始化武器item
    public void InitItem(string name, int moneyType, int price, string spriteName, bool isCombin = false)
    {
        nameVal = name;
        this.moneyType = moneyType;
        this.priceVal = price;
        this.spriteName = spriteName;

        if (!WeaponVar.WeaponIsUnlock(id))
        {//未解锁
            if (isCombin)
            {//可合成
                // The label is created only once and reused when InitItem is called again.
                if (combinLabel == null) { combinLabel = NGUITools.AddChild<UILabel>(this.gameObject); }        
                combinLabel.depth = 10;
                combinLabel.bitmapFont = this.font;   
                combinLabel.fontSize = 18;     
                combinLabel.text = "Combine";
                combinLabel.effectStyle = UILabel.Effect.Outline;
                combinLabel.effectColor = new Color32(0, 0, 1, 255);
                combinLabel.transform.localPosition = new Vector3(0,-29,0);

                DestroyPrice();//合成时不显示价格      
            }
            else
            {//不可合成
                // Hides a Combine label left from an earlier call and shows the price instead.
                if (combinLabel != null) { combinLabel.gameObject.SetActiveRecursively(false); }
                this.price.gameObject.active = true; this.priceType.gameObject.active = true;
            }
        }
        UpdateInfo();
    }

    ///刷新武器item信息
    private void UpdateInfo()
    {
        name.text = nameVal;
        priceType.spriteName = moneySpriteStr[moneyType];
        price.text = priceVal.ToString();
        weaponSprite.spriteName = spriteName;
        // The sprite's game object is renamed to the sprite name as well.
        weaponSprite.name = spriteName;
        ///////change button's name
        this.weaponSprite.GetComponent<UIButton>().normalSprite = spriteName;
        weaponSprite.MakePixelPerfect();

        //////if weapon is big, to change it
        float temp = 0;
        // Scales the longer side to 80 pixels and keeps the aspect ratio: 160x100 gives scale 0.5
        // and 80x50, while 40x20 gives scale 2 and 80x40.
        if (weaponSprite.width > weaponSprite.height)
        {
            temp = (float)weaponSprite.width;
        }
        else
        {
            temp = (float)weaponSprite.height;
        }
        float scale = 80 / temp;
        weaponSprite.width = (int)(weaponSprite.width * scale);
        weaponSprite.height = (int)(weaponSprite.height * scale);

        if (WeaponVar.WeaponIsUnlock(id))
        {
            if (price != null)
            {
                price.gameObject.active = false;
            }
            if (priceType != null)
            {
                priceType.gameObject.active = false;
            }
            if (combinLabel != null)
            {
                combinLabel.gameObject.SetActiveRecursively(false);
            }
        }
    }

    ///确认解锁武器
    public void WeaponUnlocked(int id)
    {
        // Only stores the id; the display changes on the next InitItem or UpdateWeaponItem call.
        this.id = id;
    }

    ///去除价格
    public void DestroyPrice()
    {
        this.price.gameObject.active = false;
        this.priceType.gameObject.active = false;
    }

}
