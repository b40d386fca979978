// Stand-in for the Spine runtime (spine-unity, old API in the global namespace): holds the skeleton
// asset and the looping track-0 animation by name; it draws nothing.
using UnityEngine;

public class SkeletonDataAsset : ScriptableObject
{
}

public class SkeletonAnimation : MonoBehaviour
{
    public SkeletonDataAsset skeletonDataAsset;

    [SerializeField]
    private string _animationName = string.Empty;

    /// <summary>The looping animation on track 0; "" clears the track.</summary>
    public string AnimationName
    {
        get { return _animationName; }
        set { _animationName = value ?? string.Empty; }
    }

    /// <summary>Rebuilds the skeleton from skeletonDataAsset, keeping the starting animation.</summary>
    public void Reset()
    {
        AnimationName = _animationName;
    }

    /// <summary>Advances the animation state; nothing is drawn here.</summary>
    public void Update()
    {
    }
}
