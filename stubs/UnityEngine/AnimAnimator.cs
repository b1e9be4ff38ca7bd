// Stand-in for Unity's Animator (UnityEngine): plain, nothing moves; parameters, layer weights and a one-layer state
// (a trigger plays the state of its name for its clip's length, then goes back) kept and advanced each frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only four bones, numbered 0 to 3, unlike Unity's enum, which has many more and numbers them
    /// differently.
    /// </summary>
    public enum HumanBodyBones { Hips, Spine, RightHand, UpperChest }

    public struct AnimatorStateInfo
    {
        internal string name;
        public float normalizedTime { get; internal set; }
        public bool IsName(string name) { return name == this.name || name == "Base Layer." + this.name; }
    }

    public sealed class Animator : Behaviour
    {
        static readonly List<Animator> all = new List<Animator>();
        static Animator()
        {
            Host.Resetting += () => all.Clear();
            Host.EngineFrame += () =>
            {
                all.RemoveAll(a => a.destroyed);
                foreach (var a in all.ToArray()) if (a.on && a.go != null && a.go.live) a.Advance(Time.deltaTime * a.speed);
            };
        }

        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<int, float> weights = new Dictionary<int, float>();
        string baseState = "Idle", state = "Idle";
        bool triggered;
        float stateTime, stateLength = 1f;

        public Animator() { all.Add(this); }

        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0f; }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }
        public void SetLayerWeight(int layerIndex, float weight) { weights[layerIndex] = weight; }
        public float GetLayerWeight(int layerIndex) { float v; return weights.TryGetValue(layerIndex, out v) ? v : (layerIndex == 0 ? 1f : 0f); }

        // A trigger moves the state to the trigger's name until its clip has played once.
        public void SetTrigger(string name) { Enter(name); triggered = true; }
        /// <summary>
        /// The transition duration is ignored and the state switches at once, whereas Unity blends
        /// over that fraction.
        /// </summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration) { baseState = stateName; Enter(stateName); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            // The layer index is ignored, so every layer reports this one state.
            return new AnimatorStateInfo { name = state, normalizedTime = stateTime / stateLength };
        }

        // A child transform named after the bone, made on the first call.
        public Transform GetBoneTransform(HumanBodyBones humanBoneId)
        {
            string n = humanBoneId.ToString();
            var t = FindDeep(transform, n);
            if (t != null) return t;
            // Unity returns the avatar's mapped bone, or null when there is none.
            var g = new GameObject(n);
            g.transform.SetParent(transform, false);
            return g.transform;
        }

        static Transform FindDeep(Transform t, string name)
        {
            foreach (Transform c in t) { if (c.name == name) return c; var r = FindDeep(c, name); if (r != null) return r; }
            return null;
        }

        void Enter(string name)
        {
            state = name; triggered = false; stateTime = 0f;
            var clip = runtimeAnimatorController == null ? null : runtimeAnimatorController.ClipFor(name);
            stateLength = clip != null && clip.length > 0f ? clip.length : 1f;
        }

        void Advance(float dt)
        {
            stateTime += dt;
            if (triggered && stateTime >= stateLength) Enter(baseState);
        }
    }
}
