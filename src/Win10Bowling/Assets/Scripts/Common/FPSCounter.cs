/*
 * Averages per-frame rates over each interval and writes the result to a label.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPSCounter : MonoBehaviour {
    [SerializeField]
    Text text;
    //計算間隔
    [SerializeField]
    float updateInterval = 0.5f;

    float accum;
    int frames;
    float timeleft;
    float fps;

    void Update()
    {
        // Interval毎に処理
        timeleft -= Time.deltaTime;
        // timeScale divided by scaled deltaTime gives this frame's rate; e.g. a 0.02 s frame adds
        // 50.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;
        if (0 < timeleft) return;

        // Text更新
        fps = accum / frames;
        timeleft = updateInterval;
        accum = 0;
        frames = 0;

        text.text = "FPS : " + fps.ToString("f2");
    }
}
