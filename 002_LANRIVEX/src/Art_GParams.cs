using LANRIVEX.View;
using LANRIVEX.Task;
using UnityEngine;

/// <summary>
/// Art parameters of the game, set in the inspector of the scene object "ArtParams": the named
/// colours, camera shakes, character masks and the arena camera offsets.
/// </summary>
public class Art_GParams : MonoBehaviour
{
    public ColorData[] CharacterNameColor;
    public ColorData[] ChatColor;
    public ColorData[] BackGroundColor;
    public ColorData[] OtherColor;

    public ShakeData[] ShakeInfo;

    public CharacterMaskEffect[] CharacterMask;
    public CharacterMaskEffect[] EnemyMask;

    public ArenaOffsetPos ArenaCameraOffset_targetBlue;
    public ArenaOffsetPos ArenaCameraOffset_targetRed;
    public float ArenaArcHeightBlue;
    public float ArenaArcHeightRed;

    /// <summary>
    /// The colour of the list with the name, or null when there is none.
    /// </summary>
    public static ColorData FindColorData(ColorData[] colors, string name)
    {
        foreach (ColorData data in colors)
        {
            if (data.name == name)
            {
                return data;
            }
        }
        return null;
    }

    public ColorData FindOtherColorData(string name)
    {
        return FindColorData(OtherColor, name);
    }
}
