// Stand-in for the Unity engine's rendering, animation and audio components (UnityEngine: Sprite,
// SpriteRenderer, Material, Animator, RuntimeAnimatorController, AudioClip, AudioSource). Nothing is
// drawn or heard: they hold state a host can read. Art and sound are blank named placeholders.
// Written from what src/ calls; not the engine's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A blank placeholder image with a size in world units.</summary>
    public class Sprite : Object
    {
        public Bounds bounds;

        public Sprite(string name, Vector2 size)
        {
            this.name = name;
            bounds = new Bounds(Vector3.zero, size);
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public int sortingOrder;
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    /// <summary>
    /// The animation asset: the default state, which plays when the object is enabled; for each
    /// state, the events (time, method) its clip sends, and the length of a clip that loops.
    /// </summary>
    public class RuntimeAnimatorController : Object
    {
        public string defaultState;
        internal readonly Dictionary<string, List<(float time, string method)>> events = new Dictionary<string, List<(float, string)>>();
        internal readonly Dictionary<string, float> loops = new Dictionary<string, float>();

        /// <summary>Host: the state's clip starts over every length seconds and sends its events again.</summary>
        public RuntimeAnimatorController Loop(string state, float length)
        {
            loops[state] = length;
            return this;
        }

        /// <summary>Host: when the state has played for time seconds, method is sent to the object.</summary>
        public RuntimeAnimatorController AddEvent(string state, float time, string method)
        {
            if (!events.TryGetValue(state, out List<(float, string)> list))
            {
                events[state] = list = new List<(float, string)>();
            }
            list.Add((time, method));
            return this;
        }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        readonly Dictionary<string, float> _parameters = new Dictionary<string, float>();
        string _state;
        float _stateTime;
        bool _fresh;

        /// <summary>Host: the state now playing.</summary>
        public string CurrentState { get { return _state; } }

        /// <summary>Playing the state that already plays lets it run on.</summary>
        public void Play(string stateName)
        {
            if (_state != stateName)
            {
                Play(stateName, -1, 0);
            }
        }

        /// <summary>Starts the state over.</summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            _state = stateName;
            _stateTime = 0;
            _fresh = true;
        }

        public void SetInteger(string name, int value) { _parameters[name] = value; }
        public void SetFloat(string name, float value) { _parameters[name] = value; }
        public float GetFloat(string name) { return _parameters.TryGetValue(name, out float v) ? v : 0; }

        /// <summary>Switching the object off forgets the state, so the default plays when it comes back.</summary>
        internal void Rebind()
        {
            if (runtimeAnimatorController != null && runtimeAnimatorController.defaultState != null)
            {
                _state = null;
            }
        }

        internal static void StepAll(float dt)
        {
            foreach (Animator a in EngineHost.animators.ToArray())
            {
                if (!a.destroyed && a.enabled && a.gameObject.activeInHierarchy)
                {
                    if (a._state == null && a.runtimeAnimatorController != null && a.runtimeAnimatorController.defaultState != null)
                    {
                        a.Play(a.runtimeAnimatorController.defaultState);
                    }
                    if (a._state != null)
                    {
                        a.Step(dt);
                    }
                }
            }
        }

        void Step(float dt)
        {
            string state = _state;
            float from = _fresh ? -1 : _stateTime;
            _fresh = false;
            _stateTime += dt;
            if (runtimeAnimatorController == null || !runtimeAnimatorController.events.TryGetValue(state, out List<(float time, string method)> list))
            {
                return;
            }
            runtimeAnimatorController.loops.TryGetValue(state, out float length);
            while (true)
            {
                float to = length > 0 ? Math.Min(_stateTime, length) : _stateTime;
                foreach ((float time, string method) in list.ToArray())
                {
                    if (_state != state || !gameObject.activeInHierarchy)
                    {
                        return;
                    }
                    if (time > from && time <= to)
                    {
                        gameObject.SendMessage(method);
                    }
                }
                if (length <= 0 || _stateTime < length)
                {
                    return;
                }
                _stateTime -= length;
                from = -1;
            }
        }
    }

    /// <summary>A blank, named placeholder sound.</summary>
    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;

        [NonSerialized]
        public bool isPlaying;

        /// <summary>Host: every clip played with PlayOneShot, oldest first.</summary>
        [NonSerialized]
        public List<AudioClip> OneShots = new List<AudioClip>();

        public void Play()
        {
            isPlaying = clip != null;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null)
            {
                Debug.Log("PlayOneShot was called with a null AudioClip.");
                return;
            }
            OneShots.Add(clip);
        }
    }
}
