/*
 * Animates Camera.main.orthographicSize linearly between MinOrthoSize and MaxOrthoSize over
 * Seconds, after StartZooming copies those settings from GameSceneManager.instance. Until then
 * Update does nothing, and it freezes the animation while the game is paused.
 */
using UnityEngine;

public class CameraZoom : MonoBehaviour
{

    public float MinOrthoSize = 5f;
    public float MaxOrthoSize = 9.6f;
    public float Seconds = 3;

    float CurrentOrthoSize;
    public bool Inverse;
    float DeltaOrthoSize;
    float StartTime;
    float currentTime;

    bool isInit;

    public float GetTimePercent
    {
        // Elapsed time as 0 to 100 percent; the clamp makes the final frame land exactly on the
        // end size.
        get { return Mathf.Clamp(currentTime / Seconds * 100, 0, 100); }
    }

    public void StartZooming()
    {
        currentTime = 0;
        MinOrthoSize = GameSceneManager.instance.cameraMinOrthoSize;
        MaxOrthoSize = GameSceneManager.instance.cameraMaxOrthoSize;
        Seconds = GameSceneManager.instance.cameraZoomingTime;
        Inverse = GameSceneManager.instance.cameraZoomingType;

        if (Inverse)
        {
            CurrentOrthoSize = MaxOrthoSize;
        }
        else
        {
            CurrentOrthoSize = MinOrthoSize;
        }
        DeltaOrthoSize = MaxOrthoSize - MinOrthoSize;

        // A non-positive start size or duration leaves isInit false, so Update never animates.
        if (CurrentOrthoSize <= Mathf.Epsilon || Seconds <= Mathf.Epsilon)
        {
            return;
        }

        Camera.main.orthographicSize = CurrentOrthoSize;
        isInit = true;
    }

    void Update()
    {
        if (!GameSceneManager.GetPause())
        {
            if (isInit)
            {
                if (currentTime < Seconds)
                {
                    currentTime += Time.deltaTime;
                    if (Inverse)
                    {
                        // For min 5 and max 9.6 (delta 4.6) at 50%, Inverse gives 9.6 − 2.3 = 7.3,
                        // and the other branch gives 5 + 2.3 = 7.3.
                        float percentSize = DeltaOrthoSize * GetTimePercent / 100;
                        Camera.main.orthographicSize = CurrentOrthoSize - percentSize;

                    }
                    else
                    {
                        float percentSize = DeltaOrthoSize * GetTimePercent / 100;
                        Camera.main.orthographicSize = CurrentOrthoSize + percentSize;
                    }
                }
            }
        }
    }

}
