/*
 * Runs the level countdown every frame and ends the run when it expires or the player's life
 * reaches zero. Update does nothing after a win. The life check runs next, so dying ends the run
 * even during a guide or unique-skill mode; those states only pause the countdown. When fewer than
 * 0.5 seconds remain, the run ends once, guarded by openAccountUI. Small-game modes open their own
 * account screen, and otherwise weapons and the boss are told the game ended and the lose screen
 * opens. SetCountDown starts a countdown, and AddCountDown extends it by 30 seconds.
 */
using UnityEngine;

public class GameRunUI : MonoBehaviour
{
    public UILabel timeShowLabel;
    private float isTimeShouldChange;

    /// <summary>
    /// A static total of seconds counted down in this level, reset in Start. Paused frames are not
    /// added.
    /// </summary>
    public static float levelTimer = 0;

    private float timer;
    public float Timer
    {
        get
        {
            return timer;
        }
        set
        {
            timer = value;
        }
    }

    private float preTimer;
    /// <summary>
    /// The whole seconds shown on the label. Kept apart from timer so the label changes only at
    /// second boundaries.
    /// </summary>
    private float count;
    private UIManageScene uiManage;
    /// <summary>
    /// Set when the countdown ends so the end-of-run steps happen once. Only Start clears it.
    /// </summary>
    private bool openAccountUI;
    private bool inGuide;

    void Start()
    {
        uiManage = GameObject.Find("UI Root").GetComponent<UIManageScene>();
        openAccountUI = false;
        levelTimer = 0;
    }

    void Update()
    {
        if (GameWinUIManage.winTheGame)
        {
            return;
        }

        if (GameVar.GetMyLife() <= 0 &&
            !GameLoseUIManage.gamelose)
        {
            GameVar.exitGameRun = true;
            GameRunUIManage.Instance.CloseGameRunUI();
            DispatchMessage.Instance().MessageDispatch((int)EntityName.m_weapon, (int)EntityName.m_weapon, Message.TO_NULL_WEAPON, 0, null);
            DispatchMessage.Instance().MessageDispatch((int)EntityName.m_weapon, (int)EntityName.m_boss, Message.GameEndState, 0, null);

            uiManage.OpenGameLose();

            return;
        }

        if (ThirdGuideUI.inGuide &&
            GameVar.CurrentLevelNum == 1 &&
            Application.loadedLevel == 3)
        {
            return;
        }

        if (ThirdGuideUI.inFirstPersonGuide)
        {
            return;
        }

        if (inGuide)
        {
            return;
        }

        if (GameVar.UniqueSkillMode)
        {
            return;
        }

        levelTimer += Time.deltaTime;
        if (timer >= 0.5f && GameVar.GetMyLife() > 0)
        {
            timer -= Time.deltaTime;
            // Casting to int truncates, so preTimer 10.02 and timer 9.99 give 10 - 9 = 1 and count
            // drops from 10 to 9. A frame that skips several seconds still lowers count by only
            // one.
            if ((int)preTimer - (int)timer >= 1)
            {
                count--;
                timeShowLabel.text = count.ToString();
            }
            preTimer = timer;
        }
        else
        {
            if (GameVar.UniqueSkillMode)
            {
                return;
            }

            if (openAccountUI)
            {
                return;
            }

            openAccountUI = true;

            // Small-game modes end on their own account screen and skip the lose path.
            if (ExecuteEnter.inSmallGameMode ||
                ExecuteEnter.inSGameFace ||
                ExecuteEnter.inSGameFPS)
            {
                uiManage.OpenSmallGameAccount();
                return;
            }

            GameVar.exitGameRun = true;
            GameRunUIManage.Instance.CloseGameRunUI();
            DispatchMessage.Instance().MessageDispatch((int)EntityName.m_weapon, (int)EntityName.m_weapon, Message.TO_NULL_WEAPON, 0, null);
            DispatchMessage.Instance().MessageDispatch((int)EntityName.m_weapon, (int)EntityName.m_boss, Message.GameEndState, 0, null);

            uiManage.OpenGameLose();
        }
    }

    public void SetCountDown(float time, bool inGuide = false)
    {
        timer = time;
        timeShowLabel.text = time.ToString();
        count = time;

        this.inGuide = inGuide;
        // Matching preTimer to timer keeps the first Update after this call from seeing a false
        // second boundary.
        preTimer = timer;
    }

    public void AddCountDown()
    {
        // timer, count and preTimer all move by 30 together, so the whole-second comparison in
        // Update sees no jump; timer 12.4 becomes 42.4 and the label jumps from 12 to 42.
        timer += 30.0f;
        count += 30.0f;
        timeShowLabel.text = count.ToString();

        preTimer += 30.0f;
    }
}
