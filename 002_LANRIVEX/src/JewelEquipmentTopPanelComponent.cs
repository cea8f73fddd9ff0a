/*
 * Runs the fixed top area of the jewel equip screen: item detail, socket view, detail of the
 * selected equipped jewel, inventory count, a row of series filter icons, and open and close
 * tweens. SetupByGameObjectData builds these parts from art names. Open wires the child callbacks,
 * refreshes through UpdateUI, plays the open tween and selects a socket at the end of the frame.
 * User actions leave through the public callbacks. UpdateUI also recounts unequipped jewels per
 * series for every series icon.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UniLinq;
using Jewel = LANRIVEX.Tables.Jewel;

/// <summary>
/// 宝石装備画面のトップに固定する要素群を実装しているコンポーネント
/// </summary>
public class JewelEquipmentTopPanelComponent : GameObjectListComponentBase
{
	public static string GetPrefabPath { get { return "UI/Common/Component/pre_Pnl_GemTop"; } }

	#region [public]変数

	public ItemJewelDetailComponent ItemDetail;

	public JewelSocketViewComponent JewelSocketView;

	public JewelDetailForSocketComponent selectedEquipmentedJewelDetail;

	public enum AnimationType : int
	{
		Open,
		Close,
	}

	#endregion

	#region コールバック関数
	public System.Action OnJewelSell;
	public System.Action<JewelInfo> OnSelectEquipmentedJewel;
	public System.Action OnItemChange;
	public System.Action OnItemDetail;
	public System.Action OnPushFilter;
	public System.Action<Jewel.eSeries> OnPushSeries;
	#endregion

	#region プライベート変数

	ItemInfo selectedItem;

	/// <summary>
	/// Filled from tween0 and tween1. Open and Close index this dictionary directly, so both
	/// entries must exist. A second tween0 or tween1 would throw in Add.
	/// </summary>
	Dictionary<AnimationType, Art_UIPlayTweens> animations = new Dictionary<AnimationType, Art_UIPlayTweens>();

	UIScrollView scrollview;
	UIGrid jewelSeriesGrid;
	Dictionary<Jewel.eSeries, JewelSeriesIconComponent> seriesIcons = new Dictionary<Jewel.eSeries, JewelSeriesIconComponent>();

	#endregion
	

	protected override void SetupByGameObjectData( GameObjectData obj )
	{
		base.SetupByGameObjectData( obj );

		switch ( obj.name )
		{
		case "list0":
			{
				var rootList = obj.GetComponent<Art_GameObjectList>();

				// 装備画面の上
				GameObjectExtensions.DestroyAllChildren( rootList.FindByName( "node0" ) );
				// The node is emptied first, so the new item detail is its only child.
				ItemDetail = ItemJewelDetailComponent.Instantiate( rootList.FindByName( "node0" ) );
				ItemDetail.Initialize( ItemJewelDetailComponent.eUIType.ItemInfo, true );
				
				JewelSocketView = JewelSocketViewComponent.InstantiateComponent( rootList.FindByName( "node1" ) );
				// The nested list0 becomes the detail of whichever equipped jewel is tapped in the
				// socket view.
				selectedEquipmentedJewelDetail = rootList.FindByName( "list0" ).AddComponent<JewelDetailForSocketComponent>();
			}
			break;
		case "list1":
			{
				AttachBottomItems( obj.GetComponent<Art_GameObjectList>() );
			}
			break;
		case "tween0":
			animations.Add( AnimationType.Open, obj.GetComponent<Art_UIPlayTweens>() );
			animations[AnimationType.Open].AttachTweenObserver();
			break;
		case "tween1":
			animations.Add( AnimationType.Close, obj.GetComponent<Art_UIPlayTweens>() );
			animations[AnimationType.Close].AttachTweenObserver();
			break;
		}
	}

	void AttachBottomItems( Art_GameObjectList rootList )
	{
		// Inside list1, the nested list0 holds the held-count and limit labels, which
		// JewelInventoryCountComponent keeps updated from then on.
		var listRoot = rootList.FindByName( "list0" ).GetComponent<Art_GameObjectList>();

		var countComponent = listRoot.gameObject.AddComponent<JewelInventoryCountComponent>();
		countComponent.Initialize( listRoot.FindByName( "text0" ).GetComponent<UILabel>(), listRoot.FindByName( "text1" ).GetComponent<UILabel>() );


		scrollview = rootList.FindByName( "scrollview" ).GetComponent<UIScrollView>();
		jewelSeriesGrid = rootList.FindByName("grid").GetComponent<UIGrid>();
		// Series icons are created by a coroutine one frame later, so seriesIcons stays empty
		// until it has run.
		StartCoroutine( AttachJewelSeriesButton( jewelSeriesGrid ) );


		var buttonSale = rootList.FindByName( "button1" ).GetComponent<UIButton>();
		EventDelegate.Add( buttonSale.onClick, PushJewelSale );
	}

	/// <summary>
	/// 属性を選択するためのアイコンをセットする
	/// </summary>
	IEnumerator AttachJewelSeriesButton( UIGrid rootGrid )
	{
		// リンク切れ対策に破棄する
		rootGrid.gameObject.DestroyAllChildren();

		// 名前順にソートする
		rootGrid.sorting = UIGrid.Sorting.Alphabetic;
		yield return null;

		// アクティブなアイコンを取得する
		var activeSeries = Jewel.GetActiveJewelSeries();
		// オブジェクトを生成する
		var prefab = JewelSeriesIconComponent.GetPrefab;
		for ( int i = 0; i < activeSeries.Count; ++i )
		{
			var icon = Instantiate( prefab ) as GameObject;
			// Instantiated copies share one name prefix, so a zero-padded index such as (03) makes
			// alphabetic grid sorting follow the activeSeries order for indexes 00 to 99.
			icon.name += "(" + i.ToString( "00" ) + ")";
			var seriesIcon = icon.AddComponent<JewelSeriesIconComponent>();
			seriesIcon.transform.SetParentAndReset( rootGrid.transform );
			// The series passed to OnPushSeries comes from the icon, which receives it through the
			// Setup call in UpdateUI.
			seriesIcon.OnPush = ( Jewel.eSeries series ) =>
			{
				OnPushSeries( series );
			};
			// Keyed by series, so UpdateUI can recount per series. A repeated series in
			// activeSeries would throw here.
			seriesIcons.Add( activeSeries[i], seriesIcon );
		}
		rootGrid.Reposition();
	}

	public void UpdateUI( ItemInfo iteminfo )
	{
		// Stored so RefreshUI can redraw the item detail without being handed the item again.
		selectedItem = iteminfo;

		if ( ItemDetail != null )
		{
			ItemDetail.UpdateUI( iteminfo );
		}

		// 宝石装備の更新
		if ( JewelSocketView != null && iteminfo != null )
		{
			JewelSocketView.UpdateSocketView( iteminfo );
		}
		else
		{
			JewelSocketView.EmptyUI();
		}

		// 属性を選択するためのボタンの情報を更新する
		foreach ( var pairData in seriesIcons )
		{
			// この個数は装備中の宝石は含まないことに注意
			int hasCount = 0;
			// Each series walks the whole inventory and compares series as a byte. For example, 5
			// series and 200 jewels make 1000 checks per call.
			G.JewelInventory.Inventory.ForEach( ( jewel ) =>
			{
				if ( !jewel.IsEquip && jewel.Master.series == (byte)pairData.Key )
				{
					++hasCount;
				}
			} );
			pairData.Value.Setup( pairData.Key, hasCount );
		}
	}

	public void RefreshUI( JewelInfo jewel )
	{
		// 宝石装備の更新
		if ( ItemDetail != null )
		{
			ItemDetail.UpdateUI( selectedItem );
		}

		// Only the item detail and the equipped-jewel detail are redrawn, using equipped-mode
		// button rules. Socket view and series counts are left unchanged.
		selectedEquipmentedJewelDetail.SetDataForEquiped( jewel );
	}

	public void Open( ItemInfo selectedItem, int defaultSelectedIndex )
	{
		gameObject.SetActive( true );

		this.selectedItem = selectedItem;

		// These handlers are reassigned on every Open, so repeated opens replace them rather than
		// stacking.
		JewelSocketView.OnTapSlot = ( info ) =>
		{
			PushSelectEquipedJewelIcon( info );
		};

		ItemDetail.OnItemChange = () =>
		{
			OnItemChange();
		};
		
		ItemDetail.OnItemDetail = () =>
		{
			OnItemDetail();
		};

		UpdateUI( selectedItem );
		animations[AnimationType.Open].Play();

		// Socket selection waits for the end of the frame, after UpdateUI has filled the sockets
		// above.
		StartCoroutine( SetupSlot( defaultSelectedIndex ) );
	}

	public void Close()
	{
		// The panel is deactivated only in the callback handed to the close tween, not right away.
		animations[AnimationType.Close].Play( () =>
		{
			gameObject.SetActive( false );
		} );
	}

	System.Collections.IEnumerator SetupSlot( int index )
	{
		yield return new WaitForEndOfFrame();

		JewelSocketView.SelectSocketToggle( index );
	}

	void PushJewelSale()
	{
		G.audioManager.PlaySE( (ushort)1002, eSOUNDPRIORITY.SYSTEM_SE );
		OnJewelSell();
	}

	void PushSelectEquipedJewelIcon( JewelInfo jewel )
	{
		// The local detail is updated before the outside handler runs, so CurrentJewelInfo already
		// holds the tapped jewel.
		selectedEquipmentedJewelDetail.SetData( jewel );
		OnSelectEquipmentedJewel( jewel );
	}
}
