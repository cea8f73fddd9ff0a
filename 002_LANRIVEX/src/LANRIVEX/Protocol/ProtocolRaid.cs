/*
 * Defines the raid battle messages between client and battle server. Each message pairs a PID with
 * a Pack method that writes its fields to a BinaryPacker and an Unpack method that reads them back
 * from a BinaryUnpacker in exactly the same order. Client messages that carry a turn, a target or
 * a skill slot build on three abstract bases, and each base writes its parent's fields first, so
 * the turn always leads the body. Server messages write keyed collections as a count followed by
 * key and value pairs, and Unpack rebuilds those collections from scratch. Subclasses that only
 * override PID reuse their parent's wire layout unchanged.
 */
namespace LANRIVEX.Protocol
{
	using System.Collections;
	using System.Collections.Generic;
	using LANRIVEX.Units;

	// ================================================================================
	//	送信 (クライアント → サーバー)
	// ================================================================================

	/// <summary>
	/// ターン番号だけの送信
	/// </summary>
	public abstract class ProtocolSendTurn : ProtocolBase
	{
		/// <summary>
		/// Sixteen-bit turn number. Every message derived from this class writes it first, before
		/// any subclass field.
		/// </summary>
		public ushort turn;

		/// <summary>
		/// Writes only the turn. Subclasses call this before appending their own fields, so the
		/// byte order is always turn, then target, then skill position.
		/// </summary>
		public override void Pack(BinaryPacker pack)
		{
			pack.PackU16(turn);
		}

		/// <summary>
		/// Must read exactly what Pack wrote. A subclass that skipped base.Unpack would read its
		/// own fields from the bytes that hold the turn.
		/// </summary>
		public override void Unpack(BinaryUnpacker unpack)
		{
			turn = unpack.GetU16();
		}
	}

	/// <summary>
	/// ターン番号とキャラクタ (ターゲット) の送信
	/// </summary>
	public abstract class ProtocolSendTarget : ProtocolSendTurn
	{
		/// <summary>
		/// Target character id, written as one byte right after the turn, so only values 0 to 255
		/// can be sent.
		/// </summary>
		public byte localNpcId;

		public override void Pack(BinaryPacker pack)
		{
			// Calling the base first keeps the turn ahead of the target, which is the order Unpack
			// expects.
			base.Pack(pack);
			pack.PackU8(localNpcId);
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			base.Unpack(unpack);
			localNpcId = unpack.GetU8();
		}
	}

	/// <summary>
	/// ターン番号とキャラクタとスキル位置の送信
	/// </summary>
	public abstract class ProtocolSendCommand : ProtocolSendTarget
	{
		/// <summary>
		/// Skill slot of the character named by localNpcId, written as one byte after the target,
		/// so the full body is turn, target, position.
		/// </summary>
		public byte position;

		public override void Pack(BinaryPacker pack)
		{
			base.Pack(pack);
			pack.PackU8(position);
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			// The turn and target are read through the base chain before the position byte.
			base.Unpack(unpack);
			position = unpack.GetU8();
		}
	}

	/// <summary>
	/// Join request. The body is the friend code, the room id, a one-byte battle count and then the
	/// nested inheritance block, in that order on both sides.
	/// </summary>
	public class ProtocolRequestJoinRoom : ProtocolBase
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.RequestJoinRoom; } }

		/// <summary>
		/// Starts as an empty string, so a request built without setting it still holds a non-null
		/// value.
		/// </summary>
		public string friendCode = string.Empty;
		public uint roomId;
		public byte lesserBattleCount;
		/// <summary>
		/// Created together with the message. Unpack fills this existing instance instead of
		/// replacing it.
		/// </summary>
		public ProtocolInheritance inheritance = new ProtocolInheritance();

		public override void Pack(BinaryPacker pack)
		{
			pack.PackString(friendCode);
			pack.PackU32(roomId);
			pack.PackU8(lesserBattleCount);
			inheritance.Pack(pack);
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			friendCode = unpack.GetString();
			roomId = unpack.GetU32();
			lesserBattleCount = unpack.GetU8();
			inheritance.Unpack(unpack);
		}
	}

	/// <summary>
	/// Same first three fields as the join request but without the inheritance block, so the two
	/// bodies cannot be swapped for each other.
	/// </summary>
	public class ProtocolRequestRejoinRoom : ProtocolBase
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.RequestRejoinRoom; } }

		public string friendCode = string.Empty;
		public uint roomId;
		public byte lesserBattleCount;

		public override void Pack(BinaryPacker pack)
		{
			pack.PackString(friendCode);
			pack.PackU32(roomId);
			pack.PackU8(lesserBattleCount);
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			friendCode = unpack.GetString();
			roomId = unpack.GetU32();
			lesserBattleCount = unpack.GetU8();
		}
	}

	/// <summary>
	/// Adds no fields. The body is the turn and target from ProtocolSendTarget, and only the PID
	/// tells it apart from ProtocolSendDecidedTarget.
	/// </summary>
	public class ProtocolSendSetTarget : ProtocolSendTarget
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.SendSetTarget; } }
	}

	public class ProtocolSendDecidedTarget : ProtocolSendTarget
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.SendDecidedTarget; } }
	}

	/// <summary>
	/// The body is turn, target and skill position. It has the same layout as
	/// ProtocolSendDecidedCommand and differs only by PID.
	/// </summary>
	public class ProtocolSendReservedCommand : ProtocolSendCommand
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.SendReservedCommand; } }
	}

	public class ProtocolSendDecidedCommand : ProtocolSendCommand
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.SendDecidedCommand; } }
	}

	/// <summary>
	/// This class and the next two send only the turn number, each under a different PID.
	/// </summary>
	public class ProtocolSendFinishTurnEnd : ProtocolSendTurn
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.SendFinishTurnEnd; } }
	}

	public class ProtocolSendReady : ProtocolSendTurn
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.SendReady; } }
	}

	public class ProtocolSendShuffle : ProtocolSendTurn
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.SendShuffle; } }
	}

	public class ProtocolRequestBet : ProtocolSendTurn
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.RequestBet; } }

		/// <summary>ベットするレーン</summary>
		public byte lane;

		/// <summary>
		/// The lane byte is written after the inherited turn, and Unpack reads it in the same
		/// place.
		/// </summary>
		public override void Pack(BinaryPacker pack)
		{
			base.Pack(pack);
			pack.PackU8(lane);
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			base.Unpack(unpack);
			lane = unpack.GetU8();
		}
	}

	public class ProtocolRequestRevival : ProtocolSendTurn
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.RequestRevival; } }

		public bool isRevived;

		/// <summary>
		/// The revival flag follows the turn and is written with PackBool.
		/// </summary>
		public override void Pack(BinaryPacker pack)
		{
			base.Pack(pack);
			pack.PackBool(isRevived);
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			base.Unpack(unpack);
			isRevived = unpack.GetBool();
		}
	}

	/// <summary>
	/// Chat does not derive from the turn bases, so its body is the message string alone, with no
	/// turn.
	/// </summary>
	public class ProtocolSendChat : ProtocolBase
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.SendChat; } }

		public string message = string.Empty;

		public override void Pack(BinaryPacker pack)
		{
			pack.PackString(message);
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			message = unpack.GetString();
		}
	}

	/// <summary>
	/// Carries no fields of its own. The body comes from ProtocolEmpty and only the PID identifies
	/// it, as with the three classes below.
	/// </summary>
	public class ProtocolSendFirstReady : ProtocolEmpty
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.SendFirstReady; } }
	}

	public class ProtocolSendGiveUp : ProtocolEmpty
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.SendGiveUp; } }
	}

	/// <summary>
	/// 現在の状態の再送を求める
	/// </summary>
	public class ProtocolSendRecover : ProtocolEmpty
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.SendRecover; } }
	}

	public class ProtocolSendSkipBasicTraining : ProtocolEmpty
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.SendSkipBasicTraining; } }
	}

	// ================================================================================
	//	受信 (サーバー → クライアント)
	// ================================================================================

	/// <summary>
	/// 入室の結果と、その時点のルームの状態
	/// </summary>
	public class ProtocolResponseJoinRoom : ProtocolBase
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.ResponseJoinRoom; } }

		/// <summary>0 なら入室できた</summary>
		public byte result;
		public ushort turn;
		public byte tierId;
		public byte skillCost;
		/// <summary>
		/// Signed 32-bit, unlike the unsigned turn and tier fields, so negative values survive the
		/// round trip.
		/// </summary>
		public int chargeTurn;
		public ProtocolEnemyInfo enemyInfo = new ProtocolEnemyInfo();
		/// <summary>
		/// Party per lane. The key is written as a single byte, so an eLANETYPE value must lie in 0
		/// to 255 to come back unchanged.
		/// </summary>
		public Dictionary<eLANETYPE, ProtocolUser> users = new Dictionary<eLANETYPE, ProtocolUser>();

		/// <summary>
		/// Exposes result as an int for callers; the value still ranges from 0 to 255.
		/// </summary>
		public int Result { get { return result; } }

		public ProtocolResponseJoinRoom()
		{
		}

		public ProtocolResponseJoinRoom(byte[] data) : base(data)
		{
		}

		/// <summary>
		/// Must match Unpack exactly: result, turn, tier, skill cost, charge turn, enemy info, then
		/// the user count and pairs.
		/// </summary>
		public override void Pack(BinaryPacker pack)
		{
			pack.PackU8(result);
			pack.PackU16(turn);
			pack.PackU8(tierId);
			pack.PackU8(skillCost);
			pack.PackS32(chargeTurn);
			enemyInfo.Pack(pack);
			// The count is cast to ushort and written as a VVal, followed by one lane byte and one
			// user body per entry. Dictionary enumeration decides the pair order, and Unpack does
			// not depend on it.
			pack.PackVVal((ushort)users.Count);
			foreach (KeyValuePair<eLANETYPE, ProtocolUser> user in users)
			{
				pack.PackU8((byte)user.Key);
				user.Value.Pack(pack);
			}
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			result = unpack.GetU8();
			turn = unpack.GetU16();
			tierId = unpack.GetU8();
			skillCost = unpack.GetU8();
			chargeTurn = unpack.GetS32();
			enemyInfo.Unpack(unpack);
			// A fresh dictionary drops any users left from an earlier Unpack into the same object.
			users = new Dictionary<eLANETYPE, ProtocolUser>();
			ushort count = unpack.GetVVal();
			for (int i = 0; i < count; i++)
			{
				eLANETYPE lane = (eLANETYPE)unpack.GetU8();
				ProtocolUser user = new ProtocolUser();
				user.Unpack(unpack);
				// Indexer assignment means a lane that appears twice in the stream keeps its last
				// user and does not throw.
				users[lane] = user;
			}
		}
	}

	/// <summary>
	/// 再入室の結果 (中身は入室と同じ)
	/// </summary>
	public class ProtocolResponseRejoinRoom : ProtocolResponseJoinRoom
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.ResponseRejoinRoom; } }

		public ProtocolResponseRejoinRoom()
		{
		}

		/// <summary>
		/// Both constructors forward to ProtocolResponseJoinRoom, so Pack and Unpack are the
		/// parent's.
		/// </summary>
		public ProtocolResponseRejoinRoom(byte[] data) : base(data)
		{
		}
	}

	/// <summary>
	/// レーンのユーザーとターゲット
	/// </summary>
	public class ProtocolPushChangeTarget : ProtocolBase
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.PushChangeTarget; } }

		/// <summary>
		/// Sent as one byte and cast back to eLANETYPE on Unpack with no range check, so an unknown
		/// byte becomes an undefined enum value.
		/// </summary>
		public eLANETYPE Lane;
		public byte localNpcId;

		public ProtocolPushChangeTarget()
		{
		}

		public ProtocolPushChangeTarget(byte[] data) : base(data)
		{
		}

		public override void Pack(BinaryPacker pack)
		{
			pack.PackU8((byte)Lane);
			pack.PackU8(localNpcId);
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			Lane = (eLANETYPE)unpack.GetU8();
			localNpcId = unpack.GetU8();
		}
	}

	public class ProtocolPushDecidedTarget : ProtocolPushChangeTarget
	{
		/// <summary>
		/// Same two-byte body as ProtocolPushChangeTarget, under its own PID.
		/// </summary>
		public override ushort PID { get { return LANRIVEX.Protocol.PID.PushDecidedTarget; } }

		public ProtocolPushDecidedTarget()
		{
		}

		public ProtocolPushDecidedTarget(byte[] data) : base(data)
		{
		}
	}

	public class ProtocolPushReservedCommands : ProtocolBase
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.PushReservedCommands; } }

		/// <summary>
		/// Unpack calls into this existing instance rather than allocating a new one.
		/// </summary>
		public ProtocolCommands commands = new ProtocolCommands();

		public ProtocolPushReservedCommands()
		{
		}

		public ProtocolPushReservedCommands(byte[] data) : base(data)
		{
		}

		public override void Pack(BinaryPacker pack)
		{
			commands.Pack(pack);
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			commands.Unpack(unpack);
		}
	}

	public class ProtocolPushDecidedCommands : ProtocolPushReservedCommands
	{
		/// <summary>
		/// Shares the reserved-commands body; only the PID differs.
		/// </summary>
		public override ushort PID { get { return LANRIVEX.Protocol.PID.PushDecidedCommands; } }

		public ProtocolPushDecidedCommands()
		{
		}

		public ProtocolPushDecidedCommands(byte[] data) : base(data)
		{
		}
	}

	/// <summary>
	/// 全員のコマンドが決まった。Position は決めたキャラクタ (localNpcId) のスキル位置
	/// </summary>
	public class ProtocolPushCommandDecided : ProtocolBase
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.PushCommandDecided; } }

		public byte localNpcId;
		public byte Position;
		public ProtocolCommands commands = new ProtocolCommands();

		public ProtocolPushCommandDecided()
		{
		}

		public ProtocolPushCommandDecided(byte[] data) : base(data)
		{
		}

		/// <summary>
		/// The body is the character byte, the position byte and then the command list.
		/// </summary>
		public override void Pack(BinaryPacker pack)
		{
			pack.PackU8(localNpcId);
			pack.PackU8(Position);
			commands.Pack(pack);
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			localNpcId = unpack.GetU8();
			Position = unpack.GetU8();
			commands.Unpack(unpack);
		}
	}

	/// <summary>
	/// ターンの結果。damageInfo は Damage.DamageInfo.ToH() の形のログ
	/// </summary>
	public class ProtocolPushTurnEnd : ProtocolBase
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.PushTurnEnd; } }

		/// <summary>
		/// Typed as IDictionary so it can hold whatever UnpackValue returns after the cast. A
		/// non-dictionary value throws InvalidCastException, and a null value leaves this null.
		/// </summary>
		public IDictionary damageInfo = new Dictionary<string, object>();
		/// <summary>
		/// Keyed by the one-byte character id. Each value's ProtocolSkill body is written right
		/// after its key.
		/// </summary>
		public Dictionary<byte, ProtocolSkill> SelectedCommands = new Dictionary<byte, ProtocolSkill>();
		public bool isFaintOccurred;
		public bool isFaintChanceAfterUserAttack;
		public bool isFaintChanceAfterEnemyDot;
		/// <summary>
		/// Signed 32-bit value written after the three faint flags.
		/// </summary>
		public int faintScene;
		/// <summary>
		/// CENTER is only the starting value; Unpack always overwrites it from the stream.
		/// </summary>
		public eLANETYPE BossDirection = eLANETYPE.CENTER;
		/// <summary>
		/// Last target per lane, with both key and value written as one byte each.
		/// </summary>
		public Dictionary<eLANETYPE, byte> LastTargets = new Dictionary<eLANETYPE, byte>();

		public ProtocolPushTurnEnd()
		{
		}

		public ProtocolPushTurnEnd(byte[] data) : base(data)
		{
		}

		/// <summary>
		/// Order: damage log, selected commands, three faint flags, faint scene, boss direction,
		/// last targets. Unpack reads them in the same sequence.
		/// </summary>
		public override void Pack(BinaryPacker pack)
		{
			PackValue(pack, damageInfo);
			pack.PackVVal((ushort)SelectedCommands.Count);
			foreach (KeyValuePair<byte, ProtocolSkill> command in SelectedCommands)
			{
				pack.PackU8(command.Key);
				command.Value.Pack(pack);
			}
			pack.PackBool(isFaintOccurred);
			pack.PackBool(isFaintChanceAfterUserAttack);
			pack.PackBool(isFaintChanceAfterEnemyDot);
			pack.PackS32(faintScene);
			pack.PackU8((byte)BossDirection);
			pack.PackVVal((ushort)LastTargets.Count);
			foreach (KeyValuePair<eLANETYPE, byte> target in LastTargets)
			{
				pack.PackU8((byte)target.Key);
				pack.PackU8(target.Value);
			}
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			damageInfo = (IDictionary)UnpackValue(unpack);
			// Both dictionaries are replaced rather than cleared, so old contents never mix with
			// new ones. A repeated key keeps its last value.
			SelectedCommands = new Dictionary<byte, ProtocolSkill>();
			ushort count = unpack.GetVVal();
			for (int i = 0; i < count; i++)
			{
				byte localNpcId = unpack.GetU8();
				ProtocolSkill skill = new ProtocolSkill();
				skill.Unpack(unpack);
				SelectedCommands[localNpcId] = skill;
			}
			isFaintOccurred = unpack.GetBool();
			isFaintChanceAfterUserAttack = unpack.GetBool();
			isFaintChanceAfterEnemyDot = unpack.GetBool();
			faintScene = unpack.GetS32();
			BossDirection = (eLANETYPE)unpack.GetU8();
			LastTargets = new Dictionary<eLANETYPE, byte>();
			// The same count variable is reused for the second collection and is reassigned before
			// its loop.
			count = unpack.GetVVal();
			for (int i = 0; i < count; i++)
			{
				eLANETYPE lane = (eLANETYPE)unpack.GetU8();
				LastTargets[lane] = unpack.GetU8();
			}
		}
	}

	/// <summary>
	/// 次のターンの状態。tierCommands はティア変更で起きた行動のログ (damageInfo と同じ形)
	/// </summary>
	public class ProtocolPushNextTurn : ProtocolBase
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.PushNextTurn; } }

		/// <summary>
		/// The next turn and tier come first, then charge turn, skill cost and the faint flag, in
		/// Pack's order.
		/// </summary>
		public ushort nextTurn;
		public byte nextTierId;
		public int chargeTurn;
		public byte nextSkillCost;
		public bool isFaintOccurred;
		public ProtocolEnemyInfo enemyInfo = new ProtocolEnemyInfo();
		/// <summary>
		/// Serialized like ProtocolResponseJoinRoom.users: a count, then pairs of lane byte and
		/// summary body.
		/// </summary>
		public Dictionary<eLANETYPE, ProtocolUserSummary> userSummaries = new Dictionary<eLANETYPE, ProtocolUserSummary>();
		public ProtocolCharacterInfo characterInfo = new ProtocolCharacterInfo();
		public ProtocolCommandInfo commandInfo = new ProtocolCommandInfo();
		/// <summary>
		/// Written as an array through ToArray and read back into a new list built from
		/// GetArrayByte.
		/// </summary>
		public List<byte> summonMonsters = new List<byte>();
		public IDictionary tierCommands = new Dictionary<string, object>();

		public ProtocolPushNextTurn()
		{
		}

		public ProtocolPushNextTurn(byte[] data) : base(data)
		{
		}

		public override void Pack(BinaryPacker pack)
		{
			pack.PackU16(nextTurn);
			pack.PackU8(nextTierId);
			pack.PackS32(chargeTurn);
			pack.PackU8(nextSkillCost);
			pack.PackBool(isFaintOccurred);
			enemyInfo.Pack(pack);
			pack.PackVVal((ushort)userSummaries.Count);
			foreach (KeyValuePair<eLANETYPE, ProtocolUserSummary> summary in userSummaries)
			{
				pack.PackU8((byte)summary.Key);
				summary.Value.Pack(pack);
			}
			characterInfo.Pack(pack);
			commandInfo.Pack(pack);
			pack.PackArray(summonMonsters.ToArray());
			// The tier log is written last, with the same PackValue helper used for
			// ProtocolPushTurnEnd.damageInfo.
			PackValue(pack, tierCommands);
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			nextTurn = unpack.GetU16();
			nextTierId = unpack.GetU8();
			chargeTurn = unpack.GetS32();
			nextSkillCost = unpack.GetU8();
			isFaintOccurred = unpack.GetBool();
			enemyInfo.Unpack(unpack);
			userSummaries = new Dictionary<eLANETYPE, ProtocolUserSummary>();
			ushort count = unpack.GetVVal();
			for (int i = 0; i < count; i++)
			{
				eLANETYPE lane = (eLANETYPE)unpack.GetU8();
				ProtocolUserSummary summary = new ProtocolUserSummary();
				summary.Unpack(unpack);
				userSummaries[lane] = summary;
			}
			// characterInfo and commandInfo are filled in place, while userSummaries and
			// summonMonsters are replaced with new objects.
			characterInfo.Unpack(unpack);
			commandInfo.Unpack(unpack);
			summonMonsters = new List<byte>(unpack.GetArrayByte());
			// Same cast rule as damageInfo: a value that is not a dictionary throws
			// InvalidCastException.
			tierCommands = (IDictionary)UnpackValue(unpack);
		}
	}

	/// <summary>
	/// レーン毎に NPC が操作しているか
	/// </summary>
	public class ProtocolPushTurnStart : ProtocolBase
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.PushTurnStart; } }

		/// <summary>
		/// Three flags in the fixed order center, left, right. Each lane's flag is matched by its
		/// position in the body, not by name.
		/// </summary>
		public bool centerNpc;
		public bool leftNpc;
		public bool rightNpc;

		public ProtocolPushTurnStart()
		{
		}

		public ProtocolPushTurnStart(byte[] data) : base(data)
		{
		}

		public override void Pack(BinaryPacker pack)
		{
			pack.PackBool(centerNpc);
			pack.PackBool(leftNpc);
			pack.PackBool(rightNpc);
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			centerNpc = unpack.GetBool();
			leftNpc = unpack.GetBool();
			rightNpc = unpack.GetBool();
		}
	}

	/// <summary>
	/// 最初のターン。レーン毎のパーティの状態
	/// </summary>
	public class ProtocolPushFirstTurnStart : ProtocolBase
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.PushFirstTurnStart; } }

		/// <summary>
		/// Party state per lane. Each list is written with PackList and read with UnpackList, in
		/// the order center, left, right.
		/// </summary>
		public List<ProtoCharacterForTurnEnd> center = new List<ProtoCharacterForTurnEnd>();
		public List<ProtoCharacterForTurnEnd> left = new List<ProtoCharacterForTurnEnd>();
		public List<ProtoCharacterForTurnEnd> right = new List<ProtoCharacterForTurnEnd>();

		public ProtocolPushFirstTurnStart()
		{
		}

		public ProtocolPushFirstTurnStart(byte[] data) : base(data)
		{
		}

		public override void Pack(BinaryPacker pack)
		{
			PackList(pack, center);
			PackList(pack, left);
			PackList(pack, right);
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			// Unpack assigns new lists, replacing the ones created by the field initializers.
			center = UnpackList<ProtoCharacterForTurnEnd>(unpack);
			left = UnpackList<ProtoCharacterForTurnEnd>(unpack);
			right = UnpackList<ProtoCharacterForTurnEnd>(unpack);
		}
	}

	/// <summary>
	/// 全滅したレーン (復活の確認が始まる)
	/// </summary>
	public class ProtocolPushRevivalStart : ProtocolBase
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.PushRevivalStart; } }

		/// <summary>
		/// Same fixed center, left, right order as ProtocolPushTurnStart.
		/// </summary>
		public bool isCenter;
		public bool isLeft;
		public bool isRight;

		public ProtocolPushRevivalStart()
		{
		}

		public ProtocolPushRevivalStart(byte[] data) : base(data)
		{
		}

		public override void Pack(BinaryPacker pack)
		{
			pack.PackBool(isCenter);
			pack.PackBool(isLeft);
			pack.PackBool(isRight);
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			isCenter = unpack.GetBool();
			isLeft = unpack.GetBool();
			isRight = unpack.GetBool();
		}
	}

	public class ProtocolPushRevival : ProtocolBase
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.PushRevival; } }

		public eLANETYPE Lane;
		public bool isRevived;

		public ProtocolPushRevival()
		{
		}

		public ProtocolPushRevival(byte[] data) : base(data)
		{
		}

		public override void Pack(BinaryPacker pack)
		{
			// The lane byte goes first, then the revival flag.
			pack.PackU8((byte)Lane);
			pack.PackBool(isRevived);
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			Lane = (eLANETYPE)unpack.GetU8();
			isRevived = unpack.GetBool();
		}
	}

	public class ProtocolResponseBet : ProtocolBase
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.ResponseBet; } }

		public eLANETYPE ToLane;
		public bool success;

		public ProtocolResponseBet()
		{
		}

		public ProtocolResponseBet(byte[] data) : base(data)
		{
		}

		public override void Pack(BinaryPacker pack)
		{
			// The lane byte goes first, then the success flag.
			pack.PackU8((byte)ToLane);
			pack.PackBool(success);
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			ToLane = (eLANETYPE)unpack.GetU8();
			success = unpack.GetBool();
		}
	}

	public class ProtocolPushBet : ProtocolBase
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.PushBet; } }

		/// <summary>
		/// Source and destination lanes, one byte each, written before the bet info block.
		/// </summary>
		public eLANETYPE From;
		public eLANETYPE To;
		public ProtocolBetInfo betInfo = new ProtocolBetInfo();

		public ProtocolPushBet()
		{
		}

		public ProtocolPushBet(byte[] data) : base(data)
		{
		}

		public override void Pack(BinaryPacker pack)
		{
			pack.PackU8((byte)From);
			pack.PackU8((byte)To);
			betInfo.Pack(pack);
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			From = (eLANETYPE)unpack.GetU8();
			To = (eLANETYPE)unpack.GetU8();
			betInfo.Unpack(unpack);
		}
	}

	public class ProtocolPushChat : ProtocolBase
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.PushChat; } }

		/// <summary>
		/// The sender lane is a raw byte here, not an eLANETYPE as in ProtocolPushRevival.
		/// </summary>
		public byte lane;
		public string message = string.Empty;
		/// <summary>
		/// Unsigned 32-bit value written after the message string.
		/// </summary>
		public uint time;

		public ProtocolPushChat()
		{
		}

		public ProtocolPushChat(byte[] data) : base(data)
		{
		}

		public override void Pack(BinaryPacker pack)
		{
			pack.PackU8(lane);
			pack.PackString(message);
			pack.PackU32(time);
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			lane = unpack.GetU8();
			message = unpack.GetString();
			time = unpack.GetU32();
		}
	}

	public class ProtocolPushCommandSelectingStart : ProtocolBase
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.PushCommandSelectingStart; } }

		/// <summary>
		/// The only byte in the body. Pack and Unpack both handle it so the two sides stay aligned.
		/// </summary>
		public byte dummy;

		public ProtocolPushCommandSelectingStart()
		{
		}

		public ProtocolPushCommandSelectingStart(byte[] data) : base(data)
		{
		}

		public override void Pack(BinaryPacker pack)
		{
			pack.PackU8(dummy);
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			dummy = unpack.GetU8();
		}
	}

	public class ProtocolPushShuffle : ProtocolBase
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.PushShuffle; } }

		/// <summary>
		/// The lane as a raw byte, which is the whole body.
		/// </summary>
		public byte lane;

		public ProtocolPushShuffle()
		{
		}

		public ProtocolPushShuffle(byte[] data) : base(data)
		{
		}

		public override void Pack(BinaryPacker pack)
		{
			pack.PackU8(lane);
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			lane = unpack.GetU8();
		}
	}
}
