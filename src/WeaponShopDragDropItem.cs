/*
 * Makes a weapon icon in the shop clickable for details and draggable into the weapon bar. A click
 * opens the weapon info panel of whichever UI manager the loaded level uses and hands this item
 * over for equipping. Equip then clones the icon into the leftmost empty Init slot of the bar, or
 * over the last slot when none is free. Dragging a locked weapon destroys the dragged copy.
 * Dropping onto a weaponBar slot either replaces the existing icon of the same weapon or fills the
 * slot. WeaponBarManage.WeaponSpriteAndObj maps each sprite name in the bar to its object name and
 * keeps one icon per weapon.
 */
using UnityEngine;

public class WeaponShopDragDropItem : UIDragDropItem
{
    private UIManageSelectLevel uiManage;
    private UIManageScene uiSceneManage;
    private RegisterWeapon regWeapon;
    public AudioClip clip;

    void OnClick()
    {
        // Level indices below 3 use the select-level UI manager. From index 3 on, the in-scene
        // manager is used and a running guide is told that a weapon was clicked.
        if (Application.loadedLevel < 3)
        {
            uiManage = GameObject.Find("UI Root").GetComponent<UIManageSelectLevel>();
            string spriteName = this.mTrans.GetComponent<UISprite>().spriteName;
            uiManage.OpenWeaponInfoUI();

            // The sprite name is the key for the weapon ID; a sprite missing from weaponImgToID
            // throws KeyNotFoundException.
            int weaponID = ReadConfigTable.weaponImgToID[spriteName];
            uiManage.InitialWeaponInfoUI(weaponID);
            uiManage.SetWeaponEquipBtn(this);
        }
        else
        {
            if (ThirdGuideUI.inGuide) { ThirdGuideUI.clickWeapon = true; }

            uiSceneManage = GameObject.Find("UI Root").GetComponent<UIManageScene>();
            string spriteName = this.mTrans.GetComponent<UISprite>().spriteName;
            uiSceneManage.OpenWeaponInfoUI();

            int weaponID = ReadConfigTable.weaponImgToID[spriteName];
            uiSceneManage.InitialWeaponInfoUI(weaponID);
            uiSceneManage.SetWeaponEquipBtn(this);
        }

        SoundManage.Instance.PlayOneShot(this.clip);
    }

    public void Equip()
    {
        string spriteName = this.mTrans.GetComponent<UISprite>().spriteName;
        // A weapon whose sprite is already in the bar is not equipped a second time.
        if (WeaponBarManage.WeaponSpriteAndObj.ContainsKey(spriteName))
        {
            return;
        }

        GameObject weaponShopUI = GameObject.Find("WeaponShopUI");
        // From level index 3 on, the bar lives under the bottom scroll view instead of the shop
        // UI.
        if (Application.loadedLevel > 2)
        { weaponShopUI = GameObject.Find("GameRunUI/BottomScrollView"); }

        if (weaponShopUI != null)
        {
            Transform weaponBar = weaponShopUI.transform.FindChild("WeaponBar");
            if (weaponBar != null)
            {
                Transform myGrid = weaponBar.FindChild("Grid");
                BetterList<Transform> list = myGrid.GetComponent<UIGrid>().GetChildList();
                // Sorting by horizontal position makes the leftmost free Init slot the one that
                // gets filled.
                list.Sort(UIGrid.SortHorizontal);

                ////////find a init position
                for (int i = 0; i < list.size; i++)
                {
                    Transform child = list[i];
                    if (child.name.Contains("Init"))
                    {
                        DoubleClickWeapon(myGrid, child, spriteName);
                        myGrid.parent.GetComponent<WeaponBarManage>().UpdateWeaponIndex();
                        break;
                    }

                    ///////replace
                    if (i == myGrid.childCount - 1)
                    {
                        // Reached only when no earlier slot was an Init slot. The last slot's
                        // weapon is dropped from the map and its slot is overwritten; for example,
                        // with three full slots i reaches 2 and the rightmost icon is replaced.
                        string firstChildSprite = child.GetComponent<UISprite>().spriteName;
                        WeaponBarManage.WeaponSpriteAndObj.Remove(firstChildSprite);
                        DoubleClickWeapon(myGrid, child, spriteName);
                        myGrid.parent.GetComponent<WeaponBarManage>().UpdateWeaponIndex();
                    }
                }
            }
        }
    }

    void DoubleClickWeapon(Transform myGrid, Transform child, string spriteName)
    {
        // Builds the bar icon as a copy of this shop item, placed at the slot's local position and
        // given the slot's width, height, collider size and depth so it fits the layout.
        GameObject newWidget = Instantiate(mTrans.gameObject) as GameObject;
        newWidget.transform.parent = mTrans.parent;
        newWidget.transform.localRotation = mTrans.localRotation;
        newWidget.transform.localScale = mTrans.localScale;
        newWidget.transform.parent = myGrid;
        newWidget.transform.localPosition = child.localPosition;

        UIWidget childSprite = child.GetComponent<UIWidget>();
        UIWidget spriteUsed = newWidget.GetComponent<UIWidget>();
        spriteUsed.SetDimensions(childSprite.width, childSprite.height);
        newWidget.GetComponent<BoxCollider>().size = new Vector3(childSprite.width, childSprite.height, 0);
        spriteUsed.depth = childSprite.depth;
        WeaponBarManage.WeaponSpriteAndObj.Add(spriteName, newWidget.name);

        // The copy loses the shop drag behaviour and gets the bar's ExampleDragDropItem, and the
        // old slot is destroyed; the weaponBar tag lets later drops target it.
        Destroy(newWidget.GetComponent<WeaponShopDragDropItem>());
        newWidget.gameObject.AddComponent<ExampleDragDropItem>();
        NGUITools.Destroy(child.gameObject);
        newWidget.gameObject.tag = "weaponBar";
        newWidget.GetComponent<UISprite>().MakePixelPerfect();

        if (Application.loadedLevel > 2)
        {
            // In scene levels, the bottom bar is told which object to mark with its circle.
            GameObject bottomWeaponBar = GameObject.Find("BottomScrollView/WeaponBar");
            bottomWeaponBar.GetComponent<WeaponBarManage>().SetCircle(newWidget.name);
        }
    }

    protected override void OnDragDropStart()
    {
        string spriteName = this.mTrans.GetComponent<UISprite>().spriteName;
        int weaponID = ReadConfigTable.weaponImgToID[spriteName];
        // A locked weapon destroys the dragged object before the base drag starts, so nothing
        // reaches the bar.
        if (!WeaponVar.WeaponIsUnlock(weaponID))
        {
            NGUITools.Destroy(this.mTrans.gameObject);
            return;
        }

        base.OnDragDropStart();
    }

    protected override void OnDragDropRelease(GameObject surface)
    {//mTrans就是atlasitem，每次拖上去就Destroy掉
        //不应该放东西进weapon bar分支
        if (!surface)
        {
            NGUITools.Destroy(this.mTrans.gameObject);
            return;
        }

        // Only cloned drags are handled; when cloneOnDrag is off, nothing happens after the
        // surface check.
        if (this.cloneOnDrag)
        {
            //拖进weapon bar分支
            if (!surface.CompareTag("weaponBar")) 
            {
                NGUITools.Destroy(this.mTrans.gameObject);
                return;
            }

            this.mTouchID = int.MinValue;

            // Re-enables the item's button, or its collider when there is no button, so the placed
            // icon accepts input again.
            if (this.mButton != null)
            {
                this.mButton.isEnabled = true;
            }
            else if (this.mCollider != null)
            {
                this.mCollider.enabled = true;
            }

            UIDragDropContainer container = surface ? NGUITools.FindInParents<UIDragDropContainer>(surface) : null;
            if (container != null)
            {
                // The item goes under the container's reparentTarget when one is set, otherwise
                // under the container itself.
                this.mTrans.parent = (container.reparentTarget != null) ? container.reparentTarget : container.transform;

                string spriteName = this.mTrans.GetComponent<UISprite>().spriteName;
                if (WeaponBarManage.WeaponSpriteAndObj.ContainsKey(spriteName))
                { //如果已存在该类型武器，则替换目标武器
                    string objName = WeaponBarManage.WeaponSpriteAndObj[spriteName];
                    if (objName != null) 
                    {
                        GameObject waitForReplace = null;
                        // The existing icon of the same weapon is found by its recorded name, or
                        // by that name with the (Clone) suffix that instantiated copies carry.
                        if (this.mTrans.parent.FindChild(objName) != null)
                        {
                            waitForReplace = this.mTrans.parent.FindChild(objName).gameObject;
                        }
                        else
                        {
                            waitForReplace = this.mTrans.parent.FindChild(objName + "(Clone)").gameObject;
                        }

                        if (waitForReplace != null)
                        {                           
                            // The dropped item takes the surface's depth and size, and the old
                            // icon is destroyed; the map entry keeps the name it already had.
                            Vector3 pos = this.mTrans.localPosition;
                            pos.z = 0f;
                            this.mTrans.localPosition = pos;
                            this.mTrans.GetComponent<UIWidget>().depth = surface.GetComponent<UIWidget>().depth;
                            UIWidget childSprite = surface.GetComponent<UIWidget>();
                            this.mTrans.GetComponent<UIWidget>().SetDimensions(childSprite.width, childSprite.height);
                            this.mTrans.GetComponent<BoxCollider>().size = new Vector3(childSprite.width, childSprite.height, 0);

                            // Destroy on this component takes effect only at the end of the frame,
                            // so the following lines still run and the object gets the bar's drag
                            // component instead.
                            Destroy(this);
                            this.mTrans.gameObject.AddComponent<ExampleDragDropItem>();
                            this.mTrans.gameObject.tag = "weaponBar";

                            NGUITools.Destroy(waitForReplace);
                        }            
                    }                 
                }
                else //武器类型不存在，直接添加
                {
                    // With no icon of this weapon in the bar yet, it is recorded in the map, and
                    // the empty slot it was dropped on is removed so the item takes its place.
                    WeaponBarManage.WeaponSpriteAndObj.Add(spriteName, this.mTrans.gameObject.name);
                    Vector3 pos = this.mTrans.localPosition;
                    pos.z = 0f;
                    this.mTrans.localPosition = pos;
                    this.mTrans.GetComponent<UIWidget>().depth = surface.GetComponent<UIWidget>().depth;

                    UIWidget childSprite = surface.GetComponent<UIWidget>();
                    this.mTrans.GetComponent<UIWidget>().SetDimensions(childSprite.width, childSprite.height);
                    this.mTrans.GetComponent<BoxCollider>().size = new Vector3(childSprite.width, childSprite.height, 0);

                    Destroy(this);
                    this.mTrans.gameObject.AddComponent<ExampleDragDropItem>();
                    NGUITools.Destroy(surface);
                    this.mTrans.gameObject.tag = "weaponBar";
                }

                if (ThirdGuideUI.inGuide) { ThirdGuideUI.dragWeapon = true; }
                this.mTrans.GetComponent<UISprite>().MakePixelPerfect();

                /////change current weapon
                if (regWeapon == null)
                {
                    // The RegisterWeapon lookup is cached after the first successful find; the
                    // dropped weapon then becomes the selected one.
                    regWeapon = GameObject.Find("UI Root/Camera").GetComponent<RegisterWeapon>();
                }
                if (regWeapon != null)
                {
                    regWeapon.SelectWeaponInName(spriteName);
                }
            }
            else
            {
                // Without a container, the item goes back to the parent it was dragged from.
                this.mTrans.parent = this.mParent;
            }

            this.mParent = this.mTrans.parent;
            this.mGrid = NGUITools.FindInParents<UIGrid>(this.mParent);
            this.mTable = NGUITools.FindInParents<UITable>(this.mParent);

            if (this.mDragScrollView != null) { this.mDragScrollView.enabled = true; }

            NGUITools.MarkParentAsChanged(base.gameObject);

            if (this.mTable != null) { this.mTable.repositionNow = true; }
            if (this.mGrid != null)
            {
                this.mGrid.repositionNow = true;
                // Repositioning the grid and updating the weapon index keep the bar's order in
                // step with the new icon.
                this.mGrid.transform.parent.GetComponent<WeaponBarManage>().UpdateWeaponIndex();
            }
        }
    }
}
