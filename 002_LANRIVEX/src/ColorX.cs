using UnityEngine;

/// <summary>
/// Colour helpers for NGUI text.
/// </summary>
public static class ColorX
{
    /// <summary>
    /// The colour as "RRGGBB", for NGUI colour tags such as "[RRGGBB]".
    /// </summary>
    public static string RGBToHex(Color color)
    {
        return ToByte(color.r).ToString("X2") + ToByte(color.g).ToString("X2") + ToByte(color.b).ToString("X2");
    }

    static byte ToByte(float value)
    {
        return (byte)Mathf.RoundToInt(Mathf.Clamp01(value) * 255f);
    }
}
