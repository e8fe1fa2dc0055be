// Stand-in for TextMeshPro's UI text (not the real asset): only what the game's scripts and the host example use.
using UnityEngine;

namespace TMPro
{
    /// <summary>Holds the text it was given; nothing is rendered.</summary>
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text { get; set; } = "";

        public void SetText(string sourceText)
        {
            text = sourceText;
        }
    }
}
