/*
 * Tints the skin materials of four characters, chosen by DressUIManage.playerID 0 to 3, through
 * the shader properties _MainColor, _LerpMul and _AvgColor. SetSkinColor takes its color and blend
 * factor from a light or dark default, from values saved in PlayerPrefs on a character's first
 * set, or from DressUIManage when a custom face exists. It then writes them to that character's
 * renderers. SetOnceSkinColor applies given values to every skinned renderer under this object,
 * and LoadTexture puts a face image from the persistent data folder on one character.
 */
using UnityEngine;
using System.Collections;

public class SkinSetColor : MonoBehaviour
{

    /// <summary>
    /// Channels are written as 0 to 255 values and divided down to Unity's 0 to 1 range.
    /// </summary>
    private Color blackSkinColor = new Color(63.0f / 255.0f, 35.0f / 255.0f, 27.0f / 255.0f);

    private Color whiteSkinColor = new Color(254.0f / 255.0f, 241.0f / 255.0f, 209.0f / 255.0f);

    private Color whiteSkinColor1 = new Color(244.0f / 255.0f, 209.0f / 255.0f, 187.0f / 255.0f);

    private const float bound = 0.5f;

    public Renderer bodyRender;

    public Renderer faceRender;

    public Renderer[] womanRenders;

    public Renderer[] fattyRenders;

    public Renderer[] oldManRenders;

    private Shader skinShader;

    public static float value = 0.0f;

    /// <summary>
    /// Static per-character flags indexed by player ID 0 to 3, shared by all instances; a raised
    /// flag makes the next SetSkinColor load saved values and then clears it.
    /// </summary>
    public static bool[] firstSet = new bool[4] { false, false, false, false };

    private float timer;

    public Color skinColor;

    private bool setFace = false;

    private bool faceExist;

    private Texture2D texture;

    private string faceIDStr = "playerFaceID";

    /// <summary>
    /// Average colors per character, one for the face and one for the body, sent as _AvgColor along
    /// with each tint.
    /// </summary>
    private Color manFaceAvg = new Color(0.91f, 0.678f, 0.541f);

    private Color manSkinAvg = new Color(0.897f, 0.674f, 0.538f);

    private Color oldFaceAvg = new Color(0.764f, 0.516f, 0.395f);

    private Color oldSkinAvg = new Color(0.771f, 0.603f, 0.509f);

    private Color womanFaceAvg = new Color(0.907f, 0.64f, 0.488f);

    private Color womanSkinAvg = new Color(0.74f, 0.465f, 0.34f);

    private Color fattyFaceAvg = new Color(0.87f, 0.666f, 0.518f);

    private Color fattySkinAvg = new Color(0.667f, 0.48f, 0.369f);

    private bool isFirst = true;
    // Use this for initialization


    void Start()
    {
        skinShader = Shader.Find("Skin");
    }

    public void SetSkinColor()
    {

        // A custom face counts only when the saved flag for this player is nonzero and
        // DressUIManage.recover is off.
        if (PlayerPrefs.GetInt(AndroidAPI.playerFaceStr + DressUIManage.playerID, 0) == 0 || DressUIManage.recover)
        {
            faceExist = false;
        }
        else
        {
            faceExist = true;
        }

        if (!faceExist)
        {
            // Without a custom face, a value below 0.5 picks the light tone and maps to (0.5 −
            // value) × 1.2; otherwise it picks the dark tone and maps to (value − 0.5) × 2. For
            // example, 0.2 gives 0.36 and 0.8 gives 0.6. Because value is static, it keeps the
            // mapped number for the next call.
            if (value < bound)
            {
                skinColor = whiteSkinColor1;
                value = (bound - value) * 1.2f;
            }
            else
            {
                skinColor = blackSkinColor;
                value = (value - bound) * 2.0f;
            }
        }

        //不保存，每次玩家变换都需要重置玩家皮肤颜色
        if (firstSet[DressUIManage.playerID])
        {
            // This runs after the mapping above, so a stored face value other than -1 replaces the
            // mapped one.
            float r = DressUIManage.faceColorValue[DressUIManage.playerID];
            if (r != -1.0f)
            {
                value = r;
            }

            firstSet[DressUIManage.playerID] = false;
            //加载皮肤颜色
            string colorStr = PlayerPrefs.GetString("skinColorStr" + DressUIManage.playerID, string.Empty);
            if (colorStr != string.Empty)
            {
                char[] sep = new char[3] { ',', '\n', '\r' };
                // The string splits on commas or line breaks into at most three pieces, for r, g
                // and b. The invariant culture reads a dot as the decimal mark on every locale.
                string[] listStr = colorStr.Split(sep, 3, System.StringSplitOptions.RemoveEmptyEntries);
                skinColor.r = float.Parse(listStr[0], System.Globalization.CultureInfo.InvariantCulture);
                skinColor.g = float.Parse(listStr[1], System.Globalization.CultureInfo.InvariantCulture);
                skinColor.b = float.Parse(listStr[2], System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        if (faceExist)
        {
            Color c  = AndroidAPI.faceColor;
            skinColor = c;
            // With a custom face, skinColor ends up as DressUIManage.playerColor for this player,
            // and a pending AndroidAPI.getTex sets value to 1 and clears the flag.
            skinColor = DressUIManage.playerColor[DressUIManage.playerID];
            //体驗賬戶由於無法聯網 無法更新皮膚顏色參數
            if (AndroidAPI.getTex)
            {
                value = 1.0f;
                AndroidAPI.getTex = false;
            }
        }
        // Only the current player's renderers are written; an ID outside 0 to 3 changes nothing.
        if (DressUIManage.playerID == 0)
        {
            // The man's body renderer has two materials and both get the same values; his face
            // renderer is only tinted when no custom face exists.
            bodyRender.materials[0].SetColor("_MainColor", skinColor);
            bodyRender.materials[1].SetColor("_MainColor", skinColor);
            bodyRender.materials[0].SetFloat("_LerpMul", value);
            bodyRender.materials[1].SetFloat("_LerpMul", value);
            bodyRender.materials[0].SetColor("_AvgColor", manSkinAvg);
            bodyRender.materials[1].SetColor("_AvgColor", manSkinAvg);
            if (!faceExist)
            {
                faceRender.material.SetColor("_MainColor", skinColor);
                faceRender.material.SetFloat("_LerpMul", value);
                faceRender.material.SetColor("_AvgColor", manFaceAvg);
            }
        }
        else if (DressUIManage.playerID == 1)
        {
            for (int i = 0; i < oldManRenders.Length; i++)
            {
                // Index 0 of each character array is tinted with the face average and skipped when
                // a custom face exists; the other indices get the body average.
                if (faceExist && i == 0)
                {
                    continue;
                }
                oldManRenders[i].material.SetColor("_MainColor", skinColor);
                oldManRenders[i].material.SetFloat("_LerpMul", value);
                if (i == 0)
                {
                    oldManRenders[i].material.SetColor("_AvgColor", oldFaceAvg);
                }
                else
                {
                    oldManRenders[i].material.SetColor("_AvgColor", oldSkinAvg);
                }
            }
        }
        else if (DressUIManage.playerID == 2)
        {
            for (int i = 0; i < womanRenders.Length; i++)
            {
                if (faceExist && i == 0)
                {
                    continue;
                }
                womanRenders[i].material.SetColor("_MainColor", skinColor);
                womanRenders[i].material.SetFloat("_LerpMul", value);
                if (i == 0)
                {
                    womanRenders[i].material.SetColor("_AvgColor", womanFaceAvg);
                }
                else
                {
                    womanRenders[i].material.SetColor("_AvgColor", womanSkinAvg);
                }
            }
        }
        else if (DressUIManage.playerID == 3)
        {
            for (int i = 0; i < fattyRenders.Length; i++)
            {
                if (faceExist && i == 0)
                {
                    continue;
                }
                fattyRenders[i].material.SetColor("_MainColor", skinColor);
                fattyRenders[i].material.SetFloat("_LerpMul", value);
                if (i == 0)
                {
                    fattyRenders[i].material.SetColor("_AvgColor", fattyFaceAvg);
                }
                else
                {
                    fattyRenders[i].material.SetColor("_AvgColor", fattySkinAvg);
                }
            }
        }
    }


    //遍历设置颜色
    public void SetOnceSkinColor(int playerID, bool faceChange, Color skinColor, float value)
    {
        // An ID outside 0 to 3 keeps the man's body average.
        Color avgColor = manSkinAvg;
        if (playerID == 0)
        {
            avgColor = manSkinAvg;
        }
        else if (playerID == 1)
        {
            avgColor = oldSkinAvg;
        }
        else if (playerID == 2)
        {
            avgColor = womanSkinAvg;
        }
        else if (playerID == 3)
        {
            avgColor = fattySkinAvg;
        }
        //遍历所有材质
        SkinnedMeshRenderer[] renders = transform.GetComponentsInChildren<SkinnedMeshRenderer>();
        // Walks the skinned renderers on this object and all its children; those named with "lian"
        // are skipped when faceChange is true.
        for (int i = 0; i < renders.Length; i++)
        {
            if (faceChange && renders[i].name.Contains("lian"))
                continue;
            // For player 0, renderers not named "lian" get both of their first two materials set;
            // every other renderer sets only its first material.
            if (playerID == 0 && !renders[i].name.Contains("lian"))
            {
                renders[i].materials[0].SetColor("_MainColor", skinColor);
                renders[i].materials[0].SetFloat("_LerpMul", value);
                renders[i].materials[0].SetColor("_AvgColor", avgColor);
                renders[i].materials[1].SetColor("_MainColor", skinColor);
                renders[i].materials[1].SetFloat("_LerpMul", value);
                renders[i].materials[1].SetColor("_AvgColor", avgColor);
            }
            else
            {
                renders[i].material.SetColor("_MainColor", skinColor);
                renders[i].material.SetFloat("_LerpMul", value);
                renders[i].material.SetColor("_AvgColor", avgColor);
            }
        }
    }


    /// <summary>
    /// Reads an image file from the persistent data path and puts it on the face renderer of the
    /// character whose ID is saved under playerFaceID. The other three characters get their stock
    /// textures from Resources.
    /// </summary>
    private IEnumerator LoadTexture(string name)
    {
        string path = "file://" + Application.persistentDataPath + "/" + name;
        WWW www = new WWW(path);
        // Waits in this same frame until the request is done, so the yield that follows receives
        // an already finished request.
        do
        {
        } while (!www.isDone);
        yield return www;
        if (www.texture == null)
        {
            yield break;
        }

        // With no saved ID the default is -1, so none of the characters gets the loaded image and
        // all four get stock textures.
        int playerFaceID = PlayerPrefs.GetInt(faceIDStr, -1);
        texture = www.texture;

        if (playerFaceID == 0)
        {
            faceRender.material.shader = Shader.Find("Unlit/Texture");
            faceRender.material.mainTexture = texture;
        }
        else
        {
            faceRender.material.shader = Shader.Find("Unlit/Texture");
            Texture2D tex = Resources.Load("Man/Part_nanren_01", typeof(Texture2D)) as Texture2D;
            faceRender.material.mainTexture = tex;
        }

        if (playerFaceID == 1)
        {
            oldManRenders[0].material.shader = Shader.Find("Unlit/Texture");
            oldManRenders[0].material.mainTexture = texture;

        }
        else
        {
            Texture2D tex = Resources.Load("Old/Part_laoren_01", typeof(Texture2D)) as Texture2D;
            oldManRenders[0].material.mainTexture = tex;
        }

        if (playerFaceID == 2)
        {
            womanRenders[0].material.shader = Shader.Find("Unlit/Texture");
            womanRenders[0].material.mainTexture = texture;
        }
        else
        {
            Texture2D tex = Resources.Load("Woman/Part_nvren_01", typeof(Texture2D)) as Texture2D;
            womanRenders[0].material.mainTexture = tex;
        }

        if (playerFaceID == 3)
        {
            fattyRenders[0].material.shader = Shader.Find("Unlit/Texture");
            fattyRenders[0].material.mainTexture = texture;
        }
        else
        {
            Texture2D tex = Resources.Load("Fatty/Part_paozi_01", typeof(Texture2D)) as Texture2D;
            fattyRenders[0].material.mainTexture = tex;
        }
    }




}
