/*
 * Lets a scene object play its own clips through the shared AudioManager by clip name, either once
 * or repeatedly. The loop waits one clip length between plays. Plays are skipped while no
 * AudioManager instance exists.
 */
using System.Collections;
using UnityEngine;

public class AudioManagerElement : MonoBehaviour
{
    [Header("Settings")]
    public AudioClip[] sounds;

    Coroutine CoroutinePlayLoop;

    public void Play(int index = 0)
    {
        // index isn't range-checked; only an empty array is guarded.
        if (sounds.Length <= 0)
        {
            return;
        }

        if (AudioManager.instance)
        {
            AudioManager.PlayOneShot(sounds[index].name);
        }
    }

    public void PlayLoop(int index = 0)
    {
        // Stops any running loop first, so each element runs at most one loop.
        StopPlayLoop();
        CoroutinePlayLoop = StartCoroutine(IEPlayLoop(index));
    }

    public void StopPlayLoop()
    {
        if (CoroutinePlayLoop != null)
        {
            StopCoroutine(CoroutinePlayLoop);
        }
    }

    private IEnumerator IEPlayLoop(int index)
    {
        bool isPlay = true;
        while (isPlay)
        {
            Play(index);
            // The wait is the length of the clip loaded under that name, read through
            // AudioManager.
            yield return new WaitForSeconds(GetClipTime(index));
        }
    }

    public float GetClipTime(int index = 0)
    {
        if (sounds.Length <= 0 || !AudioManager.instance)
        {
            return 0;
        }

        return AudioManager.GetSoundTime(sounds[index].name);
    }

    public void StopAllSounds()
    {
        if (AudioManager.instance)
        {
            AudioManager.StopAllSounds();
        }
    }
}
