using UnityEngine;

public class Timer : MonoBehaviour
{
    public float time;
    /// <summary>
    /// Static; maskchanger sets it near the goal, and Start clears it for each run.
    /// </summary>
    public static bool timeFreezed;
    private TextMesh textMesh;

    void Start()
    {
        time = 0f;
        timeFreezed = false;
        textMesh = GetComponent<TextMesh>();
    }

    void Update()
    {
        if(!timeFreezed)
        {
            time += Time.deltaTime;
        }
        
        int minutes = Mathf.FloorToInt(time / 60f);
        int seconds = Mathf.FloorToInt(time % 60f);
        // For example, 75.4321 s displays as 01:15:432.
        int milliseconds = Mathf.FloorToInt((time * 1000f) % 1000f);

        textMesh.text = string.Format("{0:00}:{1:00}:{2:000}", minutes, seconds, milliseconds);
    }
}
