/*
 * Holds the music and sound volumes. It reads them from PlayerPrefs on first access, pushes them
 * to AudioMgr in Init and writes them back in SaveData. Setting a property changes only this
 * object; AudioMgr and PlayerPrefs see the new value only after Init or SaveData runs.
 */
using UnityEngine;

public class PlayerSettingMgr 
{
    public static string KEY_MUSIC = "_MUSIC";
    public static string KEY_SOUND = "_SOUND";
    static PlayerSettingMgr m_instance = null;
	public static PlayerSettingMgr Instance()
    {
        if(null == m_instance)
        {
            m_instance = new PlayerSettingMgr();
            m_instance.Awake();
        }
        return m_instance;
    }
    private void Awake()
    {
        // A key that was never saved leaves the field default of 1 in place.
        if(PlayerPrefs.HasKey(KEY_MUSIC))
        {
           m_fVolume_Music = PlayerPrefs.GetFloat(KEY_MUSIC);
        }
        if(PlayerPrefs.HasKey(KEY_SOUND))
        {
            m_fVolume_Sound = PlayerPrefs.GetFloat(KEY_SOUND);
        }
    }
    //初始化
    public void Init()
    {
        AudioMgr.Instance().Volume_Music = m_fVolume_Music;
        AudioMgr.Instance().Volume_Sound = m_fVolume_Sound;
    }
    public void SaveData()
    {
        // Unity's PlayerPrefs may keep these values only in memory until PlayerPrefs.Save or a
        // normal quit; this method does not call Save.
        PlayerPrefs.SetFloat(KEY_MUSIC, m_fVolume_Music);
        PlayerPrefs.SetFloat(KEY_SOUND, m_fVolume_Sound);
    }
    float m_fVolume_Music = 1;
    public float Volume_Music
    {
        get { return m_fVolume_Music; }
        set { m_fVolume_Music = value; }
    }
    float m_fVolume_Sound = 1;
    public float Volume_Sound
    {
        get { return m_fVolume_Sound; }
        set { m_fVolume_Sound = value; }
    }
}
