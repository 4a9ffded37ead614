/*
 * Keeps a four-slot weapon bar in step with PlayerPrefs and with the children of a UIGrid. Two
 * static dictionaries hold the bar's state and live across scenes: slot child name to position,
 * and cleaned sprite name to child name. Start loads the stored slots (GetStoreWeapon), applies
 * them to the grid children (UpdateWeaponBar), then rebuilds the indices from the grid's current
 * order (UpdateWeaponIndex), which also saves them back. This order matters because
 * UpdateWeaponBar reads weaponIndex as loaded, and UpdateWeaponIndex clears and refills it. In
 * levels above 2 the slots also become buttons, and a circle marks the selected slot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WeaponBarManage : MonoBehaviour {
	
	private static bool first = true;
	/// <summary>
	/// Maps a sprite name with "(Clone)" stripped to the grid child's GameObject name; the capacity
	/// of 4 matches the four slots.
	/// </summary>
	private static Dictionary<string, string> weaponSpriteAndObj = new Dictionary<string, string>(4);
	/// <summary>
	/// Maps a slot child's name to its 0-based position in the horizontally sorted grid;
	/// StoreWeapon uses that position as the PlayerPrefs key suffix.
	/// </summary>
	private static Dictionary<string, int> weaponIndex = new Dictionary<string, int>(4);
	[SerializeField]
	private UIGrid myGrid;
	public AudioClip clip;
	/// <summary>
	/// While true, GetStoreWeapon returns without reloading, so the stored slots are read into
	/// weaponIndex only once.
	/// </summary>
	public static bool getWeapon = false;
	
	private string spriteName;
	/// <summary>
	/// Found only in Start when the level index is above 2, so SetCircle needs that path to have
	/// run first.
	/// </summary>
	private Transform circle;
	
	public static Dictionary<string, string> WeaponSpriteAndObj {
		get {return weaponSpriteAndObj;}
		set {weaponSpriteAndObj = value;}
	}
	
	public static Dictionary<string, int> WeaponIndex {
		set {weaponIndex = value;}
		get {return weaponIndex;}
	}
	
	/// <summary>
	/// Guards the first-run PlayerPrefs seeding so it is checked at most once per process.
	/// </summary>
	private static bool firstGet = true;
	
	void Start () {
		// Sums the three PlayerPrefs counters keyed by GameVar.smallGameArr; any nonzero total
		// makes Start return before the bar is touched.
		int gameTime = PlayerPrefs.GetInt(GameVar.smallGameArr[0], 0) +
			PlayerPrefs.GetInt(GameVar.smallGameArr[1], 0) +
			PlayerPrefs.GetInt(GameVar.smallGameArr[2], 0);
		if (gameTime > 0)
			return;
		// when game run, read weaponBar;
		GetStoreWeapon();	
		UpdateWeaponBar();
		UpdateWeaponIndex();
		if (Application.loadedLevel > 2) {
			circle = transform.FindChild("WeaponCircle");
			// k starts above every slot index (0..3); each key with a lower index selects it and
			// moves the circle, so with keys at indices 2 then 0 it selects 2, then 0, and ends on
			// 0.
			int k = 4;
			foreach (string key in weaponIndex.Keys) {
				if (key.Contains("Init")) continue;
				int val = weaponIndex[key];				
				if (val < k) {
					k = val;					
					GameObject.Find("UI Root/Camera").
						GetComponent<RegisterWeapon>().SelectWeaponInName(key);
					SetCircle(key);
				}
			}
		}
	}
	
	/// <summary>
	/// Sorts the children horizontally and parents the circle under the background matching the
	/// child whose name, minus "(Clone)", equals spriteName; the name is kept so UpdateWeaponIndex
	/// can re-place the circle after a rebuild.
	/// </summary>
	public void SetCircle(string spriteName) {
		this.spriteName = spriteName;
		BetterList<Transform> list = myGrid.GetChildList();
		list.Sort(new BetterList<Transform>.CompareFunc(UIGrid.SortHorizontal));		
		for (int i = 0; i < list.size; i++) {
			string childName = list[i].name.Replace("(Clone)", string.Empty);
			if (childName.Equals(spriteName)) {
				// Backgrounds are numbered from 1, so the third child (i = 2) puts the circle
				// under "Bg3".
				string bgName = "Bg" + (i + 1);			
				circle.parent = transform.FindChild(bgName);
				circle.localPosition = Vector3.zero;
				circle.localScale = Vector3.one;
			}
		}
	}
	
	public Vector3 GetCirclePos() {
		return circle.position;
	}
	
	public void UpdateWeaponIndex() {
		// Both maps are rebuilt from the current grid order; Dictionary.Add throws if two children
		// share a name.
		WeaponIndex.Clear();
		weaponSpriteAndObj.Clear();
		int childAmount = myGrid.transform.childCount;
		BetterList<Transform> list = myGrid.GetChildList();
		list.Sort(new BetterList<Transform>.CompareFunc(UIGrid.SortHorizontal));
		for (int i = 0; i < list.size; i++) {
			if (list[i].name.Contains("66") || list[i].name.Contains("67") || list[i].name.Contains("71")) {
				// The null check makes the component swap happen once per child, so repeated calls
				// do not add a second MyDragDropItem.
				if (list[i].gameObject.GetComponent<MyDragDropItem>() == null) {
					list[i].gameObject.AddComponent<MyDragDropItem>();
					Destroy(list[i].gameObject.GetComponent<ExampleDragDropItem>());
				}		
			}
			WeaponIndex.Add(list[i].name, i);
			string newName = list[i].name.Replace("(Clone)", string.Empty);
			weaponSpriteAndObj.Add(newName, list[i].name);
			if (Application.loadedLevel > 2 && !list[i].name.Contains("Init")) {
				RegisterWeapon registerWeapon = 
					GameObject.Find("UI Root/Camera").GetComponent<RegisterWeapon>();
				if (list[i].GetComponent<UIButton>() == null) {
					list[i].GetComponent<UISprite>().color = Color.white;
					list[i].gameObject.AddComponent<UIButton>();
				}						
				// Cleared before adding so repeated calls leave exactly one click handler per
				// slot.
				list[i].GetComponent<UIButton>().onClick.Clear();
				list[i].GetComponent<UIButton>().onClick.
					Add(new EventDelegate(registerWeapon.SelectWeaponOnClick));				
			}
		}
		if (spriteName != null) {
			SetCircle(spriteName);
		}		
		StoreWeapon();
		// Runs after the map is saved; SetPos then snaps each child onto its background one frame
		// later.
		StartCoroutine(SetPos(list));
	}
	
	IEnumerator SetPos(BetterList<Transform> list) {
		yield return null;
		if (Application.loadedLevel > 2) {
		for (int i = 0; i < list.size; i++) {
			// Child i is placed at the world position of "Bg(i+1)", which must exist for every
			// child.
			Transform bg = transform.FindChild("Bg" + (i+1));
			list[i].position = bg.position;
		}
		}
	}
	
	/// <summary>
	/// update the weapon bar when back
	/// </summary>
	public void UpdateWeaponBar() {
		// Entry keys may still carry "(Clone)"; both sides of the added pair are the cleaned name.
		weaponSpriteAndObj.Clear();
		Dictionary<string, int>.Enumerator enu = weaponIndex.GetEnumerator();
		Transform parent = myGrid.transform.parent;
		while (enu.MoveNext()) {
			string objName = enu.Current.Key;
			objName = objName.Replace("(Clone)", string.Empty);
			if (!objName.Contains("Init")) {
				int index = enu.Current.Value;
				// The stored index must be a valid child of the grid, or GetChild fails.
				Transform tf = myGrid.GetChild(index);
				tf.name = objName;
				tf.GetComponent<UISprite>().spriteName = objName;
				UIButton uibutton = tf.GetComponent<UIButton>();
				UISprite uiSprite = tf.GetComponent<UISprite>();
				uiSprite.color = Color.white;
				// relat pos
				uiSprite.MakePixelPerfect();
				float windowRange = (
					uiSprite.width > uiSprite.height ? uiSprite.width : uiSprite.height);
				// Scales the pixel-perfect size so the longer side becomes 80: for example, 160x40
				// gives sizeMul 0.5 and a result of 80x20.
				float sizeMul = 80f / windowRange;
				uiSprite.width = (int)(uiSprite.width * sizeMul);
				uiSprite.height = (int)(uiSprite.height * sizeMul);
				weaponSpriteAndObj.Add(objName, objName);
				if (uibutton != null) {
					uibutton.normalSprite = objName;
					uibutton.hoverSprite = objName;
					uibutton.pressedSprite = objName;
				}
			}
		}
		enu.Dispose();
	}
	
	/// <summary>
	/// Works the other way from UpdateWeaponBar: for each sprite-to-object pair whose object name
	/// has a slot, it renames that child and applies the sprite to the UISprite and all button
	/// states.
	/// </summary>
	public void UpdateWeapon() {
		foreach (KeyValuePair<string, string> pair in weaponSpriteAndObj) {
			if (weaponIndex.ContainsKey(pair.Value)) {
				int index = weaponIndex[pair.Value];			
				Transform tf = myGrid.GetChild(index);
				tf.name = pair.Value;
				tf.GetComponent<UISprite>().spriteName = pair.Key;
				UIButton uibutton = tf.GetComponent<UIButton>();
				if (uibutton != null) {
					uibutton.normalSprite = pair.Key;
					uibutton.hoverSprite = pair.Key;
					uibutton.pressedSprite = pair.Key;
				}
			}
		}
	}	
	
	public static void StoreWeapon() {
		string storeName = "weaponStoreSprite";
		Dictionary<string, int>.Enumerator enu = weaponIndex.GetEnumerator();
		while (enu.MoveNext()) {
			int index = enu.Current.Value;
			// The key is deleted before it is rewritten, so slots whose names contain "Init" end
			// up empty; slots absent from weaponIndex keep their old values.
			PlayerPrefs.DeleteKey(storeName + index);
			string spriteName = enu.Current.Key;
			if (spriteName.Contains("Init")) continue;
			PlayerPrefs.SetString(storeName + index, spriteName);
		}
		enu.Dispose();		
	}
	
	public static void GetStoreWeapon() {
		string storeName = "weaponStoreSprite";
		if (firstGet) { 
			// The persistent "firstGet" flag makes this seeding (an unlock and a name stored in
			// slot 0) happen on the first launch only.
			if (PlayerPrefs.GetInt("firstGet", 0) == 0) {
				WeaponVar.SetUnlockWeapon(2048);
				PlayerPrefs.SetString(storeName + 0, "17");
				PlayerPrefs.SetInt("firstGet", 1);
			}
			firstGet = false;
		}
		if (getWeapon) return;
		getWeapon = true;
		weaponIndex.Clear();
		for (int i = 0; i < 4; i++) {
			// "-1" is the default for a slot that was never stored, and such slots are skipped; a
			// stored "(Clone)" suffix is stripped first.
			string spriteName = PlayerPrefs.GetString(storeName + i, "-1");
			spriteName = spriteName.Replace("(Clone)", string.Empty);
			if (spriteName != "-1")
				weaponIndex.Add(spriteName, i);
		}
	}
}
