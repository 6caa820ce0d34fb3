using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sound effects, loaded by name through ResourceManager, and the background music
/// of its own audio source. The effect and music switches of the settings are kept in UserPrefs, 1
/// for on; both are on until the player turns them off.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class SoundManager : NorletraObject
{
    private static SoundManager _instance;

    private AudioSource _backgroundMusic;
    private readonly List<AudioSource> _effectSources = new List<AudioSource>();

    void Awake()
    {
        _backgroundMusic = GetComponent<AudioSource>();
    }

    void Start()
    {
        if (backgroundMusicEnabled == 1)
        {
            _backgroundMusic.Play();
        }
    }

    /// <summary>
    /// Plays the effect Sounds/&lt;type&gt;/&lt;name&gt; on a free audio source, unless effects are off.
    /// </summary>
    public void Play(string name, ResourceManager.AudioType type, float volume = 1f, bool loop = false)
    {
        if (sfxSoundsEnabled != 1)
        {
            return;
        }

        AudioSource source = GetFreeSource();
        source.clip = ResourceManager.GetAudio(name, type);
        source.volume = volume;
        source.loop = loop;
        source.Play();
    }

    public int sfxSoundsEnabled
    {
        get { return GetSwitch(UserPrefs.prefKey.sfx_sounds_enabled); }
        set { UserPrefs.SetInt(UserPrefs.prefKey.sfx_sounds_enabled, value); }
    }

    public int backgroundMusicEnabled
    {
        get { return GetSwitch(UserPrefs.prefKey.bckg_music_enabled); }
        set
        {
            UserPrefs.SetInt(UserPrefs.prefKey.bckg_music_enabled, value);
            if (value == 1)
            {
                _backgroundMusic.Play();
            }
            else
            {
                _backgroundMusic.Stop();
            }
        }
    }

    /// <summary>
    /// A switch never set is on; a stored 0 reads as off.
    /// </summary>
    private static int GetSwitch(UserPrefs.prefKey key)
    {
        return UserPrefs.HasKey(key) ? UserPrefs.GetInt(key) : 1;
    }

    private AudioSource GetFreeSource()
    {
        foreach (AudioSource source in _effectSources)
        {
            if (!source.isPlaying)
            {
                return source;
            }
        }
        AudioSource added = gameObject.AddComponent<AudioSource>();
        _effectSources.Add(added);
        return added;
    }

    public static SoundManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<SoundManager>();
            }
            return _instance;
        }
    }
}
