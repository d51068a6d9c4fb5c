/*
 * A points popup for a finished turn. ShowPopup fills in the name, the turn's points and the
 * total, loads the avatar skeleton and returns how long the popup stays. It hides on
 * OnHidePointsPopup, so hiding it is left to whoever raises that event.
 */
using UnityEngine;
using Spine.Unity;
using TMPro;

public class Popup : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI playerNameText;
    [SerializeField]
    private TextMeshProUGUI pointsText;
    [SerializeField]
    private TextMeshProUGUI totalPointsText;
    [SerializeField]
    private SkeletonGraphic playerAvatar;

    /// <summary>
    /// Every ShowPopup call returns this fixed two seconds.
    /// </summary>
    private readonly float showTime = 2f;

    void Start()
    {
        ApplicationEvents.OnHidePointsPopup += HidePopup;
        HidePopup();
    }

    private void OnDestroy()
    {
        ApplicationEvents.OnHidePointsPopup -= HidePopup;
    }

    /// <summary>
    /// Shows the points of a turn and returns the seconds the popup stays.
    /// </summary>
    public float ShowPopup(string name, int points, int totalPoints, SkeletonDataAsset skeletonDataAsset)
    {
        gameObject.SetActive(true);
        playerNameText.text = name;
        pointsText.text = "+" + points;
        totalPointsText.text = "Points: " + totalPoints;
        playerAvatar.skeletonDataAsset = skeletonDataAsset;
        // Initialize(true) rebuilds the skeleton so the newly assigned data asset replaces the one
        // shown before.
        playerAvatar.Initialize(true);
        return showTime;
    }

    private void HidePopup()
    {
        gameObject.SetActive(false);
    }
}
