/*
 * Runs the one-time tutorials on the level select screen and saves their progress in PlayerPrefs
 * under "GuideIndex", "sGameGuide", "recoverEnergyGuide", "FitRoomGuide" and "ThirdGuideUI". One
 * prefab instance, guideWidget, is created under uiRoot. Each guide reuses its "First" and
 * "Second" children, moving Bg, Top, bottom, Right and the Touch pointer and rewriting the label.
 * Awake may start the energy guide. Start starts either the first-guide chain (FirstGuide, then
 * SecondGuide, then ThirdGuide on GameSelectLevelUIMag.guideSelectLevel) or the fitting room
 * guide. Static flags are shared with other classes, and two coroutines poll clickSGame and
 * clickEndless until other code sets them.
 */
using UnityEngine;
using System.Collections;

public class GameGuideManage : MonoBehaviour
{
    public GameObject guideUIPre;
    GameObject guideWidget;
    GameObject first;
    GameObject second;

    public UIDragScrollView levelScrollView;
    GameObject guideplayerIns;
    public Transform firstBigLevel;
    public Transform uiRoot;

    /// <summary>
    /// Static, so its value outlives this component and is read through InGuide elsewhere.
    /// </summary>
    static bool inGuide = false;
    public static bool InGuide
    {
        get { return inGuide; }
        set { inGuide = value; }
    }

    public static bool firstGuide;
    public static bool guideEnergy;

    //second
    string guideStr = "GuideIndex";
    /// <summary>
    /// PlayerPrefs key; GuideEnum writes 1 to it, and GuideSGame then returns early.
    /// </summary>
    string guideSgame = "sGameGuide";
    Vector3 firstGuideBgPos = new Vector3(-154.6906f, 0, 0);
    Vector3 thirdGuideBgPos = new Vector3(-154.6906f, 181, 0);
    Vector3 touchPos = new Vector3(-194, -238, 0);
    Vector3 topPos = new Vector3(0, 330, 0);
    Vector3 endTouchLocalEuler = new Vector3(0, 180, 23.62523f);
    Vector3 firstRelPos = new Vector3(41, -37, 0);
    //small game guide
    public static bool clickSGame;
    public static bool touchSgame;

    //energy guide
    string recoverEnergyGuide = "recoverEnergyGuide";
    public static bool clickEndless;

    private void Awake()
    {
        guideEnergy = false;
        // With exactly three levels unlocked and the fitting room guide not yet shown, the energy
        // guide is skipped, because Start shows FitRoomGuide in this same case.
        if (GameVar.GetUnlockedLevelNum() == 3 && PlayerPrefs.GetInt("FitRoomGuide", 0) == 0)
        {
            return;
        }

        if (GameVar.GetEnergy() < 0.1f && PlayerPrefs.GetInt(recoverEnergyGuide, 0) == 0)
        {
            // The key is written before the guide runs, so the energy guide is offered once even
            // if the player never clicks through it.
            PlayerPrefs.SetInt(recoverEnergyGuide, 1);
            guideEnergy = true;
            inGuide = true;
            // Lazy creation, repeated in Start and GuideSGame; the prefab must contain children
            // named "First" and "Second" or FindChild returns null and the .gameObject access
            // throws.
            if (guideWidget == null)
            {
                guideWidget = Instantiate(guideUIPre) as GameObject;
                guideWidget.transform.parent = uiRoot;
                guideWidget.transform.localScale = Vector3.one;
                guideWidget.transform.localPosition = Vector3.zero;
                first = guideWidget.transform.FindChild("First").gameObject;
                second = guideWidget.transform.FindChild("Second").gameObject;
            }
            // The energy guide uses only the Second panel.
            NGUITools.SetActive(first, false);
            RecovEnergyGuide();
        }
    }

    void Start()
    {
        inGuide = false;
        // Static handlers survive scene reloads, so stale subscriptions are dropped before this
        // instance subscribes.
        GameGuideUI.firstGuideEvent = null;
        GameSelectLevelUIMag.guideSelectLevel = null;

        int value = PlayerPrefs.GetInt(guideStr, 0);
        // Zero means the first guide was never finished; ThirdGuide writes 1.
        if (value == 0)
        {
            inGuide = true;
            // Raised by GameGuideUI.FirstGuideClick when the player taps the first panel.
            GameGuideUI.firstGuideEvent += FirstGuide;
            if (guideWidget == null)
            {
                guideWidget = Instantiate(guideUIPre) as GameObject;
                guideWidget.transform.parent = uiRoot;
                guideWidget.transform.localScale = Vector3.one;
                guideWidget.transform.localPosition = Vector3.zero;
                first = guideWidget.transform.FindChild("First").gameObject;
                second = guideWidget.transform.FindChild("Second").gameObject;
            }
            else
            {
                // Only reached when Awake already built the widget for the energy guide, since
                // nothing else sets guideWidget before Start.
                guideWidget.gameObject.SetActiveRecursively(true);
            }
            second.SetActiveRecursively(false);
            NGUITools.SetActive(first, true);
            // Loads the "juese" prefab from Resources and places it at a fixed world pose facing
            // back (180 degrees about Y); FirstGuide destroys it.
            GameObject guideplayer = Resources.Load("juese", typeof(GameObject)) as GameObject;
            guideplayerIns = Instantiate(guideplayer) as GameObject;
            guideplayerIns.transform.position = new Vector3(3.22112f, 5.622110f, -0.3894883f);
            guideplayerIns.transform.eulerAngles = new Vector3(0, 180, 0);
        }
        else if (GameVar.GetUnlockedLevelNum() == 3)
        {
            if (PlayerPrefs.GetInt("FitRoomGuide", 0) > 0)
            {
                return;
            }
            inGuide = true;
            if (guideWidget == null)
            {
                guideWidget = Instantiate(guideUIPre) as GameObject;
                guideWidget.transform.parent = uiRoot;
                guideWidget.transform.localScale = Vector3.one;
                guideWidget.transform.localPosition = Vector3.zero;
                first = guideWidget.transform.FindChild("First").gameObject;
                second = guideWidget.transform.FindChild("Second").gameObject;
            }
            else
            {
                guideWidget.gameObject.SetActiveRecursively(true);
            }
            NGUITools.SetActive(first, false);
            StartCoroutine(FitRoomGuide());
        }
    }

    IEnumerator GuideSmallGame()
    {
        // Disabling the drag component stops the level list from scrolling away from the
        // highlighted button.
        levelScrollView.enabled = false;
        Transform bg = second.transform.FindChild("Bg");
        bg.localPosition = new Vector3(-155, 181, 0);

        // The unlock popup, if present, is moved under the guide widget and reset to its origin
        // and unit scale.
        GameObject unlockUI = GameObject.Find("UnlockFunc(Clone)");
        if (unlockUI != null)
        {
            unlockUI.transform.parent = guideWidget.transform;
            unlockUI.transform.localScale = Vector3.one;
            unlockUI.transform.localPosition = Vector3.zero;
        }

        // Waits one frame before setting text and reading GameBtn's position.
        yield return null;
        second.transform.FindChild("Bg/Sprite/Label").GetComponent<UILabel>().text = "Awesome! But you will need more training. Let's carry out some special training!";
        second.transform.FindChild("Top").localPosition = new Vector3(0, 425, 0);
        Transform touch = second.transform.FindChild("Bg/Sprite/Touch");
        touch.localEulerAngles = Vector3.zero;

        Vector3 pos = GameObject.Find("GameBtn").transform.position;
        // The pointer sits slightly right of and below the button, e.g. a button at (1.0, 2.0)
        // puts the Touch pointer at (1.1, 1.9) in world space.
        pos.x += 0.1f;
        pos.y -= 0.1f;
        touch.position = pos;

        clickSGame = false;
        // Busy-waits a frame at a time until other code sets clickSGame, then hands over to
        // GuideSGame.
        while (!clickSGame)
        {
            yield return null;
        }
        GuideSGame();
    }

    IEnumerator FitRoomGuide()
    {
        Transform bg = second.transform.FindChild("Bg");
        // Unlike GuideSmallGame, this coroutine has no wait loop; it lays out the panel and ends,
        // leaving the guide on screen.
        bg.localPosition = new Vector3(-161, -133, 0);

        GameObject unlockUI = GameObject.Find("UnlockFunc(Clone)");
        if (unlockUI != null)
        {
            unlockUI.transform.parent = guideWidget.transform;
            unlockUI.transform.localScale = Vector3.one;
            unlockUI.transform.localPosition = Vector3.zero;
        }

        yield return null;
        second.transform.FindChild("Bg/Sprite/Label").GetComponent<UILabel>().text = "In Fitting Room, you can create the face of your boss, and change his skin color and clothes! Let's try it!";

        Transform bottom = second.transform.FindChild("bottom");
        // The bottom mask is stretched to 500 units tall for this layout.
        bottom.GetComponent<UIWidget>().height = 500;
        bottom.localPosition = new Vector3(0, -153, 0);

        second.transform.FindChild("Right").localPosition = new Vector3(-55, 82, 0);
        second.transform.FindChild("Top").localPosition = new Vector3(-32, 531, 0);

        Transform touch = second.transform.FindChild("Bg/Sprite/Touch");
        Vector3 pos = GameObject.Find("FittingRoom").transform.position;
        // Pointer offset from the FittingRoom object: 0.12 left and 0.05 down in world units.
        pos.x -= 0.12f;
        pos.y -= 0.05f;
        touch.position = pos;
    }

    void FirstGuide()
    {
        // Clearing the event makes this handler fire once.
        GameGuideUI.firstGuideEvent = null;
        Destroy(guideplayerIns);

        SecondGuide();

        // The shared tutorial step counter is incremented and sent through
        // Platform.FlurryLogEvent.
        GlobalVar.tutorial_count++;
        Platform.FlurryLogEvent(GlobalVar.tutorial_count);
    }


    void SecondGuide()
    {
        NGUITools.SetActive(second.gameObject, true);
        Transform right = second.transform.FindChild("Right");
        // The Right mask is hidden for the second step.
        right.gameObject.SetActiveRecursively(false);
        
        levelScrollView.enabled = false;
        second.transform.FindChild("Bg").localPosition = firstGuideBgPos;

        Transform touch = second.transform.FindChild("Bg/Sprite/Touch");
        // The pointer is placed at local point (-71, -287, 0) of firstBigLevel, converted to world
        // space, so it follows that level's transform.
        touch.position = firstBigLevel.transform.TransformPoint(-71, -287, 0);
        touch.localEulerAngles = Vector3.zero;

        // With ADFree == 1 the masks use bottom -400 and Top 150; otherwise -330 and 236.
        // ThirdGuide later restores the latter values in the ADFree case.
        if (GameVar.ADFree == 1)
        {
            second.transform.FindChild("bottom").localPosition = new Vector3(0, -400, 0);
            second.transform.FindChild("Top").localPosition = new Vector3(0, 150, 0);
        }
        else
        {
            second.transform.FindChild("bottom").localPosition = new Vector3(0, -330, 0);
            second.transform.FindChild("Top").localPosition = new Vector3(0, 236, 0);
        }
        // ThirdGuide runs when GameSelectLevelUIMag raises guideSelectLevel.
        GameSelectLevelUIMag.guideSelectLevel += ThirdGuide;
    }

    void ThirdGuide()
    {
        if (GameVar.ADFree == 1)
        {
            second.transform.FindChild("bottom").localPosition = new Vector3(0, -330, 0);
            second.transform.FindChild("Top").localPosition = new Vector3(0, 236, 0);
        }
        GlobalVar.tutorial_count++;
        Platform.FlurryLogEvent(GlobalVar.tutorial_count);

        // Static flag for other classes; set before the guide is marked done.
        firstGuide = true;
        GameSelectLevelUIMag.guideSelectLevel = null;
        Transform touch = second.transform.FindChild("Bg/Sprite/Touch");
        // The pointer is moved out from under Bg, so it stays visible after Bg is deactivated
        // below.
        touch.parent = second.transform;
        touch.localPosition = new Vector3(66f, -204, 0);
        touch.localEulerAngles = Vector3.zero;
        Transform bg = second.transform.FindChild("Bg");
        bg.gameObject.SetActiveRecursively(false);

        // Marks the first guide as finished, so Start takes the other branches from now on.
        PlayerPrefs.SetInt(guideStr, 1);
    }

    public void GuideSGame()
    {
        // Runs only after "ThirdGuideUI" is set, while "sGameGuide" is still zero and at least two
        // levels are unlocked.
        if (PlayerPrefs.GetInt("ThirdGuideUI", 0) > 0)
        {
            if (PlayerPrefs.GetInt(guideSgame, 0) > 0)
            {
                return;
            }
            
            if (GameVar.GetUnlockedLevelNum() < 2)
            {
                return;
            }

            if (guideWidget == null)
            {
                guideWidget = Instantiate(guideUIPre) as GameObject;
                guideWidget.transform.parent = uiRoot;
                guideWidget.transform.localScale = Vector3.one;
                guideWidget.transform.localPosition = Vector3.zero;
                first = guideWidget.transform.FindChild("First").gameObject;
                second = guideWidget.transform.FindChild("Second").gameObject;
            }

            GameObject unlockUI = GameObject.Find("UnlockFunc(Clone)");
            if (unlockUI != null)
            {
                unlockUI.transform.parent = guideWidget.transform;
                unlockUI.transform.localScale = Vector3.one;
                unlockUI.transform.localPosition = Vector3.zero;
            }

            NGUITools.SetActive(first, false);
            inGuide = true;
            // Resets the click flag that GuideSmallGame polls.
            clickSGame = false;
            second.SetActiveRecursively(true);
            Transform touch = second.transform.FindChild("Bg/Sprite/Touch");
            touch.localEulerAngles = Vector3.zero;
            // The layout is deferred by one frame in GuideEnum.
            StartCoroutine(GuideEnum());
        }
    }

    IEnumerator GuideEnum()
    {
        yield return null;
        // Sets an absolute step number rather than incrementing the counter.
        GlobalVar.tutorial_count = 13;
        Platform.FlurryLogEvent(GlobalVar.tutorial_count);

        second.transform.FindChild("Bg").localPosition = new Vector3(-158, -123, 0);
        second.transform.FindChild("Bg/Sprite/Touch").localPosition = new Vector3(147, 181, 0);
        second.transform.FindChild("Top").localPosition = new Vector3(0, -270, 0);

        Transform right = second.transform.FindChild("Right");
        right.gameObject.SetActiveRecursively(false);
        second.transform.FindChild("Bg/Sprite/Label").GetComponent<UILabel>().text = "Each training can be carried out three times a day with different awards. Choose #1 and try!";
        // Static flag read by other classes, then the small-game guide is saved as done.
        touchSgame = true;
        PlayerPrefs.SetInt(guideSgame, 1);
    }

    void RecovEnergyGuide()
    {
        // Cleared before the coroutine starts polling it.
        clickEndless = false;
        second.SetActiveRecursively(true);
        StartCoroutine(GuideEndlessMode());
    }

    IEnumerator GuideEndlessMode()
    {
        second.transform.FindChild("Bg").localPosition = new Vector3(-154, 0, 0);
        second.transform.FindChild("Top").localPosition = new Vector3(0, 164, 0);
        second.transform.FindChild("bottom").localPosition = new Vector3(-91, -283, 0);
        second.transform.FindChild("Right").gameObject.SetActiveRecursively(false);
        second.transform.FindChild("Bg/Sprite/Label").GetComponent<UILabel>().text = "Try to use Arcade mode to earn gold when exhausted!";
        // On the first pass it waits two frames before reading EndlessMode's position, then keeps
        // waiting a frame at a time until clickEndless is set.
        bool isFirst = true;
        while (!clickEndless)
        {
            yield return null;
            if (isFirst)
            {
                isFirst = false;
                yield return null;
                // The branches differ only in bottom's x: -110 with ADFree == 1, -91 otherwise.
                if (GameVar.ADFree == 1)
                {
                    Vector3 pos = GameObject.Find("EndlessMode").transform.position;
                    pos.x -= 0.15f;
                    pos.y -= 0.05f;
                    second.transform.FindChild("Bg/Sprite/Touch").position = pos;
                    second.transform.FindChild("bottom").localPosition = new Vector3(-110, -283, 0);
                }
                else
                {
                    Vector3 pos = GameObject.Find("EndlessMode").transform.position;
                    pos.x -= 0.15f;
                    pos.y -= 0.05f;
                    second.transform.FindChild("Bg/Sprite/Touch").position = pos;
                    second.transform.FindChild("bottom").localPosition = new Vector3(-91, -283, 0);
                }
            }
        }

        // On the click, the counter is set to step 16 and logged, and Second is hidden; the key
        // written here was already written in Awake.
        GlobalVar.tutorial_count = 16;
        Platform.FlurryLogEvent(GlobalVar.tutorial_count);

        second.gameObject.SetActiveRecursively(false);

        PlayerPrefs.SetInt(recoverEnergyGuide, 1);
    }
}
