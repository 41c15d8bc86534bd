/*
 * Sets the music and sound toggles from AudioManager's mute flags, so a checked toggle means
 * muted.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsButton : MonoBehaviour
{
    public Toggle tgMusic;
    public Toggle tgSound;

    public void Init()
    {
        tgMusic.isOn = AudioManager.isMusicMute;
        tgSound.isOn = AudioManager.isSoundMute;
    }
}
