/*
 * On each enable, fills its text with the game's used words, comma-separated.
 */
using UnityEngine;
using TMPro;

public class WordListView : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI wordsText;

    void OnEnable()
    {
        wordsText.text = string.Join(", ", GameManager.Instance.GetUsedWordList());
    }
}
