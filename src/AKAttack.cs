/*
 * Saves the player's, camera's and ragdoll root's starting positions in Start, then puts them back
 * two seconds after a collider tagged "Cover" enters this trigger. isFirst stops a second restore
 * from being queued until ComeBack has run. Contacts are ignored when the time bomb is selected
 * with fewer than four counted, or when C4 is selected with a nonzero timer. IsCombo keeps a combo
 * counter that grows only while calls come within one second of each other.
 */
using UnityEngine;

public class AKAttack: MonoBehaviour {
    public event comboPointHandler comboPointEvent;
    public delegate void comboPointHandler();
    
    int comboPoint;
    float Timer;
    private bool comboOrNot;

    private Vector3 randomForce;
    private int forceForRandom = 50;
    private Vector3 playerInitialPos;
    private Vector3 playerInitialRotation;
    private Vector3 cameraInitialPos;
    private Vector3 playerRootPos;
    private Transform playerTrans, CameraTrans;
    private PublicSenceData senceData;
    private PublicWeaponData weaponData;
    bool firstCombo = true;
    bool isFirst = true;

    void Awake() {

    }

    void Start() {
        senceData = Camera.main.GetComponent<PublicSenceData>();
        weaponData = Camera.main.GetComponent<PublicWeaponData>();
        Timer = 0f;
        comboPoint = 0;
        playerTrans = senceData.player;
        CameraTrans = Camera.mainCamera.transform;
        playerInitialPos = playerTrans.position;
        cameraInitialPos = CameraTrans.position;
        playerInitialRotation = playerTrans.rotation.eulerAngles;
        playerRootPos = senceData.root.position;
    }

    private int showComboPointFlag = 0;
    
    void Update()
    {
        // IsCombo raises this flag on each combo hit, and it then counts down one per frame until
        // it reaches zero.
        if (showComboPointFlag > 0) {
            showComboPointFlag--;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // The weapon check runs only while a restore is not already pending, and weaponData is
        // fetched again if Start had not yet set it.
        if (isFirst) {
            if (weaponData == null) {
                weaponData = Camera.main.GetComponent<PublicWeaponData>();
            }
            if (weaponData == null) {
                return;
            }
            // With either weapon in this condition the contact is dropped, so no restore is
            // scheduled.
            if ((weaponData.selectWeapon == PublicWeaponData.WeaponID.TimeBomb_id && ObjectPoolTimeBombItem.TimeBomeCount < 4) || (weaponData.selectWeapon == PublicWeaponData.WeaponID.C4BombsReal_id && CBombControl.Timer != 0))
            {
                return;
            }
        }

        if (other.collider.CompareTag("Cover") && isFirst) {
            // isFirst is cleared before scheduling, so further Cover contacts in the next two
            // seconds do not queue more ComeBack calls.
            isFirst = false;
            Invoke("ComeBack", 2f);
        }
    }

    public void ComeBack() {
        playerTrans.position = playerInitialPos;
        playerTrans.eulerAngles = playerInitialRotation;
        CameraTrans.position = cameraInitialPos;
        senceData.root.position = playerRootPos;
        // Setting isFirst back re-arms the trigger for the next Cover contact.
        isFirst = true;
    }

    public int GetComboPoint()
    {
        return comboPoint;
    }

    private bool IsCombo()
    {
        float curTime = Time.timeSinceLevelLoad;
        // Timer starts at 0, so a call within the first second after level load counts as a combo.
        // With Timer at 5.2, a call at 6.0 (gap 0.8) raises comboPoint, while a call at 7.5 (gap
        // 1.5) resets it to 0; both paths move Timer to the current time.
        if (curTime - Timer <= 1)
        {
            comboPoint++;
            Timer = curTime;
            showComboPointFlag++;

            GameVar.SetComboPointCount(comboPoint);
            return true;
        }
        else
        {
            comboPoint = 0;
            Timer = curTime;
            GameVar.SetComboPointCount(0);
            firstCombo = true;
    
            return false;
        }
    }
}
