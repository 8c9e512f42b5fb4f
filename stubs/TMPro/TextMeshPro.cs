// Stand-in for the TextMesh Pro package: text components whose text shows in the engine stand-in's screen dump.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : MonoBehaviour, IScreenText
    {
        public string text;

        public string ScreenText { get { return text; } }
    }

    public class TextMeshProUGUI : MonoBehaviour, IScreenText
    {
        public string text;

        public string ScreenText { get { return text; } }
    }
}
