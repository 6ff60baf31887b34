// Stand-in of TextMesh Pro (TMPro): a UI text and a dropdown holding their values.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour { public string text; }
    public class TMP_Dropdown : MonoBehaviour { public int value; }
}
