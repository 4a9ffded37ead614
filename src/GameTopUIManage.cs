using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// 各场景类顶部Ui管理类。
/// </summary>
public class GameTopUIManage : MonoBehaviour {
    private const long COOL_TIME = 1200; //体力恢复时间；
    public UILabel moneyLabel;//钱币；
    public UILabel gemLabel;//钻石；
    public UILabel levelLabel;//player的等级
    public UILabel energyFullLabel;//体力满时的满体力提示字符串；
    public UISprite levelSprite;//using fillamount to control each level component
    public UISprite energySprite;//using fillamount to control each energy component;
    public UILabel energyNumber;//each player's energy number label;
    public UILabel energyRecoverTime;//the recover time label to show; if energy number is full, the time label is null;

    /// <summary>
    /// At the cap this hides the timer and stops all coroutines. Below the cap it restarts the
    /// countdown after 0.1 s, and the delay lets the bar animate first.
    /// </summary>
    public void UpdateEnergyUI() {
        energySprite.fillAmount = 1 - GameVar.GetEnergy() / 15f; //设置energy的显示；
        energyNumber.text = GameVar.GetEnergy().ToString();//当前体力
        if(GameVar.GetEnergy() == 15f) {
            energyFullLabel.enabled = true; //当体力满时显示;
            StopAllCoroutines();
            energyRecoverTime.text = null;
            energyRecoverTime.gameObject.active = false;
            return;
        } else {
            energyRecoverTime.gameObject.active = true;
        }
        energyFullLabel.enabled = false;//能量不满时，体力满提示字符串不显示；
        // Started by name so that this string-based StopCoroutine can find it. A plain
        // StartCoroutine call could not be stopped this way.
        StopCoroutine("UpdateEnergyRecoverTime");//停止更新能量倒计时函数--》为了第一次启动时能量条能走动作而设置；
        CancelInvoke("StartEnergyTime");
        Invoke("StartEnergyTime", 0.1f);
    }

    /// <summary>
    /// Starts the energy time.-->开始更新能量倒计时；
    /// </summary>
    public void StartEnergyTime() {
        StartCoroutine("UpdateEnergyRecoverTime");//设置能量倒计时；
    }

    /// <summary>
    /// Updates the energy recover time.-->能量恢复倒计时；
    /// </summary>
    private IEnumerator UpdateEnergyRecoverTime() {
        // Elapsed seconds since the stored time give the catch-up points, e.g. 3700 s gives 3
        // points and 100 s into the next interval.
        long timeSpan = GameVar.EnergyTimeSpan() / TimeSpan.TicksPerSecond;//恢复时间；
        long energy = timeSpan / COOL_TIME;//体力恢复能量；
        float currEnergy = GameVar.GetEnergy() + (int)energy;
        if(currEnergy >= 15f) {
            currEnergy = 15f;
            GameVar.SetEnergy(currEnergy);//重新设置player的能量；
            yield return null;
        } else {
            GameVar.SetEnergy(currEnergy);
            GameVar.SetCurrentTime(GameVar.GetCurrentTime() + energy * COOL_TIME * TimeSpan.TicksPerSecond);
            while(GameVar.GetEnergy() < 15f) {
                long remainTime = COOL_TIME - timeSpan % COOL_TIME;
                timeSpan -= (timeSpan % COOL_TIME);

                while(remainTime > 0) {
                    remainTime--;
                    long minutes = remainTime / 60;
                    long seconds = remainTime % 60;
                    string minuTex, secTex;
                    if(minutes < 10) {
                        minuTex = "0" + minutes;
                    } else {
                        minuTex = minutes.ToString();
                    }
                    if(seconds < 10) {
                        secTex = "0" + seconds;
                    } else {
                        secTex = seconds.ToString();
                    }
                    energyRecoverTime.text = minuTex + ":" + secTex;
                    yield return new WaitForSeconds(1f);
                }
                GameVar.SetEnergy(GameVar.GetEnergy() + 1);
                GameVar.SetCurrentTime(DateTime.Now.Ticks);
                UpdateEnergyUI();
            }
        }
    }

    public void UpdateUI() {
        moneyLabel.text = GameVar.GetCoins().ToString();//金钱
        gemLabel.text = GameVar.GetGems().ToString();//钻石
        UpdateEnergyUI();//设置能量显示，能量恢复时间；需要整个应用程序唯一；
        float tempLevel = GameVar.GetLevels();
        levelLabel.text = "Lv " + (int)tempLevel;//player的等级
        levelSprite.fillAmount = 1 - (tempLevel - (int)tempLevel);//设置等级提升条；
    }
}
