// Stand-in for the engine's legacy Animation with clips and events, ParticleSystem, Renderer and TextMesh (nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only Once and Loop exist here, while Unity's WrapMode also has Default, PingPong and
    /// ClampForever; in this stub, a clip left at 0 plays once.
    /// </summary>
    public enum WrapMode
    {
        Once = 1,
        Loop = 2
    }

    public class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; }
    }

    // A clip has no curves here, only a length and its events.
    public class AnimationClip : Object
    {
        private readonly List<AnimationEvent> eventList = new List<AnimationEvent>();

        // Settable in the stand-in: there are no curves to measure.
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }

        public AnimationEvent[] events { get { return eventList.ToArray(); } }

        public void AddEvent(AnimationEvent evt)
        {
            int i = eventList.Count;
            while (i > 0 && eventList[i - 1].time > evt.time) i--;
            eventList.Insert(i, evt);
        }
    }

    [Serializable]
    public class AnimationState
    {
        internal bool fresh;

        private AnimationState()
        {
        }

        internal AnimationState(string name, AnimationClip clip)
        {
            this.name = name;
            this.clip = clip;
        }

        public string name { get; set; }
        public AnimationClip clip { get; private set; }
        public float speed { get; set; } = 1f;
        public float time { get; set; }
        public float length { get { return clip.length; } }
    }

    public class Animation : Behaviour
    {
        // The engine copies every field of its own components on Instantiate, so the playing state is kept by name.
        private List<AnimationState> states = new List<AnimationState>();
        private string playingName;
        private int playCount;

        private AnimationState playing
        {
            get { return playingName != null ? this[playingName] : null; }
            set { playingName = value != null ? value.name : null; }
        }

        public AnimationState this[string name]
        {
            get { return states.Find(s => s.name == name); }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            states.RemoveAll(s => s.name == newName);
            states.Add(new AnimationState(newName, clip));
        }

        // Stops the others; a state already playing goes on from where it is.
        public bool Play(string animation)
        {
            AnimationState state = this[animation];
            if (state == null)
            {
                Debug.LogWarning("The AnimationClip '" + animation + "' could not be played because it couldn't be found in the Animation on '" + name + "'.");
                return false;
            }
            playCount++;
            if (playing != state)
            {
                if (playing != null) playing.time = 0f;
                playing = state;
                state.time = 0f;
                state.fresh = true;
            }
            return true;
        }

        // Advances the playing state and sends the events whose time it passes.
        internal override void EngineFrame(float dt)
        {
            AnimationState state = playing;
            if (state == null) return;
            float len = state.length;
            float from = state.time;
            float to = from + dt * state.speed;
            bool inclusive = state.fresh;
            state.fresh = false;
            List<AnimationEvent> due = new List<AnimationEvent>();
            AnimationEvent[] events = state.clip.events;
            if (state.clip.wrapMode == WrapMode.Loop && len > 0f)
            {
                while (true)
                {
                    Collect(events, from, Math.Min(to, len), inclusive, due);
                    if (to < len) break;
                    to -= len;
                    from = 0f;
                    inclusive = true;
                }
                state.time = to;
            }
            else
            {
                Collect(events, from, Math.Min(to, len), inclusive, due);
                state.time = to;
                if (to >= len)
                {
                    state.time = 0f;
                    playing = null;
                }
            }

            int count = playCount;
            foreach (AnimationEvent e in due)
            {
                if (playCount != count) break;
                gameObject.SendMessage(e.functionName);
            }
        }

        private static void Collect(AnimationEvent[] events, float from, float to, bool inclusive, List<AnimationEvent> due)
        {
            foreach (AnimationEvent e in events)
            {
                if ((e.time > from || (inclusive && e.time == from)) && e.time <= to) due.Add(e);
            }
        }
    }

    public class ParticleSystem : Component
    {
        // Settable in the stand-in (the engine sets it in the asset).
        public float duration { get; set; } = 5f;

        /// <summary>
        /// Play does nothing in this stub, whereas in Unity it starts the system emitting
        /// particles.
        /// </summary>
        public void Play()
        {
        }
    }

    public class Renderer : Component
    {
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
    }
}
