/*
 * Shows a smoothed frame time and frame rate in the lower right corner of the screen through the
 * immediate-mode GUI.
 */
using UnityEngine;

namespace EmptyGame.Misc
{
    public class FPSDisplayer : MonoBehaviour
    {
        float deltaTime = 0.0f;

        void Update()
        {
            // Exponential moving average: each frame moves the estimate 10% of the way toward the
            // latest frame time, which damps single spikes.
            deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
        }

        void OnGUI()
        {
            int w = Screen.width, h = Screen.height;
            GUIStyle style = new GUIStyle();

            Rect rect = new Rect(w * -0.02f, h * 0.96f, w, h * 0.02f);
            style.alignment = TextAnchor.LowerRight;
            // Integer division makes the font 2% of the screen height, rounded down: a height of
            // 1080 gives 21.
            style.fontSize = h * 2 / 100;
            style.normal.textColor = new Color(0.0f, 0.0f, 0.5f, 1.0f);
            float msec = deltaTime * 1000.0f;
            float fps = 1.0f / deltaTime;
            string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
            GUI.Label(rect, text, style);
        }
    }

}
