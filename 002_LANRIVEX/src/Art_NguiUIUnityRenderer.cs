using UnityEngine;

/// <summary>
/// Draws a Unity renderer (a model or particle inside the UI) at a depth among the NGUI widgets.
/// Art_Assign_NguiUIUnityRenderer adds it.
/// </summary>
public class Art_NguiUIUnityRenderer : MonoBehaviour
{
    public int depth;
    public bool allowSharedMaterial;
}
