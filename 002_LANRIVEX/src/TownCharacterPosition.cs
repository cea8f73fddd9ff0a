using UnityEngine;

/// <summary>
/// A place where a player character stands in the town: position on the ground (x, z) and turn.
/// </summary>
[System.Serializable]
public class TownCharacterPosition
{
    public Vector2 posXZ;
    public float rotY;
}
