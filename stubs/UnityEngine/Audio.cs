// Stand-in for Unity's audio: AudioClip (a named placeholder: the sound files are absent) and AudioSource, which keeps
// its settings and play state but makes no sound.
namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        [System.NonSerialized] bool playing;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }

        // With no clip length to run out, a played source counts as playing until Stop.
        public bool isPlaying => playing && clip != null;

        public void Play() => playing = true;
        public void Stop() => playing = false;
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }
}
