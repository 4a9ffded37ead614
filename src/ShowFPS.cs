/*
 * Shows frames per second in a label, averaged over windows of about one second of real time, so
 * the time scale does not affect it.
 */
using UnityEngine;

public class ShowFPS : MonoBehaviour
{
    public UILabel label;
    float lastInterval;
    int frames;
    float updateInterval = 1f;

    void Start()
    {
        lastInterval = Time.realtimeSinceStartup;
        frames = 0;
    }
    void Update()
    {
        ++frames;
        float timeNow = Time.realtimeSinceStartup;
        if (timeNow > lastInterval + updateInterval && label != null)
        {
            // For example, 61 frames over 1.02 s shows 59.80FPS; while label is null, frames keep
            // counting and the window keeps growing.
            float fps = frames / (timeNow - lastInterval);
            label.text = fps.ToString("f2") + "FPS";
            frames = 0;
            lastInterval = timeNow;
        }
    }
}
