/*
 * Positions an on-screen arrow for the tracked car. Every frame while CarManage reports a position
 * other than None, it copies x and rotation from the left or right template arrow. It converts the
 * screen y from StreetSceneManage into UI units, and it shrinks the sprite to the vertical screen
 * gap between reference points. SetInitialData must run before RecycleArrow, because it caches the
 * original size that RecycleArrow restores.
 */
using UnityEngine;

public class ArrowManage : MonoBehaviour 
{
    public StreetSceneManage _streetSceneManage;
    [SerializeField]
    private Transform _transform;
    public UIRoot uiRoot;

    [SerializeField]
    Transform leftArrow;
    [SerializeField]
    Transform rightArrow;
    [SerializeField]
    Transform backPos;
    [SerializeField]
    Transform middlePos;
    [SerializeField]
    Transform forwardPos;

    int width;
    int height;
    float aspectRatio;
    UISprite mySprite;
    void Update()
    {
        if (_streetSceneManage._carManage.GetCarPos() != CarManage.CarPos.None)
        {
            SetArrowPos();
        }              
    }

    public void SetInitialData()
    {
        mySprite = _transform.GetComponent<UISprite>();
        width = mySprite.width;
        height = mySprite.height;
        aspectRatio = mySprite.aspectRatio;
    }

    public void SetArrowPos()
    {
        //获取当前host的坐标
        Vector3 screenPos = _streetSceneManage.GetScreenPos();
        // A zero screen position leaves the arrow untouched for this frame.
        if (screenPos == Vector3.zero)
        {
            return;
        }
        _transform.gameObject.active = true;
        SetArrowScale();
        UISprite sprite = _transform.GetComponent<UISprite>();
        // Pixels-to-UI factor: for example, a manualHeight of 640 on a 1280-pixel screen gives
        // 0.5.
        float mulFactor = (float)uiRoot.manualHeight / Screen.height;
        float xPos = 0;
        Quaternion rot = new Quaternion(); ;
        CarManage.CarPos pos = _streetSceneManage._carManage.GetCarPos();
        //选择不同的箭头
        if (pos == CarManage.CarPos.LeftBottom || pos == CarManage.CarPos.LeftTop)
        {
            xPos = leftArrow.localPosition.x;
            rot = leftArrow.localRotation;
        }
        else
        {
            xPos = rightArrow.localPosition.x;
            rot = rightArrow.localRotation;
        }
        // Measured from the screen centre: with the numbers above, a screen y of 900 gives (900 -
        // 640) * 0.5 = 130.
        float yPos = (screenPos.y - Screen.height / 2) * mulFactor;
        //矫正y值
        if (yPos < leftArrow.localPosition.y)
        {
            yPos = leftArrow.localPosition.y;
        }
        _transform.localPosition = new Vector3(xPos, yPos, 0);
        _transform.rotation = rot;
    
    }

    public void RecycleArrow()
    {
        _transform.gameObject.active = false;
        // Restores the size cached by SetInitialData, undoing any shrink from SetArrowScale.
        mySprite.height = height;
        mySprite.width = width;
    }

    public void SetArrowScale()
    {   
        //计算背和面屏幕上相差的高度
        CarManage.CarPos pos = _streetSceneManage._carManage.GetCarPos();

        float dis = 0;
        // Bottom positions measure the middle-to-forward gap and top positions the back-to-middle
        // gap; any other position leaves dis at 0.
        if (pos == CarManage.CarPos.LeftBottom ||pos == CarManage.CarPos.RightBottom)
        {
            Vector3 forwardScreenPos = Camera.main.WorldToScreenPoint(forwardPos.position);
            Vector3 middleScreenPos = Camera.main.WorldToScreenPoint(middlePos.position);
            //区离越小，箭头越小
            dis = middleScreenPos.y - forwardScreenPos.y;
        }
        else if (pos == CarManage.CarPos.LeftTop ||pos == CarManage.CarPos.RightTop)
        {
            Vector3 backScreenPos = Camera.main.WorldToScreenPoint(backPos.position);
            Vector3 middleScreenPos = Camera.main.WorldToScreenPoint(middlePos.position);
            dis = backScreenPos.y - middleScreenPos.y;
        }
        
        //箭头不变化。       
        if (dis > height || height / dis >= 10)
        {
            return;
        }

        //比原小的时候才变化
        UISprite sprite = _transform.GetComponent<UISprite>();
        float mulFactor =  (float)dis/ sprite.height;
        sprite.height = (int)dis;
        // Width follows the cached aspect ratio, e.g. a height of 40 at ratio 1.5 gives a width of
        // 60.
        sprite.width = (int)(sprite.height * aspectRatio);
    }
}
