/*
 * Reads the API error table from a CSV resource into per-screen row lists and picks the row that
 * governs a given screen and error code. LoadFromCsv builds the dictionary once, and callers pass
 * it into Find. Find runs FindRow up to four times and stops at the first hit. Inside one screen's
 * list the earliest matching row in file order wins, so a later duplicate is never returned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LANRIVEX.Tables
{
	/// <summary>
	/// API エラー設定の一行：画面ID とエラーコードに対して、表示する文言とエラー時のアクション。
	/// エラーコード 0 の行はその画面の他のコードすべてに当たる。
	/// </summary>
	public class ApiErrorConfig
	{
		/// <summary>
		/// API を呼ぶ画面
		/// </summary>
		public enum eSCREENID
		{
			/// <summary>
			/// Enum.Parse in LoadFromCsv accepts these names or their numbers, so inserting or
			/// reordering members changes which screen a numeric screen_id refers to.
			/// </summary>
			UNSUPPORTED = 0,
			/// <summary>
			/// Find's last two lookups use this screen, so its rows apply to any screen that has no
			/// matching row of its own.
			/// </summary>
			COMMON,
			TITLE_BEFORE,
			TITLE_LOGIN,
			SYNC_SERVERTIME,
			SYNC_STAMINACURRENT,
			TUTORIAL_BOSSBATTLE,
			TUTORIAL_ZAKOBATTLE,
			CHARACTER_CREATE,
			MAIN_GAME_01,
			MAIN_STAGE_03_02_WAIT,
			LOBBY,
			LOBBY_OTHERPROFILE,
			LOBBY_PLAYERCLOSEUP,
			LOBBY_PLAYERDETAIL,
			LOBBY_TOTALPOWERRANKING,
			QUEST_SELECT_PLAYSTYLE,
			FREEMATCHING_STAGESELECT,
			FREEMATCHING_STAGEDETAIL,
			PARTYMATCHING_STAGESELECT,
			PARTYMATCHING_PLAYERRANGE,
			PARTYFIND_MODESELECT,
			PARTYFIND_LISTDISPLAY,
			PARTYFIND_BREAKIN_ROOMSELECT,
			INPUT_PARTYCODE,
			PORTALMATCHING_MATCHINGWAIT,
			ROULETTEMATCHING_SELECT,
			BOSS_BOSSBATTLE,
			BOSS_RESULT,
			ZAKO_RESULT,
			ARENA,
			ARENA_QUEUE_REQUEST,
			ARENA_FINDROOM,
			ARENA_OWNER_CHANGE_QUEUE_STATE,
			CHARACTER_TOP,
			EQUIP_TOP,
			EQUIP_SETITEM,
			EQUIP_SETITEM_EQUIP,
			EQUIP_VISUAL_FACECHANGE,
			EQUIP_VISUAL_HAIRCHANGE,
			EQUIP_VISUAL_HEADCHANGE,
			EQUIP_VISUAL_BODYCHANGE,
			EQUIP_VOICECHANGE,
			ENHANCE_MATERIALSELECT,
			INVENTORY_TOP,
			JEWEL_ENHANCE,
			JEWEL_SELL,
			JEWEL_EQUIP,
			JEWEL_REMOVE,
			GACHA_TOP,
			GACHA_FEATHER,
			GACHA_KNIGHT,
			STORE_TOP,
			STONE_SHOP,
			MISSION_TOP,
			MISSION_NORMAL,
			MISSION_DAILY,
			MISSION_EVENT,
			CHAT_FOR_NO_BATTLE,
			GUILD_RANKING,
			GUILD_SEARCH_BY_FRIEND_CODES,
			OPTION_PROFILE_TOP,
			OPTION_MESSAGE,
			/// <summary>
			/// ギルドタブ（作成・加入・運営）：断りは呼び出し側が扱う
			/// </summary>
			GUILD,
		}

		/// <summary>
		/// エラー時のアクション
		/// </summary>
		public enum eACTION
		{
			/// <summary>
			/// 致命的：タイトルへ戻る
			/// </summary>
			GOTO_TITLE,
			/// <summary>
			/// 画面を読み直す
			/// </summary>
			REFRESH,
			/// <summary>
			/// もう一度送る
			/// </summary>
			RETRY,
			/// <summary>
			/// やめる（画面はそのまま）
			/// </summary>
			CANCEL,
		}

		public eSCREENID ScreenId;

		public int ErrorCode;

		/// <summary>
		/// 表示する文言の文字列ID（0 は表示しない）
		/// </summary>
		public uint MessageId;

		public eACTION Action;

		/// <summary>
		/// Data/Tables/apierrorconfig を読み、画面ID ごとにファイルの順で並べる。
		/// 画面ID は名前か数値で書く。
		/// </summary>
		public static Dictionary<eSCREENID, List<ApiErrorConfig>> LoadFromCsv()
		{
			// Returned even when the resource is missing, so Find then yields null for every
			// lookup.
			Dictionary<eSCREENID, List<ApiErrorConfig>> tbl = new Dictionary<eSCREENID, List<ApiErrorConfig>>();
			TextAsset asset = Resources.Load("Data/Tables/apierrorconfig") as TextAsset;
			if (asset == null)
			{
				Debug.LogError("ApiErrorConfig: Data/Tables/apierrorconfig not found");
				return tbl;
			}

			// Dropping carriage returns lets CRLF files split into the same lines; otherwise a
			// trailing \r would stay in each line's last field.
			string[] lines = asset.text.Replace("\r", string.Empty).Split('\n');
			// Columns are found by header name on every row, so their order in the file is free. A
			// missing name gives IndexOf -1, and that row's array lookup throws.
			List<string> header = new List<string>(lines[0].Split(','));
			for (int i = 1; i < lines.Length; i++)
			{
				// Skips blank lines, including the empty one after a final newline.
				if (lines[i].Trim().Length == 0)
				{
					continue;
				}
				string[] codes = lines[i].Split(',');
				ApiErrorConfig row = new ApiErrorConfig();
				// Any parse failure throws out of LoadFromCsv, so one bad row stops the whole
				// load.
				row.ScreenId = (eSCREENID)Enum.Parse(typeof(eSCREENID), codes[header.IndexOf("screen_id")].Trim());
				row.ErrorCode = int.Parse(codes[header.IndexOf("error_code")]);
				row.MessageId = uint.Parse(codes[header.IndexOf("message_id")]);
				row.Action = (eACTION)Enum.Parse(typeof(eACTION), codes[header.IndexOf("action")].Trim());

				List<ApiErrorConfig> list;
				if (!tbl.TryGetValue(row.ScreenId, out list))
				{
					list = new List<ApiErrorConfig>();
					tbl.Add(row.ScreenId, list);
				}
				list.Add(row);
			}
			return tbl;
		}

		/// <summary>
		/// 画面とエラーコードの行：その画面の同じコードの行、その画面のコード 0 の行、
		/// COMMON の同じコードの行、COMMON のコード 0 の行の順に探す。無ければ null。
		/// </summary>
		public static ApiErrorConfig Find(Dictionary<eSCREENID, List<ApiErrorConfig>> tbl, eSCREENID screenId, int errorCode)
		{
			// Example for LOBBY and code 5: LOBBY/5, then LOBBY/0, then COMMON/5, then COMMON/0.
			// When screenId is COMMON, the last two steps repeat the first two.
			return FindRow(tbl, screenId, errorCode) ?? FindRow(tbl, screenId, 0)
				?? FindRow(tbl, eSCREENID.COMMON, errorCode) ?? FindRow(tbl, eSCREENID.COMMON, 0);
		}

		static ApiErrorConfig FindRow(Dictionary<eSCREENID, List<ApiErrorConfig>> tbl, eSCREENID screenId, int errorCode)
		{
			List<ApiErrorConfig> list;
			if (tbl == null || !tbl.TryGetValue(screenId, out list))
			{
				return null;
			}
			// List.Find returns the first matching row, or null.
			return list.Find(row => row.ErrorCode == errorCode);
		}
	}
}
