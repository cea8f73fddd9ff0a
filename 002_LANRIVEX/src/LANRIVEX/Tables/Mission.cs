/*
 * Turns each row of the missiondata CSV into a Mission whose fields are found by header name, so
 * the column order in the file does not matter but every named header must exist. LoadFromCsv
 * reads the file again on each call and returns the missions keyed by the holder's line key. The
 * enums take their numbers straight from the data. mission_type_for_tab folds the visit and clear
 * kinds into the normal tab, and IsCassNavigation checks the player's active missions in
 * G.UserInfo.
 */
using System.Collections.Generic;

namespace LANRIVEX.Tables
{
	/// <summary>
	/// One mission row of missiondata, keyed by mission id; fields are found by header name.
	/// (The player's progress on a mission is LANRIVEX.Api.ActiveMasterMission.)
	/// </summary>
	public class Mission
	{
		/// <summary>ミッションの種類</summary>
		public enum eTYPE : byte
		{
			/// <summary>
			/// Values are cast from the mission_type byte, so the members keep their order: NORMAL
			/// is 1, DAILY 3 and CLEARNORMAL 7, and inserting a member would shift every later
			/// number.
			/// </summary>
			NONE = 0,
			NORMAL,
			EVENT,
			DAILY,
			/// <summary>ステージのノルマ</summary>
			NORM,
			/// <summary>アリーナのノルマ</summary>
			ARENA_NORM,
			/// <summary>通常タブに出る訪問ミッション</summary>
			VISITNORMAL,
			/// <summary>通常タブに出るクリアミッション</summary>
			CLEARNORMAL,
		}

		/// <summary>報酬の種類</summary>
		public enum eREWARD_TYPE : byte
		{
			NONE = 0,
			EQUIPMENT,
			STACKED,
			/// <summary>遷移ダイアログ(OKのみ)</summary>
			TRANSITION_OK,
			/// <summary>遷移ダイアログ(OK/キャンセル)</summary>
			TRANSITION_OK_CANCEL,
		}

		/// <summary>ミッションから遷移する先</summary>
		public enum eLINK : byte
		{
			/// <summary>
			/// link_type numbers map by position, with QUEST_TOP 1 and LOBI 21. A new member placed
			/// after FROM_ARENA would also get 21, the same as LOBI, so it needs an explicit value.
			/// </summary>
			NONE = 0,
			QUEST_TOP,
			QUEST_KNIGHT_FIRST_TRAINING,
			QUEST_HEALER_FIRST_TRAINING,
			QUEST_HUNTER_FIRST_TRAINING,
			QUEST_KNIGHT_SECOND_TRAINING,
			QUEST_HEALER_SECOND_TRAINING,
			QUEST_HUNTER_SECOND_TRAINING,
			QUEST_ROOM_SEARCH,
			EQUIPMENT_TOP_AND_MAIN_TAB,
			EQUIPMENT_TOP_AND_SUB_TAB,
			EQUIPMENT_TOP_AND_EQUIPMENT_SET,
			CHARACTER_TOP,
			CHARACTER_ENHANCE,
			CHARACTER_EVOLUTION,
			CHARACTER_INVENTRY,
			CHARACTER_JEWEL,
			GACHA_TOP,
			ACCOUNT_LINKAGE,
			STORE,
			ARENA_TOP,
			LOBI,
			/// <summary>アリーナから戻った: the lobby opens the arena top again, as ARENA_TOP does</summary>
			FROM_ARENA = ARENA_TOP,
		}

		/// <summary>
		/// The older name of eLINK's values.
		/// </summary>
		public static class eLINK_TYPE
		{
			public const eLINK NONE = eLINK.NONE;
		}

		/// <summary>
		/// ミッション一覧に出す種類
		/// </summary>
		public static readonly eTYPE[] MissionListShowingTypes = { eTYPE.NORMAL, eTYPE.EVENT, eTYPE.DAILY, eTYPE.VISITNORMAL, eTYPE.CLEARNORMAL };

		public ushort id { get; protected set; }
		public string title { get; protected set; }
		public eTYPE mission_type { get; protected set; }
		/// <summary>達成条件の種類</summary>
		public int clear_type { get; protected set; }
		/// <summary>デイリー全達成の対象か</summary>
		public bool daily_comp_target { get; protected set; }
		public ushort clear_stage_id { get; protected set; }
		public ushort clear_arena_stage_id { get; protected set; }
		/// <summary>先に報酬を受け取る必要があるミッション (0 は無し)</summary>
		public ushort condition_mission_id { get; protected set; }
		public eREWARD_TYPE reward_type { get; protected set; }
		public uint reward_item_id { get; protected set; }
		public uint reward_amount { get; protected set; }
		/// <summary>報酬で開放されるステージ (0 は無し)</summary>
		public ushort reward_stage_id { get; protected set; }
		public eLINK link_type { get; protected set; }
		/// <summary>遷移ダイアログの文言</summary>
		public string TransitionMessage { get; protected set; }

		/// <summary>遷移ダイアログの遷移先</summary>
		public eLINK TransitionLink { get { return link_type; } }

		/// <summary>
		/// The tab a mission is listed under: visit and clear missions are normal ones.
		/// </summary>
		public eTYPE mission_type_for_tab
		{
			get
			{
				// VISITNORMAL and CLEARNORMAL both give NORMAL, so a visit mission is listed in
				// the normal tab; DAILY and the other kinds return themselves.
				if( mission_type == eTYPE.VISITNORMAL || mission_type == eTYPE.CLEARNORMAL )
					return eTYPE.NORMAL;
				return mission_type;
			}
		}

		public Mission( Dictionary<string, int> headerColumns, string[] codes )
		{
			// The id is in the column whose header is empty. A missing header throws
			// KeyNotFoundException, and text that is not a whole number from 0 to 65535 makes
			// ushort.Parse throw.
			id						= ushort.Parse( codes[ headerColumns[ string.Empty ] ] );
			title					= codes[ headerColumns[ "title" ] ];
			// The enum cast has no range check, so an unknown number such as 9 becomes an unnamed
			// eTYPE value.
			mission_type			= (eTYPE)byte.Parse( codes[ headerColumns[ "mission_type" ] ] );
			clear_type				= int.Parse( codes[ headerColumns[ "clear_type" ] ] );
			// Any text other than exactly "0" counts as true.
			daily_comp_target		= codes[ headerColumns[ "daily_comp_target" ] ] != "0";
			clear_stage_id			= ushort.Parse( codes[ headerColumns[ "clear_stage_id" ] ] );
			clear_arena_stage_id	= ushort.Parse( codes[ headerColumns[ "clear_arena_stage_id" ] ] );
			condition_mission_id	= ushort.Parse( codes[ headerColumns[ "condition_mission_id" ] ] );
			reward_type				= (eREWARD_TYPE)byte.Parse( codes[ headerColumns[ "reward_type" ] ] );
			reward_item_id			= uint.Parse( codes[ headerColumns[ "reward_item_id" ] ] );
			reward_amount			= uint.Parse( codes[ headerColumns[ "reward_amount" ] ] );
			reward_stage_id			= ushort.Parse( codes[ headerColumns[ "reward_stage_id" ] ] );
			link_type				= (eLINK)byte.Parse( codes[ headerColumns[ "link_type" ] ] );
			// The CSV stores line breaks as a backslash followed by n, and each such pair becomes
			// a real newline here.
			TransitionMessage		= codes[ headerColumns[ "transition_message" ] ].Replace( "\\n", "\n" );
		}

		public ushort GetRewardStageID()
		{
			return reward_stage_id;
		}

		public static Dictionary<ushort, Mission> LoadFromCsv()
		{
			ParamHolder<ushort> paramHolder = new ParamHolder<ushort>();

			paramHolder.LoadFromCSV( "missiondata" );

			Dictionary<ushort, Mission> dataDict = new Dictionary<ushort, Mission>();

			foreach( var lineData in paramHolder.lineDict )
			{
				// Fields are split on every comma with no quoting, so a value that contains a
				// comma would shift all later columns.
				dataDict.Add( lineData.Key, new Mission( paramHolder.headerColumns, lineData.Value.Split( ',' ) ) );
			}

			return dataDict;
		}

		/// <summary>
		/// イベントミッションがある間は、ナビゲーターをキャスにする
		/// </summary>
		public static bool IsCassNavigation()
		{
			if( G.UserInfo.ActiveMissions == null )
				return false;

			// Only missions that are IsValid and whose master row is EVENT count.
			return G.UserInfo.ActiveMissions.Exists( mission => mission.IsValid && mission.Master.mission_type == eTYPE.EVENT );
		}
	}
}
