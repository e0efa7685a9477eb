/*
 * Shows a frame-rate readout, averaged over updateInterval seconds, as an IMGUI button.
 */
using UnityEngine;

public class HUDFPS : MonoBehaviour
{
    [SerializeField]
    private GUISkin skin;

    public float updateInterval = 0.5f;
    private float accum = 0f;
    private int frames = 0;
    private float timeleft;
    private float fps;
    private Rect rect = new Rect(10, 10, 100, 100);
    // Use this for initialization
    void Start()
    {
        timeleft = updateInterval;
    }

    // Update is called once per frame
    void Update()
    {

        timeleft -= Time.deltaTime;
        // Each frame adds timeScale divided by deltaTime. For example, 30 frames of 1/60 s at
        // scale 1 sum to 1800, which averages to 60. A timeScale of 0 reads as 0.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        if (timeleft <= 0)
        {
            fps = (accum / (float)frames);
            timeleft = updateInterval;
            accum = 0f;
            frames = 0;
        }
    }
    void OnGUI()
    {
        string text = string.Format("FPS:{0:F2} ", fps);
        GUI.skin = skin;
        GUI.Button(rect, text);

    }
}
