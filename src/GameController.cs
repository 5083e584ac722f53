/*
 * Optionally caps the application frame rate at startup and, when enabled, forces a full garbage
 * collection once every frameInterval frames.
 */
using UnityEngine;

public class GameController : MonoBehaviour
{
    [Header("Garbage Collection")] public bool collectGarbage = false;

    [Header("Framerate Optimization")] public bool adjustFramerate = true;
    public int targetFramerate = 30;
    public int frameInterval = 30;

    void Awake()
    {
        if (adjustFramerate)
        {
            Application.targetFrameRate = targetFramerate;
        }
    }

    void Update()
    {
        // With the default interval of 30, collection runs every thirtieth frame.
        if (collectGarbage && Time.frameCount % frameInterval == 0)
        {
            System.GC.Collect();
        }
    }
}
