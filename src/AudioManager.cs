using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sounds: one-shot effects, looping sounds stopped by the id PlayMusic returns,
/// and one background track. It lives on an object kept across scene loads, made on first use.
/// Clips are found by path under Resources/Sounds; a missing clip plays nothing.
/// </summary>
public class AudioManager : MonoBehaviour
{
    private const string SOUND_ROOT = "Sounds/";

    private static AudioManager m_instance;

    public static AudioManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                GameObject go = new GameObject("AudioManager");
                DontDestroyOnLoad(go);
                m_instance = go.AddComponent<AudioManager>();
            }
            return m_instance;
        }
    }

    private AudioSource m_bgSource;
    private AudioSource m_effectSource;
    // Sounds started by PlayMusic, by the id it returned.
    private Dictionary<string, AudioSource> m_musicSources = new Dictionary<string, AudioSource>();
    // Ids of the PlayMusic sounds that StopAll leaves playing.
    private HashSet<string> m_keepOnStopAll = new HashSet<string>();
    // Sources of stopped PlayMusic sounds, reused by the next ones.
    private List<AudioSource> m_idleSources = new List<AudioSource>();

    void Awake()
    {
        m_bgSource = gameObject.AddComponent<AudioSource>();
        m_effectSource = gameObject.AddComponent<AudioSource>();
    }

    /// <summary>
    /// Plays a one-shot effect after delay seconds (game time).
    /// </summary>
    public void PlaySoundEffect(string path, float volume = 1, float delay = 0)
    {
        AudioClip clip = LoadClip(path);
        if (clip == null)
        {
            return;
        }
        if (delay > 0)
        {
            StartCoroutine(PlaySoundEffectDelayed(clip, volume, delay));
        }
        else
        {
            m_effectSource.PlayOneShot(clip, volume);
        }
    }

    public void PlaySoundEffect(AudioClip clip)
    {
        if (clip == null)
        {
            return;
        }
        m_effectSource.PlayOneShot(clip, 1);
    }

    IEnumerator PlaySoundEffectDelayed(AudioClip clip, float volume, float delay)
    {
        yield return new WaitForSeconds(delay);
        m_effectSource.PlayOneShot(clip, volume);
    }

    /// <summary>
    /// Starts a sound of its own and returns the id that StopMusicByGUID stops it by. StopAll stops
    /// it too unless keepOnStopAll is set. A missing clip plays nothing; its id stops nothing.
    /// </summary>
    public string PlayMusic(string path, float volume = 1, bool loop = true, bool keepOnStopAll = false)
    {
        string guid = Guid.NewGuid().ToString();
        AudioClip clip = LoadClip(path);
        if (clip == null)
        {
            return guid;
        }

        AudioSource source;
        if (m_idleSources.Count > 0)
        {
            source = m_idleSources[m_idleSources.Count - 1];
            m_idleSources.RemoveAt(m_idleSources.Count - 1);
        }
        else
        {
            source = gameObject.AddComponent<AudioSource>();
        }
        source.clip = clip;
        source.volume = volume;
        source.loop = loop;
        source.Play();

        m_musicSources[guid] = source;
        if (keepOnStopAll)
        {
            m_keepOnStopAll.Add(guid);
        }
        return guid;
    }

    public void StopMusicByGUID(string guid)
    {
        AudioSource source;
        if (string.IsNullOrEmpty(guid) || !m_musicSources.TryGetValue(guid, out source))
        {
            return;
        }
        source.Stop();
        source.clip = null;
        m_musicSources.Remove(guid);
        m_keepOnStopAll.Remove(guid);
        m_idleSources.Add(source);
    }

    /// <summary>
    /// Stops the effects (also the delayed ones not yet played) and the PlayMusic sounds; the
    /// background music too unless stopBgMusic is false.
    /// </summary>
    public void StopAll(bool stopBgMusic = true)
    {
        StopAllCoroutines();
        m_effectSource.Stop();

        List<string> guids = new List<string>(m_musicSources.Keys);
        foreach (string guid in guids)
        {
            if (!m_keepOnStopAll.Contains(guid))
            {
                StopMusicByGUID(guid);
            }
        }

        if (stopBgMusic)
        {
            m_bgSource.Stop();
            m_bgSource.clip = null;
        }
    }

    /// <summary>
    /// Replaces the background music. The same clip already playing goes on without a restart.
    /// </summary>
    public void PlayBgMusic(AudioClip clip, bool loop = true)
    {
        if (clip == null)
        {
            return;
        }
        m_bgSource.loop = loop;
        if (m_bgSource.clip == clip && m_bgSource.isPlaying)
        {
            return;
        }
        m_bgSource.Stop();
        m_bgSource.clip = clip;
        m_bgSource.Play();
    }

    private AudioClip LoadClip(string path)
    {
        return Resources.Load<AudioClip>(SOUND_ROOT + path);
    }
}
