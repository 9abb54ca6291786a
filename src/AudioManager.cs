/*
 * Plays sound through one GameObject that carries two AudioSources, the first for music volume and
 * the second for effects. Every public method calls Init first, so whichever runs first creates
 * that object.
 */
using UnityEngine;

/// <summary>
/// Background music and sound effects, on two AudioSources of one GameObject made on first use.
/// </summary>
public static class AudioManager
{
    static GameObject s_AudioObject;
    static AudioSource s_BGMSource;
    static AudioSource s_EffectSource;

    static void Init()
    {
        if (s_AudioObject == null)
        {
            s_AudioObject = new GameObject("AudioManager");
            s_BGMSource = s_AudioObject.AddComponent<AudioSource>();
            s_EffectSource = s_AudioObject.AddComponent<AudioSource>();
        }
    }

    public static void SetBGMVolume(float volume)
    {
        Init();
        s_BGMSource.volume = volume;
    }

    public static void SetEffectVolum(float volume)
    {
        Init();
        s_EffectSource.volume = volume;
    }

    public static void PlayEffectAudio(string name, bool isLoop = false, bool isStop = false)
    {
        Init();
        // Clips load from Resources under Audio/ by name; PlayOneShot lets effects overlap on the
        // same source.
        s_EffectSource.PlayOneShot(ResourcesLoad.Load<AudioClip>("Audio/" + name));
    }
}
