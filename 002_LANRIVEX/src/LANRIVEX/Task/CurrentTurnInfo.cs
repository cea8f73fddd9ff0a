/*
 * Holds the changing state of the turn in progress: phase, turn and tier, skill cost, boss lane,
 * button states, charge and faint flags, which server pushes have arrived, reserved commands and
 * bets for both sides, and a random generator. The tutorial Initialize also builds the player
 * controllers and models on the stage task. GuardCharacter works out which lanes a boss charge
 * attack hits. From the current DamageInfo guard records, it also finds which lane each character
 * guards and how many characters guard that lane.
 */
using System;
using System.Collections.Generic;
using LANRIVEX.Controller;
using LANRIVEX.Tables;
using LANRIVEX.Units;

namespace LANRIVEX.Task
{
	/// <summary>
	/// 進行中のターンの状態
	/// </summary>
	public partial class CurrentTurnInfo
	{
		public ePHASE							m_NowPhase;
		public ePHASE_TRANSITION				PhaseTransition				= ePHASE_TRANSITION.NONE;
		public byte								m_CurrentTurn;
		public byte								m_CurrentTierID;
		public Tier								m_CurrentTierTable;
		public bool								m_IsFirstTurn				= true;
		public bool								m_IsTierChange;
		public bool								m_IsCameraGroupChange;
		public byte								m_CurrentSkillCost;
		public eLANETYPE						m_CurrentBossLane			= eLANETYPE.CENTER;
		public Dictionary<eLANETYPE, bool>		m_CurrentDeadLanes			= new Dictionary<eLANETYPE, bool>();
		public MersenneTwister					m_Random					= new MersenneTwister(DateTime.Now.Millisecond);

		// ボタン
		public eSKILLBUTTONSTATE				m_SkillButtonState			= eSKILLBUTTONSTATE.NONE;
		public eTARGETBUTTONSTATE				m_TargetButtonState			= eTARGETBUTTONSTATE.NONE;

		// 溜め
		public bool								m_IsCharging;
		public ushort							m_ChargingSkill;
		/// <summary>
		/// Turns left before the charged skill fires. IsExecChargeSkill treats 0 or below as ready.
		/// </summary>
		public int								m_CurrentChargeTurn;

		// 気絶
		public int								m_FaintScene;
		public bool								m_IsFaintOccurred;
		public bool								m_IsFaintField;
		public bool								m_IsFaintRecover;
		public bool								m_IsFaintChanceAfterUserAttack;
		public bool								m_IsFaintChanceAfterEnemyDot;

		// 通信の受信状態
		public bool								m_IsSendFirstReady;
		public bool								m_IsPushFirstTurnStartReceive;
		public bool								m_IsPushTurnStartReceive;
		public bool								m_IsPushTurnEndReceive;
		public bool								m_IsPushNextTurnReceive;
		public bool								m_IsPushRevivalStartReceive;
		public bool								m_IsPushRevivalReceive;
		public bool								m_IsResponseRevivalReceive;

		// コマンド・ベット
		public byte								ShuffleReloadTurn;
		public Dictionary<eUILANE, PlayerSkill>	ReservedCommands			= new Dictionary<eUILANE, PlayerSkill>();
		public Dictionary<eUILANE, PlayerSkill>	EnemyReservedCommands		= new Dictionary<eUILANE, PlayerSkill>();
		public Dictionary<eLANETYPE, List<eLANETYPE>> CurrentBets			= new Dictionary<eLANETYPE, List<eLANETYPE>>();
		public Dictionary<eLANETYPE, List<eLANETYPE>> EnemyBets				= new Dictionary<eLANETYPE, List<eLANETYPE>>();
		public Dictionary<eTEAM, bool>			IsPrivaVanCombo				= new Dictionary<eTEAM, bool>();
		public GuardCharacter					GuardCharacters				= new GuardCharacter();

		/// <summary>
		/// 演出したプレイヤーのダメージ件数 (DamageInfo.PlayerDamageNumsと比べる)
		/// </summary>
		public Dictionary<byte, int>			CurrentPlayerDamageNums		= new Dictionary<byte, int>();

		/// <summary>
		/// 溜め技をこのターンに撃つならtrue
		/// </summary>
		public bool IsExecChargeSkill
		{
			// Example: while charging with 1 turn left this is false, and at 0 or below it is
			// true. When not charging it is always false.
			get { return m_IsCharging && m_CurrentChargeTurn <= 0; }
		}

		/// <summary>
		/// チュートリアル: 最初のターンの状態と、プリセットのプレイヤーを作る (FIREのパーティが自分)
		/// </summary>
		public void Initialize(Dictionary<eLANETYPE, List<TutorialPreset>> presets)
		{
			m_CurrentTurn = 1;
			m_IsFirstTurn = true;
			m_CurrentSkillCost = TUTORIAL_FIRST_COST;
			m_CurrentBossLane = eLANETYPE.CENTER;

			StageTaskBase stage = G.g_stageTask;
			// The FIRE lane is the local player; every other preset lane becomes an NPC player.
			stage.m_myLane = eLANETYPE.FIRE;
			foreach (KeyValuePair<eLANETYPE, List<TutorialPreset>> pair in presets)
			{
				// One controller is built per preset lane, and each starts with the tutorial's
				// first skill cost.
				PlayerController player = new PlayerController();
				player.userinfo.lane = pair.Key;
				player.userinfo.isMine = pair.Key == stage.m_myLane;
				player.userinfo.isNpc = !player.userinfo.isMine;
				player.NowCost = m_CurrentSkillCost;
				foreach (TutorialPreset preset in pair.Value)
				{
					PlayerModel model = new PlayerModel(pair.Key, preset);
					player.characters.Add(preset.localNpcID, model);
					// The model is registered both in the player's characters and in the
					// stage-wide unit table under the same local NPC ID. A repeated ID replaces
					// the earlier stage entry.
					stage.m_units[preset.localNpcID] = model;

					Dictionary<Damage.eSKILL_POSITION, PlayerSkill> skills = new Dictionary<Damage.eSKILL_POSITION, PlayerSkill>();
					// Only the first two preset skills are used: index 0 becomes LEFT and index 1
					// becomes RIGHT. A preset with one skill gets only LEFT, and one with no
					// skills gets an empty table.
					for (int i = 0; i < preset.skill_lists.Count && i < 2; i++)
					{
						skills.Add(i == 0 ? Damage.eSKILL_POSITION.LEFT : Damage.eSKILL_POSITION.RIGHT, new PlayerSkill(preset.skill_lists[i], preset.weapon));
					}
					player.skills[preset.localNpcID] = skills;
				}
				stage.m_players[pair.Key] = player;
			}
		}

		/// <summary>
		/// チュートリアルの最初のスキルコスト
		/// </summary>
		private const byte TUTORIAL_FIRST_COST = 3;
	}

	/// <summary>
	/// ボスの溜め技を受けるレーン
	/// </summary>
	public class GuardCharacter
	{
		public List<eLANETYPE> chargeLanes = new List<eLANETYPE>();

		public void UpdateTurnInfo(bool isExecChargeSkill, eLANETYPE bossLane)
		{
			// The list is cleared on every call, so a turn without a charge leaves no lanes from
			// the previous turn.
			chargeLanes.Clear();
			if (!isExecChargeSkill)
			{
				return;
			}
			// When the boss lane is BOSS or NONE, the charge covers every lane returned by
			// CenterLeftRight. For any other boss lane, only that lane is covered.
			if (bossLane == eLANETYPE.BOSS || bossLane == eLANETYPE.NONE)
			{
				chargeLanes.AddRange(eLANETYPE_Ext.CenterLeftRight());
			}
			else
			{
				chargeLanes.Add(bossLane);
			}
		}

		/// <summary>
		/// キャラクタがかばいに行くレーン (かばう相手のレーン。かばっていなければ自分のレーン)
		/// </summary>
		public eLANETYPE GetGuardLane(byte localNpcId)
		{
			StageTaskBase stage = G.g_stageTask;
			// Searches the main-slot records of every guard code. The first record in which this
			// character guards a unit still present in m_units decides the lane, so with several
			// matches the dictionary's enumeration order picks one.
			foreach (List<GuardSkillInfo> guards in stage.m_DamageInfo.m_guardInfo.Values)
			{
				foreach (GuardSkillInfo guard in guards)
				{
					foreach (GuardDamageInfo damage in guard.m_main)
					{
						if (damage.m_guardid == localNpcId && stage.m_units.ContainsKey(damage.m_supportid))
						{
							return stage.m_units[damage.m_supportid].Lane;
						}
					}
				}
			}
			// Falls back to the character's own lane; localNpcId must be present in m_units at
			// this point.
			return stage.m_units[localNpcId].Lane;
		}

		/// <summary>
		/// キャラクタと同じレーンをかばうキャラクタの数 (自分を含む)
		/// </summary>
		public int GetGuardCharacterNum(byte localNpcId)
		{
			// Example: A and C both guard B in lane X, and D guards nobody but stands in lane X.
			// For A the result is 2 (A and C); for D the result is 3 (A, C and D).
			eLANETYPE lane = GetGuardLane(localNpcId);
			List<byte> guardians = new List<byte>();
			foreach (List<GuardSkillInfo> guards in G.g_stageTask.m_DamageInfo.m_guardInfo.Values)
			{
				foreach (GuardSkillInfo guard in guards)
				{
					foreach (GuardDamageInfo damage in guard.m_main)
					{
						if (!guardians.Contains(damage.m_guardid) && GetGuardLane(damage.m_guardid) == lane)
						{
							guardians.Add(damage.m_guardid);
						}
					}
				}
			}
			// The character always counts itself, even when it guards nobody, so the result is at
			// least 1.
			if (!guardians.Contains(localNpcId))
			{
				guardians.Add(localNpcId);
			}
			return guardians.Count;
		}
	}
}
