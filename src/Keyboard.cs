/*
 * Keeps the typed text in one TextMeshPro field and has GameManager recheck the bonus after each
 * added or removed letter.
 */
using UnityEngine;
using TMPro;

/// <summary>
/// The on-screen keyboard and the field it types into.
/// </summary>
public class Keyboard : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI field;

    public void AddLetter(string letter)
    {
        field.text += letter;
        GameManager.Instance.CheckBonus();
    }

    public void RemoveLetter()
    {
        // On an empty field nothing is removed, but the bonus is still rechecked.
        if (field.text.Length > 0)
        {
            field.text = field.text.Remove(field.text.Length - 1);
        }
        GameManager.Instance.CheckBonus();
    }

    public string GetText()
    {
        return field.text;
    }

    public void ClearField()
    {
        field.text = string.Empty;
    }
}
