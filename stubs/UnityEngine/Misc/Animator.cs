// Stand-in for Unity's Animator, AnimatorStateInfo and AnimatorClipInfo (the engine does not run here).
//
// Nothing is animated: the Animator keeps its parameters and the name of its current state.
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
// SetBool enters the mapped state unless already in it. Unmapped parameters are only stored. As in
// Unity, calls on an Animator whose object is inactive are ignored, and deactivation puts it back into
// its entry state with cleared parameters. Time is game time (Time.time).
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string name;
        public float length { get; internal set; }
        /// <summary>Time in the state divided by the clip length.</summary>
        public float normalizedTime { get; internal set; }
        public bool IsName(string name) => name == this.name || name == "Base Layer." + this.name;
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
        public float weight { get; internal set; }
    }

    public class Animator : Behaviour
    {
        public string state = "";
        public Dictionary<string, string> transitions = new Dictionary<string, string>();
        public Dictionary<string, float> clips = new Dictionary<string, float>();
        public Dictionary<string, string> next = new Dictionary<string, string>();
        public float speed = 1f;

        string entry;
        float enteredAt;
        bool wasDisabled;
        // Kept outside the instance fields, so a clone does not share them.
        static readonly ConditionalWeakTable<Animator, Dictionary<string, object>> allParameters = new();
        Dictionary<string, object> parameters => allParameters.GetValue(this, _ => new Dictionary<string, object>());

        public void Play(string stateName) => Play(stateName, -1, 0f);
        public void Play(string stateName, int layer) => Play(stateName, layer, 0f);
        public void Play(string stateName, int layer, float normalizedTime)
        {
            entry ??= state;
            if (!Live) return;
            Enter(stateName);
            enteredAt -= normalizedTime * ClipLength(stateName);
        }

        public void SetTrigger(string name)
        {
            if (!Live) return;
            parameters[name] = true;
            var to = Target(name);
            if (to != null) { parameters.Remove(name); Enter(to); }
        }

        public void ResetTrigger(string name) => parameters.Remove(name);

        public void SetBool(string name, bool value)
        {
            if (!Live) return;
            parameters[name] = value;
            var to = Target(value ? name : "!" + name);
            if (to != null && to != CurrentState()) Enter(to);
        }

        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        public void SetInteger(string name, int value) { if (Live) parameters[name] = value; }
        public int GetInteger(string name) => parameters.TryGetValue(name, out var v) && v is int i ? i : 0;
        public void SetFloat(string name, float value) { if (Live) parameters[name] = value; }
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) && v is float f ? f : 0f;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var s = CurrentState();
            float len = ClipLength(s);
            return new AnimatorStateInfo { name = s, length = len, normalizedTime = len > 0 ? (Time.time - enteredAt) * speed / len : 1f };
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            var s = CurrentState();
            return new[] { new AnimatorClipInfo { clip = AnimationClip.Make(s, ClipLength(s)), weight = 1f } };
        }

        /// <summary>The current state name, after following "next" for clips that have run out.</summary>
        public string CurrentState()
        {
            entry ??= state;
            for (int guard = 0; guard < 100 && next != null && next.TryGetValue(state, out var to); guard++)
            {
                float len = ClipLength(state) / (speed > 0 ? speed : 1f);
                if (len <= 0 || Time.time - enteredAt < len) break;
                enteredAt += len;
                state = to;
            }
            return state;
        }

        string Target(string key)
        {
            if (transitions == null) return null;
            if (transitions.TryGetValue(CurrentState() + ":" + key, out var to)) return to;
            return transitions.TryGetValue(key, out to) ? to : null;
        }

        float ClipLength(string s) => clips != null && clips.TryGetValue(s ?? "", out var l) ? l : 1f;

        void Enter(string s) { state = s ?? ""; enteredAt = Time.time; }

        bool Live => go != null && go.Live;

        void OnDisable()
        {
            entry ??= state;
            parameters.Clear();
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
