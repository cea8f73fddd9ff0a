/*
 * Extends the jewel detail view with three buttons. Each click plays a sound and then calls
 * OnPushEnhance, OnPushButton1 or OnPushEquip. The two SetData variants decide which buttons are
 * enabled for an equipped jewel or for an inventory jewel, and then fill the inherited detail
 * view.
 */
using UnityEngine;

/// <summary>
/// 宝石詳細コンポーネントを持った、強化画面や入手画面で使用するボタン付きのコンポーネント.
/// </summary>
public class JewelDetailForSocketComponent : JewelDetailComponent
{
	UIButton button0;
	UIButton button1;
	UIButton button2;
	public System.Action OnPushEnhance;
	public System.Action OnPushButton1;
	public System.Action OnPushEquip;

	/// <summary>
	/// Artデータによるセットアップ
	/// </summary>
	protected override void SetupByGameObjectData( GameObjectData obj )
	{
		base.SetupByGameObjectData( obj );

		// Runs after the base setup, so the detail widgets and the buttons are bound from the same
		// art list.
		switch ( obj.name )
		{
		case "button0":
			button0 = obj.GetComponent<UIButton>();
			EventDelegate.Add( button0.onClick,
				() =>
				{
					G.audioManager.PlaySE( (ushort)1002, eSOUNDPRIORITY.SYSTEM_SE );
					OnPushEnhance();
				} );
			break;
		case "button1":
			button1 = obj.GetComponent<UIButton>();
			EventDelegate.Add( button1.onClick,
				() =>
				{
					G.audioManager.PlaySE( (ushort)1002, eSOUNDPRIORITY.SYSTEM_SE );
					OnPushButton1();
				} );
			break;
		case "button2":
			button2 = obj.GetComponent<UIButton>();
			EventDelegate.Add( button2.onClick,
				() =>
				{
					G.audioManager.PlaySE( (ushort)1002, eSOUNDPRIORITY.SYSTEM_SE );
					OnPushEquip();
				} );
			break;
		}
	}

	public void SetDataForEquiped( JewelInfo jewel )
	{
		// For an equipped jewel, button0 needs CanLevelUp and button1 needs CanRemove. button2
		// keeps whatever state it already had.
		button0.isEnabled = ( jewel != null && jewel.CanLevelUp() );
		button1.isEnabled = ( jewel != null && jewel.CanRemove() );

		base.SetData( jewel );
	}

	public void SetDataForInvenory( JewelInfo jewel )
	{
		button0.isEnabled = ( jewel != null &&jewel.CanLevelUp() );
		// From the inventory, button1 and button2 share one rule: the jewel must be neither a
		// random jewel nor equipped. A null jewel disables all three.
		button1.isEnabled = ( jewel != null &&!jewel.Master.IsRandomJewel && !jewel.IsEquip);
		button2.isEnabled = ( jewel != null &&!jewel.Master.IsRandomJewel && !jewel.IsEquip);
		
		base.SetData( jewel );
	}
}
