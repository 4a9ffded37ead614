/*
 * Runs a round with two runners. Awake collects four start points and four end points from
 * children named Start1 to Start4 and end1 to end4, and builds two player models with GetPlayer.
 * Each frame SetPlayer waits for the public static runOver flag and the 5-second timer. It then
 * puts runner 0 on a random lane heading from start to end and runner 1 on a different lane
 * heading from end to start, and clears runOver. Gift IDs are kept in a static list; AddGift adds
 * to it and passes the new index to the SgameUIMange UI.
 */
using System.Collections.Generic;
using UnityEngine;

public class ThirdSGame : MonoBehaviour {

    /// <summary>
    /// SetPlayer starts a round only while this is true and clears it, so the next round waits
    /// until it is set true again.
    /// </summary>
    public static bool runOver = true;

    const int POS_ARR_LENGTH=4;

    const int PLAYER_NUMER=2;

    GameObject sGamePlayer;

    List<Transform> firstPosArr;
    List<Transform> secondPosArr;

    List<Transform> playerList;

    Transform chestPos;

    int chestNumber;

    int firstIndex;

    int secondIndex;

    /// <summary>
    /// Starts equal to duration, so the first Update that sees runOver true starts a round at once.
    /// </summary>
    float timer=5;

    float duration=5;

    /// <summary>
    /// Static, so IDs outlive this component until the next Awake clears them.
    /// </summary>
    static List<int> giftIDs = new List<int>(6);

    public static List<int> GiftIDs
    {
        get { return giftIDs; }
        set { giftIDs = value; }
    }
    void Awake()
    {
        // The static list is cleared and runOver re-armed each time a new instance wakes.
        giftIDs.Clear();
        runOver = true;
        playerList = new List<Transform>();
        GameObject sport = this.gameObject;
        firstPosArr = new List<Transform>();
        // Index i holds Start(i+1); secondPosArr uses the same numbering, so index i of both lists
        // forms one lane.
        for(int i = 0;i< POS_ARR_LENGTH; ++i)
        {
            string name = "Start"+(i+1);
            Transform arr = sport.transform.FindChild(name);
            firstPosArr.Add(arr);
        }
        secondPosArr = new List<Transform>();
        for(int i = 0;i< POS_ARR_LENGTH; ++i)
        {
            string name = "end"+(i+1);
            Transform arr = sport.transform.FindChild(name);
            secondPosArr.Add(arr);
        }
        playerList = new List<Transform>();
        for(int i=0;i<PLAYER_NUMER;++i)
        {
            Transform player=GetPlayer();
            playerList.Add(player);
            // Each runner is named after its list index, 0 or 1.
            player.name=i.ToString();
        }
    }

    public static void AddGift(int id)
    {
        giftIDs.Add(id);
        Debug.Log(giftIDs.Count);
        // SetGift gets the index of the gift just added; the third gift gives Count 3 and
        // SetGift(2).
        GameObject.Find("SGameFps").GetComponent<SgameUIMange>().SetGift(giftIDs.Count - 1);
    }
	// Update is called once per frame
	void Update () {
        SetPlayer();
	}

    void SetPlayer()
    {
        if (!runOver)
        {
            return;
        }
        timer += Time.deltaTime;
        if (timer >= duration)
        {
            timer = 0;

            firstIndex = Random.Range(0, POS_ARR_LENGTH);
            secondIndex = Random.Range(0, POS_ARR_LENGTH);
            // Draws again until the two lanes differ, so the runners never share a lane.
            while (secondIndex == firstIndex)
            {
                secondIndex = Random.Range(0, POS_ARR_LENGTH);
            }

            NGUITools.SetActive(playerList[0].gameObject, true);
            // Runner 0 goes from the Start point to the end point of lane firstIndex; runner 1
            // below goes from the end point back to the Start point of lane secondIndex.
            playerList[0].position = firstPosArr[firstIndex].position;
            playerList[0].animation.wrapMode = WrapMode.Loop;
            playerList[0].animation.Play("runaway");
            // LookAt also tilts toward the target's height; copying only its new y onto the old
            // angles turns the runner about the vertical axis and keeps it upright.
            Vector3 temp = playerList[0].eulerAngles;
            playerList[0].LookAt(secondPosArr[firstIndex]);
            temp.y = playerList[0].eulerAngles.y;
            playerList[0].eulerAngles = temp;
            playerList[0].GetComponent<SGamePlayer>().SetTarget(secondPosArr[firstIndex].position);

            NGUITools.SetActive(playerList[1].gameObject, true);
            playerList[1].position = secondPosArr[secondIndex].position;
            playerList[1].animation.wrapMode = WrapMode.Loop;
            playerList[1].animation.Play("runaway");
            temp = playerList[1].eulerAngles;
            playerList[1].LookAt(firstPosArr[secondIndex]);
            temp.y = playerList[1].eulerAngles.y;
            playerList[1].eulerAngles = temp;
            playerList[1].GetComponent<SGamePlayer>().SetTarget(firstPosArr[secondIndex].position);
            // The runner with less life gets drops = 1; on a tie runner 1 gets it.
            if (playerList[0].GetComponent<SGamePlayer>().GetPlayerLife() < playerList[1].GetComponent<SGamePlayer>().GetPlayerLife())
            {
                playerList[0].GetComponent<SGamePlayer>().drops=1;
            }
            else
            {
                playerList[1].GetComponent<SGamePlayer>().drops = 1;
            }

            runOver = false;
        }
        
    }

    /// <summary>
    /// Builds one runner from PlayerPrefs: currentPlayer picks the prefab and texture folder,
    /// clothIndex picks the body texture number, and an SGamePlayer is attached.
    /// </summary>
    Transform GetPlayer()
    {
        Transform shenshou=null;

        const string INDEX = "clothIndex";
        int index = 0;
        string name = "Part_";
        int texIndex = PlayerPrefs.GetInt("playerFaceID", -1);
        int playerIndex = PlayerPrefs.GetInt("currentPlayer", 0);
        // currentPlayer 1 and 2 load playerLR and playerNR; any other non-zero value loads
        // playerPZ. clothIndex defaults to 1 and is raised by 1 here, or by 2 for currentPlayer 0.
        if (playerIndex != 0)
        {
            index = PlayerPrefs.GetInt(INDEX, 1) + 1;
            GameObject a;
            if (playerIndex == 1)
            {
                a = Resources.Load("playerLR", typeof(GameObject)) as GameObject;
                name += "laoren_0";
            }
            else if (playerIndex == 2)
            {
                a = Resources.Load("playerNR", typeof(GameObject)) as GameObject;
                name += "nvren_0";
            }
            else
            {
                a = Resources.Load("playerPZ", typeof(GameObject)) as GameObject;
                name += "paozi_0";
            }
            shenshou = (Instantiate(a) as GameObject).transform;
        }
        else {
            index = PlayerPrefs.GetInt(INDEX, 1) + 2;
            GameObject a = Resources.Load("SPlayer", typeof(GameObject)) as GameObject;
            shenshou = (Instantiate(a) as GameObject).transform;
            name += "nanren_0";
        }
        // Example: currentPlayer 2 with clothIndex 1 gives Part_nvren_02 and Part_nvren_02_heibai;
        // currentPlayer 0 with clothIndex 1 gives Part_nanren_03.
        name += index;
        string name2 = name + "_heibai";

        // Each branch gives the face child the Custom/Skin shader, the fixed _01 texture as
        // _MainTex and its _heibai variant as _ReferenceTex, then gives the body child the name
        // and name2 textures. Values outside 0 to 3 get no textures.
        if (playerIndex == 0)
        {
            shenshou.FindChild("lian").renderer.material.shader = Shader.Find("Custom/Skin");
            string picName = "PlayerTex/Man/Part_nanren_01";
            Texture texture = Resources.Load(picName, typeof(Texture)) as Texture;
            shenshou.FindChild("lian").renderer.material.SetTexture("_MainTex", texture);

            picName = "PlayerTex/Man/Part_nanren_01_heibai";
            texture = Resources.Load(picName, typeof(Texture)) as Texture;
            shenshou.FindChild("lian").renderer.material.SetTexture("_ReferenceTex", texture);

            picName = "PlayerTex/Man/" + name;
            texture = Resources.Load(picName, typeof(Texture)) as Texture;
            // This branch changes only the first material of the body renderer; the others use
            // renderer.material.
            shenshou.FindChild("shenti").renderer.materials[0].SetTexture("_MainTex", texture);

            picName = "PlayerTex/Man/" + name2;
            texture = Resources.Load(picName, typeof(Texture)) as Texture;
            shenshou.FindChild("shenti").renderer.materials[0].SetTexture("_ReferenceTex", texture);
        }
        else if (playerIndex == 1)
        {
            shenshou.FindChild("lr_lian").renderer.material.shader = Shader.Find("Custom/Skin");
            string picName = "PlayerTex/Old/Part_laoren_01";
            Texture texture = Resources.Load(picName, typeof(Texture)) as Texture;
            shenshou.FindChild("lr_lian").renderer.material.SetTexture("_MainTex", texture);

            picName = "PlayerTex/Old/Part_laoren_01_heibai";
            texture = Resources.Load(picName, typeof(Texture)) as Texture;
            shenshou.FindChild("lr_lian").renderer.material.SetTexture("_ReferenceTex", texture);

            picName = "PlayerTex/Old/" + name;
            texture = Resources.Load(picName, typeof(Texture)) as Texture;
            shenshou.FindChild("lr_shenti").renderer.material.SetTexture("_MainTex", texture);

            picName = "PlayerTex/Old/" + name2;
            texture = Resources.Load(picName, typeof(Texture)) as Texture;
            shenshou.FindChild("lr_shenti").renderer.material.SetTexture("_ReferenceTex", texture);
        }
        else if (playerIndex == 2)
        {
            shenshou.FindChild("nr_lian").renderer.material.shader = Shader.Find("Custom/Skin");
            string picName = "PlayerTex/Woman/Part_nvren_01";
            Texture texture = Resources.Load(picName, typeof(Texture)) as Texture;
            shenshou.FindChild("nr_lian").renderer.material.SetTexture("_MainTex", texture);

            picName = "PlayerTex/Woman/Part_nvren_01_heibai";
            texture = Resources.Load(picName, typeof(Texture)) as Texture;
            shenshou.FindChild("nr_lian").renderer.material.SetTexture("_ReferenceTex", texture);

            picName = "PlayerTex/Woman/" + name;
            texture = Resources.Load(picName, typeof(Texture)) as Texture;
            shenshou.FindChild("nr_shenti").renderer.material.SetTexture("_MainTex", texture);
            // The hair child reuses the body textures loaded from name and name2.
            shenshou.FindChild("nr_toufa").renderer.material.SetTexture("_MainTex", texture);

            picName = "PlayerTex/Woman/" + name2;
            texture = Resources.Load(picName, typeof(Texture)) as Texture;
            shenshou.FindChild("nr_shenti").renderer.material.SetTexture("_ReferenceTex", texture);
            shenshou.FindChild("nr_toufa").renderer.material.SetTexture("_ReferenceTex", texture);
        }
        else if (playerIndex == 3)
        {
            shenshou.FindChild("pz_lian").renderer.material.shader = Shader.Find("Custom/Skin");
            string picName = "PlayerTex/Fatty/Part_paozi_01";
            Texture texture = Resources.Load(picName, typeof(Texture)) as Texture;
            shenshou.FindChild("pz_lian").renderer.material.SetTexture("_MainTex", texture);

            picName = "PlayerTex/Fatty/Part_paozi_01_heibai";
            texture = Resources.Load(picName, typeof(Texture)) as Texture;
            shenshou.FindChild("pz_lian").renderer.material.SetTexture("_ReferenceTex", texture);

            picName = "PlayerTex/Fatty/" + name;
            texture = Resources.Load(picName, typeof(Texture)) as Texture;
            shenshou.FindChild("pz_shenti").renderer.material.SetTexture("_MainTex", texture);

            picName = "PlayerTex/Fatty/" + name2;
            texture = Resources.Load(picName, typeof(Texture)) as Texture;
            shenshou.FindChild("pz_shenti").renderer.material.SetTexture("_ReferenceTex", texture);
        }


        // SetPlayer reads life and sets drops through this component.
        shenshou.gameObject.AddComponent<SGamePlayer>();
        return shenshou;
    }
}
