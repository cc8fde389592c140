// Stand-in for Unity's Animator, AnimatorStateInfo and AnimatorClipInfo (the engine does not run here).
//
// Nothing is animated: the Animator keeps the name of its current state.
// Prefab format (all keys optional):
//   "Animator": {
//     "state": "idle",                        entry state (the state after Awake and re-activation)
//     "transitions": {                        parameter -> state it leads to
//        "play": "play",                      a trigger, or a bool set to true
//        "!open": "close",                    a bool set to false
//        "idle1:click": "idle"                "fromState:parameter" applies only in that state and wins
//     },                                      over the plain key
//     "clips": { "play": 0.5 },               clip length in seconds of a state (default 1)
//     "next": { "play": "idle" }              state entered when that state's clip has run out
//   }
// Play(state) enters a state directly. SetTrigger enters the mapped state (again, if already in it);
// SetBool enters the mapped state unless already in it. Unmapped parameters do nothing. As in
// Unity, calls on an Animator whose object is inactive are ignored, and deactivation puts it back into
// its entry state. Time is game time (Time.time).
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string name;
        public bool IsName(string name) => name == this.name;
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
    }

    public class Animator : Behaviour
    {
        public string state = "";
        public Dictionary<string, string> transitions = new Dictionary<string, string>();
        public Dictionary<string, float> clips = new Dictionary<string, float>();
        public Dictionary<string, string> next = new Dictionary<string, string>();

        string entry;
        float enteredAt;
        bool wasDisabled;

        public void Play(string stateName)
        {
            entry ??= state;
            if (go.Live) Enter(stateName);
        }

        public void SetTrigger(string name)
        {
            if (!go.Live) return;
            var to = Target(name);
            if (to != null) Enter(to);
        }

        public void SetBool(string name, bool value)
        {
            if (!go.Live) return;
            var to = Target(value ? name : "!" + name);
            if (to != null && to != CurrentState()) Enter(to);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { name = CurrentState() };

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            var s = CurrentState();
            return new[] { new AnimatorClipInfo { clip = new AnimationClip { name = s, length = ClipLength(s) } } };
        }

        /// <summary>The current state name, after following "next" for clips that have run out.</summary>
        public string CurrentState()
        {
            entry ??= state;
            while (next.TryGetValue(state, out var to))
            {
                float len = ClipLength(state);
                if (len <= 0 || Time.time - enteredAt < len) break;
                enteredAt += len;
                state = to;
            }
            return state;
        }

        string Target(string key)
        {
            if (transitions.TryGetValue(CurrentState() + ":" + key, out var to)) return to;
            return transitions.TryGetValue(key, out to) ? to : null;
        }

        float ClipLength(string s) => clips.TryGetValue(s, out var l) ? l : 1f;

        void Enter(string s) { state = s; enteredAt = Time.time; }

        void OnDisable()
        {
            entry ??= state;
            Enter(entry);
            wasDisabled = true;
        }

        void OnEnable()
        {
            if (wasDisabled) enteredAt = Time.time;
            wasDisabled = false;
        }
    }
}
