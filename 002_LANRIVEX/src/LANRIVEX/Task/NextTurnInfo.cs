/*
 * Plain data holders for the battle's next-turn state, filled by the protocol constructor. Field
 * initializers create empty collections, so the default constructor gives an empty but usable
 * instance.
 */
using System.Collections.Generic;
using LANRIVEX.Controller;
using LANRIVEX.Units;

namespace LANRIVEX.Task
{
	/// <summary>
	/// 次のターンの情報 (サーバから届く)
	/// </summary>
	public partial class NextTurnInfo
	{
		/// <summary>
		/// レーン毎のユーザーの次ターンの状態
		/// </summary>
		public class UserTurnInfo
		{
			/// <summary>
			/// Local NPC ID of the character this lane's user targets.
			/// </summary>
			public byte Target;
			public string UserName = string.Empty;
			public byte Cost;
			public bool IsNpc;
		}

		/// <summary>
		/// レーン毎のパーティのキャラクタ
		/// </summary>
		public class PartyInfo
		{
			/// <summary>
			/// Characters per lane, keyed by lane type.
			/// </summary>
			public Dictionary<eLANETYPE, List<CharacterInfo>> m_party = new Dictionary<eLANETYPE, List<CharacterInfo>>();
		}

		public byte m_NextTurn;
		public byte m_NextTierID;
		/// <summary>
		/// Stored as int, unlike the other turn counters, which are bytes.
		/// </summary>
		public int m_ChargeTurn;
		public byte m_NextSkillCost;
		public EnemyInfo m_EnemyInfo = new EnemyInfo();
		public PartyInfo m_PartyInfo = new PartyInfo();
		public Dictionary<eLANETYPE, UserTurnInfo> m_NextUserInfos = new Dictionary<eLANETYPE, UserTurnInfo>();
		/// <summary>
		/// Skills keyed first by a byte ID, then by skill position.
		/// </summary>
		public Dictionary<byte, Dictionary<Damage.eSKILL_POSITION, PlayerSkill>> m_NextCommandInfo = new Dictionary<byte, Dictionary<Damage.eSKILL_POSITION, PlayerSkill>>();
		public List<byte> SummonMonsters = new List<byte>();

		/// <summary>
		/// ティア変更で起きた行動
		/// </summary>
		public DamageInfo tierCommands = new DamageInfo();

		/// <summary>
		/// Empty instance with all collections initialized.
		/// </summary>
		public NextTurnInfo()
		{
		}
	}

	/// <summary>
	/// キャラクタの状態
	/// </summary>
	public class CharacterInfo
	{
		/// <summary>
		/// Local NPC ID. Per Param, player IDs are below PLAYER_MAX, and LOCAL_NPCID_BOSS is the
		/// boss body.
		/// </summary>
		public byte m_id;
		public uint m_hp;
		public uint m_maxhp;
		public HpBarrier hpBarrier = new HpBarrier();
		public List<Buff> m_buffs = new List<Buff>();
		public List<DeBuff> m_debuffs = new List<DeBuff>();
	}

	/// <summary>
	/// 部位の状態
	/// </summary>
	public class PartsInfo
	{
		public byte m_id;
		public uint m_hp;
		public uint m_maxhp;
		/// <summary>
		/// NORMAL unless the server data sets another state.
		/// </summary>
		public eWEAKNESSSTAT m_weaknessStat = eWEAKNESSSTAT.NORMAL;
		public HpBarrier hpBarrier = new HpBarrier();
		public List<Buff> m_buffs = new List<Buff>();
		public List<DeBuff> m_debuffs = new List<DeBuff>();
	}

	/// <summary>
	/// 雑魚の状態 (m_positionは配置)
	/// </summary>
	public class ZakoInfo : PartsInfo
	{
		/// <summary>
		/// Placement slot of this enemy within the formation.
		/// </summary>
		public byte m_position;
	}

	/// <summary>
	/// 敵全体の状態
	/// </summary>
	public class EnemyInfo
	{
		/// <summary>
		/// CENTER unless set otherwise.
		/// </summary>
		public eLANETYPE m_lane = eLANETYPE.CENTER;
		public bool m_isFaint;
		public int m_faintRemainingTurn;
		public int m_tiredness;
		/// <summary>
		/// Parts and zakos are keyed by byte ID.
		/// </summary>
		public Dictionary<byte, PartsInfo> m_parts = new Dictionary<byte, PartsInfo>();
		public Dictionary<byte, ZakoInfo> m_zakos = new Dictionary<byte, ZakoInfo>();
	}
}
