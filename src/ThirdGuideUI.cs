/*
 * Runs two scripted tutorials on an NGUI overlay: in scene index 3 a weapon-select, attack,
 * weapon-shop and level-slide sequence, and in scene index 4 on level 2 a first-person mode
 * sequence. Progress is stored under two PlayerPrefs keys, so a finished guide destroys itself on
 * later visits. Each sequence is a coroutine that moves a pointer, changes text and toggles
 * covers. It then yields frame by frame until other UI code sets a public static flag for that
 * step. Start resets most of those flags first, and CloseAll can halt a sequence at any point.
 */
using UnityEngine;
using System.Collections;

public class ThirdGuideUI : MonoBehaviour
{
    /// <summary>
    /// These are the PlayerPrefs keys for the two guides; 0 or absent means not yet done, and the
    /// sequences write 1 on completion.
    /// </summary>
    private string guideStr = "ThirdGuideUI";
    private string firstPerGuide = "FirstPersonGuide";
    
    private Transform myTrans;
    public UILabel descLabel;
    public GameObject bg;
    public GameObject bottom;
    public GameObject top;
    public Transform touch;
    public GameObject weaponShopCover;
    public GameObject touchDir;
    public GameObject noAttack;
    public GameObject shopTop;
    private int index;
    
    /// <summary>
    /// AttackBoss polls this while waiting for the shop to open; Start clears it so a value left
    /// from an earlier scene does not skip that step.
    /// </summary>
    public static bool openWeaponShop = false;

    Vector3 firstTouch = new Vector3(-136f, -372f, 0f);
    Vector3 secondTouch = new Vector3(82f, 148f, 0f);
    Vector3 thirdTouch = new Vector3(218, -382, 0f);
    Vector3 fouthTouch = new Vector3(134, -195, 0f);
    Vector3 fifthTouch = new Vector3(26f, -132f, 0f);
    private bool firstAttack = true;

    string tapBtnStr = "Tap on the \" + \" button";

    Vector3 sixthTouch = new Vector3(111, -139, 0f);
    Vector3 seventhTouch = new Vector3(229, 26, 0f);

    // 拖动提示
    Vector3 touchDirOri = new Vector3(-139f, 152f, 0f);
    Vector3 touchDirEnd = new Vector3(-64f, 71f, 0f);

    public GameObject unlockFuncPre;
    private GameObject unlockFuncUI;

    public static bool firPerModeGuide;

    /// <summary>
    /// 当enterlevel中该值为true时，即使引导还没结束也有用关卡选择界面动画，
    /// 为false时直接进入关卡
    /// </summary>
    public static bool inGuide = false;

    public static bool firstPerson;

    public static bool inFirstPersonGuide;
    /// <summary>
    /// 第二个阶段的引导
    /// </summary>
    public static bool clickWeapon;
    public static bool buyWeapon;
    public static bool equipWeapon;
    public static bool dragWeapon;
    public static bool closeWeaponShop;
    public static bool slideTouch;

    private void Awake()
    {
        // Cached in Awake because Start and the coroutines use it, and Awake runs before Start.
        myTrans = transform;
    }

    // Use this for initialization
    void Start()
    {
        // In small game mode the guide is destroyed before any flag is reset or saved progress is
        // read.
        if (ExecuteEnter.inSmallGameMode)
        {
            Destroy(myTrans.gameObject);
            firPerModeGuide = false;
            return;
        }
        
        openWeaponShop = false;
        clickWeapon = false;
        buyWeapon = false;
        equipWeapon = false;
        dragWeapon = false;
        closeWeaponShop = false;
         
        index = PlayerPrefs.GetInt(guideStr, 0);

        if (Application.loadedLevel == 3)
        {
            if (index == 0)
            {
                inGuide = true;
                // Invoke finds the method by its name string, so renaming GuideSelectWeapon would
                // stop the guide from starting.
                Invoke("GuideSelectWeapon", 0.5f);
            }
            else
            {
                inGuide = false;
                Destroy(myTrans.gameObject);
            }
        }
        else if (Application.loadedLevel == 4 && GameVar.CurrentLevelNum == 2)
        {
            if (PlayerPrefs.GetInt(firstPerGuide, 0) == 0)
            {
                int unlock = GameVar.GetUnlockFunc();
                // An unlock value of 1 opens the first-person unlock popup once and then stores 2,
                // so the popup is not shown again.
                if (unlock == 1)
                {
                    // 需要实例化或打开解锁界面
                    if (unlockFuncUI == null)
                    {
                        unlockFuncUI = Instantiate(unlockFuncPre) as GameObject;
                        // The popup is parented under this guide with unit scale and zero local
                        // position, then registered on UIManageScene so that object can reach it.
                        unlockFuncUI.transform.parent = transform;
                        unlockFuncUI.transform.localScale = Vector3.one;
                        unlockFuncUI.transform.localPosition = Vector3.zero;

                        GameObject.Find("UI Root").GetComponent<UIManageScene>().unlockFunc =
                            unlockFuncUI.GetComponent<UnlockGameFunc>();
                    }
                    else
                    {
                        // 打开界面
                        unlockFuncUI.SetActiveRecursively(true);
                    }


                    //----------------解锁第一视角弹窗-------------------

                    Platform.FlurryLogEvent(102);


                    unlockFuncUI.GetComponent<UnlockGameFunc>().OpenUnlockGameFunc("diyishijiao");


                    GameVar.SetUnlockFunc(2);
                }

                inFirstPersonGuide = true;

                WeaponVar.ChangeOperateMode(WeaponOperateMode.Commond);

                GameRunUIManage.Instance.SetShowMode();

                StartCoroutine(FirstPersonGuide());
            }
            else
            {
                inFirstPersonGuide = false;
                Destroy(myTrans.gameObject);
            }
        }
        else
        {
            inFirstPersonGuide = false;
            Destroy(myTrans.gameObject);
            // Outside both guide scenes, the scene UI's reference to this guide is also cleared,
            // so nothing there points at the destroyed object.
            UIManageScene.Instance().guideUI = null;
        }
    }

	/// <summary>
	/// Stopping the coroutines first ends any pending wait loop, so no later step reactivates the
	/// overlay after it is hidden.
	/// </summary>
	public void CloseAll() {
		StopAllCoroutines ();
		myTrans.gameObject.SetActiveRecursively (false);
	}

    //在武器列表界面引导

    private void GuideSelectWeapon()
    {
        // This runs 0.5 seconds after Start. It subscribes GuideAttack so that picking a weapon
        // moves to the attack step, and places the pointer on grid item 17, offset 0.1 right and
        // 0.05 down in world units.
        Debug.Log("GuideSelectWeapon");

        shopTop.SetActiveRecursively(false);

        inGuide = true;
        RegisterWeapon.thirdGuideEvent += GuideAttack;
        NGUITools.SetActive(myTrans.gameObject, true);
        NGUITools.SetActive(weaponShopCover.gameObject, false);
        bg.transform.localPosition = new Vector3(-154f, -200f, 0f);
        touchDir.gameObject.SetActiveRecursively(false);

        Vector3 pos = GameObject.Find("Grid/17").transform.position;
        pos.x += 0.1f;
        pos.y -= 0.05f;
        myTrans.FindChild("Touch").position = pos;

        // Dragging that item is disabled, so it can only be tapped during this step.
        GameObject.Find("Grid/17").GetComponent<ExampleDragDropItem>().enabled = false;
    }

    // 第一阶段引导
    private void GuideAttack()
    {
        Debug.Log("----- guide Attack");

		// The counter is set to 4 here and raised by one at each later step, so finishing the
		// slide step logs 11 when every increment runs.
		GlobalVar.tutorial_count = 4;
		Platform.FlurryLogEvent(GlobalVar.tutorial_count);

		noAttack.gameObject.active = false;
        
        // 让点击有响应
        inGuide = true;

        // Assigning null drops every handler on the event, so repeated weapon selections cannot
        // start this step twice.
        RegisterWeapon.thirdGuideEvent = null;
        myTrans.FindChild("Touch").localPosition = secondTouch;
        bg.transform.localPosition = new Vector3(-154f, -200f, 0f);
        descLabel.text = "Look, Here is our weapon column. Select the first weapon to teach him a lesson.";
        touchDir.gameObject.SetActiveRecursively(false);
        StartCoroutine(AttackBoss());
    }

    IEnumerator AttackBoss()
    {
        bool firstAttack = true;
        float life = GameVar.GetLife();
        // Waits until life has dropped by at least 0.5 from the value read on entry, which is
        // then used as the starting life.
        while (life < GameVar.GetLife() + 0.5f)
        {
            yield return null;
        }
        bottom.transform.localPosition = new Vector3(46f, -337f, 0f);
        NGUITools.SetActive(bg, false);
        NGUITools.SetActive(touch.gameObject, false);
        touchDir.gameObject.SetActiveRecursively(false);
        // The second phase waits until life is at most half the starting value; starting from 100,
        // play moves on once life reaches 50. If life is already at or below half, the loop body
        // never runs and its counter increment is skipped.
        while(GameVar.GetLife() > life/2)
        {
            if (firstAttack)
            {
				GlobalVar.tutorial_count++;
				Platform.FlurryLogEvent(GlobalVar.tutorial_count);
                firstAttack = false;
            }
            yield return null;
        }
		noAttack.gameObject.active = true;
        DispatchMessage.Instance().MessageDispatch(2, 1, Message.TO_NULL_WEAPON, 0, null);

        //----------------------点击武器

        NGUITools.SetActive(myTrans.gameObject, true);
        NGUITools.SetActive(weaponShopCover.gameObject, false);
        touchDir.gameObject.SetActiveRecursively(false);
        bottom.transform.localPosition = new Vector3(-46f, -337f, 0f);
        touch.localPosition = thirdTouch;
        descLabel.text = tapBtnStr;
        bg.transform.localPosition = new Vector3(-154f, 195f, 0f);
        touch.localPosition = new Vector3(130f, -365f, 0f);
        touch.localEulerAngles = new Vector3(0f, 180f, 40f);

		// Other UI code sets openWeaponShop; until then the loop yields once per frame.
		while (!openWeaponShop) {
			yield return null;
		}
		GlobalVar.tutorial_count++;
		Platform.FlurryLogEvent(GlobalVar.tutorial_count);

        myTrans.gameObject.SetActiveRecursively(true);
        bottom.gameObject.SetActiveRecursively(false);
        top.gameObject.SetActiveRecursively(false);
        noAttack.gameObject.active = true;
        noAttack.transform.localPosition = new Vector3(0f, 460, 0f);
        touchDir.gameObject.SetActiveRecursively(false);
        descLabel.text = "Let's buy a new weapon. Tap on \"Darts\"";
        touch.localPosition = fouthTouch;
        touch.localEulerAngles = Vector3.zero;


        // Scrolling on the object named 58 is disabled, so the target weapon stays under the
        // pointer.
        GameObject.Find("58").GetComponent<UIDragScrollView>().enabled = false;

        while (!clickWeapon)  {

			yield return null;
		}
		GlobalVar.tutorial_count++;
		Platform.FlurryLogEvent(GlobalVar.tutorial_count);

        noAttack.gameObject.active = true;
        noAttack.gameObject.active = false;

        touchDir.gameObject.SetActiveRecursively(false);
        touch.localPosition = fifthTouch;
        weaponShopCover.gameObject.SetActiveRecursively(false);

        while ( ! buyWeapon )
        {
            yield return null;
        }
		GlobalVar.tutorial_count++;
		Platform.FlurryLogEvent(GlobalVar.tutorial_count);

        noAttack.gameObject.active = true;
        // Progress is saved as soon as the purchase is made. If the scene is left before the
        // remaining steps, Start destroys the guide next time instead of replaying it.
        PlayerPrefs.SetInt(guideStr, 1);

        touchDir.gameObject.SetActiveRecursively(false);
        touch.localPosition = sixthTouch;

        // 装备飞标
        while (!equipWeapon)
        {
            yield return null;
        }

		GlobalVar.tutorial_count++;
		Platform.FlurryLogEvent(GlobalVar.tutorial_count);

        noAttack.gameObject.active = true;
        // The pointer's tween is stopped so it stays on the close button; after the shop closes,
        // the tween gets new endpoints and is played again.
        touch.GetComponent<TweenPosition>().enabled = false;
        touch.localPosition = new Vector3(127, 47, 0);
        touch.localEulerAngles = new Vector3(0f, 180f, 40f);
        bg.SetActiveRecursively(false);

        // The shop's Right child stays hidden until the shop is closed, and is restored below.
        shopTop.transform.FindChild("Right").gameObject.active = false;


        // 关闭武器商店
        while ( ! closeWeaponShop )
        {
            yield return null;
        }
		GlobalVar.tutorial_count++;
		Platform.FlurryLogEvent(GlobalVar.tutorial_count);

        noAttack.gameObject.active = false;
        touchDir.SetActiveRecursively(true);
        // The tween now runs from touchDirOri to touchDirEnd, showing a drag gesture for the level
        // slide.
        touch.GetComponent<TweenPosition>().from = touchDirOri;
        touch.GetComponent<TweenPosition>().to = touchDirEnd;
        touch.GetComponent<TweenPosition>().PlayForward();
        touch.localEulerAngles = Vector3.zero;

        weaponShopCover.gameObject.SetActiveRecursively(false);

        shopTop.transform.FindChild("Right").gameObject.active = true;
        shopTop.transform.localPosition = new Vector3(0, -450, 0);
        top.gameObject.active = true;

        // 滑动选择关卡
        while ( ! slideTouch )
        {
            yield return null;
        }

		GlobalVar.tutorial_count++;
		Platform.FlurryLogEvent(GlobalVar.tutorial_count);

        noAttack.gameObject.active = false;

        // Clearing inGuide returns level entry to the normal behaviour described on that field.
        PlayerPrefs.SetInt(guideStr, 1);
        inGuide = false;
        myTrans.gameObject.SetActiveRecursively(false);
    }
    
    private IEnumerator FirstPersonGuide()
    {
		 // Yields one frame before looking up scene objects by path.
		 yield return null;


        
        Vector3 pos = GameObject.Find("GameRunUI/First_Person").transform.position;
        pos.y -= 0.15f;
        // The pointer sits 0.15 world units below the First_Person button.
        myTrans.FindChild("Touch").position = pos;

        GameObject.Find("Grid/17").GetComponent<ExampleDragDropItem>().enabled = false;


        Camera.main.GetComponent<PublicWeaponData>().selectWeapon = PublicWeaponData.WeaponID.GreenBlackGun_id;
        // The weapon is cleared before grid item 17 is selected and the switch to AK is
        // dispatched; the weapon bar then highlights the same item.
        DispatchMessage.Instance().MessageDispatch(0, 1, Message.TO_NULL_WEAPON, 0, null);

        weaponShopCover.gameObject.SetActiveRecursively(true);
        GameObject.Find("UI Root/Camera").GetComponent<RegisterWeapon>().SelectWeaponInName("17");
        DispatchMessage.Instance().MessageDispatch(0, 1, Message.NULL_TO_AK, 0, null);
        GameObject.Find("WeaponBar").GetComponent<WeaponBarManage>().SetCircle("17");




        myTrans.gameObject.SetActiveRecursively(true);
        noAttack.SetActiveRecursively(false);
        weaponShopCover.gameObject.SetActiveRecursively(false);
        top.SetActiveRecursively(false);
        touchDir.SetActiveRecursively(false);
        descLabel.text = "Some weapons have more than one mode. Let’s try FPS mode!";

        while (!firstPerson)
        {
            yield return null;
        }

		// This guide logs the fixed counter value 15 instead of continuing the first guide's
		// count.
		GlobalVar.tutorial_count = 15;
		Platform.FlurryLogEvent(GlobalVar.tutorial_count);

        // Saving the key stops this guide from running again on later visits to level 2.
        PlayerPrefs.SetInt(firstPerGuide, 1);
        inFirstPersonGuide = false;
        myTrans.gameObject.SetActiveRecursively(false);
    }
}
