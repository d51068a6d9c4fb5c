/*
 * Shows the text given with OnLoadingStart and hides on OnLoadingEnd. It starts out hidden.
 */
using UnityEngine;
using TMPro;

public class LoadingView : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI loadingText;

    void Start()
    {
        ApplicationEvents.OnLoadingStart += ShowLoading;
        ApplicationEvents.OnLoadingEnd += HideLoading;
        // It subscribes before hiding, since the static events keep their handlers while the
        // object is inactive.
        HideLoading();
    }

    private void OnDestroy()
    {
        ApplicationEvents.OnLoadingStart -= ShowLoading;
        ApplicationEvents.OnLoadingEnd -= HideLoading;
    }

    private void ShowLoading(string text)
    {
        loadingText.text = text;
        gameObject.SetActive(true);
    }

    private void HideLoading()
    {
        gameObject.SetActive(false);
    }
}
