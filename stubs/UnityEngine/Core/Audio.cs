// Stand-in for UnityEngine.AudioSource and AudioClip: there is no sound device here; a source keeps what it was told to play.
namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        internal AudioClip m_playing;
        internal AudioClip m_lastOneShot;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public float volume { get; set; } = 1f;

        public void Play() { m_playing = clip; }

        public void PlayOneShot(AudioClip clip, float volumeScale) { m_lastOneShot = clip; }

        protected internal override void CopyFrom(Component source)
        {
            var s = (AudioSource)source;
            clip = s.clip;
            loop = s.loop;
            mute = s.mute;
            volume = s.volume;
        }
    }
}
