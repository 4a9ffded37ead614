/*
 * Shows on-screen tutorial hints for weapon controls and remembers, per weapon and per operation
 * mode, which hints the player has already seen. The seen flags live in two static 75-slot arrays
 * that are read from PlayerPrefs once and written back whenever a hint is marked. Each hint method
 * reparents this object, sets up the touch and slide sprites, shows a tips label, then starts a
 * coroutine. That coroutine animates the hint until a matching public flag turns true, and then
 * deactivates the object. Start must run before TrapSlide, because TrapSlide reparents under the
 * pause panel that Start finds.
 */
using UnityEngine;
using System.Collections;

public class GuideManage : MonoBehaviour{
        /// <summary>
        /// Static, so the PlayerPrefs read in Awake happens once per run, even when several
        /// instances or scenes create this component.
        /// </summary>
        public static bool hasRead = false;
        /// <summary>
        /// A value above 0 means the hint for that slot has been shown in that mode; HasGuide and
        /// the static SetGuide index by weapon id minus weapon_base_id.
        /// </summary>
        public static int[] firstGuides = new int[75];
        public static int[] thirdGuides = new int[75];

        const int weapon_base_id = 2001;

        /// <summary>
        /// Key prefixes; slot 3 is stored under "firstGuide3" or "thirdGuide3".
        /// </summary>
        static string firstStr = "firstGuide";
        static string thirdStr = "thirdGuide";

        //引导页触摸图片
        public UISprite touch;
        public TweenScale tweenScale;
        public TweenPosition tweenPos;
        public UISprite slide;
        public Transform from;
        public Transform to;

        private Transform pausePanel;
        private GameRunUIManage gameRunUI;
        private Transform uiRoot;

        private UIManageScene uiManage;

        public bool hasClick;
        public bool hadRotate;
        public bool hasTapHold;
        /// <summary>
        /// hasClick, hadRotate, hasTapHold and hasSlide are polled every frame by Remote, Rotate,
        /// Tap and Slide respectively; each coroutine finishes only when its flag changes.
        /// </summary>
        public bool hasSlide;     //标志当前引导中是否有滑动引导

        void Awake()
        {
            //游戏开始时读取引导页状态
            if (!hasRead)
            {
                for (int i = 0; i < 75; i++)
                {
                    // GetInt returns 0 for a missing key, so a hint that was never saved reads as
                    // unseen.
                    firstGuides[i] = PlayerPrefs.GetInt(firstStr + i);
                    thirdGuides[i] = PlayerPrefs.GetInt(thirdStr+i);
                }
                hasRead = true;
            }

            uiRoot = GameObject.Find("UI Root").transform;
            // The scene UI manager is fetched only in levels above 2; elsewhere uiManage stays
            // null until SetTips tries again.
            if (Application.loadedLevel > 2)
            {
                uiManage = uiRoot.GetComponent<UIManageScene>();
            }
        }

        void Start()
        {
            pausePanel = GameObject.Find("Pause").transform;
            gameRunUI = GameObject.Find("GameRunUI").GetComponent<GameRunUIManage>();
        }

        /// <summary>
        /// 判断是否已经显示引导页
        /// </summary>
        /// <param name="mode">操作模式</param>
        /// <param name="id">武器ID</param>
        public static bool HasGuide( WeaponOperateMode mode, int id)
        {
            // Weapon 2048 always counts as seen. Any other id becomes an array index, so 2003
            // gives 2, and valid ids run from 2001 to 2075. In Commond mode, index 11 (id 2012)
            // also always counts as seen. A mode other than First_Person or Commond returns false.
            if (id == 2048)
            {
                return true;
            }
            bool val = false;
            id -= weapon_base_id;
            if (mode == WeaponOperateMode.First_Person)
            {
                val = firstGuides[id] > 0 ? true : false;
            }
            else if (mode == WeaponOperateMode.Commond)
            {
                if (id == 11)
                {
                    return true;
                }
                val = thirdGuides[id] > 0 ? true : false;
            }

            return val;
        }

        /// <summary>
        /// 设置已经显示过武器引导页
        /// </summary>
        public static void SetGuide(WeaponOperateMode mode, int id)
        {
            // Uses the same mapping as HasGuide, so id must be between 2001 and 2075; memory and
            // PlayerPrefs are written together so they stay in step.
            id -= weapon_base_id;
            if (mode == WeaponOperateMode.First_Person)
            {
                firstGuides[id] = 1;
                PlayerPrefs.SetInt(firstStr + id, 1);
            }
            else if (mode == WeaponOperateMode.Commond)
            {
                thirdGuides[id] = 1;
                PlayerPrefs.SetInt(thirdStr + id, 1);
            }
        }

        public void SetGuide(WeaponOperateMode mode, PublicWeaponData.WeaponID weaponID)
        {
            
            // Here the index is the weapon's position in WeaponVar.weaponIDArr rather than id
            // minus weapon_base_id; if weaponID is not found, the index stays 0.
            int id = 0;
            for (int i = 0; i < WeaponVar.weaponIDArr.Length; i++)
            {
                if (weaponID == WeaponVar.weaponIDArr[i])
                {
                    id = i;
                    break;
                }
            }
            if (mode == WeaponOperateMode.First_Person)
            {
                // The < 1 check skips the PlayerPrefs write when the hint is already marked.
                if (firstGuides[id] < 1)
                {
                    firstGuides[id] = 1;
                    PlayerPrefs.SetInt(firstStr + id, 1); 
                }
            }
            else if (mode == WeaponOperateMode.Commond)
            {
                if (thirdGuides[id] < 1)
                {
                    thirdGuides[id] = 1;
                    PlayerPrefs.SetInt(thirdStr + id, 1);  
                }
            }


            transform.parent = uiRoot;
            tweenPos.style = UITweener.Style.Loop;

            // Ends whichever hint coroutine is running without deactivating this object; the next
            // lines hide touch, slide and tips so the hint vanishes at once.
            StopAllCoroutines();

            touch.gameObject.active = false;
            slide.gameObject.active = false;
            uiManage.tipsUI.gameObject.SetActiveRecursively(false);
        }

        //旋转摄像机
        public void RotateGuide()
        {
            tweenPos.style = UITweener.Style.Loop;
            transform.parent = uiRoot;
            slide.gameObject.active = false;
            touch.gameObject.active = true;
            SetTips("Rotate");
            // Rotate keeps looping until hadRotate is true.
            StartCoroutine(Rotate());
        }

        //预瞄镜模式下的瞄准
        public void TapAndHold()
        {
            tweenPos.style = UITweener.Style.Loop;
            transform.parent = uiRoot;
            slide.gameObject.active = false;
            touch.gameObject.active = true;
            SetTips("tap and hold");
            // stop is true, so the touch sprite pulses repeatedly instead of scaling up once.
            StartCoroutine(Tap(0.3f, true));
        }

        //滑翔武器的滑动
        public void FlyWeaponSlide()
        {
            tweenPos.style = UITweener.Style.Loop;
            transform.parent = uiRoot;
            touch.gameObject.active = true;
            slide.gameObject.SetActiveRecursively(true);
            // The slide hints differ only in where the slide sprite sits, the y of the from/to
            // markers and the arrow's z rotation; here they are -45 degrees and y 0.
            slide.transform.localPosition = new Vector3(-96f, 219, 0);
            from.localPosition = new Vector3(from.localPosition.x, 0, from.localPosition.z);
            to.localPosition = new Vector3(to.localPosition.x, 0, to.localPosition.z);
            Vector3 rotate = new Vector3(0, 0, -45f);
            SetTips("slide");
            StartCoroutine(Slide(rotate));
        }

        public void FlyWeaponSlideFir()
        {
            tweenPos.style = UITweener.Style.Loop;
            transform.parent = uiRoot;
            touch.gameObject.active = true;
            slide.gameObject.SetActiveRecursively(true);
            slide.transform.localPosition = new Vector3(120, -200, 0f);
            from.localPosition = new Vector3(from.localPosition.x, -37f, from.localPosition.z);
            to.localPosition = new Vector3(to.localPosition.x, -37f, to.localPosition.z);
            Vector3 rotate = new Vector3(0, 0, 90f);
            SetTips("slide");
            StartCoroutine(Slide(rotate));
        }

        //滑翔伞回收时的滑动引导
        public void TrapSlide(Vector3 pos,string tips)
        {
            tweenPos.style = UITweener.Style.Loop;
            // This hint attaches to the pause panel rather than the UI root and places the slide
            // sprite by world position; it then hides the slide sprite, so only the touch sprite
            // and tips show.
            transform.parent = pausePanel;
            touch.gameObject.active = true;
            slide.gameObject.SetActiveRecursively(true);
            slide.transform.position = pos;
            from.localPosition = new Vector3(from.localPosition.x, -37f, from.localPosition.z);
            to.localPosition = new Vector3(to.localPosition.x, -37f, to.localPosition.z);
            Vector3 rotate = new Vector3(0, 0, 90f);
            slide.gameObject.active = false;
            SetTips(tips);
            StartCoroutine(Slide(rotate));
        }

        /// <summary>
        /// Does not reparent, so the hint stays under whatever parent it had last.
        /// </summary>
        public void Tap()
        {
            tweenPos.style = UITweener.Style.Loop;
            touch.gameObject.active = true;
            slide.gameObject.active = false;
            SetTips("tap");
            StartCoroutine(Tap( 0.3f));
        }

        public void RemoteGuide()
        {
            // Cleared first because Remote waits for hasClick to become true and then false again.
            hasClick = false;
            transform.parent = uiRoot;
            touch.gameObject.active = true;
            slide.gameObject.SetActiveRecursively(true);
            slide.transform.localPosition = new Vector3(-60, -240f, 0f);
            from.localPosition = new Vector3(from.localPosition.x, -37f, from.localPosition.z);
            to.localPosition = new Vector3(to.localPosition.x, -37f, to.localPosition.z);
            Vector3 rotate = new Vector3(0, 0, -180f);
            slide.gameObject.active = false;
            StartCoroutine(Remote(rotate));
        }

        IEnumerator Remote(Vector3 angle)
        {
            // Waits one frame before reading the marker positions, so the tween endpoints are
            // taken after the caller's setup.
            yield return null;
            slide.transform.localEulerAngles = angle;
            tweenPos.style = UITweener.Style.PingPong;
            // The markers' world positions are converted into this object's local space to become
            // the tween endpoints.
            tweenPos.from = transform.InverseTransformPoint(from.position);
            tweenPos.to = transform.InverseTransformPoint(to.position);
            tweenPos.PlayForward();
            while (!hasClick)
            {
                yield return null;
            }
            // After the first click the tween stops and the touch sprite jumps to a fixed spot for
            // the next step; the hint closes once hasClick is cleared again.
            tweenPos.enabled = false;

            touch.transform.localPosition = new Vector3(117f, -270f, 0f);
            while (hasClick)
            {
                yield return null;
            }

            transform.gameObject.active = false;
        }

        IEnumerator Rotate()
        {
            // x sweeps between -1 and 1 at 5 units per second and reverses at each end. y = sqrt(1
            // - x²) takes the sign of flag, so the touch sprite traces the upper half of a
            // radius-30 circle around (0, 180) while moving right and the lower half while moving
            // left. For example, x = 0 moving right places it at (0, 210).
            float x = -1f, y = 0f, flag = 1f;
            float speed = 5f;
            while (!hadRotate)
            {
                if (flag > 0)
                {
                    if (x < 1)
                    {
                        x += Time.deltaTime * speed * flag;
                    }
                    else
                    {
                        x = 1;
                        flag = -1;
                    }
                }
                else if(x > -1f)
                {
                        x += Time.deltaTime * speed * flag;
                }
                else
                {
                    x = -1;
                    flag = 1;
                }
                // The clamp removes the overshoot of the last step before the reversal branch
                // runs, which keeps the square root's argument non-negative.
                x = Mathf.Clamp(x, -1f, 1);
                y = Mathf.Sqrt(1 - x * x) * flag;
                touch.transform.localPosition = new Vector3(x * 30, y * 30 + 180, 0);
                yield return null;
            }
            transform.gameObject.active = false;
        }
        IEnumerator Tap(float duration, bool stop = false)
        {
            // With stop true, each loop spends about 3 × duration (0.9 s for 0.3) playing,
            // disabling and replaying the scale tween. With stop false the tween plays once and
            // the coroutine just waits for hasTapHold.
            tweenScale.duration = duration;
            tweenScale.PlayForward();
            while (!hasTapHold)
            {
                if (stop)
                {
                    yield return new WaitForSeconds(duration);
                    tweenScale.enabled = false;
                    yield return new WaitForSeconds(duration);
                    tweenScale.PlayForward();
                    yield return new WaitForSeconds(duration);
                }
                yield return null;
            }
            transform.gameObject.active = false;
        }

        IEnumerator Slide(Vector3 angle)
        {
            yield return null;
            slide.transform.localEulerAngles = angle;
            tweenPos.from = transform.InverseTransformPoint(from.position);
            tweenPos.to = transform.InverseTransformPoint(to.position);
            tweenPos.PlayForward();
            while (!hasSlide)
            {
                yield return null;
            }
            transform.gameObject.active = false;
        }

        public void SetTouchPos(Vector3 pos)
        {
            touch.transform.localPosition = pos;
        }

        /// <summary>
        /// 设置引导页上的文字
        /// </summary>
        /// <param name="text">文字部分的字典ID</param>
        public void SetTips(string text)
        {
            // Retries the lookup that Awake skipped; in levels 2 and below uiManage stays null.
            if (uiManage == null && Application.loadedLevel > 2)
            {
                uiManage = uiRoot.GetComponent<UIManageScene>();
            }

            uiManage.tipsUI.SetActiveRecursively(true);


            uiManage.tipsUI.GetComponent<Tips>().SetTips(text);
            // Fixed position near the top of the UI, at y 275.
            uiManage.tipsUI.transform.localPosition = new Vector3(0, 275, 0f);

        }
}
