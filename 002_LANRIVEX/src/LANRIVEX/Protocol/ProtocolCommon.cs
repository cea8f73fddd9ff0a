/*
 * Defines the message parts that raid and arena messages share: skills, command lists, characters,
 * enemies, users and bets. Each type writes its fields in a fixed order in Pack and reads them in
 * the same order in Unpack. Dictionaries go out as a VVal entry count followed by a key byte and
 * the value, and lists go out through PackList. ProtoCharacterForTurnEnd holds internal helpers
 * for the HP barrier and buff lists that ProtocolEnemy also calls, so both types share that part
 * of the layout.
 */
namespace LANRIVEX.Protocol
{
	using System.Collections.Generic;
	using Damage;
	using LANRIVEX.Units;

	/// <summary>
	/// スキル (PlayerSkill のコンストラクタに渡す値)
	/// </summary>
	public class ProtocolSkill : ProtocolData
	{
		/// <summary>
		/// Five fields in fixed order: skill ID as 16 bits, item ID as 32 bits, then item level,
		/// evolution stage and skill level as one byte each.
		/// </summary>
		public ushort masterSkillId;
		public uint masterItemId;
		public byte itemLevel;
		public byte evolutionStage;
		public byte skillLevel;

		public override void Pack(BinaryPacker pack)
		{
			pack.PackU16(masterSkillId);
			pack.PackU32(masterItemId);
			pack.PackU8(itemLevel);
			pack.PackU8(evolutionStage);
			pack.PackU8(skillLevel);
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			masterSkillId = unpack.GetU16();
			masterItemId = unpack.GetU32();
			itemLevel = unpack.GetU8();
			evolutionStage = unpack.GetU8();
			skillLevel = unpack.GetU8();
		}
	}

	/// <summary>
	/// キャラクタが選んだスキル
	/// </summary>
	public class ProtocolCharacterSkill : ProtocolData
	{
		public byte localNpcId;
		public ProtocolSkill skill = new ProtocolSkill();

		public override void Pack(BinaryPacker pack)
		{
			pack.PackU8(localNpcId);
			skill.Pack(pack);
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			localNpcId = unpack.GetU8();
			skill.Unpack(unpack);
		}
	}

	/// <summary>
	/// 予約・決定されたコマンドの一覧
	/// </summary>
	public class ProtocolCommands : ProtocolData
	{
		/// <summary>
		/// Written with PackList, so the body is a VVal count followed by each character's ID byte
		/// and skill.
		/// </summary>
		public List<ProtocolCharacterSkill> characterSkills = new List<ProtocolCharacterSkill>();

		public override void Pack(BinaryPacker pack)
		{
			PackList(pack, characterSkills);
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			characterSkills = UnpackList<ProtocolCharacterSkill>(unpack);
		}
	}

	/// <summary>
	/// キャラクタ毎・位置毎に選べるスキル
	/// </summary>
	public class ProtocolCommandInfo : ProtocolData
	{
		/// <summary>
		/// The outer key is a character's ID byte and the inner key a skill position. For two
		/// characters with three positions each, the wire holds count 2, then for each character
		/// its ID, count 3 and three position-byte-and-skill pairs.
		/// </summary>
		public Dictionary<byte, Dictionary<eSKILL_POSITION, ProtocolSkill>> skills = new Dictionary<byte, Dictionary<eSKILL_POSITION, ProtocolSkill>>();

		public override void Pack(BinaryPacker pack)
		{
			pack.PackVVal((ushort)skills.Count);
			foreach (KeyValuePair<byte, Dictionary<eSKILL_POSITION, ProtocolSkill>> character in skills)
			{
				pack.PackU8(character.Key);
				pack.PackVVal((ushort)character.Value.Count);
				foreach (KeyValuePair<eSKILL_POSITION, ProtocolSkill> skill in character.Value)
				{
					pack.PackU8((byte)skill.Key);
					skill.Value.Pack(pack);
				}
			}
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			// Rebuilt from scratch on each Unpack; a character or position seen twice keeps its
			// last skill.
			skills = new Dictionary<byte, Dictionary<eSKILL_POSITION, ProtocolSkill>>();
			ushort count = unpack.GetVVal();
			for (int i = 0; i < count; i++)
			{
				byte localNpcId = unpack.GetU8();
				Dictionary<eSKILL_POSITION, ProtocolSkill> positions = new Dictionary<eSKILL_POSITION, ProtocolSkill>();
				ushort positionCount = unpack.GetVVal();
				for (int j = 0; j < positionCount; j++)
				{
					eSKILL_POSITION position = (eSKILL_POSITION)unpack.GetU8();
					ProtocolSkill skill = new ProtocolSkill();
					skill.Unpack(unpack);
					positions[position] = skill;
				}
				skills[localNpcId] = positions;
			}
		}
	}

	/// <summary>
	/// 見た目の装備
	/// </summary>
	public class ProtocolEquipment : ProtocolData
	{
		public uint bodyMasterItemId;
		public uint headMasterItemId;
		/// <summary>
		/// Pack hands the list to PackArray, while Unpack reads a VVal count and that many U32
		/// values, so the two agree only while PackArray writes that shape.
		/// </summary>
		public List<uint> weaponMasterItemIds = new List<uint>();

		public override void Pack(BinaryPacker pack)
		{
			pack.PackU32(bodyMasterItemId);
			pack.PackU32(headMasterItemId);
			pack.PackArray(weaponMasterItemIds.ToArray());
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			bodyMasterItemId = unpack.GetU32();
			headMasterItemId = unpack.GetU32();
			weaponMasterItemIds = new List<uint>();
			ushort count = unpack.GetVVal();
			for (int i = 0; i < count; i++)
			{
				weaponMasterItemIds.Add(unpack.GetU32());
			}
		}
	}

	/// <summary>
	/// 入室時のキャラクタ (PlayerModel を作る)
	/// </summary>
	public class ProtocolCharacter : ProtocolData
	{
		public byte localNpcId;
		/// <summary>
		/// Defaults to empty so Pack never hands PackString a null when no name was set.
		/// </summary>
		public string name = string.Empty;
		public byte classCode;
		public uint hp;
		public uint maxHp;
		public ProtocolEquipment equipment = new ProtocolEquipment();
		public uint hairCode;
		public uint faceCode;
		public byte voiceCode;

		public override void Pack(BinaryPacker pack)
		{
			pack.PackU8(localNpcId);
			pack.PackString(name);
			pack.PackU8(classCode);
			pack.PackU32(hp);
			pack.PackU32(maxHp);
			equipment.Pack(pack);
			pack.PackU32(hairCode);
			pack.PackU32(faceCode);
			pack.PackU8(voiceCode);
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			localNpcId = unpack.GetU8();
			name = unpack.GetString();
			classCode = unpack.GetU8();
			hp = unpack.GetU32();
			maxHp = unpack.GetU32();
			equipment.Unpack(unpack);
			hairCode = unpack.GetU32();
			faceCode = unpack.GetU32();
			voiceCode = unpack.GetU8();
		}
	}

	/// <summary>
	/// ターン毎のキャラクタの状態
	/// </summary>
	public class ProtoCharacterForTurnEnd : ProtocolData
	{
		public byte localNpcId;
		public uint hp;
		public uint maxHp;
		/// <summary>
		/// hpBarrier and both buff lists go through the static helpers below, which ProtocolEnemy
		/// also uses.
		/// </summary>
		public HpBarrier hpBarrier = new HpBarrier();
		public List<BuffAndDebuffParameter> buffs = new List<BuffAndDebuffParameter>();
		public List<BuffAndDebuffParameter> debuffs = new List<BuffAndDebuffParameter>();

		public override void Pack(BinaryPacker pack)
		{
			pack.PackU8(localNpcId);
			pack.PackU32(hp);
			pack.PackU32(maxHp);
			PackBarrier(pack, hpBarrier);
			PackBuffs(pack, buffs);
			PackBuffs(pack, debuffs);
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			localNpcId = unpack.GetU8();
			hp = unpack.GetU32();
			maxHp = unpack.GetU32();
			hpBarrier = UnpackBarrier(unpack);
			buffs = UnpackBuffs(unpack);
			debuffs = UnpackBuffs(unpack);
		}

		/// <summary>
		/// Writes current then max; UnpackBarrier reads current into a local first so both values
		/// are taken in wire order before the constructor gets them.
		/// </summary>
		internal static void PackBarrier(BinaryPacker pack, HpBarrier barrier)
		{
			pack.PackU32(barrier.current);
			pack.PackU32(barrier.max);
		}

		internal static HpBarrier UnpackBarrier(BinaryUnpacker unpack)
		{
			uint current = unpack.GetU32();
			return new HpBarrier(current, unpack.GetU32());
		}

		/// <summary>
		/// Each entry is EffectType and ActionCount as bytes, Arg1 and Arg2 as 32 bits, then
		/// Cancelable; changing this changes both the character and the enemy layouts.
		/// </summary>
		internal static void PackBuffs(BinaryPacker pack, List<BuffAndDebuffParameter> list)
		{
			pack.PackVVal((ushort)list.Count);
			foreach (BuffAndDebuffParameter param in list)
			{
				pack.PackU8(param.EffectType);
				pack.PackU8(param.ActionCount);
				pack.PackU32(param.Arg1);
				pack.PackU32(param.Arg2);
				pack.PackBool(param.Cancelable);
			}
		}

		internal static List<BuffAndDebuffParameter> UnpackBuffs(BinaryUnpacker unpack)
		{
			ushort count = unpack.GetVVal();
			// The list is sized from the count; a count of 0 gives an empty list and reads nothing
			// more.
			List<BuffAndDebuffParameter> list = new List<BuffAndDebuffParameter>(count);
			for (int i = 0; i < count; i++)
			{
				BuffAndDebuffParameter param = new BuffAndDebuffParameter();
				param.EffectType = unpack.GetU8();
				param.ActionCount = unpack.GetU8();
				param.Arg1 = unpack.GetU32();
				param.Arg2 = unpack.GetU32();
				param.Cancelable = unpack.GetBool();
				list.Add(param);
			}
			return list;
		}
	}

	/// <summary>
	/// レーン毎のキャラクタの状態
	/// </summary>
	public class ProtocolCharacterInfo : ProtocolData
	{
		/// <summary>
		/// On the wire: a VVal lane count, then for each lane a lane byte followed by that lane's
		/// character list.
		/// </summary>
		public Dictionary<eLANETYPE, List<ProtoCharacterForTurnEnd>> characters = new Dictionary<eLANETYPE, List<ProtoCharacterForTurnEnd>>();

		public override void Pack(BinaryPacker pack)
		{
			pack.PackVVal((ushort)characters.Count);
			foreach (KeyValuePair<eLANETYPE, List<ProtoCharacterForTurnEnd>> lane in characters)
			{
				pack.PackU8((byte)lane.Key);
				PackList(pack, lane.Value);
			}
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			// A new dictionary each time; a repeated lane byte keeps the later list.
			characters = new Dictionary<eLANETYPE, List<ProtoCharacterForTurnEnd>>();
			ushort count = unpack.GetVVal();
			for (int i = 0; i < count; i++)
			{
				eLANETYPE lane = (eLANETYPE)unpack.GetU8();
				characters[lane] = UnpackList<ProtoCharacterForTurnEnd>(unpack);
			}
		}
	}

	/// <summary>
	/// 敵 (ボスの部位・雑魚・オベリスク) の状態。position は雑魚の配置
	/// </summary>
	public class ProtocolEnemy : ProtocolData
	{
		/// <summary>
		/// Layout is ID, position, hp, maxHp and weaknessStat, followed by the barrier and buff
		/// lists written by the ProtoCharacterForTurnEnd helpers.
		/// </summary>
		public byte localNpcId;
		public byte position;
		public uint hp;
		public uint maxHp;
		public byte weaknessStat;
		public HpBarrier hpBarrier = new HpBarrier();
		public List<BuffAndDebuffParameter> buffs = new List<BuffAndDebuffParameter>();
		public List<BuffAndDebuffParameter> debuffs = new List<BuffAndDebuffParameter>();

		public override void Pack(BinaryPacker pack)
		{
			pack.PackU8(localNpcId);
			pack.PackU8(position);
			pack.PackU32(hp);
			pack.PackU32(maxHp);
			pack.PackU8(weaknessStat);
			ProtoCharacterForTurnEnd.PackBarrier(pack, hpBarrier);
			ProtoCharacterForTurnEnd.PackBuffs(pack, buffs);
			ProtoCharacterForTurnEnd.PackBuffs(pack, debuffs);
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			localNpcId = unpack.GetU8();
			position = unpack.GetU8();
			hp = unpack.GetU32();
			maxHp = unpack.GetU32();
			weaknessStat = unpack.GetU8();
			hpBarrier = ProtoCharacterForTurnEnd.UnpackBarrier(unpack);
			buffs = ProtoCharacterForTurnEnd.UnpackBuffs(unpack);
			debuffs = ProtoCharacterForTurnEnd.UnpackBuffs(unpack);
		}
	}

	/// <summary>
	/// ボス戦の敵全体の状態
	/// </summary>
	public class ProtocolEnemyInfo : ProtocolData
	{
		/// <summary>
		/// Defaults to CENTER and travels as a single byte ahead of the faint fields.
		/// </summary>
		public eLANETYPE lane = eLANETYPE.CENTER;
		public bool faintOccurred;
		/// <summary>
		/// faintRemainingTurn and tiredness are signed 32-bit, unlike the unsigned hp fields of the
		/// enemies.
		/// </summary>
		public int faintRemainingTurn;
		public int tiredness;
		/// <summary>
		/// parts is written before zakos, each as its own counted list.
		/// </summary>
		public List<ProtocolEnemy> parts = new List<ProtocolEnemy>();
		public List<ProtocolEnemy> zakos = new List<ProtocolEnemy>();

		public override void Pack(BinaryPacker pack)
		{
			pack.PackU8((byte)lane);
			pack.PackBool(faintOccurred);
			pack.PackS32(faintRemainingTurn);
			pack.PackS32(tiredness);
			PackList(pack, parts);
			PackList(pack, zakos);
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			lane = (eLANETYPE)unpack.GetU8();
			faintOccurred = unpack.GetBool();
			faintRemainingTurn = unpack.GetS32();
			tiredness = unpack.GetS32();
			parts = UnpackList<ProtocolEnemy>(unpack);
			zakos = UnpackList<ProtocolEnemy>(unpack);
		}
	}

	/// <summary>
	/// 次のターンのユーザーの状態
	/// </summary>
	public class ProtocolUserSummary : ProtocolData
	{
		public string name = string.Empty;
		public byte targetLocalNpcId;
		public byte cost;
		public bool isNpc;

		public override void Pack(BinaryPacker pack)
		{
			pack.PackString(name);
			pack.PackU8(targetLocalNpcId);
			pack.PackU8(cost);
			pack.PackBool(isNpc);
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			name = unpack.GetString();
			targetLocalNpcId = unpack.GetU8();
			cost = unpack.GetU8();
			isNpc = unpack.GetBool();
		}
	}

	/// <summary>
	/// 入室時のユーザー (レーン毎)
	/// </summary>
	public class ProtocolUser : ProtocolData
	{
		public string friendCode = string.Empty;
		public string name = string.Empty;
		public byte level;
		public uint totalPower;
		public bool isNpc;
		public byte leader;
		/// <summary>
		/// Defaults to -1 and is packed as signed 32-bit, so an unset value goes out and comes back
		/// as -1.
		/// </summary>
		public int questStartedByType = -1;
		public byte target;
		public byte cost;
		/// <summary>
		/// characters go out through PackList, then commandInfo with its own nested counts, both
		/// after the scalar fields.
		/// </summary>
		public List<ProtocolCharacter> characters = new List<ProtocolCharacter>();
		public ProtocolCommandInfo commandInfo = new ProtocolCommandInfo();

		public override void Pack(BinaryPacker pack)
		{
			pack.PackString(friendCode);
			pack.PackString(name);
			pack.PackU8(level);
			pack.PackU32(totalPower);
			pack.PackBool(isNpc);
			pack.PackU8(leader);
			pack.PackS32(questStartedByType);
			pack.PackU8(target);
			pack.PackU8(cost);
			PackList(pack, characters);
			commandInfo.Pack(pack);
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			friendCode = unpack.GetString();
			name = unpack.GetString();
			level = unpack.GetU8();
			totalPower = unpack.GetU32();
			isNpc = unpack.GetBool();
			leader = unpack.GetU8();
			questStartedByType = unpack.GetS32();
			target = unpack.GetU8();
			cost = unpack.GetU8();
			characters = UnpackList<ProtocolCharacter>(unpack);
			commandInfo.Unpack(unpack);
		}
	}

	/// <summary>
	/// ベット (ベットされたレーン毎の、ベットしたレーン)
	/// </summary>
	public class ProtocolBetInfo : ProtocolData
	{
		/// <summary>
		/// Each entry is a key lane byte, a VVal count and one byte per listed lane; a lane listed
		/// twice under one key is kept twice.
		/// </summary>
		public Dictionary<eLANETYPE, List<eLANETYPE>> bets = new Dictionary<eLANETYPE, List<eLANETYPE>>();

		public override void Pack(BinaryPacker pack)
		{
			pack.PackVVal((ushort)bets.Count);
			foreach (KeyValuePair<eLANETYPE, List<eLANETYPE>> bet in bets)
			{
				pack.PackU8((byte)bet.Key);
				pack.PackVVal((ushort)bet.Value.Count);
				foreach (eLANETYPE lane in bet.Value)
				{
					pack.PackU8((byte)lane);
				}
			}
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			bets = new Dictionary<eLANETYPE, List<eLANETYPE>>();
			ushort count = unpack.GetVVal();
			for (int i = 0; i < count; i++)
			{
				eLANETYPE from = (eLANETYPE)unpack.GetU8();
				List<eLANETYPE> lanes = new List<eLANETYPE>();
				ushort laneCount = unpack.GetVVal();
				for (int j = 0; j < laneCount; j++)
				{
					lanes.Add((eLANETYPE)unpack.GetU8());
				}
				// A repeated key lane replaces the earlier list.
				bets[from] = lanes;
			}
		}
	}

	/// <summary>
	/// ザコ戦から引き継ぐパーティの状態
	/// </summary>
	public class ProtocolInheritance : ProtocolData
	{
		/// <summary>
		/// A counted list of character states, each in the ProtoCharacterForTurnEnd layout.
		/// </summary>
		public List<ProtoCharacterForTurnEnd> characters = new List<ProtoCharacterForTurnEnd>();

		public override void Pack(BinaryPacker pack)
		{
			PackList(pack, characters);
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			characters = UnpackList<ProtoCharacterForTurnEnd>(unpack);
		}
	}
}
