using UnityEngine;

public class FPSCap : MonoBehaviour
{

    /* Set the Desired frameRate for Playback */
    public int frameRate = 30;

    //Load FPS Cap before anything is loaded.
    void Awake()
    {
        // Applied in Awake so the cap is in place before any Start runs; later edits to frameRate
        // have no effect until the next Awake.
        Application.targetFrameRate = frameRate;
    }

    // Use this for initialization
    void Start()
    {

    }


    float
        oldTime;

    float
        theDeltaTime;

    float
        curTime;

    float
        timeTaken;

    void LateUpdate()
    {
    }
}
