/*
 * Defines the arena messages exchanged with the battle server and the team-state parts they carry.
 * Each type derives from ProtocolData: Pack writes its fields to a BinaryPacker, and Unpack reads
 * them back in exactly the same order. Fields carry no tags on the wire, so a field added to one
 * method must be added at the same spot in the other. Nested parts are written inline through
 * their own Pack, and collections as a VVal count followed by the entries. Every send class except
 * the join request only supplies a PID over a shared body, and every receive class also has a
 * byte[] constructor that unpacks the body on construction.
 */
namespace LANRIVEX.Protocol
{
	using System.Collections;
	using System.Collections.Generic;
	using LANRIVEX.Units;

	// ================================================================================
	//	チームの状態
	// ================================================================================

	/// <summary>
	/// レーン毎の値 (前衛のキャラクタ・撃破数)
	/// </summary>
	public class ProtocolLaneValue : ProtocolData
	{
		/// <summary>
		/// Each lane's value is one byte, in center, left, right order; nothing names the lane on
		/// the wire, so position alone tells them apart.
		/// </summary>
		public byte center;
		public byte left;
		public byte right;

		public override void Pack(BinaryPacker pack)
		{
			pack.PackU8(center);
			pack.PackU8(left);
			pack.PackU8(right);
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			center = unpack.GetU8();
			left = unpack.GetU8();
			right = unpack.GetU8();
		}
	}

	/// <summary>
	/// オベリスクの状態。enemy.localNpcId がオベリスクのID
	/// </summary>
	public class ProtocolObeliskInfo : ProtocolData
	{
		/// <summary>
		/// Written first and inline, so the obelisk's whole enemy body, buffs and debuffs included,
		/// comes before tierId on the wire.
		/// </summary>
		public ProtocolEnemy enemy = new ProtocolEnemy();
		public byte tierId;
		public bool faint;
		public int faintRemainingTurn;
		public int tiredness;

		public override void Pack(BinaryPacker pack)
		{
			enemy.Pack(pack);
			pack.PackU8(tierId);
			pack.PackBool(faint);
			pack.PackS32(faintRemainingTurn);
			pack.PackS32(tiredness);
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			enemy.Unpack(unpack);
			tierId = unpack.GetU8();
			faint = unpack.GetBool();
			faintRemainingTurn = unpack.GetS32();
			tiredness = unpack.GetS32();
		}
	}

	/// <summary>
	/// 入室時のチーム
	/// </summary>
	public class ProtocolTeam : ProtocolData
	{
		/// <summary>
		/// Keyed by lane; on the wire this is a VVal entry count, then for each entry a lane byte
		/// followed by the user body.
		/// </summary>
		public Dictionary<eLANETYPE, ProtocolUser> users = new Dictionary<eLANETYPE, ProtocolUser>();
		public ProtocolObeliskInfo obelisk = new ProtocolObeliskInfo();
		public ProtocolLaneValue front = new ProtocolLaneValue();
		public ProtocolLaneValue killInfo = new ProtocolLaneValue();

		public override void Pack(BinaryPacker pack)
		{
			pack.PackVVal((ushort)users.Count);
			foreach (KeyValuePair<eLANETYPE, ProtocolUser> user in users)
			{
				pack.PackU8((byte)user.Key);
				user.Value.Pack(pack);
			}
			obelisk.Pack(pack);
			front.Pack(pack);
			killInfo.Pack(pack);
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			// A new dictionary replaces the old one, so unpacking into a reused instance keeps no
			// users from an earlier read, and a lane byte seen twice keeps only the later user.
			users = new Dictionary<eLANETYPE, ProtocolUser>();
			ushort count = unpack.GetVVal();
			for (int i = 0; i < count; i++)
			{
				eLANETYPE lane = (eLANETYPE)unpack.GetU8();
				ProtocolUser user = new ProtocolUser();
				user.Unpack(unpack);
				users[lane] = user;
			}
			// obelisk, front and killInfo are not recreated; their Unpack overwrites the existing
			// objects' fields in place.
			obelisk.Unpack(unpack);
			front.Unpack(unpack);
			killInfo.Unpack(unpack);
		}
	}

	/// <summary>
	/// ターン開始時のチーム。レーン毎に NPC が操作しているかと、キャラクタの状態
	/// </summary>
	public class ProtocolTeamTurnStart : ProtocolData
	{
		/// <summary>
		/// One flag per lane in center, left, right order, followed by the character states of the
		/// lanes.
		/// </summary>
		public bool centerNpc;
		public bool leftNpc;
		public bool rightNpc;
		public ProtocolCharacterInfo characterInfo = new ProtocolCharacterInfo();

		public override void Pack(BinaryPacker pack)
		{
			pack.PackBool(centerNpc);
			pack.PackBool(leftNpc);
			pack.PackBool(rightNpc);
			characterInfo.Pack(pack);
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			centerNpc = unpack.GetBool();
			leftNpc = unpack.GetBool();
			rightNpc = unpack.GetBool();
			characterInfo.Unpack(unpack);
		}
	}

	/// <summary>
	/// レーンのターゲットと使ったスキル
	/// </summary>
	public class ProtocolTargetAndSkill : ProtocolData
	{
		public byte target;
		public ProtocolSkill skill = new ProtocolSkill();

		public override void Pack(BinaryPacker pack)
		{
			pack.PackU8(target);
			skill.Pack(pack);
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			target = unpack.GetU8();
			skill.Unpack(unpack);
		}
	}

	/// <summary>
	/// Holds exactly three entries, one per lane, written center, left, right with no count, so the
	/// reader always consumes three.
	/// </summary>
	public class ProtocolTargetAndSkills : ProtocolData
	{
		public ProtocolTargetAndSkill center = new ProtocolTargetAndSkill();
		public ProtocolTargetAndSkill left = new ProtocolTargetAndSkill();
		public ProtocolTargetAndSkill right = new ProtocolTargetAndSkill();

		public override void Pack(BinaryPacker pack)
		{
			center.Pack(pack);
			left.Pack(pack);
			right.Pack(pack);
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			center.Unpack(unpack);
			left.Unpack(unpack);
			right.Unpack(unpack);
		}
	}

	/// <summary>
	/// ターン終了時のチーム
	/// </summary>
	public class ProtocolTeamTurnEnd : ProtocolData
	{
		public ProtocolTargetAndSkills targetAndSkills = new ProtocolTargetAndSkills();
		public ProtocolBetInfo betInfo = new ProtocolBetInfo();
		public bool isFaintOccurred;

		public override void Pack(BinaryPacker pack)
		{
			targetAndSkills.Pack(pack);
			betInfo.Pack(pack);
			pack.PackBool(isFaintOccurred);
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			targetAndSkills.Unpack(unpack);
			betInfo.Unpack(unpack);
			isFaintOccurred = unpack.GetBool();
		}
	}

	/// <summary>
	/// 次のターンのチーム。userSummaries は CENTER, LEFT, RIGHT の順
	/// </summary>
	public class ProtocolTeamNextTurn : ProtocolData
	{
		/// <summary>
		/// The summaries carry no lane byte, so the CENTER, LEFT, RIGHT meaning rests only on list
		/// position.
		/// </summary>
		public List<ProtocolUserSummary> userSummaries = new List<ProtocolUserSummary>();
		public ProtocolLaneValue front = new ProtocolLaneValue();
		public ProtocolLaneValue killInfo = new ProtocolLaneValue();
		public ProtocolObeliskInfo obelisk = new ProtocolObeliskInfo();
		public ProtocolCharacterInfo characterInfo = new ProtocolCharacterInfo();

		/// <summary>
		/// Unlike ProtocolTeam, obelisk comes after front and killInfo here; each class's Unpack
		/// mirrors only its own Pack.
		/// </summary>
		public override void Pack(BinaryPacker pack)
		{
			PackList(pack, userSummaries);
			front.Pack(pack);
			killInfo.Pack(pack);
			obelisk.Pack(pack);
			characterInfo.Pack(pack);
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			userSummaries = UnpackList<ProtocolUserSummary>(unpack);
			front.Unpack(unpack);
			killInfo.Unpack(unpack);
			obelisk.Unpack(unpack);
			characterInfo.Unpack(unpack);
		}
	}

	/// <summary>
	/// バトル終了時のチーム
	/// </summary>
	public class ProtocolTeamBattleEnd : ProtocolData
	{
		public byte kill;

		public override void Pack(BinaryPacker pack)
		{
			pack.PackU8(kill);
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			kill = unpack.GetU8();
		}
	}

	/// <summary>
	/// 倒されたキャラクタ (dead) と、それで増えた疲労 (increment)
	/// </summary>
	public class ProtocolTirednessRecord : ProtocolData
	{
		public byte dead;
		public byte increment;

		public override void Pack(BinaryPacker pack)
		{
			pack.PackU8(dead);
			pack.PackU8(increment);
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			dead = unpack.GetU8();
			increment = unpack.GetU8();
		}
	}

	/// <summary>
	/// アリーナの行動ログ。damageInfo は Damage.DamageInfo.ToH() の形、tiredness は行動したキャラクタ毎
	/// </summary>
	public class ProtocolDamageInfoArena : ProtocolData
	{
		/// <summary>
		/// Typed as IDictionary so any dictionary tree can be packed. After Unpack it holds the
		/// Dictionary&lt;string, object&gt; built by UnpackValue, or null when the value tag is
		/// NULL or unknown; a list tag makes the cast throw.
		/// </summary>
		public IDictionary damageInfo = new Dictionary<string, object>();
		public Dictionary<byte, List<ProtocolTirednessRecord>> tiredness = new Dictionary<byte, List<ProtocolTirednessRecord>>();

		public override void Pack(BinaryPacker pack)
		{
			PackValue(pack, damageInfo);
			// One entry per acting character: the caster's byte ID, then that caster's records
			// through PackList.
			pack.PackVVal((ushort)tiredness.Count);
			foreach (KeyValuePair<byte, List<ProtocolTirednessRecord>> records in tiredness)
			{
				pack.PackU8(records.Key);
				PackList(pack, records.Value);
			}
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			damageInfo = (IDictionary)UnpackValue(unpack);
			tiredness = new Dictionary<byte, List<ProtocolTirednessRecord>>();
			ushort count = unpack.GetVVal();
			for (int i = 0; i < count; i++)
			{
				byte casterId = unpack.GetU8();
				// A caster ID repeated on the wire replaces the earlier list.
				tiredness[casterId] = UnpackList<ProtocolTirednessRecord>(unpack);
			}
		}
	}

	// ================================================================================
	//	送信 (クライアント → サーバー)
	// ================================================================================

	public class ProtocolArenaRequestJoinRoom : ProtocolBase
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.ArenaRequestJoinRoom; } }

		/// <summary>
		/// Starts empty rather than null, so Pack hands PackString a string even when no code was
		/// set.
		/// </summary>
		public string friendCode = string.Empty;
		public uint groupId;

		public override void Pack(BinaryPacker pack)
		{
			pack.PackString(friendCode);
			pack.PackU32(groupId);
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			friendCode = unpack.GetString();
			groupId = unpack.GetU32();
		}
	}

	/// <summary>
	/// Inherits friendCode and groupId with the same layout; only the PID differs.
	/// </summary>
	public class ProtocolArenaRequestRejoinRoom : ProtocolArenaRequestJoinRoom
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.ArenaRequestRejoinRoom; } }
	}

	/// <summary>
	/// Carries no body; only the PID is sent.
	/// </summary>
	public class ProtocolArenaSendFirstReady : ProtocolEmpty
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.ArenaSendFirstReady; } }
	}

	/// <summary>
	/// The body comes from ProtocolSendTarget, and this class and the decided variant differ only
	/// in PID; the command, bet, turn and chat send classes below follow the same pattern over
	/// their own bases.
	/// </summary>
	public class ProtocolArenaSendReservedTarget : ProtocolSendTarget
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.ArenaSendReservedTarget; } }
	}

	public class ProtocolArenaSendDecidedTarget : ProtocolSendTarget
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.ArenaSendDecidedTarget; } }
	}

	public class ProtocolArenaSendReservedCommand : ProtocolSendCommand
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.ArenaSendReservedCommand; } }
	}

	public class ProtocolArenaSendDecidedCommand : ProtocolSendCommand
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.ArenaSendDecidedCommand; } }
	}

	public class ProtocolArenaRequestBet : ProtocolRequestBet
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.ArenaRequestBet; } }
	}

	/// <summary>
	/// These three send classes share the ProtocolSendTurn body and differ only in PID.
	/// </summary>
	public class ProtocolArenaSendFinishTurnEnd : ProtocolSendTurn
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.ArenaSendFinishTurnEnd; } }
	}

	public class ProtocolArenaSendReady : ProtocolSendTurn
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.ArenaSendReady; } }
	}

	public class ProtocolArenaSendShuffle : ProtocolSendTurn
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.ArenaSendShuffle; } }
	}

	public class ProtocolArenaSendChat : ProtocolSendChat
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.ArenaSendChat; } }
	}

	// ================================================================================
	//	受信 (サーバー → クライアント)
	// ================================================================================

	/// <summary>
	/// 入室の結果と、その時点の両チーム。damageInfo はティア変更で起きた行動
	/// </summary>
	public class ProtocolArenaResponseJoinRoom : ProtocolBase
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.ArenaResponseJoinRoom; } }

		public ushort turn;
		public byte skillCost;
		public ProtocolTeam teamA = new ProtocolTeam();
		public ProtocolTeam teamB = new ProtocolTeam();
		public ProtocolCommandInfo commandInfo = new ProtocolCommandInfo();
		public ProtocolDamageInfoArena damageInfo = new ProtocolDamageInfoArena();

		/// <summary>
		/// Used when building a message to pack; fields keep their initializer values until set.
		/// </summary>
		public ProtocolArenaResponseJoinRoom()
		{
		}

		/// <summary>
		/// Unpacks data through the ProtocolBase constructor. C# runs field initializers before any
		/// base constructor body, so teamA, teamB, commandInfo and damageInfo already exist when
		/// Unpack reads into them.
		/// </summary>
		public ProtocolArenaResponseJoinRoom(byte[] data) : base(data)
		{
		}

		public override void Pack(BinaryPacker pack)
		{
			// turn goes out as 16 bits and skillCost as one byte, ahead of both teams, the command
			// info and the action log; Unpack reads in the same order.
			pack.PackU16(turn);
			pack.PackU8(skillCost);
			teamA.Pack(pack);
			teamB.Pack(pack);
			commandInfo.Pack(pack);
			damageInfo.Pack(pack);
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			turn = unpack.GetU16();
			skillCost = unpack.GetU8();
			teamA.Unpack(unpack);
			teamB.Unpack(unpack);
			commandInfo.Unpack(unpack);
			damageInfo.Unpack(unpack);
		}
	}

	/// <summary>
	/// Same body as the join response, read by the inherited Unpack; only the PID differs.
	/// </summary>
	public class ProtocolArenaResponseRejoinRoom : ProtocolArenaResponseJoinRoom
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.ArenaResponseRejoinRoom; } }

		public ProtocolArenaResponseRejoinRoom()
		{
		}

		public ProtocolArenaResponseRejoinRoom(byte[] data) : base(data)
		{
		}
	}

	/// <summary>
	/// Carries team A then team B; the subclass for later turns reuses this layout unchanged.
	/// </summary>
	public class ProtocolArenaPushFirstTurnStart : ProtocolBase
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.ArenaPushFirstTurnStart; } }

		public ProtocolTeamTurnStart teamA = new ProtocolTeamTurnStart();
		public ProtocolTeamTurnStart teamB = new ProtocolTeamTurnStart();

		public ProtocolArenaPushFirstTurnStart()
		{
		}

		public ProtocolArenaPushFirstTurnStart(byte[] data) : base(data)
		{
		}

		public override void Pack(BinaryPacker pack)
		{
			teamA.Pack(pack);
			teamB.Pack(pack);
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			teamA.Unpack(unpack);
			teamB.Unpack(unpack);
		}
	}

	/// <summary>
	/// Layout and Unpack are inherited from the first-turn push; only the PID differs.
	/// </summary>
	public class ProtocolArenaPushTurnStart : ProtocolArenaPushFirstTurnStart
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.ArenaPushTurnStart; } }

		public ProtocolArenaPushTurnStart()
		{
		}

		public ProtocolArenaPushTurnStart(byte[] data) : base(data)
		{
		}
	}

	/// <summary>
	/// キャラクタ (fromLocalNpcId) のターゲット (toLocalNpcId)
	/// </summary>
	public class ProtocolArenaPushReservedTarget : ProtocolBase
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.ArenaPushReservedTarget; } }

		/// <summary>
		/// Packed as from then to, one byte each.
		/// </summary>
		public byte fromLocalNpcId;
		public byte toLocalNpcId;

		public ProtocolArenaPushReservedTarget()
		{
		}

		public ProtocolArenaPushReservedTarget(byte[] data) : base(data)
		{
		}

		public override void Pack(BinaryPacker pack)
		{
			pack.PackU8(fromLocalNpcId);
			pack.PackU8(toLocalNpcId);
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			fromLocalNpcId = unpack.GetU8();
			toLocalNpcId = unpack.GetU8();
		}
	}

	/// <summary>
	/// Same two bytes as the reserved-target push; only the PID differs.
	/// </summary>
	public class ProtocolArenaPushDecidedTarget : ProtocolArenaPushReservedTarget
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.ArenaPushDecidedTarget; } }

		public ProtocolArenaPushDecidedTarget()
		{
		}

		public ProtocolArenaPushDecidedTarget(byte[] data) : base(data)
		{
		}
	}

	/// <summary>
	/// The body comes from ProtocolPushReservedCommands; this class and the decided one below share
	/// it and differ only in PID.
	/// </summary>
	public class ProtocolArenaPushReservedCommands : ProtocolPushReservedCommands
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.ArenaPushReservedCommands; } }

		public ProtocolArenaPushReservedCommands()
		{
		}

		public ProtocolArenaPushReservedCommands(byte[] data) : base(data)
		{
		}
	}

	public class ProtocolArenaPushDecidedCommands : ProtocolPushReservedCommands
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.ArenaPushDecidedCommands; } }

		public ProtocolArenaPushDecidedCommands()
		{
		}

		public ProtocolArenaPushDecidedCommands(byte[] data) : base(data)
		{
		}
	}

	/// <summary>
	/// 全員のコマンドが決まった。position は決めたキャラクタ (localNpcId) のスキル位置
	/// </summary>
	public class ProtocolArenaPushCommandDecided : ProtocolBase
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.ArenaPushCommandDecided; } }

		/// <summary>
		/// localNpcId, then position, then the command list, in that order on the wire.
		/// </summary>
		public byte localNpcId;
		public byte position;
		public ProtocolCommands commands = new ProtocolCommands();

		public ProtocolArenaPushCommandDecided()
		{
		}

		public ProtocolArenaPushCommandDecided(byte[] data) : base(data)
		{
		}

		public override void Pack(BinaryPacker pack)
		{
			pack.PackU8(localNpcId);
			pack.PackU8(position);
			commands.Pack(pack);
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			localNpcId = unpack.GetU8();
			position = unpack.GetU8();
			commands.Unpack(unpack);
		}
	}

	public class ProtocolArenaResponseBet : ProtocolBase
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.ArenaResponseBet; } }

		/// <summary>
		/// lane stays a raw byte here and is not cast to eLANETYPE, unlike the keys of the bet map.
		/// </summary>
		public byte lane;
		public bool success;

		public ProtocolArenaResponseBet()
		{
		}

		public ProtocolArenaResponseBet(byte[] data) : base(data)
		{
		}

		public override void Pack(BinaryPacker pack)
		{
			pack.PackU8(lane);
			pack.PackBool(success);
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			lane = unpack.GetU8();
			success = unpack.GetBool();
		}
	}

	public class ProtocolArenaPushBet : ProtocolBase
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.ArenaPushBet; } }

		/// <summary>
		/// fromLane and toLane travel as raw bytes ahead of the full bet map.
		/// </summary>
		public byte fromLane;
		public byte toLane;
		public ProtocolBetInfo betInfo = new ProtocolBetInfo();

		public ProtocolArenaPushBet()
		{
		}

		public ProtocolArenaPushBet(byte[] data) : base(data)
		{
		}

		public override void Pack(BinaryPacker pack)
		{
			pack.PackU8(fromLane);
			pack.PackU8(toLane);
			betInfo.Pack(pack);
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			fromLane = unpack.GetU8();
			toLane = unpack.GetU8();
			betInfo.Unpack(unpack);
		}
	}

	public class ProtocolArenaPushTurnEnd : ProtocolBase
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.ArenaPushTurnEnd; } }

		/// <summary>
		/// Team A, team B, then the action log; Unpack reads the two team bodies and the log in
		/// that same order.
		/// </summary>
		public ProtocolTeamTurnEnd teamA = new ProtocolTeamTurnEnd();
		public ProtocolTeamTurnEnd teamB = new ProtocolTeamTurnEnd();
		public ProtocolDamageInfoArena damageInfo = new ProtocolDamageInfoArena();

		public ProtocolArenaPushTurnEnd()
		{
		}

		public ProtocolArenaPushTurnEnd(byte[] data) : base(data)
		{
		}

		public override void Pack(BinaryPacker pack)
		{
			teamA.Pack(pack);
			teamB.Pack(pack);
			damageInfo.Pack(pack);
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			teamA.Unpack(unpack);
			teamB.Unpack(unpack);
			damageInfo.Unpack(unpack);
		}
	}

	/// <summary>
	/// 次のターンの両チーム。damageInfo はティア変更で起きた行動
	/// </summary>
	public class ProtocolArenaPushNextTurn : ProtocolBase
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.ArenaPushNextTurn; } }

		/// <summary>
		/// Same order as the join response: nextTurn as 16 bits, nextSkillCost as one byte, then
		/// the teams (here as ProtocolTeamNextTurn), command info and action log.
		/// </summary>
		public ushort nextTurn;
		public byte nextSkillCost;
		public ProtocolTeamNextTurn teamA = new ProtocolTeamNextTurn();
		public ProtocolTeamNextTurn teamB = new ProtocolTeamNextTurn();
		public ProtocolCommandInfo commandInfo = new ProtocolCommandInfo();
		public ProtocolDamageInfoArena damageInfo = new ProtocolDamageInfoArena();

		public ProtocolArenaPushNextTurn()
		{
		}

		public ProtocolArenaPushNextTurn(byte[] data) : base(data)
		{
		}

		public override void Pack(BinaryPacker pack)
		{
			pack.PackU16(nextTurn);
			pack.PackU8(nextSkillCost);
			teamA.Pack(pack);
			teamB.Pack(pack);
			commandInfo.Pack(pack);
			damageInfo.Pack(pack);
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			nextTurn = unpack.GetU16();
			nextSkillCost = unpack.GetU8();
			teamA.Unpack(unpack);
			teamB.Unpack(unpack);
			commandInfo.Unpack(unpack);
			damageInfo.Unpack(unpack);
		}
	}

	public class ProtocolArenaPushShuffle : ProtocolBase
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.ArenaPushShuffle; } }

		/// <summary>
		/// The whole body is this one character ID byte.
		/// </summary>
		public byte localNpcId;

		public ProtocolArenaPushShuffle()
		{
		}

		public ProtocolArenaPushShuffle(byte[] data) : base(data)
		{
		}

		public override void Pack(BinaryPacker pack)
		{
			pack.PackU8(localNpcId);
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			localNpcId = unpack.GetU8();
		}
	}

	public class ProtocolArenaPushChat : ProtocolPushChat
	{
		/// <summary>
		/// The body comes from ProtocolPushChat; only the PID is arena-specific.
		/// </summary>
		public override ushort PID { get { return LANRIVEX.Protocol.PID.ArenaPushChat; } }

		public ProtocolArenaPushChat()
		{
		}

		public ProtocolArenaPushChat(byte[] data) : base(data)
		{
		}
	}
}
