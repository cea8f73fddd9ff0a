/*
 * Wraps API result objects in battle server messages. Each Pack writes its own flag, serializes
 * the response object with MsgPackSerializer into a byte array and packs that array. Unpack
 * reverses these steps in the same order. The arena variant adds two team blocks after the
 * response.
 */
namespace LANRIVEX.Protocol
{
	using Belterio.Serialization;
	using LANRIVEX.Api;
	using LANRIVEX.Units;

	// ================================================================================
	//	API の応答を載せた電文 (Response はバトルサーバーが受けた MessagePack をそのまま載せる)
	// ================================================================================

	public class ProtocolPushBattleEnd : ProtocolBase
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.PushBattleEnd; } }

		public bool win;
		/// <summary>
		/// Unpack replaces this with the deserialized object, so the initializer only matters for
		/// messages built locally.
		/// </summary>
		public BattleResultResponse Response = new BattleResultResponse();

		public ProtocolPushBattleEnd()
		{
		}

		public ProtocolPushBattleEnd(byte[] data) : base(data)
		{
		}

		public override void Pack(BinaryPacker pack)
		{
			pack.PackBool(win);
			// A new serializer is created on each call, and the byte array from Serialize is
			// packed whole.
			pack.PackArray(new MsgPackSerializer().Serialize(Response));
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			win = unpack.GetBool();
			// Reads the flag first, then the array, matching Pack. The response must be read
			// before any later field.
			Response = new MsgPackSerializer().Deserialize<BattleResultResponse>(unpack.GetArrayByte());
		}
	}

	public class ProtocolResponseRevival : ProtocolBase
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.ResponseRevival; } }

		public bool isRevived;
		public RevivalResponse Response = new RevivalResponse();

		public ProtocolResponseRevival()
		{
		}

		public ProtocolResponseRevival(byte[] data) : base(data)
		{
		}

		public override void Pack(BinaryPacker pack)
		{
			pack.PackBool(isRevived);
			pack.PackArray(new MsgPackSerializer().Serialize(Response));
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			isRevived = unpack.GetBool();
			Response = new MsgPackSerializer().Deserialize<RevivalResponse>(unpack.GetArrayByte());
		}
	}

	public class ProtocolArenaPushBattleEnd : ProtocolBase
	{
		public override ushort PID { get { return LANRIVEX.Protocol.PID.ArenaPushBattleEnd; } }

		public bool win;
		public ArenaResultResponse Response = new ArenaResultResponse();
		/// <summary>
		/// The team blocks are filled in place after the response array, teamA before teamB.
		/// </summary>
		public ProtocolTeamBattleEnd teamA = new ProtocolTeamBattleEnd();
		public ProtocolTeamBattleEnd teamB = new ProtocolTeamBattleEnd();

		public ProtocolArenaPushBattleEnd()
		{
		}

		public ProtocolArenaPushBattleEnd(byte[] data) : base(data)
		{
		}

		public override void Pack(BinaryPacker pack)
		{
			pack.PackBool(win);
			pack.PackArray(new MsgPackSerializer().Serialize(Response));
			teamA.Pack(pack);
			teamB.Pack(pack);
		}

		public override void Unpack(BinaryUnpacker unpack)
		{
			win = unpack.GetBool();
			Response = new MsgPackSerializer().Deserialize<ArenaResultResponse>(unpack.GetArrayByte());
			teamA.Unpack(unpack);
			teamB.Unpack(unpack);
		}
	}
}
