/*
 * Builds the result of one battle. First-play and first-clear come from the stage status before
 * the battle. Rewards are split into regular items, monoliths, jewels and breaking rewards, and
 * mission progress and rewards are copied. Stages opened by the clear are worked out on first
 * access and then cached. Helpers answer whether a norm was cleared, whether there are reward
 * items, and which mission grants free stones.
 */
using System.Collections.Generic;
using LANRIVEX.Api;
using LANRIVEX.Tables;
using Item = LANRIVEX.Api.Item;
using Mission = LANRIVEX.Tables.Mission;

namespace LANRIVEX.Task
{
	/// <summary>
	/// ステージの結果 (battle/result の応答と、戦う前のステージの状態から作る)
	/// </summary>
	public class ResultData
	{
		/// <summary>
		/// クリアで新しく遊べるようになったステージ
		/// </summary>
		public class NewOpenData
		{
			public List<StageData> m_newOpenStages = new List<StageData>();
		}

		/// <summary>
		/// 戦った後のプレイヤー
		/// </summary>
		public class AfterData
		{
			public byte m_level;
			public uint m_exp;
		}

		public bool m_win;
		public bool m_firstPlay;
		public bool m_firstClear;
		private ushort m_stageId;
		private NewOpenData m_newOpen;
		public AfterData m_after = new AfterData();
		public ushort m_stamina;

		public List<ItemInfo> m_items = new List<ItemInfo>();
		public List<StackedItemInfo> m_stackeditems = new List<StackedItemInfo>();
		public List<StackedItemInfo> m_monoliths = new List<StackedItemInfo>();
		public List<JewelInfo> m_gems = new List<JewelInfo>();
		public List<ItemInfo> m_breakItems = new List<ItemInfo>();
		public List<StackedItemInfo> m_breakStackedItems = new List<StackedItemInfo>();

		/// <summary>
		/// 進んだミッション (ノルマ)
		/// </summary>
		public List<ActiveMasterMission> m_normMissions = new List<ActiveMasterMission>();

		/// <summary>
		/// 達成したミッションの報酬
		/// </summary>
		public List<AbstractItem> m_normRewardItems = new List<AbstractItem>();

		public ResultData(ushort stageId, BattleResultResponseData response, bool win)
		{
			m_win = win;

			eSTAGE_USERSTATUS status = eSTAGE_USERSTATUS.NEW;
			// A missing ActiveStages table or stage makes known false, which counts as a first
			// play and, on a win, a first clear.
			bool known = G.UserInfo.ActiveStages != null && G.UserInfo.ActiveStages.TryGetValue(stageId, out status);
			m_firstPlay = !known || status == eSTAGE_USERSTATUS.NEW;
			// For example, a win on a stage that was NEW gives true, while a win on one already
			// CLEARED gives false.
			m_firstClear = win && (!known || status != eSTAGE_USERSTATUS.CLEARED);
			m_stageId = stageId;

			// With no response only the flags are set, and all lists stay empty.
			if (response == null)
			{
				return;
			}
			Reward reward = response.Reward;
			if (reward != null)
			{
				AddItems(reward.Items, reward.StackedItems, m_items, m_stackeditems);
				// FindAll returns a separate list, so removing from m_stackeditems inside the loop
				// is allowed.
				foreach (StackedItemInfo info in m_stackeditems.FindAll(s => EtcItemData.IsMonolithType(s.MasterStackedItemId)))
				{
					m_stackeditems.Remove(info);
					m_monoliths.Add(info);
				}
				if (reward.Jewels != null)
				{
					// Replaces the empty list rather than appending to it.
					m_gems = reward.Jewels.ConvertAll(j => new JewelInfo(j));
				}
				if (reward.BreakingReward != null)
				{
					AddItems(reward.BreakingReward.Items, reward.BreakingReward.StackedItems, m_breakItems, m_breakStackedItems);
				}
				if (reward.LevelAndExp != null)
				{
					m_after.m_level = (byte)reward.LevelAndExp.Level;
					m_after.m_exp = (uint)reward.LevelAndExp.Exp;
				}
				// Falls back to the user's current stamina when the reward has none. m_stamina
				// stays 0 if there is no reward at all.
				m_stamina = reward.Stamina != null ? (ushort)reward.Stamina.Value : G.UserInfo.stamina;
			}
			if (response.MissionProgresses != null)
			{
				// Keeps the response's own list rather than a copy.
				m_normMissions = response.MissionProgresses;
			}
			if (response.MissionRewards != null)
			{
				foreach (MissionReward reward2 in response.MissionRewards)
				{
					m_normRewardItems.Add(reward2.AbstractItem);
				}
			}
		}

		/// <summary>
		/// クリアで新しく遊べるようになったステージ (結果を見せる時に、ステージの表から探す: ログインで受け取った未読の結果は表を読む前に作られる)
		/// </summary>
		public NewOpenData m_newOpenData
		{
			get
			{
				// Computed once; stage data changes after the first access are not seen.
				if (m_newOpen == null)
				{
					m_newOpen = new NewOpenData();
					// Only a first clear can open a stage, and the next stage is added only if
					// IsNextStageUntrampled allows it.
					StageData next = m_firstClear ? StageData.GetNextStage(StageData.Get(m_stageId)) : null;
					if (next != null && StageData.IsNextStageUntrampled(next))
					{
						m_newOpen.m_newOpenStages.Add(next);
					}
				}
				return m_newOpen;
			}
		}

		/// <summary>
		/// Null source lists are skipped, and converted entries are appended to the target lists.
		/// </summary>
		private static void AddItems(List<Item> items, List<StackedItem> stackedItems, List<ItemInfo> toItems, List<StackedItemInfo> toStackedItems)
		{
			if (items != null)
			{
				toItems.AddRange(items.ConvertAll(i => new ItemInfo(i)));
			}
			if (stackedItems != null)
			{
				toStackedItems.AddRange(stackedItems.ConvertAll(s => new StackedItemInfo(s)));
			}
		}

		/// <summary>
		/// ステージのノルマを達成した
		/// </summary>
		public bool IsExistClearNorm
		{
			// A mission counts only if it is valid, of type NORM and completed.
			get { return m_normMissions.Exists(m => m.IsValid && m.Master.mission_type == Mission.eTYPE.NORM && m.Completed); }
		}

		/// <summary>
		/// もらえるアイテムがある
		/// </summary>
		public bool ExistRewardItem()
		{
			// True when the combined count of all six reward lists is above zero.
			return m_items.Count + m_stackeditems.Count + m_monoliths.Count + m_gems.Count + m_breakItems.Count + m_breakStackedItems.Count > 0;
		}

		/// <summary>
		/// 達成して無償の石をもらえるミッション (なければnull)
		/// </summary>
		public static ActiveMasterMission FindFreeStoneGettingMission(List<ActiveMasterMission> missions)
		{
			// Returns the first valid, completed mission whose stacked reward is the free stone
			// item, or null.
			return missions.Find(m => m.IsValid && m.Completed && m.Master.reward_type == Mission.eREWARD_TYPE.STACKED
				&& m.Master.reward_item_id == Constants.STACKED_ITEM_MASTER_ID_FREE_STONE);
		}
	}
}
