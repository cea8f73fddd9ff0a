/*
 * Holds one unit's battle numbers and the changes to them: HP with clamped damage and healing, and
 * buff and debuff lists kept at one entry per effect type. The setters fill these fields from a
 * character record, a tutorial preset or an NPC row, and each starts HP at its maximum. Turn
 * updates count entries down and drop those that reach zero. The Check and Set methods replace
 * whole lists from server data.
 */
using System.Collections.Generic;
using LANRIVEX.Tables;
using LANRIVEX.Task;

namespace LANRIVEX.Units
{
	/// <summary>
	/// 画面上のユニットのパラメータ (HP・バフ・デバフ・疲労など)
	/// </summary>
	public partial class UnitParam
	{
		/// <summary>
		/// 能力値
		/// </summary>
		public class AttributeData
		{
			public uint max_hp;
			public uint atk;
			public uint def;
			public ushort accuracy;
			public ushort evasion;
			public ushort critical;
			public ushort critical_damage_probability;
			public ushort technique;
			public ushort technique_accuracy;
			public ushort fire;
			public ushort water;
			public ushort tree;
			public ushort light;
			public ushort dark;
			public ushort bleed;
			public ushort poison;
			public ushort taunt;
			public ushort conversion;
			public ushort sleep;
			public ushort stun;
			public ushort vaporize;
			public ushort tiredness;
			public ushort tiredness_of_time;
			public ushort status_down;
			public ushort element_down;
			public ushort block_heal;
			public ushort lowering_weakness;
			public ushort vector_tolerance;
		}

		public string			Name			= string.Empty;
		public uint				Hp;
		public AttributeData	Attributes		= new AttributeData();
		public HpBarrier		HpBarrier		= new HpBarrier();
		public eCLASS			ClassCode		= eCLASS.NONE;
		public eNPCTYPE			NpcType			= eNPCTYPE.NONE;
		public byte				ReachLane;
		public byte				Element;
		public byte				Species;
		public ushort			DamageSyncRatio;
		public eWEAKNESSSTAT	NowWeakStat		= eWEAKNESSSTAT.NORMAL;
		public byte				DropNum;
		public int				NowTiredness;
		public int				NowFaintTurn;
		public List<Buff>		Buffs			= new List<Buff>();
		public List<DeBuff>		Debuffs			= new List<DeBuff>();

		#region パラメータ設定

		public void SetPlayerParam(CharacterRecord record)
		{
			Name		= record.Name;
			ClassCode	= record.ClassCode;
			// The record's AttributeData object is shared, not copied, so later changes such as
			// Rebirth's max_hp also appear in the record.
			Attributes	= record.Attributes;
			Hp			= record.Attributes.max_hp;
		}

		public void SetPlayerParam(TutorialPreset preset)
		{
			Name = preset.player_name;
			// パーティの1人目からナイト・ヒーラー・ハンター
			ClassCode = (eCLASS)((preset.localNpcID - 1) % 3 + 1);
			// A fresh AttributeData is used, so the fields after technique_accuracy, such as fire
			// or stun, stay 0.
			Attributes = new AttributeData();
			Attributes.max_hp = preset.max_hp;
			Attributes.atk = preset.atk;
			Attributes.def = preset.def;
			Attributes.accuracy = preset.accuracy;
			Attributes.evasion = preset.evasion;
			Attributes.critical = preset.critical;
			Attributes.critical_damage_probability = preset.critical_damage_probability;
			Attributes.technique = preset.technique;
			Attributes.technique_accuracy = preset.technique_accuracy;
			Hp = preset.max_hp;
		}

		public void SetMonsterParam(Npc record)
		{
			Name = record.name;
			NpcType = (eNPCTYPE)record.npcType;
			Element = (byte)record.element;
			Species = (byte)record.species;
			ReachLane = (byte)record.reach_lane;
			DamageSyncRatio = (ushort)record.damage_sync_ratio;
			// Monsters also get a fresh AttributeData, so technique_accuracy and the fields after
			// it stay 0.
			Attributes = new AttributeData();
			Attributes.max_hp = record.max_hp;
			Attributes.atk = record.atk;
			Attributes.def = record.def;
			Attributes.accuracy = record.accuracy;
			Attributes.evasion = record.evasion;
			Attributes.critical = record.critical;
			Attributes.critical_damage_probability = record.critical_damage_probability;
			Attributes.technique = record.technique;
			Hp = record.max_hp;
		}

		#endregion

		#region HP

		public float LeftHpRatio()
		{
			// A zero max_hp returns 0 instead of dividing by zero, which would give NaN or
			// infinity.
			if (Attributes.max_hp == 0)
			{
				return 0.0f;
			}
			return (float)Hp / Attributes.max_hp;
		}

		/// <summary>
		/// 最大HPに対するダメージの割合
		/// </summary>
		public float DamageRatio(uint damage)
		{
			if (Attributes.max_hp == 0)
			{
				return 0.0f;
			}
			return (float)damage / Attributes.max_hp;
		}

		/// <summary>
		/// 最大HPの1割以上のダメージならtrue
		/// </summary>
		public bool IsHeavyBlow(uint damage)
		{
			// With max_hp 1000, damage of 100 gives 0.1 and counts as heavy, while 99 gives 0.099
			// and does not.
			return DamageRatio(damage) >= 0.1f;
		}

		/// <summary>
		/// ダメージを受ける。HPを超えた分(オーバーキル)を返す
		/// </summary>
		public uint Damaged(uint damage)
		{
			// HP never wraps below 0: with Hp 100, damage of 150 sets Hp to 0 and returns 50, and
			// damage of 100 returns 0.
			if (damage >= Hp)
			{
				uint over = damage - Hp;
				Hp = 0;
				return over;
			}
			Hp -= damage;
			return 0;
		}

		/// <summary>
		/// 持続ダメージ。HPを超えた分を返す
		/// </summary>
		public uint Dot(uint damage)
		{
			return Damaged(damage);
		}

		/// <summary>
		/// 気絶中のダメージ
		/// </summary>
		public void FaintDamaged(uint damage)
		{
			Damaged(damage);
		}

		public void Healed(uint healpoint)
		{
			// The sum is taken in ulong so a large heal cannot wrap around in uint: Hp
			// 4,000,000,000 plus 500,000,000 clamps to max_hp instead of becoming a small number.
			ulong hp = (ulong)Hp + healpoint;
			Hp = (uint)System.Math.Min(hp, (ulong)Attributes.max_hp);
		}

		public void Hot(uint healpoint)
		{
			Healed(healpoint);
		}

		public void Rebirth(uint hp, uint maxhp)
		{
			Attributes.max_hp = maxhp;
			// HP is clamped to the new maximum, so Rebirth(500, 300) leaves Hp at 300.
			Hp = System.Math.Min(hp, maxhp);
		}

		public void Dead()
		{
			Hp = 0;
			// Death also removes every buff and debuff.
			Buffs.Clear();
			Debuffs.Clear();
		}

		#endregion

		#region 状態

		public bool IsRegion()
		{
			return NpcType == eNPCTYPE.REGION || NpcType == eNPCTYPE.REGION_SPARE;
		}

		public float LeftTiredRatio()
		{
			// Divides by 100, so 50 gives 0.5 and values above 100 give more than 1.
			return NowTiredness / 100.0f;
		}

		#endregion

		#region バフ・デバフ

		public bool IsBuff(eEFFECTTYPE effect)
		{
			return Buffs.Exists(b => b.m_effecttype == effect);
		}

		public bool IsDeBuff(eEFFECTTYPE effect)
		{
			return Debuffs.Exists(b => b.m_effecttype == effect);
		}

		public byte LeftBuffs()
		{
			return (byte)Buffs.Count;
		}

		/// <summary>
		/// 疲労を増やすシールドの数
		/// </summary>
		public byte GetTiredShieldNum()
		{
			// Counts by enum range, so every effect type declared from SHIELD_PERFECT through
			// SHIELD_STUN is counted, and reordering eEFFECTTYPE changes the result.
			return (byte)Buffs.FindAll(b => b.m_effecttype >= eEFFECTTYPE.SHIELD_PERFECT && b.m_effecttype <= eEFFECTTYPE.SHIELD_STUN).Count;
		}

		/// <summary>
		/// index番目以降で指定の種類のデバフを探し、見つかればその次の位置をnextに返す
		/// </summary>
		public bool IsTargetDeBuff(eEFFECTTYPE effect, byte index, out byte next)
		{
			// With Debuffs [A, B, A], searching for A from index 1 finds position 2 and returns
			// next as 3, so calling again with next walks through each match.
			for (int i = index; i < Debuffs.Count; i++)
			{
				if (Debuffs[i].m_effecttype == effect)
				{
					next = (byte)(i + 1);
					return true;
				}
			}
			// When nothing matches, next equals index, and an index at or past Count returns
			// false.
			next = index;
			return false;
		}

		public void AddBuff(eEFFECTTYPE effect, byte turn, bool isTarget, bool uncancel)
		{
			// Adding an existing effect type overwrites its turns and cancel flag instead of
			// adding a second entry.
			Buff buff = Buffs.Find(b => b.m_effecttype == effect);
			if (buff == null)
			{
				buff = new Buff();
				buff.m_effecttype = effect;
				Buffs.Add(buff);
			}
			buff.m_turn = turn;
			buff.m_cancelable = !uncancel;
		}

		public void AddDeBuff(eEFFECTTYPE effect, byte turn, bool isTarget, bool uncancel)
		{
			DeBuff debuff = Debuffs.Find(b => b.m_effecttype == effect);
			if (debuff == null)
			{
				debuff = new DeBuff();
				debuff.m_effecttype = effect;
				Debuffs.Add(debuff);
			}
			debuff.m_turn = turn;
			debuff.m_cancelable = !uncancel;
		}

		public void AddShield(eEFFECTTYPE effect, byte turn, bool uncancel)
		{
			AddBuff(effect, turn, false, uncancel);
		}

		/// <summary>
		/// 解除されたバフ・デバフを外す
		/// </summary>
		public void BuffOff(List<CommandSkillShieldInfo> buffs)
		{
			foreach (CommandSkillShieldInfo info in buffs)
			{
				// Each listed effect type is removed from both lists, whichever one holds it.
				Buffs.RemoveAll(b => b.m_effecttype == info.m_effecttype);
				Debuffs.RemoveAll(b => b.m_effecttype == info.m_effecttype);
			}
		}

		public void DeBuffOff(eEFFECTTYPE effect)
		{
			Debuffs.RemoveAll(b => b.m_effecttype == effect);
		}

		public void ShieldOff(eEFFECTTYPE effect)
		{
			Buffs.RemoveAll(b => b.m_effecttype == effect);
		}

		/// <summary>
		/// ターン経過 (残りターンを減らし、切れたものを外す)
		/// </summary>
		public void UpdateBuff()
		{
			// A buff with 2 turns drops to 1 on the first update and is removed on the second; a
			// buff added with 0 turns is removed on the next update.
			foreach (Buff buff in Buffs)
			{
				if (buff.m_turn > 0)
				{
					buff.m_turn--;
				}
			}
			Buffs.RemoveAll(b => b.m_turn == 0);
		}

		public void UpdateDeBuff()
		{
			foreach (DeBuff debuff in Debuffs)
			{
				if (debuff.m_turn > 0)
				{
					debuff.m_turn--;
				}
			}
			Debuffs.RemoveAll(b => b.m_turn == 0);
		}

		/// <summary>
		/// サーバのバフ一覧に合わせる
		/// </summary>
		public void CheckBuff(List<Buff> buffs)
		{
			// The list is new, but its Buff objects are the caller's, so UpdateBuff's countdown
			// also changes them.
			Buffs = new List<Buff>(buffs);
		}

		public void CheckDeBuff(List<DeBuff> debuffs)
		{
			Debuffs = new List<DeBuff>(debuffs);
		}

		public void SetBuffs(IList<Damage.BuffAndDebuffParameter> buffs)
		{
			// Unlike CheckBuff, each entry here is a new Buff built from its parameter, so no
			// objects are shared.
			Buffs = new List<Buff>();
			foreach (Damage.BuffAndDebuffParameter p in buffs)
			{
				Buff buff = new Buff();
				buff.Set(p);
				Buffs.Add(buff);
			}
		}

		public void SetDebuffs(IList<Damage.BuffAndDebuffParameter> debuffs)
		{
			Debuffs = new List<DeBuff>();
			foreach (Damage.BuffAndDebuffParameter p in debuffs)
			{
				DeBuff debuff = new DeBuff();
				debuff.Set(p);
				Debuffs.Add(debuff);
			}
		}

		#endregion
	}

	/// <summary>
	/// バフ1件
	/// </summary>
	public class Buff
	{
		public eEFFECTTYPE	m_effecttype;
		public byte			m_turn;
		public uint			m_arg1;
		public uint			m_arg2;
		/// <summary>
		/// Entries are cancelable unless AddBuff receives uncancel or the server parameter says
		/// otherwise.
		/// </summary>
		public bool			m_cancelable = true;

		public Buff()
		{
		}

		public Buff(Damage.BuffAndDebuffParameter p)
		{
			Set(p);
		}

		public void Set(Damage.BuffAndDebuffParameter p)
		{
			m_effecttype	= (eEFFECTTYPE)p.EffectType;
			// The server's ActionCount becomes the remaining turn count that the update methods
			// count down.
			m_turn			= p.ActionCount;
			m_arg1			= p.Arg1;
			m_arg2			= p.Arg2;
			m_cancelable	= p.Cancelable;
		}
	}

	/// <summary>
	/// デバフ1件
	/// </summary>
	public class DeBuff : Buff
	{
		public DeBuff()
		{
		}

		public DeBuff(Damage.BuffAndDebuffParameter p) : base(p)
		{
		}
	}

	/// <summary>
	/// バトルに出るキャラクタの情報
	/// </summary>
	public class CharacterRecord
	{
		/// <summary>
		/// 装備
		/// </summary>
		public class EquipmentRecord
		{
			public List<ulong> WeaponItemIds = new List<ulong>();
		}

		public byte						LocalNpcID;
		public string					Name = string.Empty;
		public eCLASS					ClassCode;
		public uint						VisualBodyMasterItemId;
		public uint						VisualHeadMasterItemId;
		public uint						HairItemId;
		public uint						FaceItemId;
		public byte						VoiceCode;
		public EquipmentRecord			Equipment = new EquipmentRecord();
		public UnitParam.AttributeData	Attributes = new UnitParam.AttributeData();
	}
}
