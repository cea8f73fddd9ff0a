using UnityEngine;

/// <summary>
/// The arc the renderer draws from the acting character to its target in battle.
/// </summary>
public class Art_TargetLine : MonoBehaviour
{
    public GameObject startNode;
    public GameObject endNode;
    public float arcHeight;
}
