// Stand-in for Spine.Unity's SkeletonGraphic and AtlasAssetBase (the real package is not available here).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    /// <summary>
    /// UI skeleton that draws nothing: it plays named animations for their durations (from `durations`,
    /// default 1 s) in game time scaled by timeScale, and keeps the skin and slot attachments by name.
    /// A clone (Instantiate) starts afresh from the prefab fields, as a re-initialised Unity copy does.
    /// </summary>
    public class SkeletonGraphic : MaskableGraphic
    {
        public string startingAnimation;
        public bool startingLoop;
        /// <summary>Animation name → seconds; names not listed last 1 s.</summary>
        public Dictionary<string, float> durations;
        public string initialSkinName;
        public float timeScale = 1;

        [System.NonSerialized] Skeleton skeleton;
        [System.NonSerialized] AnimationState state;

        void Init()
        {
            if (state != null) return;
            skeleton = new Skeleton();
            skeleton.SetSkin(initialSkinName);
            state = new AnimationState(new AnimationStateData(new SkeletonData(Duration)));
            if (!string.IsNullOrEmpty(startingAnimation)) state.SetAnimation(0, startingAnimation, startingLoop);
        }

        float Duration(string name) => durations != null && durations.TryGetValue(name, out var d) ? d : 1f;

        public AnimationState AnimationState { get { Init(); return state; } }
        public Skeleton Skeleton { get { Init(); return skeleton; } }

        void Update() => AnimationState.Update(Time.deltaTime * timeScale);
    }

    /// <summary>Placeholder for a Spine atlas asset; only its name is known.</summary>
    public class AtlasAssetBase : ScriptableObject { }
}
