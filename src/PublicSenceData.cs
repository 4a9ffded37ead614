/*
 * Sets up the scene's player character and publishes the references other scripts read: the
 * animation component, named bones, clips and effect objects. Awake either keeps the scene's
 * default "player" or swaps it for a prefab chosen by the saved currentPlayer index. It then
 * applies face and clothing textures, a saved skin colour and an optional custom face image. Only
 * after that does it look up bones and clips on the final player. The start pose saved there is
 * what ResetPlayerPosition restores, and Update keeps the first-person weapon aligned in depth
 * with the root bone.
 */
using UnityEngine;
using System.Collections;


/// <summary>
/// Other scripts reach this component through Camera.main, as PublicWeaponData and
/// RagdollDragOffsetControl do.
/// </summary>
public class PublicSenceData :MonoBehaviour  ,IClearInterface{

	
	public Animation player_animation;
	
	public Transform camera;
	public Transform player;
	
	public Transform root;
	public Transform r_foot;
	public Transform l_foot;
	public Transform spine;
	public Transform spine2;
	public Transform l_hand;
	public Transform r_hand;
	public Transform l_arm;
	public Transform r_arm;
	public Transform l_thigh;
	public Transform r_thigh;
	public Transform head;
	
	public float left_bound,right_bound;
	
	public AnimationClip stand;
	public AnimationClip standUp;
	public AnimationClip walk;
	
	
	/// <summary>
	/// Offset of the root bone from the player, expressed along the player's local axes and filled
	/// in at the end of Awake.
	/// </summary>
	public Vector3 relativePos;
	
	public Transform weaponPos;
	public Transform rocketPrefab;
	
	public Transform dynamicObject;
	
	
// AI相关
	
	public Transform rightContainer;
	public Transform leftContainer;
	public Transform middleContainer;
	
	public Transform playerAKAttack;
	
	/// <summary>
	/// Start pose captured at the end of Awake and restored by ResetPlayerPosition.
	/// </summary>
	Vector3 playerPos;
	Quaternion playerRotation;
	
	//AI相关-end
	
	public PersonGushBloodManage gushBloodEffects;
	
	//k777 摄像机敲击特效
	public Animation cameraAnimation;
	
	public Animation gunShake;
	
	//绘制特效连线
	public GameObject dotLinePre;
	public GameObject circlePre;
	public CreateDotLine createLineScript;
	
	//<k3> changeTime:2012/08/28 UIDressFunction.cs
	int playerFaceID = 0;
	
	//k909 鬼焰
	public GameObject jamIns; //预制体实例化
	private GameObject jamPre; //资源加载
	
	//新手教学模式
	public GameObject guideManage;
	/// <summary>
	/// Static so other scripts can read the chosen character index; Awake writes it from the
	/// currentPlayer preference, which is 0 when unset.
	/// </summary>
	public static int playerID;
	
	public GuideManage guideMagScp ;
	
	Vector3 weaponPosVec;
	
	/// <summary>
	/// Order matters: GetRandomBone casts 0, 1 and 2 to these in turn, giving spine, root and head.
	/// </summary>
	private enum BoneID{
		spine_id,
		root_id,
		head_id,
	}
	
	//<5> changeTime:2012/10/15
	void Awake(){
		
		// In level 7 nothing is set up: there is no player swap, no textures and no bone
		// references, so the public fields keep their inspector values. Update also skips its work
		// there.
		if(Application.loadedLevel == 7)
			return;
		
		//<1> changeTime:2012/11/25 将鬼焰移动到最外层
		//鬼焰动效
		if((int)GlobalInf.CurrentQuality >= 200)
		{
			// The effect instance exists only at quality 200 or above; it starts inactive, and
			// GetJamEff switches it on.
			jamPre = Resources.Load("guojiang", typeof(GameObject)) as GameObject;
			jamIns = Instantiate(jamPre) as GameObject;
			
			//激活动效-false
			//<6> changeTime:2012/12/13
			jamIns.SetActiveRecursively(false);
		}	

		string str_CI = "clothIndex" ;//衣服参数本地存储标记
		int clothIndex = 0;//衣服参数
		string color = "Part_";//零件颜色前缀
		//<1> changeTime:2012/09/19
		playerID = PlayerPrefs.GetInt("currentPlayer",0);
		//替换玩家
		if(playerID != 0)
		{
			// Replacement characters use the stored cloth index plus 1, so the default of 1 gives
			// 2. The default character below uses plus 2, so the default gives 3.
			clothIndex = PlayerPrefs.GetInt(str_CI,1) + 1;
			
			// The scene player is renamed first so the new instance, also named "player", is the
			// only object with that name afterwards.
			Transform temp = GameObject.Find("player").transform ;
			temp.name = "old player";
			
			//加载并实例化玩家
			GameObject playerObj;
			// Indexes 1 and 2 get their own prefabs; any other non-zero index, 3 included, loads
			// playerPZ.
			if(playerID == 1)//老人
			{
				playerObj = Resources.Load("playerLR",typeof(GameObject)) as GameObject; 
				color += "laoren_0";
			}
			else if(playerID == 2)//女人
			{
				playerObj = Resources.Load("playerNR",typeof(GameObject)) as GameObject;
				color += "nvren_0";
			}
			else//胖子 
			{
				playerObj = Resources.Load("playerPZ",typeof(GameObject)) as GameObject;
				color += "paozi_0";
			}
			//完成加载
			
			//Parent空游戏物体
			Transform parentObj = GameObject.Find("Parent").transform;
			
			//进行实例化
			player =(Instantiate(playerObj) as GameObject).transform ;
			// The new player takes the old one's world position. The old object is destroyed
			// immediately, not at frame end, so the bone name lookups below cannot find its bones.
			player.transform.parent = parentObj;
			player.position = temp.position;
			DestroyImmediate(temp.gameObject);
			player.name = "player";
		}
		//原始玩家
		else
		{
			clothIndex = PlayerPrefs.GetInt(str_CI,1) + 2;
			player = GameObject.Find("player").transform;
			color += "nanren_0";
		}		
		// Example: playerID 2 with a stored cloth index of 1 gives clothIndex 2, so color is
		// "Part_nvren_02" and color2 is "Part_nvren_02_heibai". The number is appended as plain
		// text, so a stored 10 gives "Part_nvren_011".
		color += clothIndex;
		string color2 = color + "_heibai" ;
		
		//零件颜色获取
		if(playerID == 0)
		{
			// Each branch puts the face on the Custom/Skin shader and fills both _MainTex and
			// _ReferenceTex, the second from the _heibai variant; the body gets the clothing pair
			// built above. An index outside 0 to 3 matches no branch and gets no textures.
			player.FindChild("lian").renderer.material.shader = Shader.Find("Custom/Skin");
						
			//脸部
			string str_temp_1 = "PlayerTex/Man/Part_nanren_01";
			Texture tempText = Resources.Load(str_temp_1,typeof(Texture)) as Texture;
			player.FindChild("lian").renderer.material.SetTexture("_MainTex",tempText);
			
			string str_temp_2 = "PlayerTex/Man/Part_nanren_01_heibai";
			Texture temptext2 = Resources.Load(str_temp_2,typeof(Texture)) as Texture;
			player.FindChild("lian").renderer.material.SetTexture("_ReferenceTex",temptext2);
			
			//身体14
			string str_temp_3 = "PlayerTex/Man/" + color;
			Texture tempText3 = Resources.Load(str_temp_3,typeof(Texture)) as Texture;
			// The default character sets only the first material of its body renderer; the other
			// branches use the renderer's main material.
			player.FindChild("shenti").renderer.materials[0].SetTexture("_MainTex",tempText3);
			
			string str_temp_4 = "PlayerTex/Man/" + color2 ;
			Texture tempText4 = Resources.Load(str_temp_4,typeof(Texture)) as Texture;
			player.FindChild("shenti").renderer.materials[0].SetTexture("_ReferenceTex",tempText4);
			
		}
		else if(playerID == 1)
		{
			player.FindChild("lr_lian").renderer.material.shader = Shader.Find("Custom/Skin");
			
			//脸部
			string str_temp_1 = "PlayerTex/Old/Part_laoren_01";
			Texture tempText = Resources.Load(str_temp_1,typeof(Texture)) as Texture;
			player.FindChild("lr_lian").renderer.material.SetTexture("_MainTex",tempText);
			
			//<1> changeTime:2012/09/18 黑白
			string str_temp_2 = "PlayerTex/Old/Part_laoren_01_heibai";
			Texture temptext2 = Resources.Load(str_temp_2,typeof(Texture)) as Texture;
			player.FindChild("lr_lian").renderer.material.SetTexture("_ReferenceTex",temptext2);
			
			//身体14
			string str_temp_3 = "PlayerTex/Old/" + color;
			Texture tempText3 = Resources.Load(str_temp_3,typeof(Texture)) as Texture;
			player.FindChild("lr_shenti").renderer.material.SetTexture("_MainTex",tempText3);
			
			//<1> changeTime:2012/09/18 黑白
			string str_temp_4 = "PlayerTex/Old/" + color2 ;
			Texture tempText4 = Resources.Load(str_temp_4,typeof(Texture)) as Texture;
			player.FindChild("lr_shenti").renderer.material.SetTexture("_ReferenceTex",tempText4);
			
		}
		else if(playerID == 2)
		{
			player.FindChild("nr_lian").renderer.material.shader = Shader.Find("Custom/Skin");
			
			//脸部
			string str_temp_1 = "PlayerTex/Woman/Part_nvren_01";
			Texture tempText = Resources.Load(str_temp_1,typeof(Texture)) as Texture;
			player.FindChild("nr_lian").renderer.material.SetTexture("_MainTex",tempText);
			
			string str_temp_2 = "PlayerTex/Woman/Part_nvren_01_heibai";
			Texture temptext2 = Resources.Load(str_temp_2,typeof(Texture)) as Texture;
			player.FindChild("nr_lian").renderer.material.SetTexture("_ReferenceTex",temptext2);
			
			//身体14
			string str_temp_3 = "PlayerTex/Woman/" + color;
			Texture tempText3 = Resources.Load(str_temp_3,typeof(Texture)) as Texture;
			player.FindChild("nr_shenti").renderer.material.SetTexture("_MainTex",tempText3);
			//<2> changeTime:2012/09/19
			player.FindChild("nr_toufa").renderer.material.SetTexture("_MainTex",tempText3);//头上衣服颜色
			
			string str_temp_4 = "PlayerTex/Woman/" + color2 ;
			Texture tempText4 = Resources.Load(str_temp_4,typeof(Texture)) as Texture;
			player.FindChild("nr_shenti").renderer.material.SetTexture("_ReferenceTex",tempText4);
			//<2> changeTime:2012/09/19
			player.FindChild("nr_toufa").renderer.material.SetTexture("_ReferenceTex",tempText4);//头上衣服黑白
			
		}
		else if(playerID == 3)
		{
			player.FindChild("pz_lian").renderer.material.shader = Shader.Find("Custom/Skin");
			
			//脸部
			string str_temp_1 = "PlayerTex/Fatty/Part_paozi_01";
			Texture tempText = Resources.Load(str_temp_1,typeof(Texture)) as Texture;
			player.FindChild("pz_lian").renderer.material.SetTexture("_MainTex",tempText);
			
			string str_temp_2 = "PlayerTex/Fatty/Part_paozi_01_heibai";
			Texture temptext2 = Resources.Load(str_temp_2,typeof(Texture)) as Texture;
			player.FindChild("pz_lian").renderer.material.SetTexture("_ReferenceTex",temptext2);
			
			//身体14
			string str_temp_3 = "PlayerTex/Fatty/" + color;
			Texture tempText3 = Resources.Load(str_temp_3,typeof(Texture)) as Texture;
			player.FindChild("pz_shenti").renderer.material.SetTexture("_MainTex",tempText3);
			
			string str_temp_4 = "PlayerTex/Fatty/" + color2 ;
			Texture tempText4 = Resources.Load(str_temp_4,typeof(Texture)) as Texture;
			player.FindChild("pz_shenti").renderer.material.SetTexture("_ReferenceTex",tempText4);
			
		}
		
		
		// Bones are looked up only now, after any swap. Root is searched under the player; the
		// rest are found by name across the whole scene.
		player_animation = player.GetComponent<Animation>();
		root = player.FindChild("Bip001");
		r_foot = GameObject.Find("Bip001 R Calf").transform;
		l_foot = GameObject.Find("Bip001 L Calf").transform;
		spine = GameObject.Find("Bip001 Spine").transform;
		spine2 = GameObject.Find("Bip001 Spine2").transform;
		l_hand = GameObject.Find("Bip001 L Forearm").transform;
		r_hand = GameObject.Find("Bip001 R Forearm").transform;
		l_arm = GameObject.Find("Bip001 L UpperArm").transform;
		r_arm = GameObject.Find("Bip001 R UpperArm").transform;
		l_thigh = GameObject.Find("Bip001 L Thigh").transform;
		r_thigh = GameObject.Find("Bip001 R Thigh").transform;
		head = GameObject.Find("Bip001 Head").transform;
		
		//<11> changeTime:2012/10/15 //贴图和肤色的加载。
		string skinColorStr = PlayerPrefs.GetString("skinColorStr"+ playerID,string.Empty);
		Color setColor = Color.white;

		if(skinColorStr != string.Empty)
		{
			char[] splitChar = {',', '\n', '\r' };
			// Splits on commas or line breaks into at most three parts and drops empty ones, so
			// "0.9,0.8,0.7" gives r 0.9, g 0.8 and b 0.7. Any text after the second separator
			// stays in the third part and must parse as one float. Invariant culture keeps the dot
			// as the decimal separator whatever the device locale.
			string[] strArr = skinColorStr.Split(splitChar,3,System.StringSplitOptions.RemoveEmptyEntries);
			setColor.r = float.Parse( strArr[0], System.Globalization.CultureInfo.InvariantCulture );
			setColor.g = float.Parse( strArr[1], System.Globalization.CultureInfo.InvariantCulture );
			setColor.b = float.Parse( strArr[2], System.Globalization.CultureInfo.InvariantCulture );
		}
		
		//<4> changeTime:2012/10/13 加载贴图
		if( PlayerPrefs.GetInt(AndroidAPI.playerFaceStr + playerID,0) >0 )
		{		
			//<11> changeTime:2012/10/18
			string tempStr = PlayerPrefs.GetString("loadTexName",string.Empty);
			
			StartCoroutine(LoadTexture(playerID));
			
			//<11> changeTime:2012/10/15
			if(skinColorStr != string.Empty)
			{
				//更改肤色
				GameObject.Find("Parent").GetComponent<SkinSetColor>().SetOnceSkinColor(playerID,true,setColor,DressUIManage.faceColorValue[playerID]);
			}
		}
		//<11> changeTime:2012/10/15 //贴图和肤色的加载。
		else if(skinColorStr != string.Empty)
		{
			//更改肤色
			GameObject.Find("Parent").GetComponent<SkinSetColor>().SetOnceSkinColor(playerID,false,setColor,DressUIManage.faceColorValue[playerID]);
		}
		
		// The player's Animation must contain states named breathe, up_b and walk.
		stand = player_animation["breathe"].clip;
		standUp = player_animation["up_b"].clip;
		walk = player_animation["walk"].clip;
		
		
		playerPos = player.position;
		playerRotation = player.rotation;
		// InverseTransformDirection ignores position and scale, so this equals the world vector
		// from player to root rotated into the player's local frame.
		relativePos = player.InverseTransformDirection(root.position) - player.InverseTransformDirection(player.position);
		
		createLineScript = Camera.main.GetComponent<CreateDotLine>();
		
		
		//<2> changeTime:2012/10/12
		Resources.UnloadUnusedAssets();
        System.GC.Collect();
	}
	
	void Start(){
		
		//<3> changeTime:2012/09/24
		if((int)GlobalInf.CurrentQuality >= 200 )
		{
			//获取手雷产生地儿
			if(Application.loadedLevel < 6){
				// DynamicObject is looked up only at quality 200 or above and in levels below 6;
				// otherwise the field keeps its inspector value.
				dynamicObject = GameObject.Find("DynamicObject").transform;
			}
		}
		
		if(ExecuteEnter.inSGameFPS)
			NGUITools.SetActive(player.gameObject,false);
	}
	
	public void ClearStaticReference(){}
	
	void Update () {
        // Each frame in first-person mode outside level 7, the weapon holder's z is copied from
        // the root bone while x and y stay put, so it follows the body in depth only.
        if (WeaponVar.operateMode == WeaponOperateMode.First_Person && Application.loadedLevel != 7)
        {
            weaponPosVec = weaponPos.position;
            weaponPosVec.z = root.position.z;
            weaponPos.position = weaponPosVec;
        }
	}
	//<1> changeTime:2012/09/26
	public GameObject GetJamEff (){
		// jamIns is created in Awake only at quality 200 or above; every call activates and
		// returns that same instance.
		jamIns.SetActiveRecursively(true);
		return jamIns;
	}
	
	public Transform GetRandomBone(){
		// The int overload of Random.Range excludes its upper bound, so the result is 0, 1 or 2,
		// each about a third of the time.
		int boneIndex = Random.Range(0,3);

		Transform returnBone = null;
		switch((BoneID)boneIndex)
		{ 
				case BoneID.spine_id:
					returnBone = spine;
					break;
				case BoneID.root_id:
					returnBone = root;
					break;
				case BoneID.head_id:
					returnBone = head;
					break;
		}
		return returnBone;
	}
	
	public void ResetPlayerPosition()
	{
		player.position = playerPos;
		player.rotation = playerRotation;
	}
	
	Texture2D texture;
	IEnumerator LoadTexture(int id)
	{
		// Reads the custom face image saved under the character index in persistent storage; for
		// example, id 2 reads the file named 2 there.
		string path = "file://" + Application.persistentDataPath + "/" +id ;
		WWW www = new WWW(path);
		do {}while(!www.isDone);
		
		yield return www;
		// If the file is missing or unreadable there is no texture, and the coroutine ends,
		// leaving the Custom/Skin face set in Awake.
		if(www.texture == null)
			yield break;
		texture = www.texture as Texture2D;

		// On success the face is switched to the Unlit/Texture shader and given the loaded image
		// as its main texture.
		if(id == 0)//male
		{
			player.FindChild("lian").renderer.material.shader = Shader.Find("Unlit/Texture");
			player.FindChild("lian").renderer.material.mainTexture = texture;
		}
		else if(id == 1)//old male
		{
			player.FindChild("lr_lian").renderer.material.shader = Shader.Find("Unlit/Texture");
			player.FindChild("lr_lian").renderer.material.mainTexture = texture;
			
		}
		else if(id == 2)//female
		{
			player.FindChild("nr_lian").renderer.material.shader = Shader.Find("Unlit/Texture");
			player.FindChild("nr_lian").renderer.material.mainTexture = texture;
		}
		else if(id == 3)//fatty
		{
			player.FindChild("pz_lian").renderer.material.shader = Shader.Find("Unlit/Texture");
			player.FindChild("pz_lian").renderer.material.mainTexture = texture;
		}
		
	}
	
}
