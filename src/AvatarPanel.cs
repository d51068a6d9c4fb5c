/*
 * Maps avatar indices to player sprites and Spine skeleton data, with -1 standing for the
 * computer's sprite.
 */
using UnityEngine;
using Spine.Unity;

public class AvatarPanel : Singleton<AvatarPanel>
{
    [SerializeField]
    private Sprite[] avatars;
    [SerializeField]
    private Sprite computerAvatar;
    [SerializeField]
    private SkeletonDataAsset[] avatarSkeletons;
    public SkeletonDataAsset computerSkeletonData;

    /// <summary>
    /// Index -1 is the computer's avatar.
    /// </summary>
    public Sprite GetAvatar(int index)
    {
        return index == -1 ? computerAvatar : avatars[index];
    }

    /// <summary>
    /// There is no -1 case here; the computer's skeleton comes from computerSkeletonData instead.
    /// </summary>
    public SkeletonDataAsset GetAvatarSkeletonData(int index)
    {
        return avatarSkeletons[index];
    }
}
