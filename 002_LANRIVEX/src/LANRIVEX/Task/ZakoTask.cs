/*
 * Runs the pre-boss fight against lesser enemies entirely on this device, on top of BossTask.
 * LoadStageData is polled through load states: it loads the stage's lesser NPCs, builds the local
 * party from the equipped characters, spawns the enemies, waits for models, builds the UI, and
 * finally creates an OfflineBattleController filled with the current units. During play, the input
 * handlers reserve and confirm targets and skills into that controller. UpdateNextTurnInfo carries
 * its buffs back to the units and refills it each turn, JudgeGameEnd sends battle/finish_zako
 * once, and the reply packs the party's state into m_args for the boss stage.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LANRIVEX.Controller;
using LANRIVEX.Protocol;
using LANRIVEX.Units;
using LANRIVEX.Tables;

namespace LANRIVEX.Task
{
	/// <summary>
	/// 雑魚戦 (ボスの前の、この端末だけで計算する戦い)。
	/// 自分のパーティ (中央レーン) とステージの雑魚が戦い、ターンはOfflineBattleControllerで計算する。
	/// 雑魚を全部倒すか制限ターンを過ぎたら battle/finish_zako を送り、ボス戦へ移る
	/// </summary>
	public class ZakoTask : BossTask
	{
		/// <summary>
		/// 雑魚の並び (ステージのNPCテーブルの順)
		/// </summary>
		static readonly PosID.SideLane[] ZakoPositions = {
			PosID.SideLane.FRONT_CENTER, PosID.SideLane.FRONT_NEAR, PosID.SideLane.FRONT_FAR,
			PosID.SideLane.LEFT_CENTER, PosID.SideLane.RIGHT_CENTER,
			PosID.SideLane.LEFT_NEAR, PosID.SideLane.RIGHT_NEAR, PosID.SideLane.LEFT_FAR, PosID.SideLane.RIGHT_FAR,
		};

		/// <summary>
		/// Lets JudgeGameEnd send battle/finish_zako only once, even though it keeps returning true
		/// on later calls.
		/// </summary>
		private bool m_isFinishRequested;

		public ZakoTask(ushort stageid, bool isStageChange, StageChangeArgs args) : base(stageid, isStageChange, args)
		{
			IsBoss = false;
		}

		#region 読み込み

		protected override void LoadStageData()
		{
			// Polled repeatedly; a case that does not assign m_loadState here repeats on the next
			// call unless the method it calls moves the state on.
			switch (m_loadState)
			{
				case eSTAGELOADSTATE.WAITING_LOAD_DATA:
					LoadFiles();
					m_loadState = eSTAGELOADSTATE.WAITING_LOAD_HIERARCHIE;
					break;
				case eSTAGELOADSTATE.WAITING_LOAD_HIERARCHIE:
					CreateHierarchie();
					LoadCameraAnimations(m_stage.lesser_camera);
					CameraChange(eCAMERAINDEX.DEFAULT);
					break;
				case eSTAGELOADSTATE.WAITING_LOAD_FIELD:
					CheckFieldReady(m_stage.lesser_model_id);
					break;
				case eSTAGELOADSTATE.WAITING_LOAD_ENEMY:
					// Spawning runs only while m_enemyUnits is empty, and CreateEnemyGroup is
					// retried on each call until it returns true.
					if (m_enemyUnits.Count == 0)
					{
						SpawnZakos();
					}
					if (CreateEnemyGroup())
					{
						m_loadState = eSTAGELOADSTATE.WAITING_LOAD_ENEMY_MODEL;
					}
					break;
				case eSTAGELOADSTATE.WAITING_LOAD_ENEMY_MODEL:
					CheckEnemyModelReady();
					break;
				case eSTAGELOADSTATE.WAITING_LOAD_PLAYER:
					CheckMyPlayerReady();
					break;
				case eSTAGELOADSTATE.WAITING_LOAD_UI:
					CreateUI();
					m_loadState = eSTAGELOADSTATE.WAITING_UPDATE_ENEMYDATA;
					break;
				case eSTAGELOADSTATE.WAITING_UPDATE_ENEMYDATA:
					// 雑魚はステージの最初のティアの技を使う (EnemyCommandInput)
					string stageId = NyIDParser.StageStringFromID(m_stage.boss_stage_id);
					// Loads the tier table file from the stage's folder under Data, and Tier index
					// 0 selects its first tier.
					m_tierTableParamHolder = new ParamHolder<byte>();
					m_tierTableParamHolder.LoadFromCSV("Data/", "Stages/" + stageId + "/tt" + stageId, 0);
					m_CurrentTurnInfo.m_CurrentTierTable = new Tier(m_tierTableParamHolder, 0);
					// The controller must exist before FillOfflineBattle loads the units into it.
					m_offlineBattleController = new OfflineBattleController();
					FillOfflineBattle();
					m_loadState = eSTAGELOADSTATE.LOAD_COMPLETE;
					break;
				case eSTAGELOADSTATE.LOAD_ERROR:
					TriLogger.LogError("loadState:" + m_loadState + " Error");
					break;
			}
		}

		/// <summary>
		/// ステージの雑魚のテーブルと、自分のパーティ (装備のキャラクタ)
		/// </summary>
		private void LoadFiles()
		{
			string stageId = NyIDParser.StageStringFromID(m_stage.boss_stage_id);
			m_dbNpcTable = Npc.LoadFromCsv("Stages/" + stageId + "/nt" + stageId);
			// ボスとその部位はボス戦で出す
			foreach (byte npcId in new List<byte>(m_dbNpcTable.Keys))
			{
				if (m_dbNpcTable[npcId].npcType != eNPCTYPE.LESSER)
				{
					// The keys were copied into a list first, because removing entries from a
					// Dictionary while enumerating it throws.
					m_dbNpcTable.Remove(npcId);
				}
			}
			LoadCameraGroup(m_stage.lesser_camera);

			Art_GParams artparams = GameObject.Find("ArtParams").GetComponent<Art_GParams>();
			m_colorData = artparams.OtherColor;
			m_chatColorData = artparams.ChatColor;
			m_charnameColorData = artparams.CharacterNameColor;
			m_backGroundColorData = artparams.BackGroundColor;
			m_shakeData = artparams.ShakeInfo;
			m_maskData = artparams.CharacterMask;
			m_enemyMaskData = artparams.EnemyMask;

			// This fight always uses a single party on the center lane, built here rather than
			// taken from a room response.
			m_myLane = eLANETYPE.CENTER;
			PlayerController player = new PlayerController();
			player.userinfo.lane = eLANETYPE.CENTER;
			player.userinfo.isMine = true;
			player.userinfo.username = G.UserInfo.username;
			player.userinfo.leader = G.UserInfo.leaderJobCode;
			// Ids count up from LOCAL_NPC_ID_PLAYER_MIN in equipment order: the first equipped
			// character gets that value and the second gets the next one. The same id keys
			// characters, m_units and skillPool.
			byte localNpcId = Damage.Consts.LOCAL_NPC_ID_PLAYER_MIN;
			foreach (CharacterInfoForEquipment equip in G.charactersEquipmentInfo)
			{
				PlayerModel model = new PlayerModel(eLANETYPE.CENTER, CreateRecord(equip, localNpcId));
				player.characters.Add(localNpcId, model);
				m_units[localNpcId] = model;
				player.skillPool[localNpcId] = CreateSkillPool(equip);
				localNpcId++;
			}
			// The player and the turn info both start at cost 3, and the counters below start at
			// turn 1.
			player.NowCost = m_CurrentTurnInfo.m_CurrentSkillCost = FIRST_COST;
			m_players[eLANETYPE.CENTER] = player;

			m_CurrentTurnInfo.m_CurrentTurn = 1;
			m_CurrentTurnInfo.m_IsFirstTurn = true;
		}

		/// <summary>
		/// 最初のスキルコスト
		/// </summary>
		private const byte FIRST_COST = 3;

		/// <summary>
		/// 装備のキャラクタの戦うパラメータ (キャラクタ自身と装備の能力値の合計)
		/// </summary>
		private static CharacterRecord CreateRecord(CharacterInfoForEquipment equip, byte localNpcId)
		{
			// Battle stats are the class's base status plus the equipment's total, using
			// ItemBattleStatus addition.
			ItemBattleStatus status = G.UserInfo.CharacterBattleStatus((eCLASS)equip.ClassCode) + equip.GetTotalStatus();
			CharacterRecord record = new CharacterRecord();
			record.LocalNpcID = localNpcId;
			record.Name = equip.Name;
			record.ClassCode = (eCLASS)equip.ClassCode;
			record.VisualBodyMasterItemId = equip.VisibleBodyMasterItemId;
			record.VisualHeadMasterItemId = equip.VisibleHeadMasterItemId;
			record.HairItemId = equip.HairCode;
			record.FaceItemId = equip.FaceCode;
			record.VoiceCode = (byte)equip.VoiceCode;
			record.Equipment.WeaponItemIds.AddRange(equip.Equipment.WeaponItemIds);
			record.Attributes.max_hp = status.hp;
			record.Attributes.atk = status.atk;
			record.Attributes.def = status.def;
			// These four values are narrowed to ushort.
			record.Attributes.accuracy = (ushort)status.accuracy;
			record.Attributes.evasion = (ushort)status.evasion;
			record.Attributes.critical = (ushort)status.critical;
			record.Attributes.technique = (ushort)status.technique;
			record.Attributes.fire = status.element_fire;
			record.Attributes.water = status.element_water;
			record.Attributes.tree = status.element_tree;
			record.Attributes.light = status.element_light;
			record.Attributes.dark = status.element_dark;
			record.Attributes.bleed = status.bleed;
			record.Attributes.poison = status.poison;
			record.Attributes.sleep = status.sleep;
			record.Attributes.stun = status.stun;
			record.Attributes.vaporize = status.vaporize;
			record.Attributes.status_down = status.status_down;
			record.Attributes.element_down = status.element_down;
			record.Attributes.block_heal = status.block_heal;
			return record;
		}

		/// <summary>
		/// 装備した武器のスキル (ターン毎にここから配る)
		/// </summary>
		private static List<PlayerSkill> CreateSkillPool(CharacterInfoForEquipment equip)
		{
			List<PlayerSkill> pool = new List<PlayerSkill>();
			// Only MainEquipment items give skills; items not found in the inventory are skipped,
			// and a skill1 of 0 adds nothing.
			foreach (ulong itemId in equip.MainEquipment)
			{
				ItemInfo item = G.ItemInventory.Inventory.Find(i => i.Id == itemId);
				if (item == null)
				{
					continue;
				}
				if (item.Master.skill1 != 0)
				{
					pool.Add(new PlayerSkill(item.Master.skill1, item.MasterItemId, item.Level, item.Evolution, item.Skill1Lv));
				}
			}
			return pool;
		}

		/// <summary>
		/// テーブルの雑魚を自分のレーンの前に並べる
		/// </summary>
		private void SpawnZakos()
		{
			int index = 0;
			foreach (KeyValuePair<byte, Npc> npc in m_dbNpcTable)
			{
				// At most nine enemies get a slot: each spawned one takes the next ZakoPositions
				// entry, so the first is at FRONT_CENTER and the fourth at LEFT_CENTER, and any
				// beyond the ninth are not spawned.
				if (npc.Value.npcType != eNPCTYPE.LESSER || index >= ZakoPositions.Length)
				{
					continue;
				}
				UnitModel zako = SpawnMonster(eLANETYPE.CENTER, npc.Key);
				zako.TargetPos = (byte)ZakoPositions[index++];
			}
		}

		private void CreateUI()
		{
			LoadCommonUI();
			BattleHeader.BattleStatus.UpdateBattleStatus(GetPlayersController());
			CreateUserNamePlate();
			CommandInput = new CommandInputController();
			// Binds input to the local lane's player built in LoadFiles, so that step must have
			// run first.
			CommandInput.Initialize(m_players[m_myLane], OnPushCommand, OnPushCommandDecided);
			foreach (PlayerController player in m_players.Values)
			{
				foreach (PlayerModel model in player.characters.Values)
				{
					model.Fighting();
				}
			}
		}

		/// <summary>
		/// ローカルの計算に今のユニットを入れ直す (ターン毎)
		/// </summary>
		private void FillOfflineBattle()
		{
			// Both sides are cleared first, so each refill reflects only the current units.
			m_offlineBattleController.ClearPlayer();
			m_offlineBattleController.ClearEnemy();
			foreach (PlayerController player in m_players.Values)
			{
				foreach (PlayerModel model in player.characters.Values)
				{
					m_offlineBattleController.AddPlayer(model);
				}
				// A target of 0 counts as unset and defaults to the first enemy in the group list;
				// with no enemies it stays 0.
				if (player.m_target == 0 && m_enemyGroupList.Count > 0)
				{
					player.m_target = m_enemyGroupList[0].LocalNpcID;
				}
			}
			foreach (UnitModel enemy in m_enemyGroupList)
			{
				m_offlineBattleController.AddEnemy(enemy);
			}
		}

		#endregion

		#region 状態

		protected override void OnAddEvent()
		{
			G.audioManager.PlayBGM(m_stage.lesser_bgm, 1.0f);
		}

		protected override void OnInitializeEvent()
		{
			// Restarting from WAITING_LOAD_DATA makes LoadStageData begin again with LoadFiles.
			m_stageState = eSTAGESTATE.WAITING_FOR_LOAD;
			m_loadState = eSTAGELOADSTATE.WAITING_LOAD_DATA;
		}

		protected override void OnReleaseEvent()
		{
		}

		protected override void OnLateUpdateEvent()
		{
		}

		protected override void OnLateDirection()
		{
		}

		/// <summary>
		/// battle/finish_zako の応答: 成功ならボス戦へ (パーティのHP・バリア・バフ・デバフをボス戦の入室で引き継ぐ)
		/// </summary>
		protected override object HandleMessageEvent(Message message)
		{
			// Only this one message id is acted on, and every message returns null.
			if (message.ID == StageApiTask.MessageID_CallApiBattleFinishZako + 100)
			{
				m_args.inheritanceInfo = new ProtocolInheritance();
				// Each party character's HP, max HP and barrier come from its model, and its buffs
				// and debuffs come from the offline controller.
				foreach (PlayerModel model in m_players[m_myLane].characters.Values)
				{
					ProtoCharacterForTurnEnd character = new ProtoCharacterForTurnEnd();
					character.localNpcId = model.LocalNpcID;
					character.hp = model.Param.Hp;
					character.maxHp = model.Param.Attributes.max_hp;
					character.hpBarrier = model.Param.HpBarrier;
					character.buffs.AddRange(m_offlineBattleController.GetBuffs(model.LocalNpcID));
					character.debuffs.AddRange(m_offlineBattleController.GetDebuffs(model.LocalNpcID));
					m_args.inheritanceInfo.characters.Add(character);
				}
				ChangeStageTask(m_args);
			}
			return null;
		}

		/// <summary>
		/// 雑魚を全部倒したら勝ち、パーティが全員倒れたか制限ターンを過ぎたら負け (どちらもボス戦へ)
		/// </summary>
		protected override bool JudgeGameEnd()
		{
			// TrueForAll is true on an empty list, so a group with no enemies counts as a win at
			// once.
			bool win = m_enemyGroupList.TrueForAll(e => e.IsDead());
			if (!win)
			{
				bool allDead = true;
				// An empty party leaves allDead true, which counts as a loss.
				foreach (PlayerModel model in m_players[m_myLane].characters.Values)
				{
					allDead &= model.IsDead();
				}
				// Play continues while someone lives and the turn is at most LimitTurn; with
				// LimitTurn 5, turn 5 still plays and turn 6 ends the fight.
				if (!allDead && m_CurrentTurnInfo.m_CurrentTurn <= LimitTurn)
				{
					return false;
				}
			}
			// 雑魚戦はここまで: 勝っても負けても battle/finish_zako を送り、ボス戦へ
			m_stageResult = win ? eSTAGERESULT.WIN : eSTAGERESULT.LOSE;
			if (!m_isFinishRequested)
			{
				m_isFinishRequested = true;
				// The lesser battle count is set only on a win.
				if (win)
				{
					// ボス戦の入室で送る雑魚戦の回数 (その金と経験値もサーバーが与える)
					m_args.m_encountnum = m_stage.lesser_battle_num;
				}
				G.taskScheduler.SendMessage(TaskType.StageApiTask, StageApiTask.MessageID_CallApiBattleFinishZako, null);
			}
			return true;
		}

		protected override void StartPlaying()
		{
			m_battle = new PhaseController(ePHASETYPE.ZAKO);
			m_battle.Start();
			m_stageState = eSTAGESTATE.PLAYING;
		}

		#endregion

		#region 入力

		public override void OnChangeTarget(byte LocalNpcID)
		{
			// Targets can change until they are confirmed; in the DECIDED state a tap is ignored.
			switch (m_CurrentTurnInfo.m_TargetButtonState)
			{
				case eTARGETBUTTONSTATE.NONE:
				case eTARGETBUTTONSTATE.RESERVED:
					// Receives the current target before setTarget replaces it with the new one.
					m_enemies.ChangeTarget(m_players[m_myLane].userinfo.uilane, m_players[m_myLane].m_target, LocalNpcID);
					m_players[m_myLane].setTarget(LocalNpcID);
					m_CurrentTurnInfo.m_TargetButtonState = eTARGETBUTTONSTATE.RESERVED;
					break;
			}
		}

		public override void OnDecidedTarget()
		{
			if (m_CurrentTurnInfo.m_TargetButtonState == eTARGETBUTTONSTATE.RESERVED)
			{
				m_enemies.TargetDecided(m_players[m_myLane].m_target);
				m_CurrentTurnInfo.m_TargetButtonState = eTARGETBUTTONSTATE.DECIDED;
			}
		}

		public override void OnPushCommand(byte LocalNpcID, Damage.eSKILL_POSITION Position)
		{
			// Skills can be re-chosen until confirmed; the cost of the reserved button is shown
			// against the remaining NowCost.
			switch (m_CurrentTurnInfo.m_SkillButtonState)
			{
				case eSKILLBUTTONSTATE.NONE:
				case eSKILLBUTTONSTATE.RESERVED:
					m_players[m_myLane].ReservedCommand(LocalNpcID, Position);
					byte cost = CommandInput.ReserveButton(LocalNpcID, Position);
					BattleFooter.SelectCost(m_players[m_myLane].NowCost, cost);
					m_CurrentTurnInfo.m_SkillButtonState = eSKILLBUTTONSTATE.RESERVED;
					break;
			}
		}

		public override void OnPushCommandDecided()
		{
			if (m_CurrentTurnInfo.m_SkillButtonState != eSKILLBUTTONSTATE.RESERVED)
			{
				return;
			}
			// A null result means nothing is ready to confirm, and the state stays RESERVED.
			Dictionary<byte, Damage.eSKILL_POSITION> useSkills = m_players[m_myLane].GetDeciedSkill();
			if (useSkills == null)
			{
				return;
			}
			byte sumCost = CommandInput.DecidedButton();
			BattleFooter.UseCost(m_players[m_myLane].NowCost, sumCost);
			m_players[m_myLane].UseCost(sumCost);
			foreach (KeyValuePair<byte, Damage.eSKILL_POSITION> skill in useSkills)
			{
				// Each chosen skill is stored on its character and queued in the offline
				// controller against the party's single target on the center lane.
				m_players[m_myLane].characters[skill.Key].m_NowSkill = m_players[m_myLane].getSkill(skill.Key, skill.Value);
				m_offlineBattleController.InputPlayerSkill(skill.Key, m_players[m_myLane].m_target, m_players[m_myLane].getSkill(skill.Key, skill.Value), eLANETYPE.CENTER);
			}
			m_CurrentTurnInfo.m_SkillButtonState = eSKILLBUTTONSTATE.DECIDED;
		}

		/// <summary>
		/// 次のターン: コストを3増やし (上限10)、計算の結果のバフ・デバフをユニットに移し、計算を入れ直す
		/// </summary>
		public override void UpdateNextTurnInfo()
		{
			// Seeded from the millisecond part of the clock, a value from 0 to 999.
			m_CurrentTurnInfo.m_Random = new MersenneTwister(DateTime.Now.Millisecond);
			m_CurrentTurnInfo.m_CurrentTurn++;
			m_CurrentTurnInfo.m_IsFirstTurn = false;
			m_CurrentTurnInfo.m_TargetButtonState = eTARGETBUTTONSTATE.NONE;
			m_CurrentTurnInfo.m_SkillButtonState = eSKILLBUTTONSTATE.NONE;
			m_CurrentTurnInfo.CurrentPlayerDamageNums = new Dictionary<byte, int>();
			// Cost grows by 3 per turn, up to 10: a leftover 1 becomes 4 and a leftover 9 becomes
			// 10. The turn info and the player hold the same value.
			m_players[m_myLane].NowCost = m_CurrentTurnInfo.m_CurrentSkillCost = (byte)Mathf.Min(m_players[m_myLane].NowCost + 3, 10);

			foreach (PlayerModel model in m_players[m_myLane].characters.Values)
			{
				// Buffs are read back from the controller before FillOfflineBattle clears and
				// refills it.
				model.SetBuffs(m_offlineBattleController.GetBuffs(model.LocalNpcID));
				model.SetDebuffs(m_offlineBattleController.GetDebuffs(model.LocalNpcID));
			}
			// Enemy buffs are copied for m_enemyUnits, while the refill below takes enemies from
			// m_enemyGroupList.
			foreach (UnitModel enemy in m_enemyUnits)
			{
				enemy.SetBuffs(m_offlineBattleController.GetBuffs(enemy.LocalNpcID));
				enemy.SetDebuffs(m_offlineBattleController.GetDebuffs(enemy.LocalNpcID));
			}
			FillOfflineBattle();
			PlayerHpBuffGauge.UpdatePlayerStatus(m_players);
			BattleHeader.BattleStatus.UpdateBattleStatus(GetPlayersController());
		}

		/// <summary>
		/// この端末だけの計算なので、ターンの終わりを伝える相手はない
		/// </summary>
		public override void FinishTurnEnd()
		{
		}

		public override void UpdateNextTurnReady()
		{
			// Only living units are put into their fighting state for the new turn.
			foreach (UnitModel unit in m_units.Values)
			{
				if (!unit.IsDead())
				{
					unit.Fighting();
				}
			}
		}

		public override void OnPushGiveup()
		{
		}

		public override void OnPushShuffle()
		{
		}

		#endregion

		protected override List<byte> GetCommandLocalNpcIDList()
		{
			List<byte> list = new List<byte>();
			// Collects caster ids from every command list, repeating an id once for each extra
			// command by the same caster.
			foreach (List<Command> commands in m_DamageInfo.m_commands.Values)
			{
				foreach (Command command in commands)
				{
					list.Add(command.m_casterid);
				}
			}
			return list;
		}
	}
}
