/*
 * Plays bursts of coin or gem sprites under a UI panel and animates a label that counts up between
 * two numbers. Sprites come from lists that grow to the largest count asked for and are reused
 * from the front on later bursts. Each shown sprite gets its index and start position through
 * CoinGemMove. With setPos, coins also get a counter target found by UI path, depending on the
 * current small-game mode. SetNumberJump stores the label and range, stops any running count and
 * schedules StartNumberJump after half a second. That method starts the NumberJump coroutine and
 * keeps its handle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CoinGemsEffect : MonoBehaviour
{
    private const int Coin_Number = 10;
    private const int Gem_Number = 10;
    private const int Coin_Random_Floor = 6;
    private const int Gem_Random_Floor = 6;

    public Transform coin;
    public Transform gem;
    public Transform coinPos;
    public Transform gemPos;

    public UIPanel coinGemsEffect;

    private List<Transform> coinList;
    private List<Transform> gemList;

    /// <summary>
    /// Static, so these hold the size of the latest burst across all instances.
    /// </summary>
    public static int coinEffectNumber;
    public static int gemEffectNumber;

    public AudioClip clip;

    private UILabel label;
    private int startNumber, endNumber;
    private Coroutine numberJumpRoutine;

    void Awake()
    {
        coinList = new List<Transform>(Coin_Number);
        gemList = new List<Transform>(Gem_Number);
    }

    void GenCoins(int number)
    {
        if (coinList.Count < number)
        {
            // Adds only the missing sprites; the lists never shrink, and extra sprites stay as
            // they were.
            for (int i = coinList.Count; i < number; i++)
            {
                Transform _coin = Instantiate(coin) as Transform;
                _coin.parent = coinGemsEffect.transform;
                _coin.GetComponent<UISprite>().MakePixelPerfect();
                _coin.gameObject.active = false;
                coinList.Add(_coin);
            }
        }
    }

    void GenGems(int number)
    {
        if (gemList.Count < number)
        {
            for (int i = gemList.Count; i < number; i++)
            {
                Transform _gem = Instantiate(gem) as Transform;
                _gem.parent = coinGemsEffect.transform;
                _gem.GetComponent<UISprite>().MakePixelPerfect();
                _gem.gameObject.active = false;
                gemList.Add(_gem);
            }
        }
    }

    public void GetCoinEffect(Vector3 position, bool setPos = false)
    {
        int i = 0;
        // The int overload excludes its upper bound, giving 6 to 10 coins.
        int cn = Random.Range(Coin_Random_Floor, Coin_Number + 1);

        GenCoins(cn);

        coinEffectNumber = cn;
        SoundManage.Instance.PlayOneShot(clip);
        for (; i < cn; i++)
        {
            coinList[i].gameObject.active = true;
            // The index is passed as turn, and 1 marks a coin, versus 2 for gems.
            coinList[i].GetComponent<CoinGemMove>().turn = i;
            coinList[i].GetComponent<CoinGemMove>().SetCoinGemPosition(position, 1);

            if (setPos)
            {
                // 需要取金币目的地
                if (ExecuteEnter.inSGameFPS)
                {
                    Transform pos = GameObject.Find("UI Root/GameRunUI/SGameFps/Coin").transform;
                    coinList[i].GetComponent<CoinGemMove>().pos = pos;
                }
                else if (ExecuteEnter.inSGameFace)
                {
                    Transform pos = GameObject.Find("UI Root/GameRunUI/RightTopContent/money").transform;
                    coinList[i].GetComponent<CoinGemMove>().pos = pos;
                }
                else if (ExecuteEnter.inSmallGameMode)
                {
                    Transform pos = GameObject.Find("UI Root/GameRunUI/SmallGameShow/Coin").transform;
                    coinList[i].GetComponent<CoinGemMove>().pos = pos;
                }
            }
        }
    }

    public void GetGemsEffect(Vector3 position)
    {
        int i = 0;
        int cn = Random.Range(Gem_Random_Floor, Gem_Number + 1);
        GenGems(cn);

        gemEffectNumber = cn;
        SoundManage.Instance.PlayOneShot(clip);
        for (; i < cn; i++)
        {
            gemList[i].gameObject.active = true;
            gemList[i].GetComponent<CoinGemMove>().turn = i;
            gemList[i].GetComponent<CoinGemMove>().SetCoinGemPosition(position, 2);
        }
    }

    public void SetNumberJump(UILabel label, int startNum, int endNum)
    {
        this.label = label;
        this.startNumber = startNum;
        this.endNumber = endNum;
        GameVar.coinGemEff = false;
        // The running count-up is stopped through the handle it was started with.
        if (numberJumpRoutine != null)
        {
            StopCoroutine(numberJumpRoutine);
            numberJumpRoutine = null;
        }
        // Each call within the half second queues another Invoke. StartNumberJump stops the
        // previous routine and reads the fields when it runs, so the latest values win.
        Invoke("StartNumberJump", 0.5f);
    }

    void StartNumberJump()
    {
        if (numberJumpRoutine != null)
        {
            StopCoroutine(numberJumpRoutine);
        }
        numberJumpRoutine = StartCoroutine(NumberJump(label, startNumber, endNumber));
    }
    IEnumerator NumberJump(UILabel label, int startNum, int endNum)
    {
        int diff = endNum - startNum;
        int div = 10;
        // Integer division with a floor of 1. For 0 to 95 the step is 9: the label shows 9, 18 and
        // so on up to 99 every 0.1 s, and then the final assignment sets it to 95.
        int step = diff / div;
        if (step < 1)
        {
            step = 1;
        }
        int num = startNum;
        // If endNum is not above startNum, the loop is skipped and the label jumps straight to
        // endNum.
        while (num < endNum)
        {
            num += step;
            label.text = num.ToString();
            yield return new WaitForSeconds(0.1f);
        }
        // 为避免溢出，直接赋完值
        label.text = endNum.ToString();
        GameVar.coinGemEff = false;
    }
}
