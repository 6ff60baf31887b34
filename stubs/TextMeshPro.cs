// Stand-in of TextMesh Pro: a UI text and a dropdown.
using UnityEngine;

namespace TMPro;

public class TextMeshProUGUI : MonoBehaviour { public string text; }
public class TMP_Dropdown : MonoBehaviour { public int value; }
