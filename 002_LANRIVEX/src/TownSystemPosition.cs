using UnityEngine;

/// <summary>
/// A place of a system character (the navigator) in the town, and the prefab standing there.
/// </summary>
[System.Serializable]
public class TownSystemPosition
{
    public string prefabName;
    public Vector2 posXZ;
    public float rotY;
}
