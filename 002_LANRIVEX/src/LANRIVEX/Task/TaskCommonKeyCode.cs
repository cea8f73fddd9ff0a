namespace LANRIVEX.Task
{

	/// <summary>
	/// 管理用イベント名称定義クラス
	/// </summary>
	public enum TaskType : byte
	{
		/// <summary>
		/// The explicit values are out of order, and the implicit ones count on from the last
		/// explicit value. StartupTask = 2 makes NetworkTask 3 through StageChangeTask 9, then
		/// StartupBundleTask is 10, and CharacterMenuTask = 11 restarts at 11, so inserting a
		/// member can collide with these numbers.
		/// </summary>
		None = 0,

		// Broadcastメソッドで呼び出し出来る機能を最上部に記載
		// ユーザー入力等初期化でシーン名が使える前に利用されるものを定義
		Broadcast = 1,

		// 起動バンドル取得
		StartupBundleTask = 10,

		// ゲーム開始時の自動送信を行うもの
		StartupTask = 2,

		// 通信に関するもの
		NetworkTask,
		/// <summary>
		/// Equals 4, counting on from StartupTask = 2.
		/// </summary>
		LoadTask,
		ChatTask,

		// ロビーシーン
		TitleTask,

		// ステージ選択シーン
		StageTask,
		/// <summary>
		/// Equals 8, and StageChangeTask is 9, just below StartupBundleTask at 10.
		/// </summary>
		StageApiTask,      // ステージ選択API
		StageChangeTask,    // ステージ切り替え

		// キャラクター一覧
		CharacterMenuTask = 11,
		/// <summary>
		/// Continues from 12 after CharacterMenuTask = 11.
		/// </summary>
		CharacterEquipTask,
		CharacterEditTask,
		HeaderFooterTask,

		//キャラクター強化
		ItemEnhance,
		ItemEvolve,
		ItemSell,

		//宝石強化
		JewelEnhancementTask,

		FeatureGuideTask,   			// 解除演出表示タスク
		UnreadRewordTask,   			// 未読報酬更新タスク
		ArenaUnreadRewordTask,      	// アリーナ未読報酬更新タスク

		// リザルトシーン
		ResultTask,			// 各種リザルトシーンに遷移するもの	

		// ガチャシーン
		GachaTask,

		//オプションシーン
		OptionTask,
		CommonUI,
		Background,

		CharacterCreateTask,  // キャラクター作成.
		QuestTask,            //クエストシーン(時限クエスト・Rクエ)
		LoginTask,            //初期化シーン

		//クエスト
		ScenarioTask,

		//イベントミッションクリア(Task→TaskManager)
		MissionClearTask,

		// ストアシーン
		StoreTask,

		// バトルデバッグシーン
		DebugWindowTask,

		/// <summary>
		/// A loading screen task in the implicit run after CharacterMenuTask.
		/// </summary>
		LoadingUITask,

		//サイト説明
		CompanyTask,

		/// <summary>
		/// These two come last, so appending after them does not disturb any existing value.
		/// </summary>
		EquipIconPoolTask,
		JewelIconPoolTask,

		// ストア操作
		StoreControlTask,

		// メッセージの宛先としてだけ使われ、受け取るタスクがないもの
		UI,
		Town,
		HEADERFOOTER_TASK,
		BaseMenuTask,
		MyProfileHeaderTask,
		BEHIND,
		Title,
		TRANSITION,
		TASK,
		BASE_2D,
		Io,
		CurrencyInfo,
		GAME_SKIP,
		FriendMessage,

		// StageApiTask の応答の宛先: ステージを操作しているタスク (雑魚戦なら ZakoTask)
		OperationTask = StageTask,

		// 起動バンドル取得の別名 (キャラクター作成が裏でダウンロードさせる宛先)
		BATTLE = StartupBundleTask,

		// キャラクター一覧の別名 (チュートリアルのホームへ戻る案内の宛先)
		QUEST = CharacterMenuTask,

		// 強化画面などのシーンの宛先: 終了してキャラクター一覧へ戻すヘッダー・フッター
		Scene = HeaderFooterTask,

		// 常駐する共通タスクの宛先: ユーザーデータ (スタミナなど) の変化を表示し直すヘッダー・フッター
		COMMON = HeaderFooterTask,
	}

	/// <summary>
	/// ステージ読込状態定義クラス
	/// </summary>
	public enum eSTAGELOADSTATE : byte
	{
		/// <summary>ロビーからの情報を待っている状態</summary>
		WAITING_LOAD_DATA = 0,
		/// <summary>バトルリクエストを送る準備中</summary>
		WAITING_REQUEST_BATTLESTART,
		/// <summary>バトルリクエストのレスポンス待ち</summary>
		WAITING_RESPONSE_BATTLESTART,
		/// <summary>ヒエラルキー読み込み中</summary>
		WAITING_LOAD_HIERARCHIE,
		/// <summary>フィールド読み込み中</summary>
		WAITING_LOAD_FIELD,
		/// <summary>プレイヤー情報を読み込み中</summary>
		WAITING_LOAD_PLAYER,
		/// <summary>エネミー情報を読み込み中</summary>
		WAITING_LOAD_ENEMY,
		/// <summary>エネミーモデルを読み込み中</summary>
		WAITING_LOAD_ENEMY_MODEL_LOAD,
		/// <summary>
		/// This member has no summary of its own and keeps its implicit place in the loading
		/// sequence.
		/// </summary>
		WAITING_LOAD_ENEMY_MODEL,
		/// <summary>UI読み込み中</summary>
		WAITING_LOAD_UI,
		WAITING_LOAD_BATTLE_SCENARIO,
		WAITING_UPDATE_ENEMYDATA,
		/// <summary>サーバー接続リクエスト中</summary>
		WAITING_REQUEST_SERVER_CONNECT,
		/// <summary>サーバー接続レスポンス待ち</summary>
		WAITING_RESPONSE_SERVER_CONNECT,
		/// <summary>ルーム接続リクエスト中</summary>
		WAITING_REQUEST_JOIN_ROOM,
		/// <summary>ルーム接続レスポンス待ち</summary>
		WAITING_RESPONSE_JOIN_ROOM,
		/// <summary>
		/// LOAD_COMPLETE and LOAD_ERROR end the list, after all the waiting states.
		/// </summary>
		LOAD_COMPLETE,
		/// <summary>読み込み失敗</summary>
		LOAD_ERROR,
	}

	/// <summary>
	/// NONE is 0, WIN is 1 and LOSE is 2.
	/// </summary>
	public enum eSTAGERESULT : byte
	{
		NONE = 0,
		WIN,
		LOSE,
	}

	/// <summary>
	/// チャットのコネクション
	/// </summary>
	public enum eCONNECTION_TYPE : byte
	{
		NONE = 0,
		LOBBY,
		GUILD,
	}

	//
	// ステージタスクで使用する ID.
	//

	/// <summary>
	/// 文字列リストのうちChat.ini用.
	/// </summary>
	public enum eCOLORLIST : byte
	{
		//バトルシーンで使う
		NAME_CENTER = 0,
		/// <summary>
		/// The values count on from NAME_CENTER = 0 in a single run across every group, so
		/// reordering changes which colour entry each value selects.
		/// </summary>
		NAME_LEFT,
		NAME_RIGHT,
		NAME_BOSS,
		NAME_LESSER,

		LEADLOG_NONE,
		LEADLOG_NOTICE,
		LEADLOG_WARNING,

		REGION_NONE,
		REGION_INJURED,
		REGION_DYING,

		REGION_NONE_OUTLINE,
		REGION_INJURED_OUTLINE,
		REGION_DYING_OUTLINE,

		SUTAMINA_DEFAULT,
		SUTAMINA_ALERT,

		SCORE_WARNING,

		REGION_NONE_DIALOG,
		REGION_INJURD_DIALOG,
		REGION_DYING_DIALOG,
	}

	/// <summary>
	///  演出モード.
	/// </summary>
	public enum eDIRECTIONSTATE : byte
	{
		NONE = 0,

		MAP_MOVE_STANDBY,	// マップ移動準備.
		MAP_MOVE_START,		// マップ移動開始.
		MAP_MOVE_CAMERA,	// カメラ移動.
		MAP_MOVE_END,		// マップ移動終了.

		STAGE_CHANGE_STANDBY,	// ステージ切り替え準備.
		STAGE_CHANGE, // ステージ切り替え.

		/// <summary>ボス死亡演出：開始</summary>
		BOSS_DEAD_START,
		/// <summary>ボス死亡演出：初期化(ボスのメッセージマークを消す）</summary>
		BOSS_DEAD,

		/// <summary>
		/// WIN and LOSE take their values by position after BOSS_DEAD.
		/// </summary>
		WIN,		//勝利演出
		LOSE,		//敗北演出

		BOSS_SPAWN,         //ボスのスポーン開始(DISABLE時はフェードアウト開始)
		BOSS_SPAWN_WIPE_CLOSE,    //ワイプを確認して、ボスのスポーンを完了させる(ワイプの終了はボスのフェードイン完了時)

		BOSS_SPAWN_WIPE_OPEN,

		BOSS_SKILL_DEAL,    //ボス用演出スキル
		ZAKO_SKILL_DEAL,    //ザコ用演出スキル

		BATTLE_SCENARIO_PLAY,
		GOOD_JOB,
	} ;

	/// <summary>
	///  エフェクトポジション.
	/// </summary>
	public enum eEFFECTPOS : byte
	{
		NONE = 0,   // なし.
		NORMAL,     // 通常.
		REBIRTH,    // 蘇生.
		HEAL,       // 回復.
		GUARD,      // ガード.
	}

	/// <summary>
	///  フィードタイプ
	/// </summary>
	public enum eFEED_TYPE : byte
	{
		NONE = 0,

		INVITE,         // 招待.
		GACHA,          // ガチャ.
		ARENA,          // 魔神器.
		EVOLVE,			// 上限解放.
		JEWEL,			// 宝石装着.
		STORY_CLEAR,	// ストーリークリア.
	} ;

	/// <summary>
	///  ゲームオブジェクトIDテーブル.
	/// </summary>
	public enum eGOBJID : byte
	{
		/// <summary>
		/// The group values follow declaration order from NONE = 0.
		/// </summary>
		NONE = 0,

		WORLD_ROOT,	    // ワールドルート.
		CAMERA_GROUP_ROOT,	// カメラグループルート.
		ENEMY_GROUP_ROOT,	// エネミーグループルート.

		ENEMY_GROUP_ZAKOS,	// 雑魚.

		ENEMY_GROUP_CENTER,	// 敵中央.
		ENEMY_GROUP_LEFT,	// 敵左.
		ENEMY_GROUP_RIGHT,	// 敵右.

		ENEMY_GROUP_CL,	// 敵中央-左.
		ENEMY_GROUP_CR,	// 敵中央-右.
		ENEMY_GROUP_LR,	// 敵左-右.

		// 同じオブジェクトの別名 (アリーナ・各フェーズが使う名前)
		BASE_TRANS = WORLD_ROOT,
		WORLDROOT = WORLD_ROOT,
		CHARACTER = WORLD_ROOT,
		ALIGNMENT = WORLD_ROOT,
		CAMERA_ANIMATION_TRANS = CAMERA_GROUP_ROOT,
		MAINCAMERAROOT = CAMERA_GROUP_ROOT,
		ID_CAMERA = CAMERA_GROUP_ROOT,
		MAIN_CAMERA = CAMERA_GROUP_ROOT,
		GamesceCamera = CAMERA_GROUP_ROOT,
		CUSTOM_UI_MANAGER = CAMERA_GROUP_ROOT,
		COMMON = CAMERA_GROUP_ROOT,
		ENEMYGROUPROOT = ENEMY_GROUP_ROOT,
		BOSS_ROOT = ENEMY_GROUP_ROOT,
		BOSS = ENEMY_GROUP_ROOT,
		BOSS_GROUND = ENEMY_GROUP_ROOT,
		REGION_BOSS = ENEMY_GROUP_ROOT,
		ENEMYS_HP = ENEMY_GROUP_ROOT,
		GOBJID_MODEL = ENEMY_GROUP_ROOT,
		ENEMY_GROUP_ROOT_ZAKOS = ENEMY_GROUP_ZAKOS,
	}

	/// <summary>
	/// The camera indices are implicit from DEFAULT = 0, so inserting a member shifts every later
	/// index.
	/// </summary>
	public enum eCAMERAINDEX
	{
		DEFAULT = 0,

		RUN,			//カメラ移動
		BOSS_SPAWN,		//ボスのスポーン演出
		MEETING,		//ボスと別れのあいさつ
		WIN,			//勝利演出
		LIKE,			//リザルトの投票での演出

		BOSS_DIE,		//ボスの死亡演出

		TARGET,			//対象選択
		COMMAND,		//コマンド入力
		ATTACK,			//攻撃演出
		BOSS_ATTACK,	//ボスの攻撃演出
		BUFF_DEBUFF,	//バフデバフ演出
		SLEEP,			//睡眠演出
		GUARD,			//ガード演出
		CHANGE,			//パターン切り替え演出
		BREAK,			//撃破演出
		FAINT_LOTTERY,	//状態異常の抽選演出
		FAINT_SUCCESS,	//状態の成功演出
		CHARGE,			//チャージ演出
		CHARGE_ATTACK,	//チャージ攻撃演出
		NEW_COMER,		//スポーン演出
		COMBO,			//コンボ攻撃
	}

	/// <summary>
	/// The LIGHT, MEDIUM and HEAVY levels each have SHORT and LONG values, laid out in that order.
	/// </summary>
	public enum eCAMERASHAKE
	{
		NONE = 0,

		SKILL_LIGHT_SHORT,
		SKILL_LIGHT_LONG,

		SKILL_MEDIUM_SHORT,
		SKILL_MEDIUM_LONG,

		SKILL_HEAVY_SHORT,
		SKILL_HEAVY_LONG,

		MOTION_LIGHT_SHORT,
		MOTION_LIGHT_LONG,

		MOTION_MEDIUM_SHORT,
		MOTION_MEDIUM_LONG,

		MOTION_HEAVY_SHORT,
		MOTION_HEAVY_LONG,
	}

	/// <summary>
	/// LESSER_CENTER and the members after it sit behind PHOTO, at 5 and up.
	/// </summary>
	public enum eINTERVALINDEX
	{
		NORMAL = 0, //通常演出
		LESSER,     //ザコの演出
		GUARD,      //ガード演出
		WIN,        //勝利演出

		PHOTO,

		LESSER_CENTER, //ザコ単体演出
		LESSER_LEFT,
		LESSER_RIGHT,

		LESSER_BETWEEN_CL, //ザコ複数演出
		LESSER_BETWEEN_CR,
		LESSER_BETWEEN_LR,

		SPAWN_END,
		SPAWN_START,
	}

	/// <summary>
	/// Unlike eINTERVALINDEX there is no GUARD here, so members with the same name have different
	/// values, for example PHOTO is 3 here and 4 there.
	/// </summary>
	public enum eLANEINDEX
	{
		NORMAL = 0, //通常演出
		LESSER,     //ザコの演出
		WIN,        //勝利演出

		PHOTO,

		LESSER_CENTER, //ザコ単体演出
		LESSER_LEFT,
		LESSER_RIGHT,

		LESSER_BETWEEN_CL, //ザコ複数演出
		LESSER_BETWEEN_CR,
		LESSER_BETWEEN_LR,

		SPAWN_END,
		SPAWN_START,

		TARGET_CENTER,//ボス対象選択演出
	}

	public enum eGUARDCODE : byte
	{
		/// <summary>
		/// The LANE, COUNTER and DEAD groups each run across lanes 1 to 3, with KEY_CHARGE at 3
		/// between the first two groups.
		/// </summary>
		KEY_LANE1 = 0,
		KEY_LANE2,
		KEY_LANE3,
		KEY_CHARGE,
		KEY_COUNTER_LANE1,
		KEY_COUNTER_LANE2,
		KEY_COUNTER_LANE3,
		KEY_DEAD_LANE1,
		KEY_DEAD_LANE2,
		KEY_DEAD_LANE3,
	}

	/// <summary>
	/// ランキング順位毎の表示演出の種類
	/// </summary>
	public enum eSCORE : byte
	{
		NORMAL = 0, //通常演出
		MEDIUM,     //中ランキング演出
		LARGE,      //上部ランキング演出
	}

	/// <summary>
	/// スキルボタンの状態
	/// </summary>
	public enum eSKILLBUTTONSTATE : byte
	{
		NONE = 0,
		RESERVED,  //予約済み
		DECIDED,   //ロック確定
	}

	/// <summary>
	/// ターン開始時点での演出対象ユニットリスト省略パターン.
	/// （演出プレイヤーを通じて渡ってくる値）
	/// </summary>
	public enum ePHASETYPE : byte
	{
		/// <summary>
		/// This value arrives through the presentation player, so its numbers must match what that
		/// player sends.
		/// </summary>
		NONE = 0,   // なし.
		ZAKO,       // 雑魚戦.
		BOSS,       // ボス戦.
		TUTORIAL_BOSS,       // チュートリアル戦闘
		TUTORIAL_QUEST_TO_CHARACTER,       // チュートリアル戦闘
		TUTORIAL_AUTOEQUIP,       // チュートリアル戦闘		
		TUTORIAL_QUEST_TO_TRAINING,       // チュートリアル戦闘
		ARENA,		// 魔神器.
	}

	/// <summary>
	/// フェイズ移行時演出遷移パターン.
	/// （演出プレイヤーを通じて渡ってくる値）
	/// </summary>
	public enum ePHASE_TRANSITION : byte
	{
		NONE = 0,			// なし.
		TARGET_TO_COMMAND,	// ターゲットからコマンドへ.
		COMMAND_TO_CUTIN,	// コマンドからカットイン.		
	}

	// 演出プレイヤー用.
	/// <summary>
	/// バトルステージ演出プレイヤー用：表示演出用プリセット指定タイプ.
	/// </summary>
	public enum ePRESETTYPE : byte
	{
		NONE = 0,   // なし.
		BATTLE,   // 戦闘時.
		LOBBY,  // ロビー時.
		PVP,	//魔神器
	}

	/// <summary>
	/// アリーナ演出位置
	/// </summary>
	public enum eARENA_INTERVAL
	{
		/// <summary>
		/// The values are explicit at 0, 1 and 2.
		/// </summary>
		FRONT = 0,
		LEFT = 1,
		RIGHT = 2,
	}

	public enum eARENACAMERAINDEX
	{

		/// <summary>デフォルトアリーナカメラ</summary>
		DEFAULT = 0,
		/// <summary>
		/// Every value is explicit, so members can be reordered without changing their numbers.
		/// </summary>
		SPAWN = 1,
		TARGET = 2,
		COMMAND = 3,
		SUPPORTSKILL = 4,
		ATTACKSKILL = 5,
		BREAK_ALLY = 6,
		BREAK_ENEMY = 7,
		FAINT_SUCCESS_ALLY = 8,
		FAINT_SUCCESS_ENEMY = 9,
		PRIVAVANKCOMBO_SUCCESS = 10,
		PRIVAVANKCOMBO_MISS = 11,
		ALLDIE = 12,
		PERFECTBREAK = 13,
		JUDGMENT = 14,
		WIN = 15,
		LOSE = 16,
		LIKE = 17,
		CHANGECHARACTER_ALLY = 18,
		CHANGECHARACTER_ENEMY = 19,
		PERFECT_LOSE = 20,

	};
}
