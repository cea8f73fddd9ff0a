/*
 * Declares the battle enumerations: stage progress states, screen lanes relative to the player,
 * arena teams, target button states, post-result transitions and near, center or far placement of
 * small enemies. Every byte-based enum uses 0 for NONE; eZAKOPOS is int-based and starts with NEAR
 * at 0.
 */
namespace LANRIVEX.Task
{
	/// <summary>
	/// ステージの進行状態
	/// </summary>
	public enum eSTAGESTATE : byte
	{
		NONE = 0,
		/// <summary>
		/// Every value after NONE is implicit, so inserting a state shifts the numbers of all the
		/// states that follow it.
		/// </summary>
		WAITING_FOR_LOAD,
		WAITING_PUSH_FIRSTTURN,
		PLAYING,
		WAITING_FOR_NEXT_TURN,
		WAITING_FOR_FEATUREGUIDE,
		WAITING_FOR_MY_REVIVAL_REQUEST,
		WAITING_FOR_MY_REVIVAL_RESPONSE,
		WAITING_FOR_MY_REVIVAL_START,
		WAITING_FOR_MY_REVIVAL,
		WAITING_FOR_OTHER_REVIVAL_START,
		WAITING_FOR_OTHER_REVIVAL_PUSH,
		WAITING_FOR_REJOIN_REQUEST,
		WAITING_FOR_REJOIN_LOAD,
		WAITING_FOR_REJOIN_WAIT_FOR_RESULT_DIALOG,
		WAITING_FOR_RECONNECT,
		WAITING_FOR_RECONNECT_DIALOG,
		BATTLE_ENDS,
		WAITING_FOR_RESULT,
		WAITING_FOR_RESULT_RESPONSE,
		WAITING_FOR_RESULT_ARENA,
		WAITING_FOR_RESULT_ARENA_RESPONSE,
		WAITING_FOR_RELEASE,
		/// <summary>
		/// Add new recoverable states above CRITICAL_ERROR. States are compared by numeric order,
		/// so anything placed after it counts as unrecoverable.
		/// </summary>
		WAITING_FOR_RELEASE_ARENA,

		// ここから後は続行できない状態 (m_stageState >= CRITICAL_ERROR で判定する)
		CRITICAL_ERROR,
	}

	/// <summary>
	/// 画面上のレーン (自分を中央とした位置)
	/// </summary>
	public enum eUILANE : byte
	{
		NONE = 0,
		CENTER,
		LEFT,
		RIGHT,
		BOSS,
		MIDDLE,
		FRIEND_SOLO,
		ENEMY_SOLO,
	}

	/// <summary>
	/// アリーナのチーム
	/// </summary>
	public enum eTEAM : byte
	{
		NONE = 0,
		A,
		B,
	}

	/// <summary>
	/// ターゲットボタンの状態
	/// </summary>
	public enum eTARGETBUTTONSTATE : byte
	{
		NONE = 0,
		RESERVED,
		DECIDED,
	}

	/// <summary>
	/// バトル結果の後の遷移
	/// </summary>
	public enum eSTAGE_RESULT_TRANSITION : byte
	{
		NONE = 0,
		WIN_BY_BATTLESIDE,
		WIN_BY_LOBBYSIDE,
		LOSE_BY_BATTLESIDE,
		LOSE_BY_LOBBYSIDE,
	}

	/// <summary>
	/// 雑魚の配置 (手前・中央・奥)
	/// </summary>
	public enum eZAKOPOS : int
	{
		NEAR = 0,
		CENTER,
		FAR,
	}
}
