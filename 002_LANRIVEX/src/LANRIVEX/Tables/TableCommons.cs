namespace LANRIVEX.Tables
{
	/// <summary>
	/// ターゲットタイプ
	/// </summary>
	public enum eTARGETTYPE : byte
	{
		/// <summary>
		/// PVE is pinned to 255, the top of the byte range. The other members run implicitly from 0
		/// to 10.
		/// </summary>
		NONE = 0,
		FRIEND_PARTY,
		FRIEND_RAID,
		ENEMY_PARTY,
		ENEMY_RAID,
		UNIT,
		ENEMY_CENTER_LEFT,
		ENEMY_CENTER_RIGHT,
		ENEMY_LEFT_RIGHT,
		ENEMY_LEFT,
		ENEMY_RIGHT,
		PVE = 255,
	}

	/// <summary>
	/// The low three bits mark CENTER as 1, LEFT as 2 and RIGHT as 4, so combined patterns are
	/// their OR, for example CENTER_LEFT = 1 | 2 = 3. Added members must keep to this bit layout.
	/// </summary>
	public enum eTARGETPATTERN : int
	{
		NONE = 0,
		CENTER,       //0b0000_0001
		LEFT,         //0b0000_0010
		CENTER_LEFT,  //0b0000_0011
		RIGHT,        //0b0000_0100
		CENTER_RIGHT, //0b0000_0101
		LEFT_RIGHT,   //0b0000_0110
		ALL,          //0b0000_0111
		/// <summary>
		/// Sets bit 8 on top of ALL, giving 8 | 7 = 15.
		/// </summary>
		NOMOVE_ALL = 15,   //0b0000_1111
		/// <summary>
		/// Sets bit 16 on top of CENTER, giving 16 | 1 = 17. ALL_RANDOM is 16 | 7 = 23.
		/// </summary>
		RANDOM = 17,       //0b0001_0001
		ALL_RANDOM = 23    //0b0001_0111
	}

	/// <summary>
	/// BattleSyncType
	/// </summary>
	public enum eBATTLESYNCTYPE : int
	{
		NONE = 0,
		FORCE,
		ROULETTE,
	}

	/// <summary>
	/// クラス
	/// </summary>
	public enum eCLASS : byte
	{
		/// <summary>
		/// ALL comes after the three classes, at 4.
		/// </summary>
		NONE = 0,
		KNIGHT,
		HEALER,
		HUNTER,
		ALL,

		// older names of the same classes
		DFLT = NONE,
		WARRIOR = KNIGHT,
		PRIEST = HEALER,
		MAGE = HUNTER,
		PLAYER_SOLDIER = KNIGHT,
		PLAYER_PRIEST = HEALER,
		PLAYER_MAGE = HUNTER,
	}

	/// <summary>
	/// 種族
	/// </summary>
	public enum eSPECIES : byte
	{
		NONE = 0,
		INSECT,   //昆虫
		PLANT,    //植物
		DRAGON,   //竜
		BEAST,    //獣
		HUMAN,    //人型
		INANIMATE,//不定形
		AQUATIC,  //水棲
	}

	/// <summary>
	/// スキルのカテゴリ
	/// </summary>
	public enum eSKILLCATEGORY : byte
	{
		/// <summary>
		/// ENEMY is pinned to 10, which leaves 7 to 9 unused. BOSS through COMBO then count on from
		/// 11 to 15.
		/// </summary>
		TEST = 0,   //テスト用
		KNIGHT,     //ナイト
		HEALER,     //ヒーラー
		HUNTER,     //ハンター
		KNIGHT_TEC, //ナイトテク
		HEALER_TEC, //ヒーラーテク
		HUNTER_TEC, //ハンターテク
		ENEMY = 10, //通常モンスター
		BOSS,       //ボス
		BOSS_CHARGE,//ボスチャージ攻撃
		BOSS_COUNTER,//ボスカウンター返し
		BOSS_TIER,   //ボスティア
		COMBO,       //コンボ
	}

	/// <summary>
	/// 効果タイプ
	/// </summary>
	public enum eEFFECTTYPE : byte
	{
		/// <summary>
		/// The values are grouped into spaced bands, such as buffs at 100 to 113 and debuffs at 120
		/// to 133. Each DOWN value is its UP value plus 20, for example ATK_UP 101 and ATK_DOWN
		/// 121.
		/// </summary>
		NONE = 0,
		DIRECT_DAMAGE,          //直接ダメージ(攻撃力参照)
		TWIN_SWORD = 6,         //直接ダメージ(ツインソード系)
		BLEED = 10,             //出血
		POISON = 20,            //毒
		DIRECT_HEAL = 30,       //HP回復
		HEAL_OVER_TIME = 40,    //HOT
		REBIRTH = 50,           //蘇生
		COMBO_GAIN = 51,        //コンボ獲得
		DOT_OFF = 52,           //DOT解除
		ABNORMAL_OFF = 53,      //状態異常解除(すべて)
		STATUS_DEBUFF_OFF = 54, //デバフ解除
		ELEMENT_DEBUFF_OFF = 55,//属性デバフ解除
		ERASURE = 56,           //消去
		SUMMON = 57,            //召喚
		ALL_DEBUFF_OFF = 58,    //デバフ解除(すべて)
		TAUNT_ON = 60,          //挑発効果
		CONVERSION = 61,        //パターン切替
		SLEEP_ON = 62,          //睡眠
		STUN_ON = 63,           //スタン
		VAPORIZE = 64,          //蒸発
		TIREDNESS = 65,         //疲労度
		STATUS_BUFF_OFF = 66,   //強化解除
		ELEMENT_BUFF_OFF = 67,  //属性強化解除
		HOT_OFF = 68,           //HOT解除
		TIREDNESS_DEBUFF = 69,  //疲労度デバフ付与のみ
		SHIELD_PERFECT = 70,    //シールド(パーフェクトガード)
		SHIELD_REBIRTH = 71,    //シールド(リバースガード)
		SHIELD_COUNTER = 72,    //シールド(カウンターガード)
		SHIELD_HEAL = 73,       //シールド(ホーリーガード)
		SHIELD_DOT = 74,        //シールド(フロストガード)
		SHIELD_ABNORMAL = 75,   //シールド(チェンジガード)
		SHIELD_STUN = 76,       //シールド(ピュアガード)
		GUARD = 80,             //ガード効果
		RAIDGUARD = 81,         //ガード状態
		MAX_HP_UP = 100,        //体力強化
		ATK_UP = 101,           //攻撃強化
		DEF_UP = 102,           //防御強化
		ACCURACY_UP = 103,      //命中強化
		EVASION_UP = 104,       //回避強化
		CRITICAL_UP = 105,      //クリティカル強化
		CRITICAL_DAMAGE_PROBABILITY_UP = 106,//クリティカルダメージ確率強化
		TECHNIQUE_UP = 107,     //テクニック強化
		TECHNIQUE_ACCURACY_UP = 108,//テクニック命中強化
		FIRE_UP = 109,          //火属性強化
		WATER_UP = 110,         //水属性強化
		TREE_UP = 111,          //木属性強化
		LIGHT_UP = 112,         //光属性強化
		DARK_UP = 113,          //闇属性強化
		MAX_HP_DOWN = 120,      //体力弱化
		ATK_DOWN = 121,         //攻撃弱化
		DEF_DOWN = 122,         //防御弱化
		ACCURACY_DOWN = 123,    //命中弱化
		EVASION_DOWN = 124,     //回避弱化
		CRITICAL_DOWN = 125,    //クリティカル弱化
		CRITICAL_DAMAGE_PROBABILITY_DOWN = 126,//クリティカルダメージ確率弱化
		TECHNIQUE_DOWN = 127,   //テクニック弱化
		TECHNIQUE_ACCURACY_DOWN = 128,//テクニック命中弱化
		FIRE_DOWN = 129,        //火属性弱化
		WATER_DOWN = 130,       //水属性弱化
		TREE_DOWN = 131,        //木属性弱化
		LIGHT_DOWN = 132,       //光属性弱化
		DARK_DOWN = 133,        //闇属性弱化
		BLOCK_HEAL = 140,       //回復不可
		WEAKNESS_DOWN = 141,    //弱点属性ダウン
		ALL_BUFF_OFF = 142,     //バフ全て消去
		HP_BARRIER = 143,       //HPバリア
		RUSHBOAR_ANGER = 150,   //ラッシュボア怒り
		WEAKNESS_UP = 151,      //弱点属性アップ

		/// <summary>
		/// The values from 248 up are reserved near the byte maximum for display-only and sentinel
		/// effects.
		/// </summary>
		MULTI_DAMAGE = 248,     //連撃時のダメージ
		STUN_OR_SLEEP = 249,    //スタン・睡眠訂正
		RESISTANCE = 252,       //抵抗
		CRITICAL = 253,         //クリティカルヒットメッセージ用ダミー
		MISS = 254,             //ミスメッセージ用ダミー
		INVALID = 255,          //本来起き得ない効果になった場合
	}

	/// <summary>
	/// アイテムタイプ
	/// </summary>
	public enum eItemType : byte
	{
		NONE = 0, // 無し
		EQUIPMENT_ITEM, // 装備品
		STACKED_ITEM,   // 消費品
	}

	/// <summary>
	/// 状態異常を付与する条件
	/// </summary>
	public enum eSUBEFFECTCONDITION : byte
	{
		NONE = 0, // 無し
		HIT,      // 普通に当たった場合
		CRITICAL, // クリティカルで当たった場合
		DEAD,     // 瀕死で当たった場合
	}

	/// <summary>
	/// 状態異常ダメージ主属性
	/// </summary>
	public enum eSUBATTRIBUTE:byte
	{
		NONE = 0,
		FIRE,
		WATER,
		TREE,
		LIGHT,
		DARK,
	}

	/// <summary>
	/// ステータス属性数値効果の影響を受けるステータスの種類
	/// </summary>
	public enum eSTATUSDAMAGETYPE:byte
	{
		NONE = 0,
		MAX_HP, //体力.
		ATK, //攻撃力
		DEF, //防御力
		ACCURACY, //命中
		EVASION, //回避
		CRITICAL, //クリティカル
		TECHNIQUE, //技量
		TECHNIQUE_ACCURACY, //技命中
	}

	/// <summary>
	/// TIPSの表示タイミング
	/// </summary>
	public enum eTIPSPHASE : byte
	{
		NONE = 0,
		TURN_START,
		TARGET_SELECT,
		COMMAND_INPUT,
		CUTIN,
	}

	/// <summary>
	/// TIPSのポジション(一旦上下)
	/// </summary>
	public enum eTIPSPOSITION : byte
	{
		NONE = 0,
		TOP,
		CENTER,
		BOTTOM,

		// older names of the same positions
		UP = TOP,
		MIDDLE = CENTER,
		DOWN = BOTTOM,
	}

	/// <summary>
	/// 色リスト
	/// </summary>
	public enum eLINETYPE : int
	{
		/// <summary>
		/// The values are implicit from 0 to 9, so reordering changes the line colour chosen for
		/// each stored value.
		/// </summary>
		NORMAL_ATTACK = 0, //通常攻撃
		SKILL_ATTACK_1,    //スキル攻撃
		SKILL_ATTACK_2,    //効果攻撃.
		SKILL_ATTACK_3,    //効果攻撃.
		HEAL_BUFF,         //回復支援
		DEBUFF,            //状態異常以下
		COMBO_PATTERN_1,   //コンボ
		COMBO_PATTERN_2,   //コンボ
		BOMBED,            //蒸発
		DEATH,             //死亡
	}

	/// <summary>
  /// ブレイク条件
  /// </summary>
	public enum eBREAK_CONDITION : byte
	{
		NONE = 0,         //無し
		WEAK_ELEMENT = 1, //属性攻撃で倒された時点で会心のスキルにする
	}

	/// <summary>
	/// マーク種類
	/// </summary>
	public enum eMARKCATEGORY : byte
	{
		NONE = 0,            //なし
		SLASH = 1,           //斬撃
		SPEAR = 2,           //突き
		SMASH = 3,           //打撃
		HEAL = 4,            //回復
		GUARD = 5,           //ガード
		ABNORMAL = 6,        //状態異常
		BUFF = 7,            //ステータスアップ
		DEBUFF = 8,           //ステータスダウン
		SHIELD = 9,           //シールド
		HOT = 10,              //鍛冶回復
		SLASH_SPECIAL = 11,  //斬撃弱点
		SPEAR_SPECIAL = 12,  //突き弱点
		SMASH_SPECIAL = 13,  //打撃弱点
		REBIRTH = 14,        //蘇生
		VAPORIZE = 15,       //蒸発
		ATK_BUFF = 16,       //攻撃強化
		RESET = 17,          //弱体リセット
		DOT = 18,            //毒火炎
	}

	/// <summary>ステージタイプ</summary>
	public enum eSTAGETYPE : byte
	{
		/// <summary>
		/// The members are declared out of numeric order with explicit values, so the value, not
		/// the position, decides each stage type.
		/// </summary>
		NONE = 0,
		ZAKO_RAID = 7,
		ZAKO = 1,
		RAID_ONLY = 6,
		TUTORIAL = 11,       // チュートリアル用のステージタイプ
		TRAINING = 12,
		EVENT = 13,
		GRAND_EVENT = 14,
	}

	/// <summary>
	/// ステージ難易度
	/// </summary>
	public enum eSTAGE_DIFFICULTY : byte
	{
		/// <summary>優しい難易度</summary>
		EASY,
		/// <summary>普通な難易度</summary>
		NORMAL,
		/// <summary>難しい難易度</summary>
		HARD,
	}
}
