using UnityEngine;

/// <summary>
/// 名前付きの色 (Art_GParams の色リストの一項目)
/// </summary>
[System.Serializable]
public class ColorData
{
	public string name;
	public Color color;

	/// <summary>
	/// NGUI の色指定タグ "[RRGGBB]"
	/// </summary>
	public string ToNGUILabelColorCode
	{
		get
		{
			return string.Format( "[{0:X2}{1:X2}{2:X2}]", Mathf.RoundToInt( color.r * 255f ), Mathf.RoundToInt( color.g * 255f ), Mathf.RoundToInt( color.b * 255f ) );
		}
	}
}
