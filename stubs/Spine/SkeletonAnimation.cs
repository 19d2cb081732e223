// Stand-in for the Spine runtime (Spine.Unity.SkeletonAnimation): a MonoBehaviour that builds a
// Skeleton and an AnimationState from its SkeletonDataAsset in Awake and advances the state every
// frame by the scaled delta time. Nothing is rendered.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;

        // The animation the scene starts the skeleton with (empty: none), as set in the inspector.
        [SerializeField]
        private string _animationName;
        public bool loop;

        public float timeScale = 1;

        public Spine.Skeleton skeleton;
        public Spine.AnimationState state;

        public SkeletonDataAsset SkeletonDataAsset
        {
            get { return skeletonDataAsset; }
        }

        void Awake()
        {
            if (skeletonDataAsset == null)
            {
                Debug.LogError("Missing SkeletonData asset on " + name);
                return;
            }
            SkeletonData data = skeletonDataAsset.GetSkeletonData();
            if (data == null) return;
            skeleton = new Spine.Skeleton(data);
            state = new Spine.AnimationState(data);
            if (!string.IsNullOrEmpty(_animationName))
                state.SetAnimation(0, _animationName, loop);
        }

        void Update()
        {
            if (state == null) return;
            state.Update(Time.deltaTime * timeScale);
        }
    }
}
