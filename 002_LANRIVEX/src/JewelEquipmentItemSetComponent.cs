/*
 * Shows the item whose jewels are being edited, with its icon, name and class sprite, and forwards
 * its change and detail buttons. SetupByGameObjectData binds widgets by art name and attaches an
 * item icon under node0. UpdateUI fills them from an ItemInfo. Button clicks play a sound and then
 * call OnChange or OnDetail, which the owner assigns.
 */
using UnityEngine;
using Jewel = LANRIVEX.Tables.Jewel;

/// <summary>
/// スロットの上に表示している、「装備中」の表示部分の制御.
/// アイテムのアイコンとか、装備を変えるのはこのコンポーネントが担当.
/// </summary>
public class JewelEquipmentItemSetComponent : GameObjectListComponentBase
{
	UILabel itemName;
	UISprite classIcon;
	ItemIconComponent itemIcon;
	public UIButton changeButton;
	public UIButton detailButton;
	public UISprite detailIcon;

	ItemInfo currentItemInfo;

	public System.Action OnChange;
	public System.Action OnDetail;

	/// <summary>
	/// Artデータによるセットアップ
	/// </summary>
	protected override void SetupByGameObjectData( GameObjectData obj )
	{
		base.SetupByGameObjectData( obj );

		switch ( obj.name )
		{
		case "text0":
			itemName = obj.GetComponent<UILabel>();
			break;
		case "icon0":
			classIcon = obj.GetComponent<UISprite>();
			break;
		case "icon1":
			detailIcon = obj.GetComponent<UISprite>();
			break;
		case "node0":
			// node0 only holds the item icon prefab, which is added as its child.
			var iconObj = NGUITools.AddChild( obj.obj, ItemIconComponent.ItemIconPrefab );
			itemIcon = iconObj.AddComponent<ItemIconComponent>();
			break;
		case "button0":
			changeButton = obj.GetComponent<UIButton>();
			EventDelegate.Add( changeButton.onClick, PushChange );
			break;
		case "button1":
			detailButton = obj.GetComponent<UIButton>();
			EventDelegate.Add( detailButton.onClick, PushDetail );
			break;
		}
	}

	public void UpdateUI( ItemInfo iteminfo )
	{
		// A null item changes nothing, so the previous icon, name and class sprite stay on screen.
		if ( iteminfo != null )
		{
			currentItemInfo = iteminfo;
			itemIcon.Initialize( currentItemInfo );
			itemName.text = currentItemInfo.Master.name_str_id;
			// The sprite name is built from the class code cast to a byte. For example, code 3
			// gives txt_job_3.
			classIcon.spriteName = string.Format( "txt_job_{0}", (byte)currentItemInfo.Master.GetClassCode() );
		}
	}

	/// <summary>
	/// 交換ボタンを押した時の処理.
	/// </summary>
	void PushChange()
	{
		G.audioManager.PlaySE( (ushort)1002, eSOUNDPRIORITY.SYSTEM_SE );
		OnChange();
	}

	/// <summary>
	/// 詳しく見るボタンを押したときの処理.
	/// </summary>
	void PushDetail()
	{
		G.audioManager.PlaySE( (ushort)1002, eSOUNDPRIORITY.SYSTEM_SE );
		OnDetail();
	}
}
