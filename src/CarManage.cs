/*
 * Sends out two cars at a time on a timer. After a random wait of 5 to 7 whole seconds, it picks
 * two distinct cars and activates them with their children. It places them in one of four lanes
 * and raises CarArriveEvent. Once the second car's x passes beyond ±disablePos, it disables both,
 * raises CarLeaveEvent and restarts the wait. Every frame it also gives each car near the camera a
 * transparent tint and restores it when the camera moves away. ResetCar is subscribed to
 * GameVar.resetEnvirEvent so an environment reset hides the cars and restarts the timer.
 */
using UnityEngine;

public class CarManage : MonoBehaviour
{
    public delegate void CarArriveHandle();
    public event CarArriveHandle CarArriveEvent;

    public delegate void CarLeaveHandle();
    public event CarLeaveHandle CarLeaveEvent;

    /// <summary>
    /// Int fields, so Random.Range(floorTimer, upperTimer) uses the int overload and returns 5, 6
    /// or 7.
    /// </summary>
    private int multiplier = 10;
    private int upperTimer = 8;
    private int floorTimer = 5;

    //出车区域类型
    public enum CarPos
    {
        LeftTop,
        RightTop,
        LeftBottom,
        RightBottom,
        None
    }

    /// <summary>
    /// The car pos.出车位置，用数组表示
    /// </summary>
    public Vector3[] carPositios = { 
									new Vector3(29.26852f, 0, -1.372998f),//左上
									new Vector3(-31.48979f, 0, -1.372998f),//右上
                                    new Vector3(29.26852f, 0, 1.430359f),//左下
                                    new Vector3(-31.48979f, 0f, 1.430359f),//右下
                                   };

    /// <summary>
    /// 出车的最低高度
    /// </summary>
    float[] carPosY = { 0.5122043f, 0.1431619f, 0.2933856f };

    //车明的位置
    public Transform[] cars;

    private float carDist = 20f;

    //车距离时间间隔
    float timeSpan;
    //车间隔计时器
    float timer;
    /// <summary>
    /// True while waiting to send cars; false while a pair is on the road.
    /// </summary>
    bool startTime = true;

    //出车两车索引
    int carIndex1;
    int carIndex2;
    //出车区域，暂时4个
    CarPos carPos;
    public float disablePos = 55;

    [SerializeField]
    MeshRenderer[] targetRenderers;
    [SerializeField]
    Shader transparentShader;

    Shader diffuseShader;

    [SerializeField]
    Camera myCamera;

    public static Color g_InitColor = Color.white;
    /// <summary>
    /// Alpha 178/255 is about 0.7, used with the transparent shader.
    /// </summary>
    public static Color g_AphaColor = new Color(112f / 255f, 106f / 255f, 106f / 255f, 178f / 255f);

    private bool hasSetColor;

    private float firstCarDis;
    private float secondCarDis;

    /// <summary>
    /// Compared with squared distances, so the thresholds are 4 and 6 units. A gap between them
    /// keeps the shader from flipping back and forth near a single boundary.
    /// </summary>
    private const float minDis = 16f;
    private const float maxDis = 36f;

    private bool firstCarReplace;
    private bool secondCarReplace;

    public int CarIndex1
    {
        get
        {
            return carIndex1;
        }
        set
        {
            carIndex1 = value;
        }
    }

    public int CarIndex2
    {
        get
        {
            return carIndex2;
        }
        set
        {
            carIndex2 = value;
        }
    }

    void Awake()
    {
        // Below quality 200 the whole manager object is destroyed and the rest of Awake is
        // skipped.
        if ((int)GlobalInf.CurrentQuality < 200)
        {
            Destroy(this.gameObject);
            System.GC.Collect();
            return;
        }
        CarArriveEvent = null;
        CarLeaveEvent = null;
        firstCarReplace = false;
        secondCarReplace = false;
    }

    void Start()
    {
        // Only deactivates the object; the rest of Start still runs, so ResetCar is subscribed
        // either way.
        if (ExecuteEnter.inSGameFPS)
        {
            this.gameObject.SetActiveRecursively(false);
        }
        timeSpan = Random.Range(floorTimer,upperTimer);
        carIndex1 = 0;
        carIndex2 = 1;
        carPos = CarPos.None;
        GameVar.resetEnvirEvent += new GameVar.ResetEnvirHandler(ResetCar);

        // Kept so SetMaterialShader can switch back from the transparent shader.
        diffuseShader = Shader.Find("Diffuse");
    }

    void OnDestroy()
    {
        GameVar.resetEnvirEvent -= new GameVar.ResetEnvirHandler(ResetCar);
    }

    void Update()
    {
        if (startTime)
        {
            timer += Time.deltaTime;
            if (timer >= timeSpan)
            {
                timer = 0;
                timeSpan = Random.Range(floorTimer, upperTimer);
                SetCarIndex();
                ActiveCars();
                SetCarPos();
                startTime = false;
            }
        }
        else
        {
            // Only the second car's x is tested; the first car is removed at the same time.
            if (cars[carIndex2].position.x > disablePos || cars[carIndex2].position.x < -disablePos)
            {
                DisableCars();
                startTime = true;
            }
        }
        
        // Runs even between waves. After DisableCars both indices are 0, so both checks look at
        // cars[0].
        firstCarDis = Vector3.SqrMagnitude(myCamera.transform.position - cars[carIndex1].position);
        secondCarDis = Vector3.SqrMagnitude(myCamera.transform.position - cars[carIndex2].position);
        // The replace flags make each swap happen once per crossing. For example, a car 3 units
        // away (squared 9) becomes transparent and stays so until it is more than 6 units away
        // (squared over 36).
        if (firstCarDis < minDis && !firstCarReplace)
        {
            SetMaterialShader(targetRenderers[carIndex1], g_AphaColor, true);
            firstCarReplace = true;
        }
        if (secondCarDis < minDis && !secondCarReplace)
        {
            SetMaterialShader(targetRenderers[carIndex2], g_AphaColor, true);
            secondCarReplace = true;
        }

        if (firstCarDis > maxDis && firstCarReplace)
        {
            SetMaterialShader(targetRenderers[carIndex1], g_InitColor, false);
            firstCarReplace = false;
        }
        if (secondCarDis > maxDis && secondCarReplace)
        {
            SetMaterialShader(targetRenderers[carIndex2], g_InitColor, false);
            secondCarReplace = false;
        }
    }
    /// <summary>
    /// 根据车的数量，用随机数设置要出车的两辆车
    /// </summary>
    void SetCarIndex()
    {
        // Needs at least two cars, otherwise the do-while never finds a different index.
        carIndex1 = Random.Range(0, cars.Length);
        do
        {
            carIndex2 = Random.Range(0, cars.Length);
        } while (carIndex2 == carIndex1);
    }
    /// <summary>
    /// 重置车的位置信息
    /// </summary>
    void SetCarPos()
    {
        // The upper bound is exclusive, giving 0 to 3, so None is never chosen here.
        int pos = Random.Range(0, 4);
        carPos = (CarPos)pos;

        float dis = carDist;

        //第二辆车距离相对于第一辆车的距离不能一样
        if (carIndex2 == 3)
        {
            // Car index 3 gets a 25-unit gap instead of 20.
            dis = carDist + 5;//防止和第二辆车距离不够大的问题（针对于执法车）
        }

        // Left lanes keep rotation z at 0 and a positive offset. For example, LeftTop puts car one
        // at x 29.26852 and car two at 49.26852.
        if (carPos == CarPos.LeftTop || carPos == CarPos.LeftBottom)
        {
            cars[carIndex1].eulerAngles = new Vector3(270, 0, 0);
            cars[carIndex2].eulerAngles = new Vector3(270, 0, 0);
        }
        else if ((carPos == CarPos.RightTop || carPos == CarPos.RightBottom))
        {
            cars[carIndex1].eulerAngles = new Vector3(270, 0, 180);
            cars[carIndex2].eulerAngles = new Vector3(270, 0, 180);
            // Right lanes turn the cars 180 degrees and mirror the offset. For example, RightTop
            // puts car two at -31.48979 - 20 = -51.48979.
            dis = -dis;
        }

        cars[carIndex1].position = carPositios[(int)carPos];
        cars[carIndex2].position = new Vector3(carPositios[(int)carPos].x + dis, carPositios[(int)carPos].y, carPositios[(int)carPos].z);

        // Listeners hear of arrival only after both cars are placed.
        if (CarArriveEvent != null)
        {
            CarArriveEvent();
        }
    }
    /// <summary>
    /// 获取车的位置信息
    /// </summary>
    /// <returns>The car pos.</returns>
    public CarPos GetCarPos()
    {
        return carPos;
    }
    /// <summary>
    /// 激活要出车的两辆车
    /// </summary>
    public void ActiveCars()
    {
        cars[carIndex1].gameObject.active = true;
        cars[carIndex2].gameObject.active = true;
        // Only direct children are switched on here.
        for (int i = 0; i < cars[carIndex1].GetChildCount(); i++)
		{
			cars[carIndex1].GetChild(i).gameObject.active = true;
		}
        for (int i = 0; i < cars[carIndex2].GetChildCount(); i++)
		{
			cars[carIndex2].GetChild(i).gameObject.active = true;
		}
    }

    /// <summary>
    /// Hides both cars' direct children and then the cars, sets both indices to 0 and carPos to
    /// None, and raises CarLeaveEvent. ResetCar also calls it when no cars are out.
    /// </summary>
    private void DisableCars()
    {
        for (int i = 0; i < cars[carIndex1].GetChildCount(); i++)
        {
            cars[carIndex1].GetChild(i).gameObject.active = false;
        }
        cars[carIndex1].gameObject.active = false;
        for (int i = 0; i < cars[carIndex2].GetChildCount(); i++)
        {
            cars[carIndex2].GetChild(i).gameObject.active = false;
        }
        cars[carIndex2].gameObject.active = false;

        carIndex1 = 0;
        carIndex2 = 0;
        carPos = CarPos.None;

        if (CarLeaveEvent != null)
        {
            CarLeaveEvent();
        }
    }
    /// <summary>
    /// 重置物体，主要是为了下次刷新场景的时候使用
    /// </summary>
    public void ResetCar()
    {
        DisableCars();

        // The wait restarts from zero, but timeSpan keeps its current value.
        startTime = true;
        timer = 0;
    }
    /// <summary>
    /// Sets the material shader.设置一个物件材料的初始色与透明Shader
    /// </summary>
    /// <param name="renderer">Renderer.</param>
    public void SetMaterialShader(MeshRenderer renderer, Color color, bool transparent)
    {
        if (transparent)
        {
            renderer.material.shader = transparentShader;
        }
        else
        {
            renderer.material.shader = diffuseShader;
        }
        renderer.material.color = color;
    }
}
