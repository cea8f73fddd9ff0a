namespace LANRIVEX.Units
{
	/// <summary>
	/// 戦場のレーン (値はDamage.Consts.LANE_*と同じ)
	/// </summary>
	public enum eLANETYPE : byte
	{
		NONE = 0,
		CENTER = 1,
		LEFT = 2,
		RIGHT = 3,
		BOSS = 4,

		// チュートリアルのパーティ (ローカルNPCID 1～3, 4～6, 7～9)
		FIRE = CENTER,
		WATER = LEFT,
		WIND = RIGHT,
	}

	/// <summary>
	/// モーションID (アニメーション名の番号)
	/// </summary>
	public enum eUNITMOTION : byte
	{
		IDLE = 0,
		WAIT,
		NORMAL,
		FIGHTING,
		WALK,
		RUN,
		BRAKE,
		TURNL,
		TURNR,
		DAMAGE,
		KNOCKOUT,
		DIE,
		DEADPOSE,
		SPAWN,
		ESCAPE,
		WIN,
		TIRED,
		FAINT,
		GUARDIN,
		GUARDPOSE,
		GUARDOUT,
		RAIDGUARDIN1,
		RAIDGUARDOUT1,
		RAIDGUARDIN2,
		RAIDGUARDOUT2,
		PATK,
		PATKPOSE,
		HEAL,
		HEALPOSE,
		ABNORMAL,
		ABNORMALPOSE,
		UNARMED,
		UNARMEDPOSE,
		SLASH,
		RAPID,
		SCOLD,
		POSE,
		OK,
		CHARGEA,
		FINISHBLOW,
		FINISHDAMAGE,
		COMBOSKILL1,
		COMBOSKILLBLOW,
		COMBOSKILLDAMAGE,
		PRIVAVAN1_3,
		UNIQUEA,
		UNIQUED,
		UNIQUEE,
		UNIQUEL,
		UNIQUEP,
		UNIQUEU,
		BREAK_IDLE0,
		BREAK_IDLE1,
		BTL_EMO2_1,
		BTL_EMO2_2,
		BTL_EMO2_3,
		BTL_EMO2_4,
		LOBBY_NORMAL,
		LOBBY_NORMAL_NG,

		// モンスター用モーションの範囲 (プレイヤーはカテゴリ31のアニメーションを使う)
		MOTION_MONSTER_START = 200,
		MOTION_MONSTER_END = 254,
		MOTION_MAX = 255,
	}

	/// <summary>
	/// モデルの状態
	/// </summary>
	public enum eUNITSTATE : byte
	{
		PREPARE = 0,		// データロード中
		WAITING,			// モデル準備完了待ち
		SPAWN,				// 出現中
		IDLE,				// 待機
		GUARDIN,
		RAIDGUARDIN,
		RAIDGUARDOUT,
		PATKWAIT,
		FAINTSTART,
		MOVE_BACKTOFRONT,
		REPLACE_PARTS,
		LOBBY_EMOTION,
		CHARACTEREDIT_EMOTION,
		DEAD_COMMAND,
		DYING,				// 死亡中
		DEAD,				// 死亡完了
		ERASE,
		EXPIRE,				// 期限切れ

		// データロード中の別名 (着せ替えのスワイプはこの間待つ)
		IDLING = PREPARE,
	}

	/// <summary>
	/// モデルの識別ノード
	/// </summary>
	public enum eMODELNODES : byte
	{
		BODY = 0,
		HEAD,
		FOOT,
		WEAPON,
		WEAPON_SHOT1,
		WEAPON_SHOT2,
		WEAPON_SHOT3,
		WEAPON_SHOT4,
		PROJECTILE_LAUNCH,
		REGION,
		REGION_TARGET,
	}

	/// <summary>
	/// 弱点状態 (値はDamage.Consts.WEAKNESS_STAT_*と同じ)
	/// </summary>
	public enum eWEAKNESSSTAT : byte
	{
		NONE = 0,
		DEAD,
		PROTECT,
		HARD,
		NORMAL,
		WEAK,
		VITAL,
		FATAL,
	}

	/// <summary>
	/// プレイヤーモデルのマスク (状態表示)
	/// </summary>
	public enum ePLAYER_MASK : byte
	{
		NONE = 0,
		SHIELD_DEFENSE,
		SHIELD_REBIRTH,
		SHIELD_COUNTER,
		SHIELD_HEAL,
		SHIELD_DOT,
		SHIELD_ABNORMAL,
		SHIELD_STUN,
		DOWN_POISON,
		DOWN_BLOOD,
		BET_CENTER,
		BET_LEFT,
		BET_RIGHT,
	}

	/// <summary>
	/// 髪型
	/// </summary>
	public enum eHAIRTYPE : byte
	{
		DFLT = 0,
	}

	/// <summary>
	/// 武器の種類 (アイテムIDの先頭バイト)
	/// </summary>
	public enum eITEMGROUP_BYTE : byte
	{
		SWORD = 1,		// 剣
		BLUNT,			// 打撃
		SLASH,			// 斬撃
		WAND,			// 杖
		ARROW,			// 矢
		BOWGUN,			// ボウガン
	}

	/// <summary>
	/// 部位の崩壊パターン
	/// </summary>
	public enum eRegionPatern : byte
	{
		NONE = 0,
		AUTO_COLLAPSE,		// 自動崩壊
		HARDENING,			// 硬化
	}

	/// <summary>
	/// 部位の破壊時の動作
	/// </summary>
	public enum eRegionBreakFaintPattern : byte
	{
		NONE = 0,
		KAUTO_BREAK,		// 自動破壊
		KAUTO_FAINT,		// 自動気絶
	}
}
