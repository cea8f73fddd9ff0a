/*
 * Turns each row of the etcitemdata table into an object and answers lookups and type checks by
 * id. LoadFromCsv splits each CSV line and passes it to the constructor, which reads every field
 * through the column index found under its header name. Get looks rows up in the global dictionary
 * G.etcItemDataParamHolder, and every Is... check goes through IsType on that lookup. The nested
 * static classes supply fixed master ids from Constants, the gold amount of a gold bag and icon
 * sprite names. The source field is left unset until SetSource supplies the server's data.
 */
using System.Collections.Generic;
using LANRIVEX.Tables;

/// <summary>
/// スタックアイテム(ゴールド・石・ポイント・チケット・素材など)のマスターデータ
/// One row of etcitemdata, keyed by Id; item_type is one of Constants.STACKED_ITEM_ITEM_TYPE_*.
/// </summary>
public class EtcItemData
{
	/// <summary>石</summary>
	public static class Stone
	{
		public static uint IdForFree { get { return Constants.STACKED_ITEM_MASTER_ID_FREE_STONE; } }
	}

	/// <summary>ゴールド</summary>
	public static class Gold
	{
		public static uint ItemId { get { return Constants.STACKED_ITEM_MASTER_ID_GOLD; } }

		/// <summary>
		/// A gold bag: an item that turns into value gold when received.
		/// </summary>
		public static bool IsLumpItem( uint id )
		{
			return IsType( id, Constants.STACKED_ITEM_ITEM_TYPE_GOLD_BAG );
		}

		public static uint LumpToGoldAmount( uint id )
		{
			EtcItemData data = Get( id );
			// Returns zero both for an unknown id and for a row whose value is 0. It does not
			// check the item type, so any known id returns its row's value.
			return data != null ? data.value : 0;
		}
	}

	/// <summary>交換所ポイント</summary>
	public static class StorePoint
	{
		public static uint IdForPvp { get { return Constants.STACKED_ITEM_MASTER_ID_STORE_POINT_PVP; } }
		public static uint IdForHero { get { return Constants.STACKED_ITEM_MASTER_ID_STORE_POINT_HERO; } }
	}

	/// <summary>消費アイテムのアイコン(スプライト名)</summary>
	public static class UIIcon
	{
		public static string ConsumeItemIconName( uint id )
		{
			// The id is appended as a decimal number, so id 5 gives ico_consume_5.
			return "ico_consume_" + id;
		}

		/// <summary>
		/// 課金(円)のアイコン
		/// </summary>
		public static string ConsumeItemYenIconName()
		{
			return "ico_consume_yen";
		}
	}

	public uint Id { get; private set; }
	public string name_str_id { get; private set; }
	public string note_str_id { get; private set; }
	public byte rarity { get; private set; }
	public byte item_type { get; private set; }
	/// <summary>ゴールド袋のゴールド量</summary>
	public uint value { get; private set; }
	/// <summary>所持数の警告ライン</summary>
	public uint caution_cost { get; private set; }
	/// <summary>ステージ開始時に所持上限を確認するか</summary>
	public bool stage_check { get; private set; }
	/// <summary>メッセージ受け取り時に所持上限を確認するか</summary>
	public bool message_check { get; private set; }
	/// <summary>ミッション報酬受け取り時に所持上限を確認するか</summary>
	public bool mission_check { get; private set; }

	/// <summary>
	/// 入手先 (set from the server's stacked_item/details)
	/// </summary>
	public LANRIVEX.Api.MasterStackedItemSource source { get; private set; }

	public bool IsSourceEmpty
	{
		// True while SetSource has not been called, and also when the source lists no stage ids.
		get { return source == null || source.StageIds == null || source.StageIds.Count == 0; }
	}

	public EtcItemData( Dictionary<string, int> headerColumns, string[] codes )
	{
		// A header name missing from headerColumns throws KeyNotFoundException, and a field that
		// is not a number throws FormatException, so one bad row stops the whole load.
		Id				= uint.Parse( codes[ headerColumns[ string.Empty ] ] );
		name_str_id		= codes[ headerColumns[ "name" ] ];
		// Turns each literal backslash followed by n in the CSV field into a real line break, so a
		// note can span several lines in a line-based file.
		note_str_id		= codes[ headerColumns[ "note" ] ].Replace( "\\n", "\n" );
		rarity			= byte.Parse( codes[ headerColumns[ "rarity" ] ] );
		item_type		= byte.Parse( codes[ headerColumns[ "item_type" ] ] );
		value			= uint.Parse( codes[ headerColumns[ "value" ] ] );
		caution_cost	= uint.Parse( codes[ headerColumns[ "caution_cost" ] ] );
		// Any text other than exactly "0", including an empty field, counts as true.
		stage_check		= codes[ headerColumns[ "stage_check" ] ] != "0";
		message_check	= codes[ headerColumns[ "message_check" ] ] != "0";
		mission_check	= codes[ headerColumns[ "mission_check" ] ] != "0";
	}

	public void SetSource( LANRIVEX.Api.MasterStackedItemSource source )
	{
		this.source = source;
	}

	public static Dictionary<uint, EtcItemData> LoadFromCsv()
	{
		ParamHolder<uint> paramHolder = new ParamHolder<uint>();

		paramHolder.LoadFromCSV( "etcitemdata" );

		Dictionary<uint, EtcItemData> dataDict = new Dictionary<uint, EtcItemData>();

		foreach( var lineData in paramHolder.lineDict )
		{
			// Every comma splits a field, so no field can contain a comma. The keys come from
			// lineDict, which is itself a dictionary, so Add never meets a duplicate key.
			dataDict.Add( lineData.Key, new EtcItemData( paramHolder.headerColumns, lineData.Value.Split( ',' ) ) );
		}

		return dataDict;
	}

	/// <summary>
	/// Null for an id the table lacks.
	/// </summary>
	public static EtcItemData Get( uint id )
	{
		EtcItemData data;
		// Returns null when the global table has not been set yet, as well as for an id the table
		// lacks.
		if( G.etcItemDataParamHolder != null && G.etcItemDataParamHolder.TryGetValue( id, out data ) )
		{
			return data;
		}
		return null;
	}

	static bool IsType( uint id, byte itemType )
	{
		EtcItemData data = Get( id );
		// An unknown id has no type, so every Is... check returns false for it.
		return data != null && data.item_type == itemType;
	}

	public static bool IsGoldType( uint id )
	{
		return IsType( id, Constants.STACKED_ITEM_ITEM_TYPE_GOLD );
	}

	public static bool IsStoneType( uint id )
	{
		return IsType( id, Constants.STACKED_ITEM_ITEM_TYPE_FREE_STONE );
	}

	public static bool IsMonolithType( uint id )
	{
		// Both the normal and the limited monolith types count.
		return IsType( id, Constants.STACKED_ITEM_ITEM_TYPE_MONOLITH_NORMAL ) || IsType( id, Constants.STACKED_ITEM_ITEM_TYPE_MONOLITH_LIMITED );
	}

	public static bool IsStotePointType( uint id )
	{
		return IsType( id, Constants.STACKED_ITEM_ITEM_TYPE_STORE_POINT );
	}

	public static bool IsTicketType( uint id )
	{
		// Both normal and event tickets count.
		return IsType( id, Constants.STACKED_ITEM_ITEM_TYPE_TICKET ) || IsType( id, Constants.STACKED_ITEM_ITEM_TYPE_EVENT_TICKET );
	}

	public static bool IsEvolveItem( uint id )
	{
		return IsType( id, Constants.STACKED_ITEM_ITEM_TYPE_EVOLUTION_MATERIAL );
	}

	public static bool IsRevengePointType( uint id )
	{
		return IsType( id, Constants.STACKED_ITEM_ITEM_TYPE_REVENGE_POINT );
	}
}
