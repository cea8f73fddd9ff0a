/*
 * Collects the mission ids cleared during play and the cleared missions whose reward is a screen
 * transition. Other tasks reach both through scheduler messages. Add messages take a single id, a
 * list of ids, or a Notifications object. Every id goes into the id list, and into the link list
 * when G.missionDataHolder knows it and its reward is a transition. Reset messages clear each list
 * on its own. Get messages return a live list, or the stages rewarded by the cleared missions.
 */
namespace LANRIVEX.Task
{
	using System.Collections.Generic;
	using LANRIVEX.Api;
	using LANRIVEX.Tables;

	public class MissionClearTask : TaskBase
	{
		/// <summary>
		/// Holds each id at most once, in the order first added.
		/// </summary>
		List<ushort> ClearedMissionIds = new List<ushort>();
		/// <summary>
		/// Holds only missions whose reward type is TRANSITION_OK or TRANSITION_OK_CANCEL, each at
		/// most once.
		/// </summary>
		List<Mission> ClearedLinkMissions = new List<Mission>();

		public MissionClearTask() : base(TaskType.MissionClearTask)
		{
		}

		public const ushort MessageID_AddClearedMissionId = 10000;
		public const ushort MessageID_AddClearedMissionIds = 10001;
		public const ushort MessageID_AddClearedMissionIdsForNotification = 10002;
		public const ushort MessageID_ResetClearedMissionIds = 10003;
		public const ushort MessageID_ResetClearedLinkMissions = 10004;

		public const ushort MessageID_GetClearedMissionIds = 10010;
		public const ushort MessageID_GetClearedLinkMissions = 10011;
		public const ushort MessageID_GetNewOpenStages = 10012;

		public override object HandleMessage(Message message)
		{
			switch (message.ID)
			{
				case MessageID_AddClearedMissionId:
					// message.param must be a boxed ushort, or the cast throws.
					ushort clearedMissionId = (ushort)message.param;

					AddClearedMissionId(clearedMissionId);
					AddClearedMission(clearedMissionId);
					break;
				case MessageID_AddClearedMissionIds:
					List<ushort> clearedMissionIds = (List<ushort>)message.param;

					AddClearedMissionIds(clearedMissionIds);
					AddClearedMissions(clearedMissionIds);
					break;
				case MessageID_AddClearedMissionIdsForNotification:
					{
						Notifications notifications = (Notifications)message.param;
						// A null notification or a null id list is ignored without error.
						if (notifications == null) break;
						if (notifications.ClearedMasterMissionIds == null) break;

						foreach (var clearedMission in notifications.ClearedMasterMissionIds)
						{
							AddClearedMissionId((ushort)clearedMission);
							AddClearedMission((ushort)clearedMission);
						}
					}
					break;
				case MessageID_ResetClearedMissionIds:
					ClearedMissionIds.Clear();
					break;
				case MessageID_ResetClearedLinkMissions:
					ClearedLinkMissions.Clear();
					break;
				case MessageID_GetClearedMissionIds:
					// Returns the list itself, not a copy, so the caller sees later adds and
					// resets.
					return ClearedMissionIds;
				case MessageID_GetClearedLinkMissions:
					return ClearedLinkMissions;
				case MessageID_GetNewOpenStages:
					return GetNewOpenStagesFromNowClearMission((bool)message.param);
			}

			return null;
		}

		private void AddClearedMissionIds(List<ushort> ids)
		{
			foreach (var id in ids)
			{
				AddClearedMissionId(id);
			}
		}

		private void AddClearedMissionId(ushort id)
		{
			// A linear search keeps out duplicates, so sending id 5 twice leaves one entry.
			if (!ClearedMissionIds.Exists(hasId => hasId == id))
			{
				ClearedMissionIds.Add(id);
			}
		}

		private void AddClearedMissions(List<ushort> ids)
		{
			foreach (var id in ids)
			{
				AddClearedMission(id);
			}
		}

		private void AddClearedMission(ushort id)
		{
			// Without the mission table the id is still recorded in ClearedMissionIds, but no link
			// mission is added.
			if (G.missionDataHolder == null) { TriLogger.LogD("MissionClearTask.AddClearedMission :  G.missionDataHolder is null"); return; }
			if (!G.missionDataHolder.ContainsKey(id))
			{
				TriLogger.LogWarning("Mission data not found from CleardMissionId : id(" + id + ")");
				return;
			}

			Mission mission = G.missionDataHolder[id];
			// Compares by reference against the Mission object stored in the table.
			if (!ClearedLinkMissions.Exists(data => data == mission))
			{
				if (mission.reward_type != Mission.eREWARD_TYPE.TRANSITION_OK && mission.reward_type != Mission.eREWARD_TYPE.TRANSITION_OK_CANCEL)
				{
					return;
				}

				ClearedLinkMissions.Add(mission);
			}
		}

		/// <summary>
		/// Maps cleared missions to their reward stages in cleared order, dropping stage id 0 and
		/// repeats. When the flag is true, stages outside NORMAL-category areas are skipped.
		/// Example: missions 1 and 2 that both reward stage 7 give one entry for stage 7.
		/// </summary>
		private List<StageData> GetNewOpenStagesFromNowClearMission(bool isCleardNormalStage)
		{
			List<StageData> stages = new List<StageData>();
			foreach (var missionId in ClearedMissionIds)
			{
				if (G.missionDataHolder.ContainsKey(missionId))
				{
					Mission mission = G.missionDataHolder[missionId];
					ushort stageID = mission.GetRewardStageID();

					if (isCleardNormalStage)
					{
						var stageData = StageData.Get(stageID);
						AreaData areaData = AreaData.Get(stageData.area_id);
						if (areaData.areaCategory != AreaData.eCATEGORY.NORMAL) continue;
					}

					if (stageID != 0 && !stages.Exists(item => item.boss_stage_id == stageID))
					{
						stages.Add(StageData.Get(stageID));
					}
				}
				else
				{
					// Ids missing from the table are logged and skipped; they stay in
					// ClearedMissionIds.
					TriLogger.LogError("ClearedMissionIds : Mission data not found : id(" + missionId + ")");
				}
			}

			return stages;
		}
	}
}
