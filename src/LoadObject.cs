/*
 * At Medium quality or above, loads a prefab chosen by scene index (3 to 6) and instantiates it as
 * a child of this object. Other scenes and lower quality load nothing.
 */
using UnityEngine;

public class LoadObject : MonoBehaviour {

	private GameObject objPre;

	// Use this for initialization
	void Awake () {
		if (GlobalInf.CurrentQuality >= Quality.Medium) {
			int index = Application.loadedLevel;
			if (index == 3)
			{
				objPre = Resources.Load("DestroyLowScene01", typeof(GameObject)) as GameObject;
			}
			else if( index == 4)
			{
				objPre = Resources.Load("DestroyLowScene02", typeof(GameObject)) as GameObject;
			}
			else if (index == 5)
			{
				objPre = Resources.Load ("HighScene03", typeof(GameObject)) as GameObject;
			}
			else if ( index == 6)
			{
				objPre = Resources.Load ("HighScene04", typeof(GameObject)) as GameObject;
			}

			if (objPre != null)
			{
				GameObject obj = Object.Instantiate (objPre.gameObject) as GameObject;
				
				// Parenting happens first, so the zeroed local position and rotation line the copy
				// up with this object.
				obj.transform.parent = transform;
				obj.transform.localPosition = Vector3.zero;
				obj.transform.localEulerAngles = Vector3.zero;
			}
		}
	}
}
