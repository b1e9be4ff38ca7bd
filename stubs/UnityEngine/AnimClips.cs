// Stand-in for Unity's AnimationClip, RuntimeAnimatorController and AnimatorOverrideController (UnityEngine): plain clip lists.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        public float length = 1f; // seconds
    }

    public class RuntimeAnimatorController : Object
    {
        AnimationClip[] clips = new AnimationClip[0];
        // Set by the host part (Unity fills it from the controller asset).
        public virtual AnimationClip[] animationClips { get { return (AnimationClip[])clips.Clone(); } set { clips = (AnimationClip[])value.Clone(); } }

        // The clip that the state of this name plays: the clip of the same name.
        internal virtual AnimationClip ClipFor(string state) { return Array.Find(clips, c => !ReferenceEquals(c, null) && c.name == state); }
    }

    public sealed class AnimatorOverrideController : RuntimeAnimatorController
    {
        readonly Dictionary<AnimationClip, AnimationClip> map = new Dictionary<AnimationClip, AnimationClip>();
        public RuntimeAnimatorController runtimeAnimatorController;

        public AnimatorOverrideController(RuntimeAnimatorController controller) { runtimeAnimatorController = controller; }

        public void ApplyOverrides(IList<KeyValuePair<AnimationClip, AnimationClip>> overrides)
        {
            foreach (var kv in overrides) if (!ReferenceEquals(kv.Key, null)) map[kv.Key] = kv.Value;
        }

        // The base controller's clips with the overrides applied.
        public override AnimationClip[] animationClips
        {
            get
            {
                if (ReferenceEquals(runtimeAnimatorController, null)) return new AnimationClip[0];
                return Array.ConvertAll(runtimeAnimatorController.animationClips, Over);
            }
        }
        internal override AnimationClip ClipFor(string state)
        {
            return ReferenceEquals(runtimeAnimatorController, null) ? null : Over(runtimeAnimatorController.ClipFor(state));
        }
        AnimationClip Over(AnimationClip c) { AnimationClip o; return !ReferenceEquals(c, null) && map.TryGetValue(c, out o) && !ReferenceEquals(o, null) ? o : c; }
    }
}
