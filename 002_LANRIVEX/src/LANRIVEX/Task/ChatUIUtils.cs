/*
 * Static helpers for the chat UI that map each tab type to its sprite names and log colour, and
 * clone one template grid per tab. The keys of spriteNamesForFreeWord define the set of tabs
 * shown: CHANNEL, GUILD, WHISPER and BATTLE. MakeChatGridList and GetShowedMessageTypes both read
 * that set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace LANRIVEX.Task
{
	/// <summary>
	/// チャット用便利メソッド詰め合わせ
	/// </summary>
	public static class ChatUIUtils
	{
		// チャットログの色の分類
		private const string ChatColorDefault = @"CHATLOG_DEFAULT";
		private const string ChatColorGuild = @"CHATLOG_GUILD";
		private const string ChatColorWhisper = @"CHATLOG_WHISPER";
		private const string ChatColorMine = @"CHATLOG_BATTLE_CENTER";
		private const string ChatColorBattleLeft = @"CHATLOG_BATTLE_LEFT";
		private const string ChatColorBattleRight = @"CHATLOG_BATTLE_RIGHT";

		// タブ毎の画像の対応
		private static readonly Dictionary<eCHAT_MESSAGE_TYPE, string> spriteNamesForFreeWord = new Dictionary<eCHAT_MESSAGE_TYPE, string>()
		{
			{eCHAT_MESSAGE_TYPE.CHANNEL, "bg_tapArea_world"},
			{eCHAT_MESSAGE_TYPE.GUILD, "bg_tapArea_guild"},
			{eCHAT_MESSAGE_TYPE.WHISPER, "bg_tapArea_wisper"},
			{eCHAT_MESSAGE_TYPE.BATTLE, "bg_tapArea_battle"},
		};

		/// <summary>
		/// Holds the same four tabs as the free-word map, with tab background sprites.
		/// </summary>
		private static readonly Dictionary<eCHAT_MESSAGE_TYPE, string> spriteNamesForPresetTab = new Dictionary<eCHAT_MESSAGE_TYPE, string>()
		{
			{eCHAT_MESSAGE_TYPE.CHANNEL, "bg_tab_world"},
			{eCHAT_MESSAGE_TYPE.GUILD, "bg_tab_guild"},
			{eCHAT_MESSAGE_TYPE.WHISPER, "bg_tab_wisper"},
			{eCHAT_MESSAGE_TYPE.BATTLE, "bg_tab_battle"},
		};

		/// <summary>
		/// チャットの吹き出し等に使われているタブ色画像の名前を返す
		/// </summary>
		/// <param name="activeType">画像を取得したいタブ</param>
		/// <returns></returns>
		public static string GetFreeWordBGSpriteName(eCHAT_MESSAGE_TYPE activeType)
		{
			// The dictionary indexer throws KeyNotFoundException for any type outside the four
			// mapped tabs.
			return spriteNamesForFreeWord[activeType];
		}

		public static string GetPresetTabBGSpriteName(eCHAT_MESSAGE_TYPE activeType)
		{
			return spriteNamesForPresetTab[activeType];
		}

		/// <summary>
		/// チャットログ表示用のGridをタブ毎に複製し、作成する
		/// </summary>
		/// <returns></returns>
		public static Dictionary<eCHAT_MESSAGE_TYPE, ChatGridComponent> MakeChatGridList(GameObject originalGrid)
		{
			// 最初にテンプレートのオブジェクトの子供を削除
			originalGrid.DestroyAllChildren();

			// 作ったグリッドを管理する
			Dictionary<eCHAT_MESSAGE_TYPE, ChatGridComponent> chatgrids = new Dictionary<eCHAT_MESSAGE_TYPE, ChatGridComponent>();

			// One grid is made for each displayed tab, so adding a key to spriteNamesForFreeWord
			// adds a grid.
			foreach(eCHAT_MESSAGE_TYPE type in spriteNamesForFreeWord.Keys)
			{
				// グリッドオブジェクトを作成し
				GameObject grid = GameObject.Instantiate(originalGrid.gameObject);
				// Parents the clone next to the template and copies its local position, so all tab
				// grids overlap and are told apart by the component.
				grid.transform.SetParentAndReset(originalGrid.transform.parent);
				grid.transform.localPosition = originalGrid.transform.localPosition;
				// A template named "Grid" gives a CHANNEL clone named "Grid_channel(Clone)".
				grid.name = originalGrid.name + "_" + type.ToString().ToLower() + "(Clone)";

				// 複製元のcloneがいたら削除
				grid.DestroyAllChildren();

				// クラス登録 初期化
				ChatGridComponent grids = grid.AddComponent<ChatGridComponent>();
				grids.Initialize(type);
				// Each tab type is a map key at most once, so Add cannot hit a duplicate here.
				chatgrids.Add(type, grids);
			}

			return chatgrids;
		}
		
		/// <summary>
		/// メッセージタイプに応じた色を返す
		/// </summary>
		/// <param name="message"></param>
		public static ColorData GetMessageColor(ChatMessageData message)
		{
			// Battle messages use the left-side colour; any type outside these four, such as
			// socket log entries, gets null.
			if(message.Type == eCHAT_MESSAGE_TYPE.CHANNEL)
			{
				return GetChatColorData(ChatColorDefault);
			}
			else if(message.Type == eCHAT_MESSAGE_TYPE.BATTLE)
			{
				return GetChatColorData(ChatColorBattleLeft);
			}
			else if(message.Type == eCHAT_MESSAGE_TYPE.GUILD)
			{
				return GetChatColorData(ChatColorGuild);
			}
			else if(message.Type == eCHAT_MESSAGE_TYPE.WHISPER)
			{
				return GetChatColorData(ChatColorWhisper);
			}

			return null;
		}

		/// <summary>
		/// art_Gparams から指定した名前の色を取ってくる
		/// </summary>
		/// <returns>The chat color data.</returns>
		/// <param name="colorName">Color name.</param>
		private static ColorData GetChatColorData(string colorName)
		{
			// Returns null when art parameters are not loaded yet or no entry has the name;
			// otherwise the first matching entry from a linear search.
			Art_GParams art = G.ArtParams;
			if(art == null)
			{
				return null;
			}
			
			ColorData[] colors = art.ChatColor;
			for(int i = 0; i < colors.Length; i++)
			{
				if(colors[i].name == colorName)
				{
					return colors[i];
				}
			}
			
			return null;
		}

		/// <summary>
		/// 表示対象のタブのリストを返す
		/// </summary>
		/// <returns>The showed message types.</returns>
		public static eCHAT_MESSAGE_TYPE[] GetShowedMessageTypes()
		{
			// Returns a new array on each call, so callers may change it without touching the map.
			eCHAT_MESSAGE_TYPE[] types = new eCHAT_MESSAGE_TYPE[spriteNamesForFreeWord.Count];
			spriteNamesForFreeWord.Keys.CopyTo(types, 0);

			return types;
		}
	}
}
