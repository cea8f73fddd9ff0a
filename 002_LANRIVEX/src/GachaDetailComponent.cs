/*
 * Builds a gacha detail panel that shows per-rarity draw rates and an item lineup grouped by
 * rarity, merged from one or more GachaInfo entries. SetupByGameObjectData captures the header
 * labels, close button, scroll view, row roots, blocker and tweens by child name, and
 * InitializeAfterSetupGameObjectList then hides the panel. Setup merges and de-duplicates the
 * lotteries and items, and hands them to SetLottery and SetLineupList. Those methods fill a pool
 * of row objects that only grows, hide any unused rows, and start coroutines that stack the
 * visible rows one frame later. Open plays the open tween, and the close button plays the close
 * tween and hides the panel when it ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LANRIVEX.Api;
using LANRIVEX.Tables;

public class GachaDetailComponent : GameObjectListComponentBase
{
	UIScrollView scrollView;
	GameObject emissionRoot;
	GameObject lineupRoot;
	GameObject collision;

	/// <summary>
	/// Filled from the tween0 and tween1 entries. Open and PushClose index it directly, so both
	/// keys must be registered. A second entry with the same name would make Add throw.
	/// </summary>
	Dictionary<eANIMATION,Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();

	/// <summary>
	/// Row pools for the two lists. Each Setup call reuses rows by index, so rows created earlier
	/// are updated or hidden rather than destroyed.
	/// </summary>
	List<UILotteryDisplay> LotteryObjects = new List<UILotteryDisplay>();
	List<UILineupDisplay> LineupObjects = new List<UILineupDisplay>();

	protected override void SetupByGameObjectData( GameObjectData obj )
	{
		base.SetupByGameObjectData( obj );
		
		switch( obj.name ) 
		{
		case "text0":
			UILabel labelHeaderText0 = obj.obj.GetComponent<UILabel>();
			labelHeaderText0.text = LANRIVEX.Tables.String.ConvertString(357681);
			break;
		case "text1":
			UILabel labelHeaderText1 = obj.obj.GetComponent<UILabel>();
			labelHeaderText1.text = LANRIVEX.Tables.String.ConvertString(95567);
			break;
		case "text2":
			UILabel labelHeaderText2 = obj.obj.GetComponent<UILabel>();
			labelHeaderText2.text = LANRIVEX.Tables.String.ConvertString(95568);
			break;
		case "text3":
			UILabel labelHeaderText3 = obj.obj.GetComponent<UILabel>();
			labelHeaderText3.text = LANRIVEX.Tables.String.ConvertString(95569);
			break;
		case "text4":
			UILabel labelHeaderText4 = obj.obj.GetComponent<UILabel>();
			labelHeaderText4.text = LANRIVEX.Tables.String.ConvertString(95570);
			break;

		case "button0":
			UIButton button		 = obj.obj.GetComponent<UIButton>();
			EventDelegate.Add( button.onClick, PushClose );
			button.gameObject.AddComponent<UIBackKeyEventComponent>();
			break;
		case "scrollview" :
			scrollView = obj.obj.GetComponent<UIScrollView>();
			break;
		case "pos0":
			emissionRoot = obj.obj;
			// Empties the root so that it holds only rows that SetLottery instantiates and tracks
			// in LotteryObjects.
			emissionRoot.gameObject.DestroyAllChildren();
			break;
		case "pos1":
			lineupRoot = obj.obj;
			lineupRoot.gameObject.DestroyAllChildren();
			break;
		case "collision" :
			collision = obj.obj;
			break;

		case "tween0" :
			anim.Add( eANIMATION.OPEN , obj.obj.GetComponent<Art_UIPlayTweens>() );		
			anim[eANIMATION.OPEN].AttachTweenObserver();
			break;
		case "tween1" :
			anim.Add( eANIMATION.CLOSE , obj.obj.GetComponent<Art_UIPlayTweens>() );		
			anim[eANIMATION.CLOSE].AttachTweenObserver();
			break;
		}
	}

	/// <summary>
	/// The panel stays hidden until Setup activates it.
	/// </summary>
	protected override void InitializeAfterSetupGameObjectList()
	{
		gameObject.SetActive( false );
	}

	enum eANIMATION 
	{
		OPEN,
		CLOSE,
	}

	public void Setup ( List<GachaInfo> infos )
	{
		// Activation comes first because the StartCoroutine calls made later in SetLottery and
		// SetLineupList need an active GameObject.
		gameObject.SetActive( true );

		//排出割合情報生成
		List<GachaLottery> lotteries = new List<GachaLottery>();
		//ラインナップリスト生成
		List<GachaItem> gachaItems = new List<GachaItem>();
		foreach( var info in infos ) 
		{
			//重複を排除しながら追加
			foreach( GachaLottery lottery in info.Lotteries )
			{				
				// Lotteries are unique by FilterType and the first occurrence wins. If two
				// GachaInfo entries both carry a normal lottery, only the rates from the earlier
				// entry are shown.
				if(lotteries.Exists(item => item.FilterType == lottery.FilterType) == false)
				{
					lotteries.Add( lottery );
				}
			}				
			
			//重複を排除しながら追加
			foreach( GachaItem gachaItem in info.GachaItems )
			{
				// An item counts as a duplicate only if both its id and its PickupOrder match. The
				// same id with different pickup orders survives here, and SetLineupList collapses
				// it later.
				if(gachaItems.Exists(item => item.MasterItemId == gachaItem.MasterItemId && item.PickupOrder == gachaItem.PickupOrder) == false)
				{
					gachaItems.Add( gachaItem );
				}
			}	
		}

		SetLottery( lotteries );
		SetLineupList( gachaItems );

		// Resets the vertical scroll bar to 0 for the newly built content.
		scrollView.verticalScrollBar.value = 0.0f;
	}

	public void Open ()
	{
		collision.SetActive( true );
		// The collision object is turned on before the tween plays. The callback in PushClose
		// turns it off again.
		anim[eANIMATION.OPEN].Play();
	}

	void PushClose()
	{
		G.audioManager.PlaySE( 1001 , eSOUNDPRIORITY.JINGLE_SE );
	
		// Deactivation waits for the close tween's completion callback, so the panel stays visible
		// while the animation plays.
		anim[eANIMATION.CLOSE].Play( delegate() {

			collision.SetActive( false );
			gameObject.SetActive( false );
		} );
	}

	/// <summary>
	/// Builds one rate row per rarity from the normal lottery and the guaranteed-tier lottery,
	/// sorts the rows by rarity from high to low, and binds them to pooled rows.
	/// </summary>
	void SetLottery( List<GachaLottery> Lotteries )
	{
		List<LotteryDisplayData> lotteryDisplayDatas = new List<LotteryDisplayData>();
		GachaLottery normalGachaLottery = Lotteries.Find( (GachaLottery lottery) => { return lottery.FilterType == Constants.GACHA_LOTTERY_TYPE_NORMAL;} );
		GachaLottery fixdnessGachaLottery = Lotteries.Find( 
		                                                   (GachaLottery lottery) => 
		                                                   { 
															// Both the tier-4 and tier-5 filter types count as
															// the guaranteed column. If both are present,
															// whichever comes first in Lotteries is used.
															return lottery.FilterType == Constants.GACHA_LOTTERY_TYPE_GTEQ_TIER4 || 
																   lottery.FilterType == Constants.GACHA_LOTTERY_TYPE_GTEQ_TIER5;
		                                                   } 
		                                                   );
		// Walks every rarity from N to LL inclusive and looks up a weight for each one in both
		// lotteries.
		for( byte rarity = global::Constants.ITEM_RARITY_N ; rarity <= global::Constants.ITEM_RARITY_LL; rarity++ )
		{
			string rateNormal = null;
			string rateFixdness = null;

			if( normalGachaLottery != null )
			{
				RarityWeight rarityWeight = normalGachaLottery.RarityWeights.Find( ( RarityWeight w) => { return w.Rarity == rarity;} );
				if( rarityWeight != null )
				{
					float percent = rarityWeight.Weight;
					// The weight is shown as a percentage with two decimals, for example a weight
					// of 3 becomes "3.00%".
					rateNormal = percent.ToString( "0.00" ) + "%";
				}

			}
			if( fixdnessGachaLottery != null )
			{
				RarityWeight rarityWeight = fixdnessGachaLottery.RarityWeights.Find( ( RarityWeight w) => { return w.Rarity == rarity;} );
				if( rarityWeight != null )
				{
					rateFixdness = rarityWeight.Weight.ToString( "0.00" ) + "%";
				}
			}

			// A rarity gets a row only if at least one lottery has a weight for it. A missing side
			// is later shown as "-%".
			if( rateNormal != null || rateFixdness != null )
			{
				lotteryDisplayDatas.Add( new LotteryDisplayData( rarity , rateNormal , rateFixdness ) );
			}
		}

		//レアリティの大きいものから先に並ぶようにソート
		lotteryDisplayDatas.Sort( ( LotteryDisplayData x , LotteryDisplayData y ) =>
		 {
			// Sorts in descending order, so the highest rarity goes at the top.
			return ( x.rarity > y.rarity ) ?  -1 : ( x.rarity < y.rarity )  ? 1 : 0;
		 });


		//必要ならば増やす
		GameObject uiItemBaseObj = null;
		// Runs to the larger of the two counts. Rows present in both lists are reused, missing
		// rows are instantiated, and surplus pooled rows are hidden. For example, 3 rates with 5
		// pooled rows updates rows 0 to 2 and hides rows 3 and 4.
		for( int i = 0 ; i < Mathf.Max(lotteryDisplayDatas.Count,LotteryObjects.Count); ++i )
		{
			if( i < lotteryDisplayDatas.Count && i < LotteryObjects.Count )
			{
				LotteryDisplayData data = lotteryDisplayDatas[i];
				LotteryObjects[i].gameObject.SetActive( true );
				SetLotteryInfo( LotteryObjects[i] ,  data );
			}
			else if( LotteryObjects.Count <= i )
			{
				LotteryDisplayData data = lotteryDisplayDatas[i];
				if(uiItemBaseObj == null)
				{
					// The prefab is loaded at most once per call, and only when the pool has to
					// grow.
					uiItemBaseObj = Resources.Load( "UI/Common/Component/pre_Grp_probabilityList" ) as GameObject; 
				}
				GameObject uiItemObj = Instantiate( uiItemBaseObj );
				UILotteryDisplay uiItem = new UILotteryDisplay( uiItemObj.GetComponent< Art_GameObjectList >() ); 
				SetLotteryInfo( uiItem , data  );
				LotteryObjects.Add( uiItem );
				uiItemObj.transform.SetParentAndReset( emissionRoot.transform );
	        }
			else
			{
				LotteryObjects[i].gameObject.SetActive( false );
			}
		}

		StartCoroutine( RepositionLottery() );
	}


	IEnumerator RepositionLottery()
	{
		// Waits one frame before positioning, so the layout runs after this frame's activation and
		// label changes.
		yield return null;

		float positionY = 0.0f;
		for( int i = 0 ; i < LotteryObjects.Count ; ++i )
		{
			// Hidden rows are skipped, so the visible rows stack with no gaps.
			if(LotteryObjects[i].gameObject.activeInHierarchy)
			{	
				LotteryObjects[i].gameObject.transform.localPosition = new Vector3(0.0f,positionY,0.0f);
				// Each row sits below the previous one by its bounce widget's height. With heights
				// of 40, the rows land at y = 0, -40 and -80.
				positionY -= LotteryObjects[i].sizeWidget.height;
			}
		}
	}

	/// <summary>
	/// Holds one rate row. A null rate means that lottery has no weight for this rarity.
	/// </summary>
	class LotteryDisplayData
	{
		public byte rarity ;
		public string normal;
		public string fixdnes;

		public LotteryDisplayData( byte rarity , string normal , string fixdnes  )
		{
			this.rarity = rarity;
			this.normal = normal;
			this.fixdnes = fixdnes;
		}
	}
	/// <summary>
	/// Looks up a pooled row's parts by child name. The "bounce" widget supplies the height that
	/// RepositionLottery uses for stacking.
	/// </summary>
	class UILotteryDisplay
	{
		public GameObject gameObject;
		public UISprite rarityIcon;
		public UILabel normalRateLabel;
		public UILabel fixdnesssRateLabel;
		public UIWidget sizeWidget;

		public UILotteryDisplay( Art_GameObjectList objList )
		{
			this.gameObject = objList.gameObject;
			rarityIcon = objList.FindByName( "icon0" ).GetComponent<UISprite>();

			normalRateLabel = objList.FindByName( "text0" ).GetComponent<UILabel>();
			fixdnesssRateLabel = objList.FindByName( "text1" ).GetComponent<UILabel>();
			var obj = objList.FindByName( "bounce" );
			sizeWidget = obj.GetComponent<UIWidget>();
		}
	}

	void SetLotteryInfo( UILotteryDisplay uiitem , LotteryDisplayData data )
	{
		// The star icon's sprite name is built from the rarity number.
		uiitem.rarityIcon.spriteName = string.Format( "ico_starRankYerrow_{0}" , data.rarity );
		uiitem.normalRateLabel.text = data.normal != null ? data.normal : "-%";
		uiitem.fixdnesssRateLabel.text = data.fixdnes != null ? data.fixdnes : "-%";
	}

	/// <summary>
	/// Groups the items into one entry per display rarity, so each rarity appears once. An item id
	/// appears once within its group. The groups are sorted by rarity from high to low, the items
	/// inside each group by pickup order and then id, and the result is bound to pooled rows.
	/// </summary>
	void SetLineupList( List<GachaItem> GachaItems )
	{
		List<LineupDisplayData> lineupDisplayDatas = new List<LineupDisplayData>();
		for( int i = 0 ; i < GachaItems.Count; ++i )
		{

			byte rarity = global::Constants.ITEM_RARITY_UNKNOWN;
			string itemName = null;
			// A MasterItemId of 0 leaves the rarity unknown, so that item is skipped below.
			if( GachaItems[i].MasterItemId != 0 )
			{
				LANRIVEX.Tables.Item item = new LANRIVEX.Tables.Item( (uint)GachaItems[i].MasterItemId );
				if( item != null )
				{
					rarity = item.DisplayRarity;
					itemName = item.name_str_id;
				}
			}

			if( rarity == global::Constants.ITEM_RARITY_UNKNOWN )
				continue;
			//データが存在していれば取得する
			LineupDisplayData lineupData = lineupDisplayDatas.Find( ( LineupDisplayData lineup ) => { return lineup.rarity == rarity; } );
			if( lineupData == null ) 
			{
				//見つからなければ新規追加
				lineupData = new LineupDisplayData( rarity , new List<GachaItemInfo>(1) );
				lineupDisplayDatas.Add( lineupData );
				lineupData = lineupDisplayDatas.Find( ( LineupDisplayData lineup ) => { return lineup.rarity == rarity; } );
			}
			else
			{
				//既に存在しているものならばチェック
				GachaItemInfo gachaItemInfo = lineupData.items.Find( ( GachaItemInfo item ) => { return item.data.MasterItemId == GachaItems[i].MasterItemId; } );
				if( gachaItemInfo != null )
				{
					//ピックアップ優先度置換チェック
					if( GachaItems[i].PickupOrder != 0 && gachaItemInfo.data.PickupOrder > GachaItems[i].PickupOrder )
					{
						gachaItemInfo.data = GachaItems[i];
					}
					// Skips the Add below so the id is not listed twice.
					continue;
				}
			}
			
			lineupData.items.Add( new GachaItemInfo( GachaItems[i] , itemName ) );
		}

		lineupDisplayDatas.Sort( (LineupDisplayData x , LineupDisplayData y) => (x.rarity > y.rarity ) ?  -1 : ( x.rarity < y.rarity )  ? 1 : 0 );

		//ソート
		for( int i = 0 ; i < lineupDisplayDatas.Count ; ++i )
		{
			// Sorts the items inside each rarity group using SortByPicupAndId.
			lineupDisplayDatas[i].Sort();
		}

		//必要ならば増やす
		GameObject uiItemBaseObj = null;
		// Uses the same reuse, grow and hide pattern as the rate rows, here against LineupObjects
		// under lineupRoot.
		for( int i = 0 ; i < Mathf.Max(lineupDisplayDatas.Count,LineupObjects.Count); ++i )
		{
			if( i < lineupDisplayDatas.Count && i < LineupObjects.Count )
			{
				LineupDisplayData data = lineupDisplayDatas[i];
				LineupObjects[i].gameObject.SetActive( true );
				SetLineupInfo( LineupObjects[i] ,  data );
			}
			else if( LineupObjects.Count <= i )
			{
				LineupDisplayData data = lineupDisplayDatas[i];
				if(uiItemBaseObj == null)
				{
					uiItemBaseObj = Resources.Load( "UI/Common/Component/pre_Grp_lineupList" ) as GameObject; 
				}
				GameObject uiItemObj = Instantiate( uiItemBaseObj );
				UILineupDisplay uiItem = new UILineupDisplay( uiItemObj.GetComponent< Art_GameObjectList >() ); 
				SetLineupInfo( uiItem , data  );
				LineupObjects.Add( uiItem );
				uiItemObj.transform.SetParentAndReset( lineupRoot.transform );
	        }
			else
			{
				LineupObjects[i].gameObject.SetActive( false );
			}
		}

		StartCoroutine( RepositionLineupList() );
	}


	IEnumerator RepositionLineupList()
	{
		yield return null;

		float positionY = 0.0f;
		for( int i = 0 ; i < LineupObjects.Count ; ++i )
		{
			if(LineupObjects[i].gameObject.activeInHierarchy)
			{	
				LineupObjects[i].gameObject.transform.localPosition = new Vector3(0.0f,positionY,0.0f);
				positionY -= LineupObjects[i].sizeWidget.height;
			}
		}
	}


	/// <summary>
	/// Keeps the resolved name beside the item data, so replacing data in SetLineupList leaves the
	/// name untouched, since the id is the same.
	/// </summary>
	class GachaItemInfo
	{
		public GachaItem data ;
		public string itemName;
		public GachaItemInfo ( GachaItem data , string itemName )
		{
			this.data = data;
			this.itemName = itemName;
		}
	}


	class LineupDisplayData
	{
		public byte rarity;
		public List<GachaItemInfo> items = new List<GachaItemInfo>();
		public LineupDisplayData( byte rarity , List<GachaItemInfo> items )
		{
			this.rarity = rarity;
			this.items = items;
		}

		public void Sort()
		{
			items.Sort( SortByPicupAndId );
		}

		/// <summary>
		/// Items with a non-zero pickup order come first in ascending order, items with 0 come
		/// last, and ties are broken by ascending MasterItemId. Pickup orders {0, 2, 1} sort as 1,
		/// 2, 0.
		/// </summary>
		int SortByPicupAndId( GachaItemInfo x , GachaItemInfo y )
		{
			if( x.data.PickupOrder != y.data.PickupOrder )
			{
				if( x.data.PickupOrder == 0 )
				{
					return 1;
				}
				else if ( y.data.PickupOrder == 0 )
				{
					return -1;
				}
				else if ( x.data.PickupOrder < y.data.PickupOrder )
				{
					return -1;
				}
				else if ( x.data.PickupOrder > y.data.PickupOrder )
				{
					return 1;
				}
			}

			if( x.data.MasterItemId < y.data.MasterItemId )
			{
				return -1;
			}
			else if ( x.data.MasterItemId > y.data.MasterItemId )
			{
				return 1;
			}

			return 0;
		}
	}

	/// <summary>
	/// The "bounce" widget gives the row height that RepositionLineupList uses.
	/// </summary>
	class UILineupDisplay
	{
		public GameObject gameObject;
		public UISprite rarityIcon;
		public UILabel itemNamesLabel;

		//hitbox用サイズ要素
		public UIWidget sizeWidget;

		public UILineupDisplay( Art_GameObjectList objList )
		{
			this.gameObject = objList.gameObject;
			rarityIcon = objList.FindByName( "icon0" ).GetComponent<UISprite>();

			itemNamesLabel = objList.FindByName( "text0" ).GetComponent<UILabel>();

			var obj = objList.FindByName( "bounce" );
			sizeWidget = obj.GetComponent<UIWidget>();
		}
	}

	/// <summary>
	/// Puts each item name on its own line, with no line break after the last one.
	/// </summary>
	void SetLineupInfo( UILineupDisplay uiitem , LineupDisplayData data )
	{
		uiitem.rarityIcon.spriteName = string.Format( "ico_starRankYerrow_{0}" , data.rarity );
		StringBuilder sb = new StringBuilder();
		for( int i = 0 ; i < data.items.Count ; ++i )
		{
			string itemName = data.items[i].itemName;
			if( i != data.items.Count - 1 )
				sb.AppendLine( itemName );
			else
				sb.Append( itemName );
		}

		uiitem.itemNamesLabel.text = sb.ToString();
		uiitem.itemNamesLabel.MakePixelPerfect();
	}
}
