/*
 * Plays music and sound effects through two AudioSources on one persistent "Audio" object, created
 * by the lazy singleton GetInstance. Effects share a single source, so a new sound replaces the
 * one playing. Music remembers the requested track even while music is off, so turning IsMusic on
 * resumes it. It also keeps a backup track that PlayMusicBack restores after a temporary one.
 */
using UnityEngine;

public class AudioManager
{
    private bool mIsMusic = true;
    private bool mIsEffect = true;

    private AudioSource mMusicSource;
    private AudioSource mEffectSource;

    /// <summary>
    /// The last track requested from PlayMusic, recorded even when music is disabled.
    /// </summary>
    private string mMusicPlaying;
    /// <summary>
    /// The last track played with save true; PlayMusicBack plays this one.
    /// </summary>
    private string mMusicBackup;

    private static AudioManager mInstance;

    public AudioManager()
    {
    }

    #region Property

    public bool isPlayingMusic
    {
        get
        {
            return mMusicSource.isPlaying;
        }
    }

    public bool isPlayingEffect
    {
        get
        {
            return mEffectSource.isPlaying;
        }
    }

    #endregion

    #region Instance

    public void PlaySoundByName(string name)
    {
        PlaySoundByName("Sound", name, 1);
    }

    public void PlaySoundByName(string name, float delay)
    {
        PlaySoundByName("Sound", name, 1, delay);
    }

    public void PlaySoundByName(string folder, string name, float pitch)
    {
        // When effects are off or there is no source, the clip isn't even loaded.
        if (!mIsEffect || mEffectSource == null) return;

        string path = AssetURI.GetAudioPath(folder, name);
        AudioClip clip = AssetManager.Load<AudioClip>(path);
        if (clip == null)
            return;

        mEffectSource.clip = clip;
        mEffectSource.loop = false;
        // Every effect restarts from the beginning at a fixed volume of 0.35.
        mEffectSource.time = 0;
        mEffectSource.volume = 0.35f;
        mEffectSource.pitch = pitch;
        mEffectSource.Play();
    }

    public void PlaySoundByName(string folder, string name, float pitch, float delay)
    {
        if (!mIsEffect || mEffectSource == null) return;

        string path = AssetURI.GetAudioPath(folder, name);
        AudioClip clip = AssetManager.Load<AudioClip>(path);
        if (clip == null)
            return;

        mEffectSource.clip = clip;
        mEffectSource.loop = false;
        mEffectSource.time = 0;
        mEffectSource.volume = 0.35f;
        mEffectSource.pitch = pitch;
        // Same setup as the overload above, but playback starts after delay seconds.
        mEffectSource.PlayDelayed(delay);
    }

    public void StopSound()
    {
        if (mEffectSource == null) return;
        mEffectSource.Stop();
    }

    public void PlayMusic(string name, bool save = true, bool loop = true)
    {
        if (name == null || name == string.Empty)
            return;

        // Asking for the track that is already playing does nothing, so repeated calls don't
        // restart it.
        if (mMusicPlaying == name && mMusicSource.isPlaying)
            return;

        // Recorded before the enabled check, so switching IsMusic on later plays this track.
        mMusicPlaying = name;

        if (!mIsMusic || mMusicSource == null)
            return;

        //加载音频文件
        string path = AssetURI.GetAudioPath("Music", name);
        AudioClip clip = AssetManager.Load<AudioClip>(path);
        if (clip == null)
            return;

        mMusicSource.clip = clip;
        mMusicSource.loop = loop;
        mMusicSource.time = 0;
        mMusicSource.volume = 0.4f;
        mMusicSource.Play();

        // With save false the track plays without replacing the backup that PlayMusicBack returns
        // to.
        if (save)
        {
            mMusicBackup = name;
        }
    }

    public void StopMusic()
    {
        if (mMusicSource == null)
            return;

        mMusicSource.Stop();
    }

    public void PlayMusicBack()
    {
        PlayMusic(mMusicBackup);
    }

    #endregion

    public bool IsMusic
    {
        get
        {
            return mIsMusic;
        }
        set
        {
            mIsMusic = value;
            if (value)
            {
                // Resumes the last requested track; PlayMusic ignores a null or empty name.
                PlayMusic(mMusicPlaying);
            }
            else
            {
                StopMusic();
            }
        }
    }

    public bool IsSound
    {
        get
        {
            return mIsEffect;
        }
        set
        {
            mIsEffect = value;
            // Turning effects on doesn't replay anything; only switching them off stops the
            // current sound.
            if (!value)
            {
                StopSound();
            }
        }
    }

    #region 静态方法

    public static void PlaySound(string name)
    {
        AudioManager.GetInstance().PlaySoundByName(name);
    }

    public static void PlayButtonSound()
    {
        AudioManager.GetInstance().PlaySoundByName("click");
    }

    public static void PlayCloseSound()
    {
        AudioManager.GetInstance().PlaySoundByName("close");
    }

    #endregion

    #region Static Method

    public static AudioManager GetInstance()
    {
        if (mInstance == null)
        {
            mInstance = new AudioManager();
            // The object persists across scene loads. Putting two sources on it lets music and
            // effects play independently.
            GameObject go = new GameObject();
            GameObject.DontDestroyOnLoad(go);
            go.name = "Audio";

            mInstance.mMusicSource = go.AddComponent<AudioSource>();
            mInstance.mEffectSource = go.AddComponent<AudioSource>();
        }
        return mInstance;
    }

    #endregion
}
