// Stand-in for the engine's audio (not the real engine): sources that play silently for a clip's length of engine time.
namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }
}

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float pitch = 1f;
        public float volume = 1f;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        private bool playing;
        private float startTime;

        // A clip plays for length / pitch seconds of engine time; a loop plays until stopped.
        public bool isPlaying
        {
            get
            {
                return playing && clip != null
                    && (loop || pitch == 0f || Time.time < startTime + clip.length / System.Math.Abs(pitch));
            }
        }

        public void Play()
        {
            playing = true;
            startTime = Time.time;
        }

        public void Stop()
        {
            playing = false;
        }
    }
}
