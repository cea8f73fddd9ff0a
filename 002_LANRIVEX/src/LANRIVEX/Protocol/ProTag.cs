/*
 * Names the message IDs the client receives from the battle server: ProTag.eID for raid (boss)
 * battles and ARENA_PROTOCOLID for the arena. Every member takes its value from a PID constant.
 * Casting a received ushort ID to either enum therefore lands on a named member only when that ID
 * is listed here. Some member names differ from their PID constant, as with PushEnd for
 * PID.PushRoomDeleted.
 */
namespace LANRIVEX.Protocol
{
	/// <summary>
	/// レイド (ボス戦) で受け取る電文の ID。値は PID のもの
	/// </summary>
	public static class ProTag
	{
		public enum eID : ushort
		{
			/// <summary>
			/// Members are matched by value, not position, so reordering them here changes no ID.
			/// </summary>
			ResJoinRoom = PID.ResponseJoinRoom,
			PushChangeTarget = PID.PushChangeTarget,
			PushReserveCommand = PID.PushReservedCommands,
			PushTurnEnd = PID.PushTurnEnd,
			PushBattleEnd = PID.PushBattleEnd,
			PushChat = PID.PushChat,
			PushDecidedCommand = PID.PushDecidedCommands,
			PushBet = PID.PushBet,
			ResReqBet = PID.ResponseBet,
			PushNextTurn = PID.PushNextTurn,
			PushTurnStart = PID.PushTurnStart,
			PushRevivalStart = PID.PushRevivalStart,
			ResRevival = PID.ResponseRevival,
			PushRevival = PID.PushRevival,
			PushFirstTurnStart = PID.PushFirstTurnStart,
			ResRejoinRoom = PID.ResponseRejoinRoom,
			/// <summary>ルームが消えた (バトル終了)</summary>
			PushEnd = PID.PushRoomDeleted,
			/// <summary>コマンド選択の終わり、次のターン待ち</summary>
			PushCommandSelectingEnd = PID.PushWaitNextTurn,
			/// <summary>ルームの異常終了</summary>
			NotifyForceEnd = PID.PushRoomError,
			PushTargetDecided = PID.PushDecidedTarget,
			PushShuffle = PID.PushShuffle,
			PushCommandSelectingStart = PID.PushCommandSelectingStart,
			PushCommand = PID.PushCommandDecided,
			ResNpcDebugUpdate = PID.DebugString,
		}
	}

	/// <summary>
	/// アリーナで受け取る電文の ID。値は PID のもの
	/// </summary>
	public enum ARENA_PROTOCOLID : ushort
	{
		/// <summary>
		/// PUSH_GIVEUP uses the non-arena PID.PushGiveUp, and PUSH_REWARD_GIST shares
		/// PID.PushRoomError with ProTag.eID.NotifyForceEnd, so the two enums overlap on that ID.
		/// </summary>
		RESPONSE_JOIN_ROOM = PID.ArenaResponseJoinRoom,
		PUSH_FIRSTTURN_START = PID.ArenaPushFirstTurnStart,
		PUSH_RESERVED_TARGET = PID.ArenaPushReservedTarget,
		PUSH_DECIDED_TARGET = PID.ArenaPushDecidedTarget,
		PUSH_RESERVED_COMMANDS = PID.ArenaPushReservedCommands,
		PUSH_DECIDED_COMMANDS = PID.ArenaPushDecidedCommands,
		RESPONSE_BET = PID.ArenaResponseBet,
		PUSH_BET = PID.ArenaPushBet,
		PUSH_TURN_END = PID.ArenaPushTurnEnd,
		PUSH_NEXT_TURN = PID.ArenaPushNextTurn,
		PUSH_BATTLE_END = PID.ArenaPushBattleEnd,
		PUSH_TURN_START = PID.ArenaPushTurnStart,
		PUSH_COMMAND_DECIDED = PID.ArenaPushCommandDecided,
		PUSH_CHAT = PID.ArenaPushChat,
		PUSH_SHUFFLE = PID.ArenaPushShuffle,
		RESPONSE_REJOIN_ROOM = PID.ArenaResponseRejoinRoom,
		/// <summary>コマンド選択の始まり (ターゲット選択の終わり)</summary>
		PUSH_FINISH_TURN_END = PID.ArenaPushCommandSelectingStart,
		/// <summary>相手のギブアップ等でルームが終わった</summary>
		PUSH_GIVEUP = PID.PushGiveUp,
		/// <summary>ルームの異常終了 (結果は未読報酬で受け取る)</summary>
		PUSH_REWARD_GIST = PID.PushRoomError,
	}
}
