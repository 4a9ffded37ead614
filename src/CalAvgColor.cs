/*
 * Stores preset average face and skin colours for four character types. AvgColor walks two
 * textures over the size they share and adds up the pixels of tex wherever the reference texture's
 * red channel is above 0.5, counting them. It yields after each column, so a large texture is
 * spread across frames.
 */
using UnityEngine;
using System.Collections;

public class CalAvgColor : MonoBehaviour {

	public Texture2D[] manTexs ;
	 /// <summary>
    /// 包含man皮肤和脸部的图片
    /// </summary>
    public Texture2D[] manRefTexs ;
    
    /// <summary>
    /// 脸部的平均颜色
    /// </summary>
    Color manFaceAvg = new Color(0.91f , 0.678f , 0.541f);
    /// <summary>
    /// 男性皮肤的平均颜色
    /// </summary>
    Color manSkinAvg = new Color(0.897f , 0.674f , 0.538f);
    
     /// <summary>
    /// 老人脸部的平均颜色
    /// </summary>
    Color oldFaceAvg = new Color(0.764f , 0.516f , 0.395f);
    /// <summary>
    /// 老人皮肤的平均颜色
    /// </summary>
    Color oldSkinAvg = new Color(0.771f , 0.603f , 0.509f);
    
    /// <summary>
    /// 女性脸部的平均颜色
    /// </summary>
    Color womanFaceAvg = new Color(0.907f , 0.64f , 0.488f);
    /// <summary>
    /// 女性皮肤的平均颜色
    /// </summary>
    Color womanSkinAvg = new Color(0.74f , 0.465f , 0.34f);
    
    /// <summary>
    /// 胖子的脸部的平均颜色
    /// </summary>
    Color fattyFaceAvg = new Color(0.87f , 0.666f , 0.518f);
    /// <summary>
    /// 胖子皮肤的平均颜色
    /// </summary>
    Color fattySkinAvg = new Color(0.667f , 0.48f , 0.369f);
    
	void Start () {
	
	}
	
	IEnumerator AvgColor(Texture2D tex , Texture2D refTex){
		
		// Using the smaller width and height keeps GetPixel inside both textures; for example,
		// 256x512 and 512x256 give a 256x256 scan.
		int width = tex.width <= refTex.width ? tex.width : refTex.width;
		int height = tex.height <= refTex.height ? tex.height : refTex.height;
		
		Color avgColor = Color.black;
		int count = 0;
		for(int x = 0 ; x < width ; ++ x){
			for(int y = 0 ; y < height ; ++ y){
				
				Color refPixel = refTex.GetPixel(x , y);
				if(refPixel.r > 0.5f){
					avgColor += tex.GetPixel(x , y);
					count ++ ;
				}

			}
			yield return null;
		}
	}
}
