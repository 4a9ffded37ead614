/*
 * Connects Android photo capture to the character's face. OpenPhoto and OpenCamera call the
 * current activity's Java takePhoto method, and messgae later receives a file name and starts
 * LoadTexture. LoadTexture reads that image from persistent storage and puts it on the head chosen
 * by DressUIManage.playerID. It then derives an average skin color with GetSkinColor and saves
 * both the color and a PNG copy. GetCorrectSkinColor is a separate estimator that fills
 * colorCollection and sorts it with QuickSort.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AndroidAPI : MonoBehaviour
{
	public delegate void FaceColorDel();
	public event FaceColorDel FaceColorEvent;
	private bool notOpenLoseUI = true;
	const int COLORNUM = 900;
	Vector4[] colorCollection = new Vector4[COLORNUM];
	const int COLORROW = 30;
	string playerFaceID = "playerFaceID";
	string loadTexName = "loadTexName";
	/// <summary>
	/// These are fractions of texture width and height that bound the region both skin-color
	/// methods sample. For example, on a 200-pixel-wide texture GetSkinColor scans columns 30 to
	/// 169.
	/// </summary>
	const float startX = 0.15f;
	const float endX = 0.85f;
	const float startY = 0.13f;
	const float endY = 0.800f;
	Texture2D texture;
	List<Vector2> coorList = new List<Vector2>();
	public Transform head;
	public Transform womanHead;
	public Transform fattyHead;
	public Transform oldManHead;
	private string playerFace;
	
	static int isFirst = 0;

	public static string playerFaceStr = "playerFaceStr";
	public static string faceColorStr = "playerFaceColor";
	public static Vector2 size;
	public static Color faceColor=Color.black;
	public static bool getTex = false;
	
	void Start()
	{
		
	}
	
	public void OpenPhoto()
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		jo.Call ("takePhoto","takeSave");
	}
	
	public void OpenCamera()
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		jo.Call ("takePhoto","takePhoto");
	}
	
	public void AK()
	{
		// Sends from entity 1 to entity 1 with no delay; DispatchMessage drops it unless that id
		// is registered.
		DispatchMessage.Instance().MessageDispatch(1,1,Message.NULL_TO_AK,0,null);
	}
	
	public void TrapWall()
	{
		DispatchMessage.Instance().MessageDispatch(1,1,Message.TO_TRAP_WALL,0,null);
	}
	
	void messgae(string str)
	{
		PlayerPrefs.SetString("face","exist");
		StartCoroutine(LoadTexture(str));
	}
	
	IEnumerator LoadTexture(string name)
	{
		string path = "file://"+Application.persistentDataPath+"/"+name;
		WWW www = new WWW(path);
		while(!www.isDone){}
		
		yield return www;
		if(www.texture == null){
			yield break;
		}
		// Subscribers run before the new texture is applied, so faceColor still holds the previous
		// value.
		if(FaceColorEvent != null)
		{
			FaceColorEvent();
		}
		
		texture = www.texture;
		PlayerPrefs.SetString(loadTexName,name);
		// playerID chooses the head: 0 default, 1 old man, 2 woman, 3 fatty. Any other id changes
		// no head but still stores a color.
		if(DressUIManage.playerID == 0){
			PlayerPrefs.SetInt(playerFaceID,0);
			head.renderer.material.shader = Shader.Find("Unlit/Texture");
			head.renderer.material.mainTexture = texture;
		}else if(DressUIManage.playerID == 1)
		{
			PlayerPrefs.SetInt(playerFaceID,1);
			oldManHead.renderer.material.shader = Shader.Find("Unlit/Texture");
			oldManHead.renderer.material.mainTexture = texture;
		}else if(DressUIManage.playerID == 2)
		{
			PlayerPrefs.SetInt(playerFaceID,2);
			womanHead.renderer.material.shader = Shader.Find("Unlit/Texture");
			womanHead.renderer.material.mainTexture = texture;
		}else if(DressUIManage.playerID == 3)
		{
			PlayerPrefs.SetInt(playerFaceID,3);
			fattyHead.renderer.material.shader = Shader.Find("Unlit/Texture");
			fattyHead.renderer.material.mainTexture = texture;
		}
		faceColor =  GetSkinColor(texture);
		DressUIManage.playerColor[DressUIManage.playerID] = faceColor;
		// The color is saved as "r,g,b" with invariant culture, so decimals use a dot on every
		// locale. The key is, for example, playerFaceColor2, and alpha is dropped.
		string color = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0},{1},{2}",faceColor.r,faceColor.g,faceColor.b);
		PlayerPrefs.SetString(faceColorStr + DressUIManage.playerID,color);
		getTex = true;
		SaveTexture(texture);
		
		GameObject.Find("Parent").GetComponent<SkinSetColor>().SetSkinColor();
	}


	
	/// <summary>
	/// Averages the region's pixels that pass a reddish test, alpha included, and returns opaque
	/// black when none pass. Every pixel is read with GetPixel, so cost grows with area.
	/// </summary>
	public Color GetSkinColor(Texture2D texture)
	{
		Color color = new Color(0,0,0);
		float v = 0;
		int startPoint_X = (int)(startX*texture.width);
		int endPoint_X = (int)(endX*texture.width);
		int startPoint_Y = (int)(startY*texture.height);
		int endPoint_Y = (int)(endY*texture.height);
		for(int i = startPoint_X;i<endPoint_X;i++)
		{
			for(int j = startPoint_Y;j<endPoint_Y;j++)
			{
				Color f = texture.GetPixel(i,j);
				if(f.r > 0.37254903f && f.g > 0.15686275f && f.b > 0.078431375f && f.r > f.b && f.r > f.g && Mathf.Abs(f.r - f.g) > 0.05882353f){
					// Red already exceeds green and blue, so max ends as red and min as the
					// smaller of green and blue.
					float max = 0, min = 0;
					if(f.b >= f.g){
						max = f.b;
						min = f.g;
					}else{
						max = f.g;
						min = f.b;
					}
					if(f.r > max){
						max = f.r;
					}else if(f.r < min){
						min = f.r;
					}
					if(max - min > 0.05882353f){
						color +=f;
						v++;
					}
				}
			}
		}
		if(v > 0){
			color /=v;
		}
		return color;
	}
	
	/// <summary>
	/// Reads a 30 × 30 grid over the region and averages it. It returns the mean of the 450 samples
	/// closest to that average in RGBA, and also sets the static size.
	/// </summary>
	public Color GetCorrectSkinColor(Texture2D texture)
	{
		Vector4 sum = Vector4.zero;
		Color color = Color.white;
		float stepX = 0.023333335f;
		float stepY = 0.022333333f;
		for (int i = 1; i < COLORROW + 1; i++)
		{
			for (int j = 1; j < COLORROW + 1; j++)
			{
				// The index is column-major: i = 2, j = 3 gives 32.
				int index = (i - 1)*COLORROW + j - 1;
				float distance = (startX + stepX*(i - 1))*texture.width;
				float distanceAgain = (startY + stepY*(j - 1))*texture.height;
				color = texture.GetPixel((int)distance, (int)distanceAgain);
				sum.x += color.r;
				sum.y += color.g;
				sum.z += color.b;
				sum.w += color.a;
				colorCollection[index] = color;
			}
		}
		size.x = texture.width;
		size.y = texture.height;
		sum /= COLORNUM;
		float[] diff = new float[COLORNUM];
		for (int i = 0; i < colorCollection.Length; i++)
		{
			diff[i] = Vector4.SqrMagnitude(sum - colorCollection[i]);
		}
		// diff is sorted ascending and colorCollection moves with it, so the first half holds the
		// samples nearest the mean; the division below equals dividing by 450.
		QuickSort(diff, 0, colorCollection.Length - 1);
		sum = Vector4.zero;
		for (int i = 0; i < colorCollection.Length/2;i++ )
		{
			sum += colorCollection[i];
		}

		sum = sum / colorCollection.Length * 2;
		return new Color(sum.x, sum.y, sum.z,sum.w);
	}

	/// <summary>
	/// Sorts diff ascending over [left, right] and repeats every move on colorCollection, keeping
	/// each distance paired with its color. Partitioning uses the first element as pivot, filling
	/// holes from both ends.
	/// </summary>
	void QuickSort(float[] diff, int left, int right)
	{
		if (left < right)
		{
			float key = diff[left];
			Vector4 temp = colorCollection[left];
			int i = left;
			int j = right;
			while( i < j)
			{
				while(i < j && diff[j] > key)
					j--;
				
				if (i < j)
				{
					diff[i] = diff[j];
					colorCollection[i++] = colorCollection[j];
				}
				
				while(i < j && diff[i] < key)
					i++;
				
				if (i < j)
				{
					diff[j] = diff[i];
					colorCollection[j--] = colorCollection[i];
				}
			}
			diff[i] = key;
			colorCollection[i] = temp;
			if (i >= COLORNUM)
			{
				return;
			}
			QuickSort(diff, left, i - 1);
			QuickSort(diff, i + 1, right);
		}
	}
		
	/// <summary>
	/// Runs only on Android: writes a PNG named by the player id, with no extension, and sets the
	/// flag key playerFaceStr plus that id.
	/// </summary>
	void SaveTexture(Texture2D texture)
	{
		byte[] bytes = texture.EncodeToPNG();
		string androidPath = null;
		if(Application.platform == RuntimePlatform.Android){
			string path = Application.persistentDataPath;
			if(!System.IO.Directory.Exists(path))
				System.IO.Directory.CreateDirectory(path);
			path = path + "/"+DressUIManage.playerID;
			androidPath = path;
			
		}
		if(androidPath != null){
			System.IO.File.WriteAllBytes(androidPath,bytes);
			PlayerPrefs.SetInt(playerFaceStr+DressUIManage.playerID,1);
		}
	}
}
