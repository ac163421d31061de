using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Averages per-frame FPS over updateInterval seconds and writes it to the Text on this object as
/// "xx.xx FPS".
/// </summary>
public class ShowFps : MonoBehaviour
{
    public float updateInterval = 0.5F;

    private float accum = 0; // FPS accumulated over the interval
    private int frames = 0; // Frames drawn over the interval
    private float timeleft; // Left time for current interval
    public Text guiText;


    void Start()
    {
        guiText = GetComponent<Text>();
        // Without a Text the script turns itself off, so Update never runs against a missing
        // component.
        if (!guiText)
        {
            enabled = false;
            return;
        }
        timeleft = updateInterval;
    }

    void Update()
    {
        timeleft -= Time.deltaTime;
        // Dividing timeScale by deltaTime makes a slowed game show a lower rate; a zero deltaTime
        // here would make the sum infinite.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        // Interval ended - update GUI text and start new interval
        if (timeleft <= 0.0)
        {
            // display two fractional digits (f2 format)
            float fps = accum / frames;
            guiText.text = System.String.Format("{0:F2} FPS", fps);

            timeleft = updateInterval;
            accum = 0.0F;
            frames = 0;


        }
    }
}
