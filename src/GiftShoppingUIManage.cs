using UnityEngine;

public class GiftShoppingUIManage : MonoBehaviour
{
    [SerializeField]
    private TweenPosition tweenPos;
    public UIManageSelectLevel uiManage;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OpenGiftShopping()
    {
        // Forward plays the slide-in; reverse slides out and reopens level selection.
        tweenPos.PlayForward();
    }
    public void CloseGiftShopping()
    {
        tweenPos.PlayReverse();
        uiManage.OpenSelectLevelUI();
    }
}
