/*
 * Holds the IUnpackable interface for objects that fill themselves from a BinaryUnpacker, and PID,
 * a table of ushort protocol message IDs. The IDs form two separate families: room and battle
 * messages at 100, 101 and 129 to 168, plus a debug string at 200, and arena messages at 10 to 39.
 * Many arena IDs share a name with a room ID apart from the Arena prefix, but they have different
 * numbers. For example, SendReady is 146 while ArenaSendReady is 26.
 */
namespace LANRIVEX.Protocol
{
	using LANRIVEX.Units;

	/// <summary>
	/// Unpack fills the implementing instance in place from the unpacker's binary data, so its
	/// fields have to be read in the same order they were packed.
	/// </summary>
	public interface IUnpackable
	{
		void Unpack(BinaryUnpacker unpack);
	}

	/// <summary>
	/// Protocol ID
	/// </summary>
	public static class PID
	{
		/// <summary>
		/// These two check IDs, 100 and 101, sit apart from the room block that starts at 129.
		/// </summary>
		public const ushort SendCheck = 100;
		public const ushort ServerSendCheck = 101;
		/// <summary>
		/// IDs from here to SendRecover run without gaps from 129 to 168, so the next free value
		/// after this block is 169.
		/// </summary>
		public const ushort RequestJoinRoom = 129;
		public const ushort ResponseJoinRoom = 130;
		public const ushort SendSetTarget = 131;
		public const ushort PushChangeTarget = 132;
		public const ushort SendReservedCommand = 133;
		public const ushort PushReservedCommands = 134;
		public const ushort PushTurnEnd = 135;
		public const ushort PushBattleEnd = 136;
		public const ushort SendChat = 137;
		public const ushort PushChat = 138;
		public const ushort SendDecidedCommand = 139;
		public const ushort PushDecidedCommands = 140;
		public const ushort RequestBet = 141;
		public const ushort PushBet = 142;
		public const ushort ResponseBet = 143;
		public const ushort SendFinishTurnEnd = 144;
		public const ushort PushNextTurn = 145;
		public const ushort SendReady = 146;
		public const ushort PushTurnStart = 147;
		public const ushort PushRevivalStart = 148;
		public const ushort RequestRevival = 149;
		public const ushort ResponseRevival = 150;
		public const ushort PushRevival = 151;
		public const ushort SendFirstReady = 152;
		public const ushort PushFirstTurnStart = 153;
		public const ushort RequestRejoinRoom = 154;
		public const ushort ResponseRejoinRoom = 155;
		public const ushort PushRoomDeleted = 156;
		public const ushort PushWaitNextTurn = 157;
		public const ushort PushRoomError = 158;
		public const ushort SendDecidedTarget = 159;
		public const ushort PushDecidedTarget = 160;
		public const ushort SendGiveUp = 161;
		public const ushort PushGiveUp = 162;
		public const ushort SendShuffle = 163;
		public const ushort PushShuffle = 164;
		public const ushort PushCommandSelectingStart = 165;
		public const ushort PushCommandDecided = 166;
		public const ushort SendSkipBasicTraining = 167;
		public const ushort SendRecover = 168;

		/// <summary>
		/// Arena IDs are declared out of numeric order, but together they cover 10 to 39 once each.
		/// A new ID must not reuse any of these values or any room ID, or two messages could not be
		/// told apart by ID.
		/// </summary>
		public const ushort ArenaSendFirstReady = 12;
		public const ushort ArenaSendReservedTarget = 14;
		public const ushort ArenaPushReservedTarget = 15;
		public const ushort ArenaSendReservedCommand = 18;
		public const ushort ArenaPushReservedCommands = 19;
		public const ushort ArenaSendDecidedCommand = 20;
		public const ushort ArenaPushDecidedCommands = 21;
		public const ushort ArenaSendDecidedTarget = 16;
		public const ushort ArenaPushDecidedTarget = 17;
		public const ushort ArenaPushBet = 24;
		public const ushort ArenaResponseBet = 23;
		public const ushort ArenaPushBattleEnd = 28;
		public const ushort ArenaPushTurnEnd = 25;
		public const ushort ArenaSendChat = 34;
		public const ushort ArenaPushChat = 35;
		public const ushort ArenaSendFinishTurnEnd = 31;
		public const ushort ArenaSendReady = 26;
		public const ushort ArenaPushTurnStart = 30;
		public const ushort ArenaPushFirstTurnStart = 13;
		public const ushort ArenaPushWaitNextTurn = 29;
		public const ushort ArenaResponseRejoinRoom = 38;
		public const ushort ArenaPushNextTurn = 27;
		public const ushort ArenaRequestBet = 22;
		public const ushort ArenaRequestJoinRoom = 10;
		public const ushort ArenaResponseJoinRoom = 11;
		public const ushort ArenaRequestRejoinRoom = 37;
		public const ushort ArenaSendShuffle = 33;
		public const ushort ArenaPushShuffle = 36;
		public const ushort ArenaPushCommandSelectingStart = 39;
		public const ushort ArenaPushCommandDecided = 32;
		/// <summary>
		/// DebugString uses 200, which lies outside both the room and arena ranges.
		/// </summary>
		public const ushort DebugString = 200;
	}
}
