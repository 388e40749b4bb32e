/*
 * Awake adds two AudioSources to this object, a looping one for music and one for one-shot sounds,
 * and restores each mute flag from PlayerPrefs. PlayAudio looks up a row by id, picks the music or
 * the sound path by the row's loop flag, and loads the clip asynchronously through ResLoadMgr
 * before playing it. The volume properties keep a copy of each level, and PlayAudio applies that
 * copy again to the music source on each new track.
 */
using UnityEngine;

/// <summary>
/// Plays the sounds of the audio table: looping rows as the music, the others as one-shot sounds.
/// The mute switches are saved in PlayerPrefs, the volumes come from PlayerSettingMgr.
/// </summary>
public class AudioMgr : MonoBehaviour
{
    private static AudioMgr m_instance;
    public static AudioMgr Instance()
    {
        return m_instance;
    }

    AudioSource m_musicSource;
    AudioSource m_soundSource;
    float m_fVolumeSound = 1f;
    float m_fVolumeMusic = 1f;

    void Awake()
    {
        m_instance = this;
        m_musicSource = gameObject.AddComponent<AudioSource>();
        m_musicSource.loop = true;
        m_soundSource = gameObject.AddComponent<AudioSource>();
        // A missing key reads as 0, so on a first run both sources start unmuted.
        m_soundSource.mute = PlayerPrefs.GetInt(GameDefine.KEY_SET_SOUNDMUTE, 0) == 1;
        m_musicSource.mute = PlayerPrefs.GetInt(GameDefine.KEY_SET_MUSICMUTE, 0) == 1;
        PlayerSettingMgr.Instance().Init();
    }

    public bool SoundMute
    {
        get { return m_soundSource.mute; }
        // The flag is saved as 1 or 0 at once, the same form Awake reads back.
        set
        {
            m_soundSource.mute = value;
            PlayerPrefs.SetInt(GameDefine.KEY_SET_SOUNDMUTE, value ? 1 : 0);
        }
    }

    public bool MusicMute
    {
        get { return m_musicSource.mute; }
        set
        {
            m_musicSource.mute = value;
            PlayerPrefs.SetInt(GameDefine.KEY_SET_MUSICMUTE, value ? 1 : 0);
        }
    }

    public float Volume_Sound
    {
        get { return m_fVolumeSound; }
        set
        {
            m_fVolumeSound = value;
            m_soundSource.volume = value;
        }
    }

    public float Volume_Music
    {
        get { return m_fVolumeMusic; }
        set
        {
            m_fVolumeMusic = value;
            m_musicSource.volume = value;
        }
    }

    public void PlayAudio(int nAudioID)
    {
        Protoaudio proto = Singleton<ProtoManager>.instance.ProtoAudioTable.get((short)nAudioID);
        if (proto == null)
        {
            return;
        }
        // A row with loop 1 is music; any other value is treated as a one-shot sound.
        bool bMusic = proto.loop == 1;
        // A muted channel returns before the load starts, so no resource is requested.
        if (bMusic ? MusicMute : SoundMute)
        {
            return;
        }
        // The load finishes later, so the callback checks the clip, and the sound mute, again when
        // it arrives.
        ResLoadMgr.Instance().LoadRes(proto.audiores, BundleResType.BundleResType_Audio, (BundleRes br) =>
        {
            AudioClip clip = br.m_resObj as AudioClip;
            if (clip == null)
            {
                return;
            }
            // A new music clip replaces the current track and restarts it; the mute is not checked
            // here, so a muted source plays it silently.
            if (bMusic)
            {
                m_musicSource.clip = clip;
                m_musicSource.volume = m_fVolumeMusic;
                m_musicSource.Play();
            }
            else if (!SoundMute)
            {
                // Sound mute is checked again because it may have been turned on during the load;
                // one-shots overlap instead of replacing each other.
                m_soundSource.PlayOneShot(clip, m_fVolumeSound);
            }
        });
    }
}
