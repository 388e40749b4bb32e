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
    bool m_bSoundMute;
    bool m_bMusicMute;
    float m_fVolumeSound = 1f;
    float m_fVolumeMusic = 1f;

    void Awake()
    {
        m_instance = this;
        m_musicSource = gameObject.AddComponent<AudioSource>();
        m_musicSource.loop = true;
        m_soundSource = gameObject.AddComponent<AudioSource>();
        m_bSoundMute = PlayerPrefs.GetInt(GameDefine.KEY_SET_SOUNDMUTE, 0) == 1;
        m_bMusicMute = PlayerPrefs.GetInt(GameDefine.KEY_SET_MUSICMUTE, 0) == 1;
        PlayerSettingMgr.Instance().Init();
    }

    public bool SoundMute
    {
        get { return m_bSoundMute; }
        set
        {
            m_bSoundMute = value;
            m_soundSource.mute = value;
            PlayerPrefs.SetInt(GameDefine.KEY_SET_SOUNDMUTE, value ? 1 : 0);
        }
    }

    public bool MusicMute
    {
        get { return m_bMusicMute; }
        set
        {
            m_bMusicMute = value;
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
        bool bMusic = proto.loop == 1;
        if (bMusic ? m_bMusicMute : m_bSoundMute)
        {
            return;
        }
        ResLoadMgr.Instance().LoadRes(proto.audiores, BundleResType.BundleResType_Audio, (BundleRes br) =>
        {
            AudioClip clip = br.m_resObj as AudioClip;
            if (clip == null)
            {
                return;
            }
            if (bMusic)
            {
                m_musicSource.clip = clip;
                m_musicSource.volume = m_fVolumeMusic;
                m_musicSource.mute = m_bMusicMute;
                m_musicSource.Play();
            }
            else if (!m_bSoundMute)
            {
                m_soundSource.PlayOneShot(clip, m_fVolumeSound);
            }
        });
    }
}
