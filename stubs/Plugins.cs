// Stand-ins for the Unity plug-ins that no registry serves: TextMesh Pro's text, Spine's animated
// skeleton (an asset and the graphic that shows it) and the progress bar. They keep what they show.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text = string.Empty;
    }
}

namespace Spine.Unity
{
    public class SkeletonDataAsset : Object
    {
    }

    public class SkeletonGraphic : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public SkeletonDataAsset SkeletonDataAsset => skeletonDataAsset;

        public void Initialize(bool overwrite)
        {
        }
    }
}

namespace ProgressBar
{
    public class ProgressBarBehaviour : MonoBehaviour
    {
        public float Value { get; set; }
        public void SetInitValue(float value) => Value = value;
    }
}
