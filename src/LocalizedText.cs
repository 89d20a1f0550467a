/*
 * On Start, replaces the sibling Text component's content with the localized string for textKey,
 * optionally in upper case.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizedText : MonoBehaviour
{
    [SerializeField]
    private bool ToUpper;
    [SerializeField]
    private string textKey;

    private void Start()
    {
        string text = Localizator.GetTextValue(textKey);
        if (ToUpper)
        {
            text = text.ToUpper();
        }
        GetComponent<Text>().text = text;
    }
}
