/*
 * Measures frame rate by averaging each frame's instant rate over windows of about one second of
 * real time, then draws the latest average in a small box. UpdateMeEveryFrame must run once per
 * frame and MyDraw from a GUI callback, both through the shared Instance; until the first window
 * ends, the box shows the starting 15.
 */
using UnityEngine;

public class FPSGUI
{
    private static FPSGUI instance;

    float updateInterval = 1.0f;

    float accum = 0;
    int frames = 0;
    float timeleft; 
    float fps = 15;

    
    float lastSample;

    Rect rect;

    int gotIntervals = 0;


    private FPSGUI()
    {
        timeleft = updateInterval;
        lastSample = Time.realtimeSinceStartup;
    }

    static FPSGUI() 
    {
        instance = new FPSGUI();
    }

    public static FPSGUI Instance
    {
        get
        {
            return instance;
        }
    }

    public void UpdateMeEveryFrame()
    {
        ++frames;

        float newSample = Time.realtimeSinceStartup; 
        float deltaTime= newSample - lastSample;
        lastSample = newSample; 
        timeleft -= deltaTime; 
        // This averages per-frame rates rather than dividing frames by elapsed time: frames of
        // 0.01 s and 0.03 s give (100 + 33.3) / 2 = 66.7, where frames over time would give 50.
        accum += 1f / deltaTime;


        if (timeleft <= 0.0)
        {
            fps = accum / frames;

            timeleft = updateInterval;
            accum = 0.0F;
            frames = 0;
            ++gotIntervals;
        }
    }

    public void MyDraw()
    {

        // Rect(float left, float top, float width, float height);
        rect = new Rect(Screen.width / 2, Screen.height - 32, 100.0f, 22.0f);
        GUI.Box(rect, "FPS: " + fps.ToString("f2"));
    }
}
