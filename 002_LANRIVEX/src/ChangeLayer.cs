using UnityEngine;

/// <summary>
/// Sets Unity layers by number; eLAYER names the numbers this project uses, and any int 0..31 also
/// works through the int overload.
/// </summary>
public class ChangeLayer
{
	/// <summary>
	/// レイヤー番号指定方式
	/// </summary>
	public enum eLAYER
	{
		DEFAULT		= 0,
		GUI			= 8,
		BACKGROUND	= 9,
		PLAYER		= 10,
		ENEMY		= 11,
		EFFECTS		= 12,
		FOREGROUND	= 13,
		CUTIN		= 18,
		OBJECTHIDE	= 30,
	}





	/// <summary>
	/// レイヤー変更
	/// </summary>
	/// <param name="obj">オブジェクト</param>
	/// <param name="layer">レイヤー番号</param>
	/// <param name="isIncludeChildlen">子供もレイヤー変更するならtrue</param>
	public static void Change(GameObject obj, eLAYER layer, bool isIncludeChildlen = false)
	{
		Change(obj, (int)layer, isIncludeChildlen);
	}

	/// <summary>
	/// レイヤー変更
	/// </summary>
	/// <param name="obj">オブジェクト</param>
	/// <param name="layer">レイヤー番号</param>
	/// <param name="isIncludeChildlen">子供もレイヤー変更するならtrue</param>
	public static void Change(GameObject obj, int layer, bool isIncludeChildlen = false)
	{
		// Child lookup includes obj itself and skips inactive children, so inactive children keep
		// their old layer.
		if (isIncludeChildlen)
		{
			var trans = obj.GetComponentsInChildren<Transform>();
			foreach(var t in trans)
			{
				t.gameObject.layer = layer;
			}
		}

		obj.layer = layer;
	}
}
