/*
 * Draws a touch-driven aiming guide. The first finger drags a target point across the ground
 * plane, and a row of pooled dot objects arcs from near the camera toward it. A particle circle
 * marks where a ray from the end of the arc hits. Update reads the touch, keeps the target within
 * radius of the camera and calls CreateLine, which lays out and shows the dots. Once a line has
 * been drawn, LineMove animates the dots each frame. When the touch ends, the dots and circle are
 * hidden and the circle's last position is kept in CirclePos.
 */
using UnityEngine;

public class CreateDotLine : MonoBehaviour {

	/// <summary>
	/// Largest allowed distance, in world units, between the target and the camera; CreateLine also
	/// uses it to scale the dot count.
	/// </summary>
	private float radius = 8;
	const int BaseLineNum = 20;
	/// <summary>
	/// The pool size matches BaseLineNum, so CreateLine never asks for more dots than exist.
	/// </summary>
	private GameObject[] lineObjs = new GameObject[20];
	
	private int lineDotNum = 20;
	
	private Vector3 offsetPos = new Vector3 (-0.4f, -0.5f, -1.9f) ;	//射线圈与屏幕中心的距离
	private PublicSenceData senceData;
	private Vector3 circlePos;
	private Vector3 targetPos;
	public GameObject[] LineObjs{
		get{ 
			return lineObjs; 
		}
		set{
			lineObjs = value;
		}
	}
	
	public int LineDotNum{
		get {
			return lineDotNum;
		}
		set {
			lineDotNum = value;
		}
	}
	
	public Vector3 CirclePos{
		get{
			return circlePos;
		}
		set{
			circlePos = value;
		}
	}

	private float moveSensitivityX;		//小球移动灵敏度
	private float moveSensitivityY;
	private ParticleSystem circle ;
	
	public ParticleSystem Circle{
		get{
			return circle;
		}
		set{
			circle = value;
		}
	}
	

	private float duration = 1.0f;		//小球转动过程的持续时间
	private Vector3 tmpPos;
	private bool move = false;
	
	public bool throwWeaponState = false;

	private Vector3 tmpLocalPos;

	private PublicWeaponData weaponData;

	// Use this for initialization
	void Start () 
	{
		senceData = Camera.main.GetComponent<PublicSenceData>();
		weaponData = Camera.main.GetComponent<PublicWeaponData>();
		// Sensitivity grows with the orthographic size and shrinks with screen size; for example,
		// size 5 on a 480-pixel-wide screen gives 5 / 500 / 480 * 480 = 0.01 world units per
		// pixel.
		moveSensitivityX = (Camera.main.orthographicSize / 500 ) / Screen.width * 480;
		moveSensitivityY = (Camera.main.orthographicSize / 2000 ) / Screen.height * 800;
		
		for( int i = 0 ; i < lineObjs.Length ; ++i){
			lineObjs[i] = GameObject.Instantiate ( senceData.dotLinePre ) as GameObject;
			lineObjs[i].name = i.ToString ( );
			lineObjs[i].transform.parent = Camera.main.transform;
		}
		SetLineObjs ( 0 );
	}
	
	private bool inUIState = false;
	
	// Update is called once per frame
	void Update () 
	{
		// These checks run in order: UI clicks, then the FireRocket weapon, then throwWeaponState;
		// any of them skips both aiming and the dot animation for the frame.
		if(DetectUIState.clickUI)return;
		
		 //if ship in a game , special for firerocket
		if ( weaponData.selectWeapon == PublicWeaponData.WeaponID.FireRocket_id ){
			return;		
		}
		
		if(!throwWeaponState)return;

		if( Input.touchCount > 0 ){
	        Touch touch = Input.GetTouch(0);
			if( touch.phase == TouchPhase.Began ){		//第一指落在虚线圆上
				if(UICamera.hoveredObject != null )
				{
					if (UICamera.hoveredObject.CompareTag("UI"))
					{
						return;
					}
				}
				targetPos = senceData.root.position;
				tmpPos = senceData.root.position;
			}else if( touch.phase == TouchPhase.Moved ){
                Vector2 deltaPos = touch.deltaPosition;
				// Subtracting the delta moves the target opposite to the finger, in the x–z plane.
				tmpPos.x -= deltaPos.x * moveSensitivityX;
				tmpPos.z -= deltaPos.y * moveSensitivityY;

				
				
				// A step that would leave the radius around the camera is undone by restoring the
				// last accepted target.
				if( Vector3.Distance(tmpPos , Camera.main.transform.position) > radius ){
					tmpPos = targetPos;
				}
				
				targetPos = tmpPos;
				
			}else if( touch.phase == TouchPhase.Ended ){
				SetLineObjs ( 0 );
				if(circle == null){
					GetCircle ();
				}
				// The position is saved before the circle is hidden, so CirclePos keeps the last
				// aim; the return skips CreateLine for this frame.
				circlePos = circle.transform.position;
				circle.gameObject.SetActive ( false );
				return;
			}
			CreateLine (targetPos);
		}
		
		if(move){
			LineMove ();
		}
	}
	
	private void CreateLine(Vector3 target){
		float dist = Vector3.Distance ( target , Camera.main.transform.position );
		// Dot count grows with distance. For example, with dist 4 and radius 8 you get 10 dots,
		// capped at 20 and kept at no fewer than 2, which the lineDotNum - 2 index below needs.
		lineDotNum = (int)(BaseLineNum * dist / radius);
		if(lineDotNum > BaseLineNum){
			lineDotNum = BaseLineNum;
		}
		if(lineDotNum < 2){
			lineDotNum = 2;
		}
		
		SetLineObjs ( lineDotNum );
		
		for( int i = 0 ; i < lineDotNum ; ++i ){
			// Dots are spaced evenly toward the target, but i stops at lineDotNum - 1, so the last
			// dot stops one step short of it.
			lineObjs[i].transform.position = Vector3.Lerp ( Camera.main.transform.position + offsetPos , target , i * 1.0f / lineDotNum );
			Vector3 tmpPos = lineObjs[i].transform.position;
			// Height follows a sine arc peaking at 1.5; with 10 dots, dot 5 sits at sin(π/2) * 1.5
			// = 1.5 and dot 0 at 0.
			tmpPos.y = Mathf.Sin ( Mathf.PI * i / lineDotNum ) * 1.5f;
			lineObjs[i].transform.position = tmpPos;
        }

		for( int i = 0 ; i < lineDotNum ; ++i ){
			if( i < lineDotNum - 1 ){
				lineObjs[i].transform.LookAt ( lineObjs[i + 1].transform.position );
			}
        }
		RaycastHit hit;
		
		// The ray is cast from the second-to-last dot along the direction set by LookAt, up to 50
		// units. On a miss, the circle keeps its previous state.
		if (Physics.Raycast(lineObjs[lineDotNum - 2].transform.position, lineObjs[lineDotNum - 2].transform.forward, out hit, 50f, 2048)){
			lineObjs[lineDotNum - 1].transform.LookAt ( hit.point );
			if(circle == null){
				GetCircle ();
			}
			circle.gameObject.SetActive ( true );
			circle.transform.position = hit.point;
		}
		move = true;
		// The timer restarts only after a full duration has passed, so LineMove's progress cycles
		// from 0 to 1.
		if( Time.time - timer >= duration ){
			timer = Time.time;
		}
	}
	
	private void SetLineObjs(int num){
		if( num > lineObjs.Length ){
			num = lineObjs.Length;
		}
		for( int i = 0 ; i < lineObjs.Length ; ++i ){
			if( i < num ){
				NGUITools.SetActive ( lineObjs[i] , true );
			}else{
				NGUITools.SetActive ( lineObjs[i] , false );
			}
		}
	}
	
	void LineMove(){
		// per is the elapsed fraction of duration; 0.5 s after a reset it is 0.5, and each dot
		// moves halfway toward its neighbour this frame.
		float per = (Time.time - timer) / duration;	
		for( int i = 0 ; i < lineDotNum - 1 ; ++i ){
			lineObjs[i].transform.position = Vector3.Lerp ( lineObjs[i].transform.position , lineObjs[i + 1].transform.position , per );
		}
		
		if( per >= 1 ){
			// When a cycle completes, the first and last dot objects trade array slots, so the
			// next CreateLine places each where the other was.
			GameObject go = lineObjs[0];
			lineObjs[0] = lineObjs[lineDotNum - 1];
			lineObjs[lineDotNum - 1] = go;
		}else{
			lineObjs[lineDotNum - 1].transform.position = Vector3.Lerp ( lineObjs[lineDotNum - 1].transform.position,lineObjs[lineDotNum - 1].transform.position +lineObjs[lineDotNum - 1].transform.forward,per);
		}
		
	}
	
	public void Clear(){
		SetLineObjs ( 0 );
		if(circle == null){
			GetCircle ();
		}
		circle.gameObject.SetActive ( false );
	}
	
	private float timer = 0;
	
	private void GetCircle(){
		// The circle is created from the scene prefab only on first need and stays inactive until
		// a ray hit shows it.
		circle = (GameObject.Instantiate ( senceData.circlePre ) as GameObject).GetComponent < ParticleSystem > ();
		circle.playOnAwake = true;
		circle.gameObject.SetActive ( false );
	}
}
