/*
 * Holds one stage's row of the stage table, plus lookups over the whole loaded set. LoadFromCSV
 * parses every line into an instance keyed by stage id. Get returns a shared empty sentinel, not
 * null, for an unknown id, and callers detect it with IsNull. The grouping and next-stage helpers
 * read the shared stage holder, order the stages of one area and difficulty by descending
 * sort_order, and walk that order. The extension class applies any stamina discount campaign for
 * the stage's area whenever stamina cost is requested.
 */
using System.Collections.Generic;

namespace LANRIVEX.Tables
{
	public class StageData
	{
		/// <summary>
		/// Single sentinel with every property at its default value. Get returns this same instance
		/// for every miss, so IsNull can test by reference.
		/// </summary>
		static StageData nullData = new StageData();

		public ushort boss_stage_id { get; protected set; }
		public ushort lesser_stage_id { get; protected set; }
		public ushort boss_model_id { get; protected set; }
		public ushort lesser_model_id { get; protected set; }
		public byte area_id { get; protected set; }
		public string name { get; protected set; }
		public eSTAGETYPE stage_type { get; protected set; }
		public byte sort_order { get; protected set; }
		public byte stamina { get; protected set; }
		public byte lesser_battle_num { get; protected set; }
		public byte limit_turn { get; protected set; }
		public byte limit_level { get; protected set; }
		public ushort lesser_bgm { get; protected set; }
		public ushort boss_bgm { get; protected set; }
		public ushort lesser_camera { get; protected set; }
		public ushort boss_camera { get; protected set; }
		public uint recommend_totalpower { get; protected set; }
		public string boss_name_str_id { get; protected set; }
		public uint model_npc_id { get; protected set; }
		public byte lesser_pattern_id { get; protected set; }
		public byte boss_pattern_id { get; protected set; }
		public eSTAGE_DIFFICULTY stage_difficulty { get; protected set; }
		public byte boss_id1 { get; protected set; }
		public byte drop_id1 { get; protected set; }
		public byte drop_max1 { get; protected set; }
		public byte drop_ratio1 { get; protected set; }
		public byte boss_id2 { get; protected set; }
		public byte drop_id2 { get; protected set; }
		public byte drop_max2 { get; protected set; }
		public byte drop_ratio2 { get; protected set; }
		public ushort experience_point_lesser { get; protected set; }
		public ushort experience_point_boss { get; protected set; }
		public ushort gold_lesser { get; protected set; }
		public uint gold_boss { get; protected set; }
		public uint first_clear_bonus1 { get; protected set; }
		public uint first_clear_bonus2 { get; protected set; }
		public uint first_clear_bonus3 { get; protected set; }
		public byte drop_stageclear1 { get; protected set; }
		public byte drop_stageclear2 { get; protected set; }
		public byte drop_stageclear3 { get; protected set; }
		public byte drop_gem { get; protected set; }
		public ushort drop_hero_point { get; protected set; }
		public byte group_id { get; protected set; }
		public eCLASS available_class { get; protected set; }
		public byte victory_featureguide_id { get; protected set; }
		public uint appropriate_total_power { get; protected set; }
		public eBATTLESYNCTYPE battle_sync_flag { get; protected set; }

		/// <summary>
		/// Private, so the sentinel above is the only instance not built from a table row.
		/// </summary>
		private StageData() { }

		/// <summary>
		/// headerColumns maps a column name to its index in the split line. Every name looked up
		/// must exist there or the dictionary indexer throws, and every numeric cell must fit its
		/// type or Parse throws, so one bad row aborts the whole load.
		/// </summary>
		public StageData( Dictionary<string, int> headerColumns, ushort id, string line )
		{
			// Turns the two-character sequence of a backslash and n into a real newline before
			// splitting, so text cells such as name and boss_name_str_id can hold line breaks.
			line = line.Replace( "\\n", "\n" );

			// Splits on the comma character, so a cell holding a comma would shift every later
			// column lookup.
			string[] splited = line.Split( "," [0] );

			// The boss stage id is the row key passed in, not a column of the line.
			boss_stage_id					= id;
			lesser_stage_id					= ushort.Parse( splited[ headerColumns["lesser_stage_id"] ] );
			boss_model_id					= ushort.Parse( splited[ headerColumns["boss_model_id"] ] );
			lesser_model_id					= ushort.Parse( splited[ headerColumns["lesser_model_id"] ] );
			area_id							= byte.Parse( splited[ headerColumns["area_id"] ] );
			name							= splited[ headerColumns["name"] ];
			stage_type						= (eSTAGETYPE)byte.Parse( splited[ headerColumns["stage_type"] ] );
			sort_order						= byte.Parse( splited[ headerColumns["sort_order"] ] );
			// Some column names differ from the property names: lesser_battle_number here, and
			// experiencepoint_lesser and experiencepoint_boss further down.
			lesser_battle_num				= byte.Parse( splited[ headerColumns["lesser_battle_number"] ] );
			stamina							= byte.Parse( splited[ headerColumns["stamina"] ] );
			limit_turn						= byte.Parse( splited[ headerColumns["limit_turn"] ] );
			limit_level						= byte.Parse( splited[ headerColumns["limit_level"] ] );
			lesser_bgm						= ushort.Parse( splited[ headerColumns["lesser_bgm"] ] );
			boss_bgm						= ushort.Parse( splited[ headerColumns["boss_bgm"] ] );
			lesser_camera					= ushort.Parse( splited[ headerColumns["lesser_camera"] ] );
			boss_camera						= ushort.Parse( splited[ headerColumns["boss_camera"] ] );
			recommend_totalpower			= uint.Parse( splited[ headerColumns["recommend_totalpower"] ] );
			boss_name_str_id				= splited[ headerColumns["boss_name_str_id"] ];
			model_npc_id					= uint.Parse( splited[ headerColumns["model_npc_id"] ] );
			lesser_pattern_id				= byte.Parse( splited[ headerColumns["lesser_pattern_id"] ] );
			boss_pattern_id					= byte.Parse( splited[ headerColumns["boss_pattern_id"] ] );
			stage_difficulty				= (eSTAGE_DIFFICULTY)byte.Parse( splited[ headerColumns["stage_difficulty"] ] );
			boss_id1						= byte.Parse( splited[ headerColumns["boss_id1"] ] );
			drop_id1						= byte.Parse( splited[ headerColumns["drop_id1"] ] );
			drop_max1						= byte.Parse( splited[ headerColumns["drop_max1"] ] );
			drop_ratio1						= byte.Parse( splited[ headerColumns["drop_ratio1"] ] );
			boss_id2						= byte.Parse( splited[ headerColumns["boss_id2"] ] );
			drop_id2						= byte.Parse( splited[ headerColumns["drop_id2"] ] );
			drop_max2						= byte.Parse( splited[ headerColumns["drop_max2"] ] );
			drop_ratio2						= byte.Parse( splited[ headerColumns["drop_ratio2"] ] );
			experience_point_lesser			= ushort.Parse( splited[ headerColumns["experiencepoint_lesser"] ] );
			experience_point_boss			= ushort.Parse( splited[ headerColumns["experiencepoint_boss"] ] );
			gold_lesser						= ushort.Parse( splited[ headerColumns["gold_lesser"] ] );
			gold_boss						= uint.Parse( splited[ headerColumns["gold_boss"] ] );
			first_clear_bonus1				= uint.Parse( splited[ headerColumns["first_clear_bonus1"] ] );
			first_clear_bonus2				= uint.Parse( splited[ headerColumns["first_clear_bonus2"] ] );
			first_clear_bonus3				= uint.Parse( splited[ headerColumns["first_clear_bonus3"] ] );
			drop_stageclear1				= byte.Parse( splited[ headerColumns["drop_stageclear1"] ] );
			drop_stageclear2				= byte.Parse( splited[ headerColumns["drop_stageclear2"] ] );
			drop_stageclear3				= byte.Parse( splited[ headerColumns["drop_stageclear3"] ] );
			drop_gem						= byte.Parse( splited[ headerColumns["drop_gem"] ] );
			drop_hero_point					= ushort.Parse( splited[ headerColumns["drop_hero_point"] ] );
			group_id						= byte.Parse( splited[ headerColumns["group_id"] ] );
			available_class					= (eCLASS)byte.Parse( splited[ headerColumns["available_class"] ] );
			victory_featureguide_id         = byte.Parse( splited[ headerColumns["victory_featureguide_id"] ] );
			appropriate_total_power			= uint.Parse( splited[ headerColumns["appropriate_total_power"] ] );
			battle_sync_flag				= (eBATTLESYNCTYPE)byte.Parse( splited[ headerColumns["battle_sync_flag"] ] );
		}

		/// <summary>
		/// Builds one instance per line of the stage data file, keyed by the id the holder parsed
		/// for that line, with the dictionary capacity preset to the line count.
		/// </summary>
		public static Dictionary<ushort, StageData>	LoadFromCSV()
		{
			ParamHolder<ushort> paramHolder = new ParamHolder<ushort>();

			paramHolder.LoadFromCSV( "stagedata" );

			Dictionary<ushort, StageData>	tbl	= new Dictionary<ushort,StageData>( paramHolder.lineDict.Count );

			foreach( KeyValuePair<ushort, string> data in paramHolder.lineDict )
				tbl.Add( data.Key, new StageData( paramHolder.headerColumns, data.Key, data.Value ) );

			return( tbl );
		}

		/// <summary>
		/// Returns the sentinel both when the holder is not loaded and when the id is absent, so
		/// callers never receive null here.
		/// </summary>
		public static StageData Get( ushort id )
		{
			if ( G.stageDataHolder!=null && G.stageDataHolder.ContainsKey(id) )
				return G.stageDataHolder[id];

			return nullData;
		}

		public bool IsNull { get{ return nullData == this; } }

		/// <summary>
		/// Only ZAKO_RAID and RAID_ONLY count; GetLastStageId treats TRAINING the same way as these
		/// two.
		/// </summary>
		public bool IsBossStage { get{ return stage_type == eSTAGETYPE.ZAKO_RAID || stage_type == eSTAGETYPE.RAID_ONLY; } }

		/// <summary>
		/// Boss, raid-only and training stages return their own boss_stage_id; every other type
		/// returns lesser_stage_id.
		/// </summary>
		public ushort GetLastStageId()
		{
			if( IsBossStage || stage_type == eSTAGETYPE.TRAINING )
				return boss_stage_id;
			return lesser_stage_id;
		}

		public static StageData GetNextStage( StageData nowStage )
		{
			return GetNextStage( nowStage, GetGroupStages( nowStage ) );
		}

		/// <summary>
		/// Returns the entry right after nowStage in the given order, matched by reference, or null
		/// when nowStage is last or not in the list. With the descending order from GetGroupStages,
		/// sort orders 5, 3 and 1 with nowStage at 3 give the stage with 1.
		/// </summary>
		public static StageData GetNextStage( StageData nowStage, List<StageData> stageList )
		{
			bool found = false;

			foreach ( StageData stageData in stageList )
			{
				if ( found ) return stageData;

				if( stageData == nowStage) found = true;
			}

			return null;
		}

		/// <summary>
		/// Enumerates the stage holder with no null check, so the holder must be loaded before this
		/// is called. Keeps stages whose area and difficulty both match, then sorts from highest to
		/// lowest sort_order, since the comparer compares y against x. Equal sort_order values have
		/// no fixed order, because List.Sort is not stable.
		/// </summary>
		public static List<StageData> GetGroupStages( StageData nowStage )
		{
			List<StageData> list = new List<StageData>();

			foreach( StageData stageData in G.stageDataHolder.Values )
			{
				if( stageData.area_id == nowStage.area_id && stageData.stage_difficulty == nowStage.stage_difficulty )
					list.Add( stageData );
			}

			list.Sort( ( StageData x, StageData y ) => { return y.sort_order.CompareTo( x.sort_order ); } );

			return list;
		}

		/// <summary>
		/// Same filter and descending order as the overload above, but starting from an area id and
		/// difficulty instead of an existing stage.
		/// </summary>
		public static List<StageData> GetGroupStages( byte areaid, eSTAGE_DIFFICULTY difficulty )
		{
			List<StageData> list = new List<StageData>();

			foreach( StageData stageData in G.stageDataHolder.Values )
			{
				if( stageData.area_id == areaid && stageData.stage_difficulty == difficulty )
					list.Add( stageData );
			}

			list.Sort( ( StageData x, StageData y ) => { return y.sort_order.CompareTo( x.sort_order ); } );

			return list;
		}


		/// <summary>
		/// True when there is no next stage, no active stage map, no entry for the next stage's
		/// boss_stage_id, or an entry whose status is NEW. False only for a recorded status other
		/// than NEW.
		/// </summary>
		public static bool IsNextStageUntrampled( StageData nextStage )
		{
			if ( nextStage == null || G.UserInfo.ActiveStages == null ) return true;

			return ( !G.UserInfo.ActiveStages.ContainsKey( nextStage.boss_stage_id ) || G.UserInfo.ActiveStages[ nextStage.boss_stage_id ] == eSTAGE_USERSTATUS.NEW );
		}

		/// <summary>
		/// False when the area lookup returns null; otherwise true only for areas in the EVENT
		/// category.
		/// </summary>
		public bool IsEventStage
		{
			get
			{
				AreaData areaData = AreaData.Get( area_id );

				if ( areaData == null )
					return false;

				return ( areaData.areaCategory == AreaData.eCATEGORY.EVENT );
			}
		}
	}

	public static class StageDataExtentions
	{
		/// <summary>
		/// With a discount campaign for the stage's area, the campaign computes the cost from the
		/// base stamina; without one, the table value is returned unchanged.
		/// </summary>
		public static byte ConsumeStamina( this StageData stage )
		{
			var discountCampaign = G.CampaignModel.GetStaminaDiscountCampaignInfo( stage.area_id );

			if( discountCampaign != null )
				return discountCampaign.GetCampaignStaminaParam( stage.stamina );
			else
				return stage.stamina;
		}

		public static string ConsumeStaminaToString( this StageData stage )
		{
			return ConsumeStaminaToString( stage, false );
		}

		public static string ConsumeStaminaToStringLight( this StageData stage )
		{
			return ConsumeStaminaToString( stage, true );
		}

		/// <summary>
		/// The two public wrappers differ only in the isLight flag they pass here. The flag reaches
		/// only the campaign's formatting, so without a campaign both return the plain number.
		/// </summary>
		static string ConsumeStaminaToString( this StageData stage, bool isLight )
		{
			var discountCampaign = G.CampaignModel.GetStaminaDiscountCampaignInfo( stage.area_id );

			if( discountCampaign != null )
				return discountCampaign.GetCampaignStaminaString( stage.stamina, isLight );
			else
				return stage.stamina.ToString();
		}

		/// <summary>
		/// Returns recommend_totalpower as it is, not appropriate_total_power.
		/// </summary>
		public static uint PartySyncTotalPower( this StageData stage )
		{
			return stage.recommend_totalpower;
		}
	}
}
