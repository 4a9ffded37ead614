/*
 * Classifies the device into a Quality tier from screen size and from system plus graphics memory.
 * The tier is computed on the first read of CurrentQuality and then cached, along with the raw
 * measurements, in static fields.
 */
using UnityEngine;



public class GlobalInf : MonoBehaviour
{
    static bool issetbegin = true;

    public static int width;
    public static int height;
    public static int memory;
    public static int graphicMemory;

    public static bool hasInit;

    public static void SetBegin()
    {
        if (CurrentQuality == Quality.Worst && (issetbegin == true))
        {

        }
    }

    static Quality currentQuality = Quality.Low;

    // This helps us know when to detect the quality
    public static Quality CurrentQuality
    {
        get
        {
            // hasInit is set inside DetectQuality, so detection runs only on the first read.
            if (!hasInit)
            {
                DetectQuality();
            }


            return currentQuality;
        }
    }

    static void DetectQuality()
    {
        width = Screen.width;
        height = Screen.height;
        // SystemInfo reports both sizes in megabytes, which the thresholds below compare against.
        memory = SystemInfo.systemMemorySize;
        graphicMemory = SystemInfo.graphicsMemorySize;
        hasInit = true;


        // Small screens are judged first; larger ones fall through to the combined-memory tiers.
        if (width < 321 && height < 241)
        {
            if (memory < 350 || graphicMemory < 140)
            {
                currentQuality = Quality.Worst;
            }
            else
            {
                currentQuality = Quality.Low;
            }
        }
        else if (width <= 481 && height < 321)
        {
            if (graphicMemory < 65)
            {
                currentQuality = Quality.Worst;
            }
            else if (memory + graphicMemory <= 512)
            {
                currentQuality = Quality.Low;
            }
            else
            {
                currentQuality = Quality.Medium;
            }
        }
        else if (graphicMemory + memory < 257)
        {
            currentQuality = Quality.Worst;
        }
        else if (graphicMemory + memory <= 512)
        {
            currentQuality = Quality.Low;
        }
        else if (graphicMemory + memory <= 1500)
        {
            currentQuality = Quality.Medium;
        }
        else
        {
            currentQuality = Quality.High;
        }
    }
}
