/*
 * Handles the Escape key in the dressing scene using a small state field. At start it subscribes
 * the skin slider to the camera's face-colour event and begins in the dress UI. Escape in the
 * dress UI goes back through DressUIManage; from the money shop it returns to the dress state and
 * closes the shop.
 */
using UnityEngine;

public class DressSceneManage : MonoBehaviour {
    public GameObject sliderObj;
    private SkinColorSlider colorSlider;
    public DressUIManage dressUIManage;
    public UIState currentState;
    public MoneyShopUIManage moneyShop;
	// Use this for initialization
	void Start () {
        colorSlider = sliderObj.GetComponent<SkinColorSlider>();
        Camera.main.GetComponent<AndroidAPI>().FaceColorEvent += colorSlider.SetSliderValue;
        currentState = UIState.DressUI;
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            switch (currentState)
            {
                case UIState.DressUI:
                     dressUIManage.BackBtn();
                    break;
                case UIState.MoneyShopUI:
                    currentState = UIState.DressUI;
                    moneyShop.CloseMoneyShopUI();
                    break;
            }
        }
	}
}
