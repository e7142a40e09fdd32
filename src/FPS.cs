/*
 * Draws a bold green label each GUI pass showing frame time and frames per second. Update keeps a
 * smoothed frame time, while OnGUI sums timeScale divided by deltaTime over half-second windows
 * and clears the sums when a window ends.
 */
using UnityEngine;

public class FPS : MonoBehaviour{

    float deltaTime = 0.0f;
    float accum = 0; // FPS accumulated over the interval
    float frames = 0; // Frames drawn over the interval
    float timeleft; // Left time for current interval
    float updateInterval = 0.5f;

    void Start() {
        timeleft = updateInterval;
    }

    void Update() {
        // Moves the average 10% toward the latest frame time, so 0.02 followed by 0.03 gives
        // 0.021.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
    }

    void OnGUI() {
        timeleft -= Time.deltaTime;
        accum += Time.timeScale / Time.deltaTime;
        ++frames;
        if (timeleft <= 0.0)
        {
            timeleft = updateInterval;
            accum = 0.0f;
            frames = 0;
        }


        int w = Screen.width, h = Screen.height;

        GUIStyle style = new GUIStyle();

        // The label strip is 2% of screen height and the font is 3%, so a height of 1080 gives 21
        // and 32 with integer division.
        Rect rect = new Rect(0, 0, w, h * 2 / 100);
        style.alignment = TextAnchor.UpperLeft;
        style.fontSize = h * 3 / 100;
        style.normal.textColor = Color.green;
        style.fontStyle = FontStyle.Bold;
        float msec = deltaTime * 1000.0f;
        float fps = accum / frames;
        string text = System.String.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
        GUI.Label(rect, text, style);
    }
}
