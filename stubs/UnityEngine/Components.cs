// Stand-in for the Unity engine's audio and animation: an AudioSource whose clip plays on in step
// with the frames, and an Animator whose controller parameters and layer state times the host
// sets, as an animator controller asset would.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    /// <summary>
    /// There is no audio device: a playing clip's time advances with unscaled time. It stops when
    /// the source is disabled or its object deactivated.
    /// </summary>
    public sealed class AudioSource : Behaviour
    {
        public float volume = 1f;
        public AudioClip clip;
        public float time;
        public bool loop;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            time = 0f;
            isPlaying = clip != null;
        }

        public void Stop()
        {
            time = 0f;
            isPlaying = false;
        }

        private void OnDisable() => Stop();

        private void Update()
        {
            if (isPlaying)
            {
                time += Time.unscaledDeltaTime;
                if (time >= clip.length)
                {
                    if (loop)
                    {
                        time %= clip.length;
                    }
                    else
                    {
                        Stop();
                    }
                }
            }
        }
    }

    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }

    public enum AnimatorControllerParameterType
    {
        Float = 1,
        Int = 3,
        Bool = 4,
        Trigger = 9
    }

    public sealed class AnimatorControllerParameter
    {
        public string name;
        public AnimatorControllerParameterType type;

        public int nameHash => Animator.StringToHash(name);
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime;
    }

    public sealed class Animator : Behaviour
    {
        public AnimatorControllerParameter[] parameters = new AnimatorControllerParameter[0];

        /// <summary>The current state of each layer.</summary>
        public AnimatorStateInfo[] layerStates = new AnimatorStateInfo[0];

        private readonly Dictionary<int, bool> _bools = new Dictionary<int, bool>();

        public int layerCount => layerStates.Length;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => layerStates[layerIndex];

        public void SetTrigger(int id) => _bools[id] = true;
        public void ResetTrigger(int id) => _bools[id] = false;
        public bool GetBool(string name) => _bools.TryGetValue(StringToHash(name), out bool value) && value;

        /// <summary>FNV-1a of the name.</summary>
        public static int StringToHash(string name)
        {
            unchecked
            {
                uint hash = 2166136261;
                foreach (char c in name)
                {
                    hash = (hash ^ c) * 16777619;
                }
                return (int)hash;
            }
        }
    }
}
