using UnityEngine;

/// <summary>
/// Plays the sound effects from one hidden object that lives across scenes. IsMuted is the
/// player's sound setting, kept in prefs.
/// </summary>
public static class AudioManager
{
    private static GameObject mRoot;

    public static bool IsMuted
    {
        get { return HPrefs.GetValue<bool>(HPrefs.KEY_SOUND_EFFECT, false); }
        set { HPrefs.SetValue(HPrefs.KEY_SOUND_EFFECT, value); }
    }

    public static void PlayOneShot(eAudioId audioId)
    {
        if (IsMuted)
        {
            return;
        }
        GetRoot().GetComponent<AudioSource>().PlayOneShot(LoadClip(audioId));
    }

    /// <summary>
    /// Starts a looping sound on its own source and returns that source for Stop.
    /// </summary>
    public static AudioSource PlayLoop(eAudioId audioId)
    {
        // Muted, the source is still given (callers fade its volume) but not played.
        AudioSource source = GetRoot().AddComponent<AudioSource>();
        source.clip = LoadClip(audioId);
        source.loop = true;
        if (!IsMuted)
        {
            source.Play();
        }
        return source;
    }

    public static void Stop(AudioSource source)
    {
        if (source != null)
        {
            source.Stop();
            Object.Destroy(source);
        }
    }

    private static AudioClip LoadClip(eAudioId audioId)
    {
        return Resources.Load<AudioClip>("Audio/" + audioId);
    }

    private static GameObject GetRoot()
    {
        if (mRoot == null)
        {
            mRoot = new GameObject("AudioManager");
            mRoot.AddComponent<AudioSource>();
            Object.DontDestroyOnLoad(mRoot);
        }
        return mRoot;
    }
}
