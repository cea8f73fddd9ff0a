using UnityEngine;

/// <summary>
/// A 3D text with an outline, as the name plates of lobby characters. The renderer draws it.
/// </summary>
public class OutlineTextMesh : MonoBehaviour
{
    public string text;
    public Color mainColor = Color.white;
    public Color outlineColor = Color.black;
}
