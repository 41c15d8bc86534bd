/*
 * Plays music and sound effects for the whole game through one scene instance and static methods.
 * Init fills a static name-to-clip table from the loaded bundle and applies the saved mute flags.
 * Every later play call looks clips up by name in that table and skips names it doesn't find.
 * Music runs on a single source. One-shot sounds use a pool of sources taken from the children of
 * soundSourcesBox, and the pool grows when all of them are busy. The mute properties keep the
 * sources, the player settings and the saved file in step.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AudioManager : MonoBehaviour
{
    public static AudioManager instance;

    [Header("Music settings")]
    public AudioSource musicSource;
    public AudioClip mainMenuMusic;
    public AudioClip gameMenuMusic;
    public AudioClip bossMusic;

    [Header("Sounds settings")]
    public Transform soundSourcesBox;
    List<AudioSource> soundSources = new List<AudioSource>();
    private static bool _isMusicMute;
    /// <summary>
    /// Setting either flag mutes the sources, copies the value into playerSettings and saves at
    /// once, so each assignment writes the settings file.
    /// </summary>
    public static bool isMusicMute
    {
        set
        {
            _isMusicMute = value;
            SetMusicMute(value);
            ApplicationManager.playerSettings.isMusicMute = value;
            ApplicationManager.SaveSettings();
        }
        get { return _isMusicMute; }
    }
    private static bool _isSoundMute;
    public static bool isSoundMute
    {
        set
        {
            _isSoundMute = value;
            SetSoundsMute(value);
            ApplicationManager.playerSettings.isSoundMute = value;
            ApplicationManager.SaveSettings();
        }
        get { return _isSoundMute; }
    }

    /// <summary>
    /// Static, so it outlives the scene instance. Add throws on a duplicate clip name, including on
    /// a second Init with the same clips.
    /// </summary>
    static Dictionary<string, AudioClip> soundCollection = new Dictionary<string, AudioClip>();

    private void Awake()
    {
        instance = this;

        // Only children that carry an AudioSource join the pool.
        foreach (Transform child in soundSourcesBox)
        {
            var ch = child.GetComponent<AudioSource>();
            if (ch)
            {
                soundSources.Add(ch);
            }
        }
    }

    public static void Init(List<AudioClip> _audioCollection)
    {
        foreach (var item in _audioCollection)
        {
            soundCollection.Add(item.name, item);
        }

        isMusicMute = ApplicationManager.playerSettings.isMusicMute;
        isSoundMute = ApplicationManager.playerSettings.isSoundMute;
    }

    #region Audio controlls

    public static void SetMusicMute(bool isMute)
    {
        AudioManager.instance.musicSource.mute = isMute;
    }

    public static void SetSoundsMute(bool isMute)
    {
        foreach (var item in AudioManager.instance.soundSources)
        {
            item.mute = isMute;
        }
    }

    public static void PlayOneShot(string clip)
    {
        if (!soundCollection.ContainsKey(clip)) { return; }

        // Uses the first idle pooled source. If none is idle, a new child source is made with the
        // current sound mute state and kept in the pool for later calls.
        foreach (var item in AudioManager.instance.soundSources)
        {
            if (!item.isPlaying)
            {
                item.PlayOneShot(soundCollection[clip]);
                return;
            }
        }

        GameObject tmpSoundGO = new GameObject("sound", typeof(AudioSource));
        AudioSource tmpAS = tmpSoundGO.GetComponent<AudioSource>();
        tmpAS.mute = isSoundMute;
        tmpAS.transform.SetParent(AudioManager.instance.soundSourcesBox);
        AudioManager.instance.soundSources.Add(tmpAS);
        tmpAS.PlayOneShot(soundCollection[clip]);
    }

    #endregion

    #region Music controlls

    public static void PlayMainMenuMusic()
    {
        // The Inspector clips only supply names; the clip that plays is the one loaded from the
        // bundle under that name.
        if (!soundCollection.ContainsKey(AudioManager.instance.mainMenuMusic.name)) { return; }
        AudioManager.instance.musicSource.loop = true;
        AudioManager.instance.musicSource.clip = soundCollection[AudioManager.instance.mainMenuMusic.name];
        AudioManager.instance.musicSource.Play();
    }

    public static void PlayGameMenuMusic()
    {
        AudioClip ac;
        // Boss music loops; regular game music plays once.
        if (GameSceneManager.instance.gameMode == GameModeType.Boss)
        {
            ac = AudioManager.instance.bossMusic;
            AudioManager.instance.musicSource.loop = true;
        }
        else
        {
            ac = AudioManager.instance.gameMenuMusic;
            AudioManager.instance.musicSource.loop = false;
        }

        if (!soundCollection.ContainsKey(ac.name)) { return; }
        AudioManager.instance.musicSource.clip = soundCollection[ac.name];
        AudioManager.instance.musicSource.Play();
    }

    public static void StopMusic()
    {
        // Pausing and rewinding to 0 makes the next Play or UnPause start from the beginning.
        AudioManager.instance.musicSource.Pause();
        AudioManager.instance.musicSource.time = 0;
    }

    public static void StopAllSounds()
    {
        foreach (var item in AudioManager.instance.soundSources)
        {
            item.Pause();
            item.time = 0;
        }
    }

    public static void SetPauseMusic(bool isPaused)
    {
        if (isPaused)
        {
            AudioManager.instance.musicSource.Pause();
        }
        else
        {
            AudioManager.instance.musicSource.UnPause();
        }
    }

    public static void SetPauseSounds(bool isPaused)
    {
        foreach (var item in AudioManager.instance.soundSources)
        {
            if (isPaused)
            {
                item.Pause();
            }
            else
            {
                item.UnPause();
            }
        }
    }

    #endregion
    #region Audio properties

    public static float GetSoundTime(string name)
    {   
        // Unknown names give 0.
        return soundCollection.ContainsKey(name) ? soundCollection[name].length : 0;
    }

    #endregion
}
