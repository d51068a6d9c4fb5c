/*
 * Listens for OnShowErrorMessage, fills in the title and message, and shows itself. Close hides it
 * and raises OnViewChange with the view that was stored when it was shown.
 */
using UnityEngine;
using TMPro;

/// <summary>
/// Shows an error over the current view; closing it opens the view it was given.
/// </summary>
public class ErrorMessageView : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI titleText;
    [SerializeField]
    private TextMeshProUGUI messageText;

    private ViewList.ViewType returnView;

    void Start()
    {
        ApplicationEvents.OnShowErrorMessage += ShowErrorMessage;
        // It is hidden only after subscribing, and the static event keeps the handler while the
        // object is inactive, so a later error still shows it.
        gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
        ApplicationEvents.OnShowErrorMessage -= ShowErrorMessage;
    }

    private void ShowErrorMessage(string title, string message, ViewList.ViewType viewToReturn)
    {
        titleText.text = title;
        messageText.text = message;
        returnView = viewToReturn;
        gameObject.SetActive(true);
    }

    public void Close()
    {
        AudioManager.Instance.PlayClick();
        gameObject.SetActive(false);
        ApplicationEvents.OnViewChange(returnView);
    }
}
