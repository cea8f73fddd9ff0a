/*
 * Builds a GUI-layer holder for jewel base selection icons that keeps a tap callback and reapplies
 * it to the icon each time OnReplaceItemIcon runs.
 */
using UnityEngine;

/// <summary>
/// Jewel台座選択用のアイテムアイコンコンポーネント
/// </summary>
public class JewelBaseSelectItemIconComponent : RecyclableItemIconComponent
{
	System.Action<ItemInfo> OnTapItemButton;


	public static JewelBaseSelectItemIconComponent GenerateIcon( System.Action<ItemInfo> onTapItemButton )
	{
		var obj = new GameObject( "JewelBaseSelectItemIconComponent" );
		ChangeLayer.Change( obj, ChangeLayer.eLAYER.GUI, false );
		var recycle = obj.AddComponent<JewelBaseSelectItemIconComponent>();
		recycle.OnTapItemButton = onTapItemButton;
		return recycle;
	}


	protected override void OnReplaceItemIcon()
	{
		// The callback given to GenerateIcon is copied onto the current Icon, so a replaced icon
		// still reports taps to that handler.
		Icon.OnTapItemButton = OnTapItemButton;
	}
}
