// Stand-in for UnityEngine's Animator, AnimatorStateInfo, RuntimeAnimatorController and AnimationClip (Unity is not here): states play by name, normalizedTime runs 0→1 per second of scaled time, events set by the host are sent with SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; set; } = 1f;
    }

    public class RuntimeAnimatorController : Object
    {
        internal readonly List<(string parameter, string state)> transitions = new();
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
        // What the controller's transitions do: the trigger, or the bool set true, with this name plays the state.
        public void AddTransition(string parameter, string stateName) => transitions.Add((parameter, stateName));
        internal string DefaultState => animationClips.FirstOrDefault(c => c != null)?.name ?? "";
    }

    public struct AnimatorStateInfo
    {
        internal string state;
        public float normalizedTime { get; internal set; }
        /// <summary>
        /// This is always 1, whatever the clip. It matches normalizedTime advancing one unit per
        /// second of scaled time. In Unity, length is the clip's length in seconds, and
        /// normalizedTime advances by one per play of the clip.
        /// </summary>
        public float length => 1f;
        public float speed { get; internal set; }
        public int fullPathHash => Animator.StringToHash("Base Layer." + state);
        public int nameHash => fullPathHash;
    }

    public class Animator : Behaviour
    {
        sealed class AnimEvent { public string state, function; public float time; public object argument; }

        readonly List<AnimEvent> events = new();
        [NonSerialized] Dictionary<string, object> parameters = new();
        string state, enteredBy;
        float time;
        bool reset = true;
        int version;

        RuntimeAnimatorController controller;
        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => controller;
            set { if (controller != value) { controller = value; reset = true; } }
        }
        public float speed { get; set; } = 1f;

        // Stands for an event keyed in the state's clip: sent with SendMessage when normalizedTime passes `normalizedTime`.
        public void AddEvent(string stateName, float normalizedTime, string functionName, object argument = null)
            => events.Add(new AnimEvent { state = stateName, time = normalizedTime, function = functionName, argument = argument });

        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
            }
            return (int)~crc;
        }

        void OnEnable() { if (reset) Enter(DefaultState, 0f, null); }
        void OnDisable() { reset = true; }

        string DefaultState => controller?.DefaultState ?? "";

        void Enter(string name, float normalizedTime, string by)
        {
            state = name; time = normalizedTime; enteredBy = by; reset = false; version++;
        }

        IEnumerable<string> KnownStates()
        {
            var c = runtimeAnimatorController;
            var names = events.Select(e => e.state).Append(state ?? "");
            return c == null ? names : names.Concat(c.animationClips.Where(x => x != null).Select(x => x.name)).Concat(c.transitions.Select(t => t.state));
        }

        /// <summary>
        /// The layer argument is ignored, and any name is entered whether or not the controller
        /// knows it. Unity reports that the state could not be found and keeps the current state.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (string.IsNullOrEmpty(stateName)) stateName = state ?? DefaultState;
            if (stateName.StartsWith("Base Layer.")) stateName = stateName.Substring(11);
            if (float.IsNegativeInfinity(normalizedTime)) normalizedTime = stateName == state && !reset ? time : 0f;
            Enter(stateName, normalizedTime, null);
        }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            var name = stateNameHash == 0 ? "" : KnownStates().FirstOrDefault(s => StringToHash(s) == stateNameHash || StringToHash("Base Layer." + s) == stateNameHash);
            if (name != null) Play(name, layer, normalizedTime);
        }
        public void SetBool(string name, bool value)
        {
            bool was = GetBool(name);
            parameters[name] = value;
            if (value && !was && Transition(name) is string target) Enter(target, 0f, name);
            else if (!value && enteredBy == name) Enter(DefaultState, 0f, null);
        }
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) && v is float f ? f : 0f;
        string Transition(string parameter) => runtimeAnimatorController?.transitions.FirstOrDefault(t => t.parameter == parameter).state;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
            => new AnimatorStateInfo { state = state ?? "", normalizedTime = time, speed = speed };

        public void Update(float deltaTime)
        {
            if (reset || state == null) Enter(DefaultState, 0f, null);
            float from = time;
            time += deltaTime * speed;
            if (time <= from) return;
            int v = version;
            foreach (var e in events.Where(e => e.state == state && e.time >= from && e.time < time).OrderBy(e => e.time).ToArray())
            {
                if (version != v || !isActiveAndEnabled) break;
                gameObject.SendMessage(e.function, e.argument, SendMessageOptions.RequireReceiver);
            }
        }

        internal static void InternalUpdateAll(float dt)
        {
            foreach (var b in Engine.behaviours.ToArray())
                if (b is Animator a && a.live && !a.destroyed) a.Update(dt);
        }
    }
}
