// Stand-in for Unity's legacy Animation (Unity isn't available here). Clips have a length and
// events and move nothing: a playing state's time advances with its speed each frame, stops at
// the end (or wraps when looping), and each event passed is sent to the object with SendMessage.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Loop = 2 }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public class AnimationClip : Object
    {
        public float length = 1;
        public WrapMode wrapMode;
        internal readonly List<AnimationEvent> events = new List<AnimationEvent>();

        public void AddEvent(AnimationEvent evt)
        {
            events.Add(evt);
        }
    }

    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float time;
        public float speed = 1;
        internal bool playing;

        public float length { get { return clip.length; } }

        public float normalizedTime
        {
            get { return length > 0 ? time / length : 1; }
            set { time = value * length; }
        }
    }

    public class Animation : Behaviour
    {
        Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        readonly Queue<string> queued = new Queue<string>();

        public void AddClip(AnimationClip clip, string newName)
        {
            clip.name = newName;
            states[newName] = new AnimationState { name = newName, clip = clip };
        }

        public AnimationState this[string name]
        {
            get { return states.TryGetValue(name, out AnimationState s) ? s : null; }
        }

        public bool isPlaying
        {
            get { return states.Values.Any(s => s.playing); }
        }

        public bool IsPlaying(string name)
        {
            return this[name] != null && this[name].playing;
        }

        /// <summary>Plays the clip from its state's current time, stopping the others.</summary>
        public bool Play(string name)
        {
            AnimationState state = this[name];
            if (state == null)
            {
                Debug.LogError("The animation state " + name + " could not be played because it couldn't be found!");
                return false;
            }
            foreach (AnimationState s in states.Values)
                if (s != state) Halt(s);
            queued.Clear();
            state.playing = true;
            return true;
        }

        /// <summary>
        /// In this stub, fadeLength is ignored: the clip starts at once and the others stop. Unity
        /// blends the clips in and out over fadeLength seconds.
        /// </summary>
        public void CrossFade(string name, float fadeLength = 0.3f)
        {
            Play(name);
        }

        /// <summary>
        /// In this stub, the named state itself is queued and returned, and fadeLength is ignored.
        /// Unity plays and returns a new copy of the state.
        /// </summary>
        public AnimationState CrossFadeQueued(string name, float fadeLength = 0.3f)
        {
            if (!isPlaying) Play(name);
            else queued.Enqueue(name);
            return this[name];
        }

        public void Stop()
        {
            foreach (AnimationState s in states.Values) Halt(s);
            queued.Clear();
        }

        static void Halt(AnimationState s)
        {
            s.playing = false;
            s.time = 0;
        }

        internal override void ResetForClone(GameObject owner)
        {
            base.ResetForClone(owner);
            states = states.ToDictionary(p => p.Key, p => new AnimationState { name = p.Key, clip = p.Value.clip });
        }

        /// <summary>
        /// Clips change no properties in this stub. Unity also samples each playing clip's curves
        /// every frame.
        /// </summary>
        internal override void EngineUpdate(float deltaTime)
        {
            foreach (AnimationState s in states.Values.Where(s => s.playing).ToList())
            {
                float from = s.time;
                s.time += deltaTime * s.speed;
                bool loop = s.clip.wrapMode == WrapMode.Loop && s.length > 0;
                bool ended = !loop && (s.speed >= 0 ? s.time >= s.length : s.time <= 0);
                foreach (AnimationEvent e in s.clip.events.ToList())
                {
                    bool passed = s.speed >= 0 ? e.time > from && e.time <= s.time : e.time < from && e.time >= s.time;
                    if (loop && s.time >= s.length) passed |= e.time > from || e.time <= s.time - s.length;
                    if (passed || (from == 0 && e.time == 0 && s.speed > 0)) gameObject.SendMessage(e.functionName);
                }
                if (loop) s.time %= s.length;
                if (!ended || !s.playing) continue;
                Halt(s);
                if (queued.Count > 0) Play(queued.Dequeue());
            }
        }
    }
}
