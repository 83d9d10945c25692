/*
 * Replaces the attached Text's font with entry 1 of the current language's font list and applies
 * that language's line spacing at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class FontSetter : MonoBehaviour
{
    private Text text;

    private void Start()
    {
        text = this.GetComponent<Text>();
        text.font = LanguageInfo.Language.FontList[1];
        text.lineSpacing = LanguageInfo.Language.LineSpacing;
    }
}
