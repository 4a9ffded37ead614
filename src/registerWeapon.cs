/*
 * Handles weapon selection from the bottom weapon bar. A clicked or named bar icon becomes a
 * config ID (2001 plus its index), then the WeaponID at that index of WeaponVar.weaponIDArr.
 * Selecting stores PublicWeaponData.selectWeapon and sends TO_NULL_WEAPON, plus a follow-up state
 * message for the time bomb, land mine and C4. It then looks up the weapon's message in
 * NullWeaponState<Weapon> and shows the matching operation guide; the guide is picked again
 * whenever the operate mode changes. The icon table must be built before any lookup, and
 * SelectWeaponInName forces this if Awake has not yet run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic ;

/// <summary>
/// 注册武器
/// </summary>
public class RegisterWeapon : MonoBehaviour {
	

	private Transform        weaponTransform ;
	public Transform             weaponPos ;
	public Transform            player ;
    public GlobalCameraManage cameraManage;

    private PublicSenceData senceData;
    private PublicWeaponData weaponData;
    private PublicWeaponData.WeaponID[] weaponIDArr;

    public AudioClip   clip;

    private GameObject weaponBar;
    private UIManageScene uiManage;
    /// <summary>
    /// Guards the dictionary fill. Awake can run twice (from Unity and from SelectWeaponInName),
    /// and a second fill would throw on duplicate keys.
    /// </summary>
    private bool hasInit;
    /// <summary>
    /// Config IDs start here. Image i in the weapon config has ID 2001 + i and corresponds to
    /// WeaponVar.weaponIDArr[i]; for example, 2004 means index 3.
    /// </summary>
    private const int Base_Weapon_Id = 2001;
    /// <summary>
    /// Maps bar icon names to config IDs; filled once by InitialWeaponInfo.
    /// </summary>
    private Dictionary<string, int> weaponImgToID = new Dictionary<string, int>();

    public delegate void ThirdGuideHandler();

    /// <summary>
    /// Raised after a click selection while ThirdGuideUI.inGuide is set.
    /// </summary>
    public static  ThirdGuideHandler   thirdGuideEvent;
	
	void Awake () {

        weaponIDArr = WeaponVar.weaponIDArr;

        senceData = Camera.main.GetComponent<PublicSenceData>();
        weaponData = Camera.main.GetComponent<PublicWeaponData>();
        if (!hasInit)
        {
            InitialWeaponInfo();
        }
        

        // Found by path, so the bar and UI Root objects must exist when Awake runs.
        weaponBar = GameObject.Find("BottomScrollView/WeaponBar");

        uiManage = GameObject.Find("UI Root").GetComponent<UIManageScene>();

	}

	
	void Start () {
		// Scene data overrides any inspector values for weaponPos and player. The mode-change
		// subscription makes the guide refresh on each mode switch.
		weaponPos = senceData.weaponPos;
        player = senceData.player;

        WeaponVar.ModeChangeEnt += OperateModeChg;
	}


    private void InitialWeaponInfo()
    {
       
        hasInit = true;

        // Assumes the config keys run from 2001 upward without gaps; a missing key throws.
        for (int i = 0; i < ReadConfigTable.WeaponInfoDict.Count; i++)
        {
            int weaponId = Base_Weapon_Id + i;
            string img = ReadConfigTable.WeaponInfoDict[weaponId].img;
            // An entry with no image name gets the placeholder key "null" plus its index. Two
            // entries with the same image name would make Add throw.
            if (img == null)
            {
                img = "null" + i;
            }
            weaponImgToID.Add(img, weaponId);
        }
    }

	
	void Update () {
        // While the loaded scene index is below 7, weaponPos keeps its x and y but follows the
        // player's z every frame.
        if ( Application.loadedLevel < 7) {
		    weaponPos.position = new Vector3( weaponPos.position.x , weaponPos.position.y , player.position.z) ; 
	    }
	}
	
	/// <summary>
	/// 选中武器
	/// </summary>
	public void SelectWeapon( PublicWeaponData.WeaponID weaponID ) {
        // Clears the trap flag and stores the choice before TO_NULL_WEAPON is dispatched.
        NullWeaponState<Weapon>.inTrapWall = false;
		weaponData.selectWeapon = weaponID ;


		DispatchMessage.Instance().MessageDispatch( 2 , 1 , Message.TO_NULL_WEAPON ,0 , null );

        // HelpStand is skipped on the first selection only, because firstSelect starts true.
        if (!firstSelect)
        {
            HelpStand.instance.StandHandle(2f, this, 0);

        }
        
        // Shows the weapon position marker and hides any guide or tips left from the previous
        // weapon before the new guide is picked.
        senceData.weaponPos.gameObject.active = true;
        senceData.guideMagScp.slide.gameObject.active = false;
        senceData.guideMagScp.touch.gameObject.active = false;
        this.uiManage.tipsUI.SetActiveRecursively(false);
         
        firstSelect = false;
        // The selected ID must be in NullWeaponState's table, or KeyNotFoundException is thrown.
        // Calling Instance() here also builds that table if it does not exist yet.
        Message meg = NullWeaponState<Weapon>.Instance().weaponIDToMeg[weaponData.selectWeapon];


        GetGuide(meg);

        GameRunUIManage.Instance.CloseWeaponPackage();

        // The time bomb, land mine and C4 get a second message after TO_NULL_WEAPON; C4 reuses the
        // time bomb state message.
        if (weaponID == PublicWeaponData.WeaponID.TimeBomb_id)
        {
            DispatchMessage.Instance().MessageDispatch(2, 1, Message.To_TimeBomb_State, 0, null);
        }
        else if (weaponID == PublicWeaponData.WeaponID.LandMine_id)
        {
            DispatchMessage.Instance().MessageDispatch(2, 1, Message.To_LandMine_State, 0, null);
        }
        else if (weaponID == PublicWeaponData.WeaponID.C4BombsReal_id)
        {
            //触摸炸弹时C4BombReal消失的bug是因为观察者没有注册而造成的
            DispatchMessage.Instance().MessageDispatch(2, 1, Message.To_TimeBomb_State, 0, null);
        }
	}

    /// <summary>
    /// Runs on WeaponVar.ModeChangeEnt: clears the current guide and picks one for the new mode.
    /// </summary>
    private void OperateModeChg()
    {
        senceData.guideMagScp.slide.gameObject.active = false;
        senceData.guideMagScp.touch.gameObject.active = false;
        this.uiManage.tipsUI.SetActiveRecursively(false);
        Message meg = NullWeaponState<Weapon>.Instance().weaponIDToMeg[weaponData.selectWeapon];
        GetGuide(meg);

    }

    public void SelectWeaponOnClick()
    {
        SoundManage.Instance.PlayOneShot(clip);

        // The hovered UI object's name, minus any "(Clone)" suffix, must be a key in
        // weaponImgToID; unknown names throw.
        string imgName = UICamera.hoveredObject.name;
        imgName = imgName.Replace("(Clone)", string.Empty);

        // Subtracting the base turns the config ID back into the weaponIDArr index, e.g. 2004
        // becomes 3.
        int id = weaponImgToID[imgName] - Base_Weapon_Id;
        this.SelectWeapon(weaponIDArr[id]);

        this.weaponBar.GetComponent<WeaponBarManage>().SetCircle(imgName);
        Vector3  pos = this.weaponBar.GetComponent<WeaponBarManage>().GetCirclePos();

        if (ThirdGuideUI.inGuide && thirdGuideEvent != null)
        {
            thirdGuideEvent();
        }
    }

    public void SelectWeaponInName(string imgName)
    {
        // Same lookup as the click handler, for callers that pass an icon name. Awake is called
        // directly if the table is not built yet.
        imgName = imgName.Replace("(Clone)", string.Empty);

        if (!hasInit)
        {
            Awake();
        }

        int id = weaponImgToID[imgName] - Base_Weapon_Id;
        this.SelectWeapon(weaponIDArr[id]);

        this.weaponBar.GetComponent<WeaponBarManage>().SetCircle(imgName);
        Vector3 pos = this.weaponBar.GetComponent<WeaponBarManage>().GetCirclePos();

    }


    /// <summary>
    /// 根据武器类型和操作模式显示操作引导
    /// meg : 武器对应的消息
    /// </summary>
    public void GetGuide(Message meg)
    {
        // Shows no guide during the first-person guide or in unique-skill mode. It also skips when
        // GuideManage already reports a guide for this operate mode and weapon config ID.
        if (ThirdGuideUI.inFirstPersonGuide)
        {
            return;
        }
        if (GameVar.UniqueSkillMode)
        {
            return;
        }
        int weaponID = GetWeaponID(weaponData.selectWeapon);
        if (GuideManage.HasGuide(WeaponVar.operateMode, weaponID))
        {
            return;
        }



        // Each message picks a gesture (tap, tap and hold, rotate or slide) and, for most, a touch
        // position. Guns, throws and bows use a different position in Commond mode than in other
        // modes. Messages without a case show nothing.
        switch (meg)
        {
            case Message.NULL_TO_AK:
                if (WeaponVar.operateMode == WeaponOperateMode.Commond)
                {
                    senceData.guideMagScp.SetTouchPos(new Vector3(-90, 160, 0));
                }
                else
                {
                    senceData.guideMagScp.SetTouchPos(new Vector3(190, -250, 0));
                }
                senceData.guideMagScp.TapAndHold(); 
                break;
            case Message.TO_SWORD:
                // Board and torch get a tap guide instead of the rotate guide.
                if (weaponData.selectWeapon != PublicWeaponData.WeaponID.Board_ID && weaponData.selectWeapon != PublicWeaponData.WeaponID.Torch_ID)
                {
                    senceData.guideMagScp.RotateGuide();
                }
                else
                {
                    senceData.guideMagScp.SetTouchPos(new Vector3(200, 0, 0));
                    senceData.guideMagScp.Tap();
                }
                break;
            case Message.To_ThrowWeapon:
                if (WeaponVar.operateMode == WeaponOperateMode.Commond)
                {
                    senceData.guideMagScp.SetTouchPos(new Vector3(-90, 160, 0));
                }
                else
                {
                    senceData.guideMagScp.SetTouchPos(new Vector3(190, -250, 0));
                }
                senceData.guideMagScp.Tap();
                break;
            case Message.HandledWeapon:
                if (weaponData.selectWeapon != PublicWeaponData.WeaponID.Null_weapon)
                {
                    if (weaponData.selectWeapon != PublicWeaponData.WeaponID.LandMine_id)
                    {
                        senceData.guideMagScp.SetTouchPos(new Vector3(50, 0, 0));
                    }
                    else
                    {
                        senceData.guideMagScp.SetTouchPos(new Vector3(-90, 100, 0));
                    }
                    senceData.guideMagScp.Tap();
                }
                break;
            case Message.FlyCutterState:
                if (WeaponVar.operateMode == WeaponOperateMode.Commond)
                {
                    senceData.guideMagScp.FlyWeaponSlide();
                }
                else
                {
                    senceData.guideMagScp.FlyWeaponSlideFir();
                }
                break;
            case Message.BowArrowState:
                if (WeaponVar.operateMode == WeaponOperateMode.Commond)
                {
                    if (weaponData.selectWeapon != PublicWeaponData.WeaponID.WaterSpear_ID)
                    {
                        senceData.guideMagScp.SetTouchPos(new Vector3(-90, 160, 0));
                        senceData.guideMagScp.Tap();
                    }
                    else
                    {
                        senceData.guideMagScp.SetTouchPos(new Vector3(190, -250, 0));
                        senceData.guideMagScp.TapAndHold();
                    }
                }
                else
                {
                    senceData.guideMagScp.SetTouchPos(new Vector3(190, -250, 0));
                    if (weaponData.selectWeapon == PublicWeaponData.WeaponID.Liannu_ID)
                    {
                        senceData.guideMagScp.Tap();
                    }
                    else
                    {
                        senceData.guideMagScp.TapAndHold();

                    }
                }
                break;
            case Message.BluntState:
                senceData.guideMagScp.SetTouchPos(new Vector3(-120, 0, 0));
                senceData.guideMagScp.Tap();
                break;
            case Message.TO_TRAP_WALL:
                // The trap guide runs in a coroutine because it must wait for the weapon shop to
                // close.
                StartCoroutine(TrapSlide());
                break;
            case Message.To_NBOMB:
                senceData.guideMagScp.SetTouchPos(new Vector3(-90, 160, 0));
                senceData.guideMagScp.Tap();
                break;
            case Message.WindState:
            case Message.ThunderState:
            case Message.AeroliteState:
                senceData.guideMagScp.SetTouchPos(new Vector3(190, 0, 0));
                senceData.guideMagScp.Tap();     
                break;
            case Message.AutoState:
                if (weaponData.selectWeapon == PublicWeaponData.WeaponID.AutoShootRobot_ID)
                {
                    senceData.guideMagScp.SetTouchPos(new Vector3(190, 0, 0));
                    senceData.guideMagScp.Tap();
                }
                else
                {
                    senceData.guideMagScp.RemoteGuide();
                }
                break;

        }
    }

    private int GetWeaponID(PublicWeaponData.WeaponID  weaponID)
    {
        // Searches WeaponVar.weaponIDArr linearly and adds 2001 to the index found. An ID that is
        // not found returns 2001, the same as index 0.
        int  id = 0;
        for (int i = 0, count = WeaponVar.weaponIDArr.Length; i < count; i++ )
        {
            if (weaponID == WeaponVar.weaponIDArr[i])
            {
                id = i;
                break;
            }
        }
        id += Base_Weapon_Id;
        return id;
    }

    /// <summary>
    /// 陷阱墙引导
    /// </summary>
    IEnumerator TrapSlide()
    {
        GameRunUIManage runUI = uiManage._gameRunUI.GetComponent<GameRunUIManage>();
        // Polls each frame while the weapon shop is open, then waits 0.3 seconds before reading
        // the bar circle position as the slide start.
        while (runUI.openWeaponShop)
        {
            yield return null;
        }
        yield return new WaitForSeconds(0.3f);
        Vector3 pos = weaponBar.GetComponent<WeaponBarManage>().GetCirclePos();
        // Only TrapWall_id gets the wall text; every other weapon reaching here is told to drag to
        // the floor.
        if (weaponData.selectWeapon == PublicWeaponData.WeaponID.TrapWall_id)
        {
            senceData.guideMagScp.TrapSlide(pos, "Drag to the wall");
        }
        else
        {
            senceData.guideMagScp.TrapSlide(pos, "Drag to the floor");
        }
    }


    /// <summary>
    /// True until the first SelectWeapon call.
    /// </summary>
    private bool firstSelect = true;

}
