// Stand-in for the Spine runtime (Spine.Unity.SkeletonDataAsset): names a placeholder skeleton
// file under Assets/Resources (format: see SkeletonJson.cs) and caches the SkeletonData read from it.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        // Resources path without extension, e.g. "Spine/girls" for Assets/Resources/Spine/girls.json.
        public string skeletonJSON;

        private SkeletonData m_skeletonData;

        public SkeletonData GetSkeletonData()
        {
            if (m_skeletonData != null) return m_skeletonData;
            string file = Application.dataPath + "/Resources/" + skeletonJSON + ".json";
            if (string.IsNullOrEmpty(skeletonJSON) || !System.IO.File.Exists(file))
            {
                Debug.LogError("Missing SkeletonData source: " + file);
                return null;
            }
            m_skeletonData = SkeletonJson.ReadSkeletonData(file);
            return m_skeletonData;
        }

        // Drops the cached data; the next GetSkeletonData reads the file again. Skeletons already
        // built keep the data they were built from.
        public void Clear()
        {
            m_skeletonData = null;
        }
    }
}
