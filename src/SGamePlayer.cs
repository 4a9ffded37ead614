/*
 * Moves a player object forward until it reaches a target while tracking a life value; reaching
 * the target or losing all life sets ThirdSGame.runOver.
 */
using UnityEngine;

public class SGamePlayer : MonoBehaviour {
    #region Field
    const int LOWER = 5;
    const int UPPER = 8; 

    private int playerLife;

    Transform myTrans;
    Vector3 target;

    bool shouldRun = false;
    float speed = 2.0f;

    public int drops=1;
    #endregion
    #region MonoBehaviour
    void Awake() {
        myTrans = transform;
    }
    void OnEnable() {
        // Random.Range with ints excludes the upper bound, so life is 5 to 7; drops in SetTarget
        // is likewise 0 or 1.
        playerLife = Random.Range(LOWER, UPPER);
    }
    void Update() {
        if(shouldRun) {
            Run();
        }
    }
    #endregion
    #region LogicMethod
    public void SetPlayerLife(int life)
    {
        playerLife = life;
    }
    public void ChangePlayerLife(int val) {

        playerLife +=val;
        if (playerLife <= 0) {
            ThirdSGame.runOver = true;
            speed = 5;
        }
    }
    public int GetPlayerLife() {
        return playerLife;
    }
    public void SetTarget(Vector3 target) {
        speed = 2;
        playerLife = Random.Range(LOWER, UPPER);
        drops = Random.Range(0, 2);

        this.target = target;
        shouldRun = true;
    }
    void Run() {
        // Moves along its own facing, not toward target, so it must already face the target to
        // come within 0.1 of it.
        myTrans.Translate(Vector3.forward * Time.deltaTime * speed, Space.Self);
        if(Vector3.Distance(target,myTrans.position)<0.1f) {
            shouldRun = false;
            ThirdSGame.runOver = true;
            NGUITools.SetActive(myTrans.gameObject, false);
        }
    }
    #endregion

}
