// Stand-in for TextMeshPro (TMPro): the text and dropdown members the game's scripts call.
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : Graphic
    {
        public string text = "";
    }

    /// <summary>
    /// -1 stands for no selection.
    /// </summary>
    public class TMP_Dropdown : UnityEngine.MonoBehaviour
    {
        public int value;
    }
}
