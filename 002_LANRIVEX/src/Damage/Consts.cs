using System;

namespace Damage
{
    /// <summary>
    /// 定数
    /// </summary>
    public class Consts
    {
        #region 数値範囲

        /// <summary>
        /// 技の向き : なし
        /// </summary>
        public const byte VECTOR_NONE = 0;

        /// <summary>
        /// 技の向き : 中央
        /// </summary>
        public const byte VECTOR_CENTER = 1;

        /// <summary>
        /// 技の向き : 右
        /// </summary>
        public const byte VECTOR_RIGHT = 2;

        /// <summary>
        /// 技の向き : 左
        /// </summary>
        public const byte VECTOR_LEFT = 4;

        /// <summary>
        /// 技の向き補正 : 最小値
        /// </summary>
        public const double VECTOR_CORRECTION_MIN = 1.0d;

        /// <summary>
        /// 技の向き補正 : 最大値
        /// </summary>
        public const double VECTOR_CORRECTION_MAX = 4.0d;

        /// <summary>
        /// 種族 : なし
        /// </summary>
        public const byte SPECIES_NONE = 0;

        /// <summary>
        /// 種族 : 虫
        /// </summary>
        public const byte SPECIES_INSECT = 1;

        /// <summary>
        /// 種族 : 植物
        /// </summary>
        public const byte SPECIES_PLANT = 2;

        /// <summary>
        /// 種族 : 竜
        /// </summary>
        public const byte SPECIES_DRAGON = 3;

        /// <summary>
        /// 種族 : 獣
        /// </summary>
        public const byte SPECIES_BEAST = 4;

        /// <summary>
        /// 種族 : 人
        /// </summary>
        public const byte SPECIES_HUMAN = 5;

        /// <summary>
        /// 種族 : 無機物
        /// </summary>
        public const byte SPECIES_INANIMATE = 6;

        /// <summary>
        /// 種族 : 水生
        /// </summary>
        public const byte SPECIES_AQUATIC = 7;

        /// <summary>
        /// ローカルNPCID : 無効
        /// </summary>
        public const byte LOCAL_NPC_ID_INVALID = 0;

        /// <summary>
        /// ローカルNPCID : プレイヤー最小値
        /// </summary>
        public const byte LOCAL_NPC_ID_PLAYER_MIN = 1;

        /// <summary>
        /// ローカルNPCID : プレイヤー最大値
        /// </summary>
        public const byte LOCAL_NPC_ID_PLAYER_MAX = 9;

        /// <summary>
        /// ローカルNPCID : プレイヤー最大値/レーン
        /// </summary>
        public const byte LOCAL_NPC_ID_PLAYER_MAX_PER_LANE = 3;

        /// <summary>
        /// ローカルNPCID : ボス
        /// </summary>
        public const byte LOCAL_NPC_ID_BOSS = 100;

        /// <summary>
        /// 撃ち方(ターンパターン) : スキルを持たない
        /// </summary>
        public const byte TURN_PATTERN_NOT_TURN_WITHOUT_SKILL = 0;

        /// <summary>
        /// 撃ち方(ターンパターン) : しない
        /// </summary>
        public const byte TURN_PATTERN_NOT_TURN = 1;

        /// <summary>
        /// 撃ち方(ターンパターン) : 一斉射
        /// </summary>
        public const byte TURN_PATTERN_LEFT = 2;

        /// <summary>
        /// 撃ち方(ターンパターン) : 連撃右中
        /// </summary>
        public const byte TURN_PATTERN_RIGHT = 3;

        /// <summary>
        /// 撃ち方(ターンパターン) : 連撃左中
        /// </summary>
        public const byte TURN_PATTERN_RANDOM = 4;

        /// <summary>
        /// コンボゲージ回収 : 値
        /// </summary>
        public const byte COMBO_GAIN_MAX = 6;

        /// <summary>
        /// 再発率(リレープス耐性) : 最小値
        /// </summary>
        public const byte RELAPSE_RESISTANCE_MIN = 0;

        /// <summary>
        /// 再発率(リレープス耐性) : 最大値
        /// </summary>
        public const byte RELAPSE_RESISTANCE_MAX = 200;

        /// <summary>
        /// 再発率(リレープス耐性) : ターン毎増加量
        /// </summary>
        public const byte RELAPSE_RESISTANCE_INCREMENT_PER_TURN = 50;

        /// <summary>
        /// 再発率(リレープス耐性) : ターン毎減少量
        /// </summary>
        public const byte RELAPSE_RESISTANCE_DECREMENT_PER_TURN = 40;

        /// <summary>
        /// 軽減補正(シールド防御) : 最小値
        /// </summary>
        public const double SHIELD_PROTECT_CORRECTOIN_MIN = 0.0d;

        /// <summary>
        /// 軽減補正(シールド防御) : 最大値
        /// </summary>
        public const double SHIELD_PROTECT_CORRECTOIN_MAX = 0.99d;

        /// <summary>
        /// 会心率 : 最小値
        /// </summary>
        public const double CRITICAL_PROBABILITY_MIN = 0.01d;

        /// <summary>
        /// 会心率 : 最大値
        /// </summary>
        public const double CRITICAL_PROBABILITY_MAX = 0.99d;

        /// <summary>
        /// 会心追加補正 : 最小値
        /// </summary>
        public const double CRITICAL_CORRECTION_MIN = 1.01d;

        /// <summary>
        /// 会心追加補正 : 最大値
        /// </summary>
        public const double CRITICAL_CORRECTION_MAX = 4.0d;

        /// <summary>
        /// 武器ペナルティ補正 : 最小値
        /// </summary>
        public const double WEAKNESS_MARK_CATEGORY_CORRECTION_MIN = 1.0d;

        /// <summary>
        /// 武器ペナルティ補正 : 最大値
        /// </summary>
        public const double WEAKNESS_MARK_CATEGORY_CORRECTION_MAX = 1.2d;

        /// <summary>
        /// 命中カット率 : 最小値
        /// </summary>
        public const double ACCURACY_PROBABILITY_MIN = 0.25d;

        /// <summary>
        /// 命中カット率 : 最大値
        /// </summary>
        public const double ACCURACY_PROBABILITY_MAX = 2.0d;

        /// <summary>
        /// 魔法命中補正 : 最小値
        /// </summary>
        public const double MAGIC_ACCURACY_PROBABILITY_BONUS_MIN = 0.01d;

        /// <summary>
        /// 魔法命中補正 : 最大値
        /// </summary>
        public const double MAGIC_ACCURACY_PROBABILITY_BONUS_MAX = 0.99d;

        /// <summary>
        /// 魔法最終命中補正 : 最小値
        /// </summary>
        public const double MAGIC_ACCURACY_PROBABILITY_MIN = 0.01d;

        /// <summary>
        /// 魔法最終命中補正 : 最大値
        /// </summary>
        public const double MAGIC_ACCURACY_PROBABILITY_MAX = 1.0d;

        /// <summary>
        /// 耐性 : 最小値
        /// </summary>
        public const double RESISTANT_MIN = 1;

        /// <summary>
        /// 耐性 : 最大値
        /// </summary>
        public const double RESISTANT_MAX = 99;

        /// <summary>
        /// 魔法効果補正 : 最小値
        /// </summary>
        public const double MAGIC_BONUS_EFFECT_MIN = 0.01d;

        /// <summary>
        /// 魔法効果補正 : 最大値
        /// </summary>
        public const double MAGIC_BONUS_EFFECT_MAX = 0.5d;

        /// <summary>
        /// 追加ターン補正 : 最小値
        /// </summary>
        public const double ADDITIONAL_TURN_BONUS_MIN = 0.01d;

        /// <summary>
        /// 追加ターン補正 : 最大値
        /// </summary>
        public const double ADDITIONAL_TURN_BONUS_MAX = 0.5d;

        /// <summary>
        /// ダメージ : 最小値
        /// </summary>
        public const uint DAMAGE_MIN = 1;

        /// <summary>
        /// ダメージ : 最大値
        /// </summary>
        public const uint DAMAGE_MAX = 9999999;

        /// <summary>
        /// 直接ダメージの基礎値 : 下限値
        /// </summary>
        public const uint DIRECT_DAMAGE_BASE_MIN = 1;

        /// <summary>
        /// ダメージ変動 : 最小値
        /// </summary>
        public const double DAMAGE_FLUCTUATION_MIN = 0.95d;

        /// <summary>
        /// ダメージ変動 : 最大値
        /// </summary>
        public const double DAMAGE_FLUCTUATION_MAX = 1.05d;

        /// <summary>
        /// 疲労度 : 最大値
        /// </summary>
        public const byte TIREDNESS_MAX = 100;

        /// <summary>
        /// 弱点補正を上回る耐性時の補正の下限値
        /// </summary>
        public const double WEAKNESS_DOWN_MIN = 0.5d;

        /// <summary>
        /// 属性相性・対キャラ補正 : 最小値
        /// </summary>
        public const double ELEMENT_CORRECTION_MIN = 0.5d;

        /// <summary>
        /// 属性相性・対キャラ補正 : 最大値
        /// </summary>
        public const double ELEMENT_CORRECTION_MAX = 1.5d;

        /// <summary>
        /// 属性相性・対モンスター補正 : 最小値
        /// </summary>
        public const double ELEMENT_CORRECTION_MONSTER_MIN = 0.1d;

        /// <summary>
        /// 属性相性・対モンスター補正 : 最大値
        /// </summary>
        public const double ELEMENT_CORRECTION_MONSTER_MAX = 3.0d;

        /// <summary>
        /// 属性相性・対必殺技補正 : 最小値
        /// </summary>
        public const double ELEMENT_CORRECTION_STRONG_MIN = 1.5d;

        /// <summary>
        /// 属性相性・対必殺技補正 : 最大値
        /// </summary>
        public const double ELEMENT_CORRECTION_STRONG_MAX = 4.0d;

        /// <summary>
        /// 同時複数回ヒット技（第二撃以降）の属性補正下限値
        /// </summary>
        public const double MULTI_HIT_ELEMENT_CORRECTION_MIN = 1.0d;

        /// <summary>
        /// 同時複数回ヒット技（第二撃以降）の属性補正上限値
        /// </summary>
        public const double MULTI_HIT_ELEMENT_CORRECTION_MAX = 4.0d;

        #endregion

        #region MasterDataType

        /// <summary>
        /// レーン : なし
        /// </summary>
        public const byte LANE_NONE = 0;

        /// <summary>
        /// レーン : 中央
        /// </summary>
        public const byte LANE_CENTER = 1;

        /// <summary>
        /// レーン : 左
        /// </summary>
        public const byte LANE_LEFT = 2;

        /// <summary>
        /// レーン : 右
        /// </summary>
        public const byte LANE_RIGHT = 3;

        /// <summary>
        /// レーン : 全体
        /// </summary>
        public const byte LANE_WHOLE = 4;

        /// <summary>
        /// レーン : 中央左
        /// </summary>
        public const byte LANE_CENTER_LEFT = 5;

        /// <summary>
        /// レーン : 中央右
        /// </summary>
        public const byte LANE_CENTER_RIGHT = 6;

        /// <summary>
        /// レーン : 左右
        /// </summary>
        public const byte LANE_LEFT_RIGHT = 7;

        /// <summary>
        /// 回避ガード効果 : [下端] 発動率
        /// </summary>
        public const float INVALID_MIN = 0.0f;

        /// <summary>
        /// 回避ガード効果 : [基礎] 発動率
        /// </summary>
        public const float INVALID_BASE = 0.25f;

        /// <summary>
        /// 回避ガード効果 : [上端] 発動率
        /// </summary>
        public const float INVALID_MAX = 0.5f;

        /// <summary>
        /// キャラクタ : なし
        /// </summary>
        public const byte CLASS_CODE_NONE = 0;

        /// <summary>
        /// キャラクタ : ナイト
        /// </summary>
        public const byte CLASS_CODE_KNIGHT = 1;

        /// <summary>
        /// キャラクタ : ヒーラー
        /// </summary>
        public const byte CLASS_CODE_HEALER = 2;

        /// <summary>
        /// キャラクタ : ハンター
        /// </summary>
        public const byte CLASS_CODE_HUNTER = 3;

        /// <summary>
        /// 属性 : なし
        /// </summary>
        public const byte ELEMENT_NONE = 0;

        /// <summary>
        /// 属性 : 火
        /// </summary>
        public const byte ELEMENT_FIRE = 1;

        /// <summary>
        /// 属性 : 水
        /// </summary>
        public const byte ELEMENT_WATER = 2;

        /// <summary>
        /// 属性 : 木
        /// </summary>
        public const byte ELEMENT_TREE = 3;

        /// <summary>
        /// 属性 : 光
        /// </summary>
        public const byte ELEMENT_LIGHT = 4;

        /// <summary>
        /// 属性 : 闇
        /// </summary>
        public const byte ELEMENT_DARK = 5;

        /// <summary>
        /// 武器カテゴリ(印カテゴリ) : なし
        /// </summary>
        public const byte MARK_CATEGORY_NONE = 0;

        /// <summary>
        /// 武器カテゴリ(印カテゴリ) : 斬
        /// </summary>
        public const byte MARK_CATEGORY_SLASH = 1;

        /// <summary>
        /// 武器カテゴリ(印カテゴリ) : 突
        /// </summary>
        public const byte MARK_CATEGORY_SPEAR = 2;

        /// <summary>
        /// 武器カテゴリ(印カテゴリ) : 打
        /// </summary>
        public const byte MARK_CATEGORY_SMASH = 3;

        /// <summary>
        /// 武器カテゴリ(印カテゴリ) : 回
        /// </summary>
        public const byte MARK_CATEGORY_HEAL = 4;

        /// <summary>
        /// 武器カテゴリ(印カテゴリ) : 防
        /// </summary>
        public const byte MARK_CATEGORY_GUARD = 5;

        /// <summary>
        /// 武器カテゴリ(印カテゴリ) : 異
        /// </summary>
        public const byte MARK_CATEGORY_ABNORMAL = 6;

        /// <summary>
        /// 武器カテゴリ(印カテゴリ) : 支
        /// </summary>
        public const byte MARK_CATEGORY_BUFF = 7;

        /// <summary>
        /// 武器カテゴリ(印カテゴリ) : 妨
        /// </summary>
        public const byte MARK_CATEGORY_DEBUFF = 8;

        /// <summary>
        /// 武器カテゴリ(印カテゴリ) : 盾
        /// </summary>
        public const byte MARK_CATEGORY_SHIELD = 9;

        /// <summary>
        /// 武器カテゴリ(印カテゴリ) : その他
        /// </summary>
        public const byte MARK_CATEGORY_NULL = 10;

        /// <summary>
        /// 武器カテゴリ(印カテゴリ) : 斬・必殺
        /// </summary>
        public const byte MARK_CATEGORY_SLASH_SPECIAL = 11;

        /// <summary>
        /// 武器カテゴリ(印カテゴリ) : 突・必殺
        /// </summary>
        public const byte MARK_CATEGORY_SPEAR_SPECIAL = 12;

        /// <summary>
        /// 武器カテゴリ(印カテゴリ) : 打・必殺
        /// </summary>
        public const byte MARK_CATEGORY_SMASH_SPECIAL = 13;

        /// <summary>
        /// 弱点状態 : なし
        /// </summary>
        public const byte WEAKNESS_STAT_NONE = 0;

        /// <summary>
        /// 弱点状態 : 死亡時
        /// </summary>
        public const byte WEAKNESS_STAT_DEAD = 1;

        /// <summary>
        /// 弱点状態 : かばう対象
        /// </summary>
        public const byte WEAKNESS_STAT_PROTECT = 2;

        /// <summary>
        /// 弱点状態 : 硬い（我慢など）
        /// </summary>
        public const byte WEAKNESS_STAT_HARD = 3;

        /// <summary>
        /// 弱点状態 : 普通
        /// </summary>
        public const byte WEAKNESS_STAT_NORMAL = 4;

        /// <summary>
        /// 弱点状態 : 弱い
        /// </summary>
        public const byte WEAKNESS_STAT_WEAK = 5;

        /// <summary>
        /// 弱点状態 : 急所（伏魔殿に限らず、災厄の弱点はここに分類される）
        /// </summary>
        public const byte WEAKNESS_STAT_VITAL = 6;

        /// <summary>
        /// 弱点状態 : 必殺
        /// </summary>
        public const byte WEAKNESS_STAT_FATAL = 7;

        /// <summary>
        /// ターゲットタイプ : なし
        /// </summary>
        public const byte TARGET_TYPE_NONE = 0;

        /// <summary>
        /// ターゲットタイプ : 味方一行
        /// </summary>
        public const byte TARGET_TYPE_FRIEND_PARTY = 1;

        /// <summary>
        /// ターゲットタイプ : 味方全体
        /// </summary>
        public const byte TARGET_TYPE_FRIEND_RAID = 2;

        /// <summary>
        /// ターゲットタイプ : 敵一行
        /// </summary>
        public const byte TARGET_TYPE_ENEMY_PARTY = 3;

        /// <summary>
        /// ターゲットタイプ : 敵全体
        /// </summary>
        public const byte TARGET_TYPE_ENEMY_RAID = 4;

        /// <summary>
        /// ターゲットタイプ : 単体
        /// </summary>
        public const byte TARGET_TYPE_UNIT = 5;

        /// <summary>
        /// ターゲットサブタイプ : ランダム
        /// </summary>
        public const byte TARGET_SUB_TYPE_RANDOM = 0;

        /// <summary>
        /// ターゲットサブタイプ : 自分
        /// </summary>
        public const byte TARGET_SUB_TYPE_SELF = 1;

        /// <summary>
        /// ターゲットサブタイプ : ナイト
        /// </summary>
        public const byte TARGET_SUB_TYPE_KNIGHT = 2;

        /// <summary>
        /// ターゲットサブタイプ : ヒーラー
        /// </summary>
        public const byte TARGET_SUB_TYPE_HEALER = 3;

        /// <summary>
        /// ターゲットサブタイプ : ハンター
        /// </summary>
        public const byte TARGET_SUB_TYPE_HUNTER = 4;

        /// <summary>
        /// ターゲットサブタイプ : HP割合最小
        /// </summary>
        public const byte TARGET_SUB_TYPE_HP_RATIO_MIN = 5;

        /// <summary>
        /// ターゲットサブタイプ : 死亡
        /// </summary>
        public const byte TARGET_SUB_TYPE_DEAD = 6;

        /// <summary>
        /// ターゲットサブタイプ : ボス
        /// </summary>
        public const byte TARGET_SUB_TYPE_BOSS = 7;

        /// <summary>
        /// ターゲットサブタイプ : 雑魚
        /// </summary>
        public const byte TARGET_SUB_TYPE_ZAKO = 8;

        /// <summary>
        /// ターゲットサブタイプ : スタン中
        /// </summary>
        public const byte TARGET_SUB_TYPE_STUN = 9;

        /// <summary>
        /// ターゲットサブタイプ : キャラクタとボス
        /// </summary>
        public const byte TARGET_SUB_TYPE_SAME_MAIN_TARGETS = 10;

        /// <summary>
        /// ステータスダメージ関連 : なし
        /// </summary>
        public const byte STATUS_DAMAGE_TYPE_NONE = 0;

        /// <summary>
        /// ステータスダメージ関連 : 最大HP
        /// </summary>
        public const byte STATUS_DAMAGE_TYPE_MAX_HP = 1;

        /// <summary>
        /// ステータスダメージ関連 : STR
        /// </summary>
        public const byte STATUS_DAMAGE_TYPE_ATK = 2;

        /// <summary>
        /// ステータスダメージ関連 : DEF
        /// </summary>
        public const byte STATUS_DAMAGE_TYPE_DEF = 3;

        /// <summary>
        /// ステータスダメージ関連 : ACC
        /// </summary>
        public const byte STATUS_DAMAGE_TYPE_ACCURACY = 4;

        /// <summary>
        /// ステータスダメージ関連 : 回避
        /// </summary>
        public const byte STATUS_DAMAGE_TYPE_EVASION = 5;

        /// <summary>
        /// ステータスダメージ関連 : 会心
        /// </summary>
        public const byte STATUS_DAMAGE_TYPE_CRITICAL = 6;

        /// <summary>
        /// ステータスダメージ関連 : 秘技
        /// </summary>
        public const byte STATUS_DAMAGE_TYPE_TECHNIQUE = 7;

        /// <summary>
        /// ステータスダメージ関連 : 秘技命中
        /// </summary>
        public const byte STATUS_DAMAGE_TYPE_TECHNIQUE_ACCURACY = 8;

        /// <summary>
        /// ステータスダメージ関連 : 分母(UINT)
        /// </summary>
        public const double STATUS_DAMAGE_TYPE_DENOMINATOR_UINT = 10000.0d;

        /// <summary>
        /// ステータスダメージ関連 : 分母(USHORT)
        /// </summary>
        public const double STATUS_DAMAGE_TYPE_DENOMINATOR_USHORT = 1000.0d;

        /// <summary>
        /// サブ効果条件 : なし
        /// </summary>
        public const byte SUB_EFFECT_CONDITION_NONE = 0;

        /// <summary>
        /// サブ効果条件 : ヒットした
        /// </summary>
        public const byte SUB_EFFECT_CONDITION_HIT = 1;

        /// <summary>
        /// サブ効果条件 : 会心
        /// </summary>
        public const byte SUB_EFFECT_CONDITION_CRITICAL = 2;

        /// <summary>
        /// サブ効果条件 : 対象死亡時
        /// </summary>
        public const byte SUB_EFFECT_CONDITION_DEAD = 3;

        /// <summary>
        /// サブ効果条件 : 死亡時HP1残し持ち
        /// </summary>
        public const byte SUB_EFFECT_CONDITION_BOSS_NOT_FAINTABLE = 4;

        /// <summary>
        /// サブ効果条件 : 属性有効
        /// </summary>
        public const byte SUB_EFFECT_CONDITION_ELEMENT_EFFECTIVE = 5;

        /// <summary>
        /// サブ効果条件 : 対象ナイト
        /// </summary>
        public const byte SUB_EFFECT_CONDITION_TARGET_KNIGHT = 6;

        /// <summary>
        /// サブ効果条件 : 対象ヒーラー
        /// </summary>
        public const byte SUB_EFFECT_CONDITION_TARGET_HEALER = 7;

        /// <summary>
        /// サブ効果条件 : 対象ハンター
        /// </summary>
        public const byte SUB_EFFECT_CONDITION_TARGET_HUNTER = 8;

        /// <summary>
        /// サブ効果条件 : 対象オベリスク
        /// </summary>
        public const byte SUB_EFFECT_CONDITION_TARGET_OBELISK = 9;

        /// <summary>
        /// サブ効果条件 : 対象ボス
        /// </summary>
        public const byte SUB_EFFECT_CONDITION_TARGET_BOSS = 10;

        /// <summary>
        /// サブ効果条件 : 対象ボス本体
        /// </summary>
        public const byte SUB_EFFECT_CONDITION_TARGET_BOSS_BODY = 11;

        /// <summary>
        /// サブ効果条件 : 対象ボス部位
        /// </summary>
        public const byte SUB_EFFECT_CONDITION_TARGET_BOSS_PARTS = 12;

        /// <summary>
        /// サブ効果条件 : 対象ボス特殊枠
        /// </summary>
        public const byte SUB_EFFECT_CONDITION_BOSS_FRONT = 13;

        /// <summary>
        /// サブ効果条件 : 印有効
        /// </summary>
        public const byte SUB_EFFECT_CONDITION_MARK_EFFECTIVE = 14;

        /// <summary>
        /// サブ効果条件: パーティーの屈強が死亡
        /// </summary>
        public const byte SUB_EFFECT_CONDITION_PARTY_DEAD = 15;

        /// <summary>
        /// サブ効果条件: ガード対象が下記デバフを喰らった
        /// </summary>
        public const byte SUB_EFFECT_CONDITION_GUARD_STATUS_DEBUFF = 16;

        /// <summary>
        /// サブ効果条件 : 対象スタン
        /// </summary>
        public const byte SUB_EFFECT_CONDITION_TARGET_STUN = 17;

        /// <summary>
        /// NPCタイプ : なし
        /// </summary>
        public const byte NPC_TYPE_NONE = 0;

        /// <summary>
        /// NPCタイプ : ボス本体
        /// </summary>
        public const byte NPC_TYPE_BOSS_BODY = 1;

        /// <summary>
        /// NPCタイプ : ボス部位(凍結なし)
        /// </summary>
        public const byte NPC_TYPE_BOSS_REGION_NO_SPARE = 2;

        /// <summary>
        /// NPCタイプ : お供本体
        /// </summary>
        public const byte NPC_TYPE_LESSER_BODY = 3;

        /// <summary>
        /// NPCタイプ : ボス部位(凍結あり)
        /// </summary>
        public const byte NPC_TYPE_BOSS_REGION_WITH_SPARE = 4;

        /// <summary>
        /// シールドの解除条件 : なし(-1)
        /// </summary>
        public const byte SHIELD_END_NONE = 0;

        /// <summary>
        /// シールドの解除条件 : プレイヤー中央反撃
        /// </summary>
        public const byte SHIELD_END_PLAYER_CENTER_COUNTER = 1;

        /// <summary>
        /// シールドの解除条件 : プレイヤー左反撃
        /// </summary>
        public const byte SHIELD_END_PLAYER_LEFT_COUNTER = 2;

        /// <summary>
        /// シールドの解除条件 : プレイヤー右反撃
        /// </summary>
        public const byte SHIELD_END_PLAYER_RIGHT_COUNTER = 3;

        /// <summary>
        /// シールドの解除条件 : プレイヤー屈強
        /// </summary>
        public const byte SHIELD_END_PLAYER_TIER = 4;

        /// <summary>
        /// シールドの解除条件 : プレイヤー溜め必殺技
        /// </summary>
        public const byte SHIELD_END_PLAYER_CHARGE = 5;

        /// <summary>
        /// シールドの解除条件 : プレイヤー中央攻撃
        /// </summary>
        public const byte SHIELD_END_PLAYER_CENTER_ATTACK = 6;

        /// <summary>
        /// シールドの解除条件 : プレイヤー左攻撃
        /// </summary>
        public const byte SHIELD_END_PLAYER_LEFT_ATTACK = 7;

        /// <summary>
        /// シールドの解除条件 : プレイヤー右攻撃
        /// </summary>
        public const byte SHIELD_END_PLAYER_RIGHT_ATTACK = 8;

        /// <summary>
        /// シールドの解除条件 : 敵(中央1体)
        /// </summary>
        public const byte SHIELD_END_ENEMY_CENTER_1_ATTACK = 9;

        /// <summary>
        /// シールドの解除条件 : 敵(中央2体)
        /// </summary>
        public const byte SHIELD_END_ENEMY_CENTER_2_ATTACK = 10;

        /// <summary>
        /// シールドの解除条件 : 敵(中央3体)
        /// </summary>
        public const byte SHIELD_END_ENEMY_CENTER_3_ATTACK = 11;

        /// <summary>
        /// シールドの解除条件 : 敵(左4体)
        /// </summary>
        public const byte SHIELD_END_ENEMY_LEFT_4_ATTACK = 12;

        /// <summary>
        /// シールドの解除条件 : 敵(左5体)
        /// </summary>
        public const byte SHIELD_END_ENEMY_LEFT_5_ATTACK = 13;

        /// <summary>
        /// シールドの解除条件 : 敵(左6体)
        /// </summary>
        public const byte SHIELD_END_ENEMY_LEFT_6_ATTACK = 14;

        /// <summary>
        /// シールドの解除条件 : 敵(右7体)
        /// </summary>
        public const byte SHIELD_END_ENEMY_RIGHT_7_ATTACK = 15;

        /// <summary>
        /// シールドの解除条件 : 敵(右8体)
        /// </summary>
        public const byte SHIELD_END_ENEMY_RIGHT_8_ATTACK = 16;

        /// <summary>
        /// シールドの解除条件 : 敵(右9体)
        /// </summary>
        public const byte SHIELD_END_ENEMY_RIGHT_9_ATTACK = 17;

        /// <summary>
        /// シールドの解除条件 : 敵連撃
        /// </summary>
        public const byte SHIELD_END_ENEMY_COMBO = 18;

        /// <summary>
        /// シールドの解除条件 : 敵中央反撃
        /// </summary>
        public const byte SHIELD_END_ENEMY_CENTER_COUNTER = 19;

        /// <summary>
        /// シールドの解除条件 : 敵左反撃
        /// </summary>
        public const byte SHIELD_END_ENEMY_LEFT_COUNTER = 20;

        /// <summary>
        /// シールドの解除条件 : 敵右反撃
        /// </summary>
        public const byte SHIELD_END_ENEMY_RIGHT_COUNTER = 21;

        /// <summary>
        /// シールドの解除条件 : 敵屈強反撃
        /// </summary>
        public const byte SHIELD_END_ENEMY_TIER_COUNTER = 22;

        /// <summary>
        /// シールドの解除条件 : 敵溜め必殺反撃
        /// </summary>
        public const byte SHIELD_END_ENEMY_CHARGE_COUNTER = 23;
        #endregion

        #region サーバ仕様定数

        /// <summary>
        /// 状態異常テーブル上限
        /// </summary>
        public const byte BUFF_MAX = 4;

        /// <summary>
        /// 状態異常テーブル上限
        /// </summary>
        public const byte DEBUFF_MAX = 4;

        /// <summary>
        /// HP上限値(敵)
        /// </summary>
        public const uint HP_MAX_ENEMY = (UInt16.MaxValue << 8) + Byte.MaxValue;

        /// <summary>
        /// HP上限値(キャラ)
        /// </summary>
        public const uint HP_MAX_CHARACTER = 99999;

        /// <summary>
        /// HP最小値
        /// </summary>
        public const uint HP_MIN = 1;

        /// <summary>
        /// STR上限値
        /// </summary>
        public const uint ATK_MAX = 99999;

        /// <summary>
        /// STR最小値
        /// </summary>
        public const uint ATK_MIN = 1;

        /// <summary>
        /// DEF上限値
        /// </summary>
        public const uint DEF_MAX = 99999;

        /// <summary>
        /// DEF最小値
        /// </summary>
        public const uint DEF_MIN = 1;

        /// <summary>
        /// ACC上限値
        /// </summary>
        public const ushort ACCURACY_MAX = 9999;

        /// <summary>
        /// ACC最小値
        /// </summary>
        public const ushort ACCURACY_MIN = 1;

        /// <summary>
        /// 回避上限値
        /// </summary>
        public const ushort EVASION_MAX = 9999;

        /// <summary>
        /// 回避最小値
        /// </summary>
        public const ushort EVASION_MIN = 1;

        /// <summary>
        /// 会心上限値
        /// </summary>
        public const ushort CRITICAL_MAX = 9999;

        /// <summary>
        /// 会心最小値
        /// </summary>
        public const ushort CRITICAL_MIN = 1;

        /// <summary>
        /// 会心ダメージ発生率上限値
        /// </summary>
        public const ushort CRITICAL_DAMAGE_PROBABILITY_MAX = 9999;

        /// <summary>
        /// 会心ダメージ発生率最小値
        /// </summary>
        public const ushort CRITICAL_DAMAGE_PROBABILITY_MIN = 0;

        /// <summary>
        /// 秘法上限値
        /// </summary>
        public const ushort TECHNIQUE_MAX = 9999;

        /// <summary>
        /// 秘法最小値
        /// </summary>
        public const ushort TECHNIQUE_MIN = 1;

        /// <summary>
        /// 秘法命中上限値
        /// </summary>
        public const ushort TECHNIQUE_ACCURACY_MAX = 9999;

        /// <summary>
        /// 秘法命中最小値
        /// </summary>
        public const ushort TECHNIQUE_ACCURACY_MIN = 1;

        /// <summary>
        /// 属性値上限値（火・水・木・光・闇）
        /// </summary>
        public const ushort ELEMENT_MAX = 9999;

        /// <summary>
        /// 属性値最小値（火・水・木・光・闇）
        /// </summary>
        public const ushort ELEMENT_MIN = 1;

        #endregion サーバ仕様定数

        #region 内部属性種別

        /// <summary>
        /// エフェクトタイプ : なし
        /// </summary>
        public const byte EFFECT_TYPE_NONE = 0;

        /// <summary>
        /// エフェクトタイプ : 直接ダメージ
        /// </summary>
        public const byte EFFECT_TYPE_DIRECT_DAMAGE = 1;

        /// <summary>
        /// エフェクトタイプ : 出血
        /// </summary>
        public const byte EFFECT_TYPE_BLEED = 10;

        /// <summary>
        /// エフェクトタイプ : 毒
        /// </summary>
        public const byte EFFECT_TYPE_POISON = 20;

        /// <summary>
        /// エフェクトタイプ : 直接回復
        /// </summary>
        public const byte EFFECT_TYPE_DIRECT_HEAL = 30;

        /// <summary>
        /// エフェクトタイプ : 持続回復
        /// </summary>
        public const byte EFFECT_TYPE_HEAL_OVER_TIME = 40;

        /// <summary>
        /// エフェクトタイプ : 蘇生
        /// </summary>
        public const byte EFFECT_TYPE_REBIRTH = 50;

        /// <summary>
        /// エフェクトタイプ : ダメージ持続解除
        /// </summary>
        public const byte EFFECT_TYPE_DOT_OFF = 52;

        /// <summary>
        /// エフェクトタイプ : 異常持続解除
        /// </summary>
        public const byte EFFECT_TYPE_ABNORMAL_OFF = 53;

        /// <summary>
        /// エフェクトタイプ : 能力デバフ解除
        /// </summary>
        public const byte EFFECT_TYPE_STATUS_DEBUFF_OFF = 54;

        /// <summary>
        /// エフェクトタイプ : 属性デバフ解除
        /// </summary>
        public const byte EFFECT_TYPE_ELEMENT_DEBUFF_OFF = 55;

        /// <summary>
        /// エフェクトタイプ : 全デバフ解除
        /// </summary>
        public const byte EFFECT_TYPE_ALL_DEBUFF_OFF = 58;

        /// <summary>
        /// エフェクトタイプ : かばい状態オン
        /// </summary>
        public const byte EFFECT_TYPE_TAUNT_ON = 60;

        /// <summary>
        /// エフェクトタイプ : 武器種変更
        /// </summary>
        public const byte EFFECT_TYPE_CONVERSION = 61;

        /// <summary>
        /// エフェクトタイプ : 起こさない
        /// </summary>
        public const byte EFFECT_TYPE_SLEEP_ON = 62;

        /// <summary>
        /// エフェクトタイプ : スタン
        /// </summary>
        public const byte EFFECT_TYPE_STUN_ON = 63;

        /// <summary>
        /// エフェクトタイプ : 蒸発
        /// </summary>
        public const byte EFFECT_TYPE_VAPORIZE = 64;

        /// <summary>
        /// エフェクトタイプ : 疲労
        /// </summary>
        public const byte EFFECT_TYPE_TIREDNESS = 65;

        /// <summary>
        /// エフェクトタイプ : 能力バフ解除
        /// </summary>
        public const byte EFFECT_TYPE_STATUS_BUFF_OFF = 66;

        /// <summary>
        /// エフェクトタイプ : 属性バフ解除
        /// </summary>
        public const byte EFFECT_TYPE_ELEMENT_BUFF_OFF = 67;

        /// <summary>
        /// エフェクトタイプ : 回復持続解除
        /// </summary>
        public const byte EFFECT_TYPE_HOT_OFF = 68;

        /// <summary>
        /// エフェクトタイプ : 疲労持続
        /// </summary>
        public const byte EFFECT_TYPE_TIREDNESS_OF_TIME = 69;

        /// <summary>
        /// エフェクトタイプ : 回復(Lv2以降)
        /// </summary>
        public const byte EFFECT_TYPE_SHIELD_PROTECT = 70;

        /// <summary>
        /// エフェクトタイプ : 蘇生(Lv2以降)
        /// </summary>
        public const byte EFFECT_TYPE_SHIELD_REBIRTH = 71;

        /// <summary>
        /// エフェクトタイプ : 反撃
        /// </summary>
        public const byte EFFECT_TYPE_SHIELD_COUNTER = 72;

        /// <summary>
        /// エフェクトタイプ : 持続回復(Lv2以降)
        /// </summary>
        public const byte EFFECT_TYPE_SHIELD_HEAL = 73;

        /// <summary>
        /// エフェクトタイプ : ダメージ持続(シールド用)
        /// </summary>
        public const byte EFFECT_TYPE_SHIELD_DOT = 74;

        /// <summary>
        /// エフェクトタイプ : 異常状態(シールド用)
        /// </summary>
        public const byte EFFECT_TYPE_SHIELD_ABNORMAL = 75;

        /// <summary>
        /// エフェクトタイプ : スタン(シールド用)
        /// </summary>
        public const byte EFFECT_TYPE_SHIELD_STUN = 76;

        /// <summary>
        /// エフェクトタイプ : パーティガード
        /// </summary>
        public const byte EFFECT_TYPE_PARTY_GUARD = 80;

        /// <summary>
        /// エフェクトタイプ : レイドガード
        /// </summary>
        public const byte EFFECT_TYPE_RAID_GUARD = 81;

        /// <summary>
        /// エフェクトタイプ : 最大HP上昇
        /// </summary>
        public const byte EFFECT_TYPE_MAX_HP_UP = 100;

        /// <summary>
        /// エフェクトタイプ : ATK上昇
        /// </summary>
        public const byte EFFECT_TYPE_ATK_UP = 101;

        /// <summary>
        /// エフェクトタイプ : DEF上昇
        /// </summary>
        public const byte EFFECT_TYPE_DEF_UP = 102;

        /// <summary>
        /// エフェクトタイプ : 命中上昇
        /// </summary>
        public const byte EFFECT_TYPE_ACCURACY_UP = 103;

        /// <summary>
        /// エフェクトタイプ : 回避上昇
        /// </summary>
        public const byte EFFECT_TYPE_EVASION_UP = 104;

        /// <summary>
        /// エフェクトタイプ : 会心上昇
        /// </summary>
        public const byte EFFECT_TYPE_CRITICAL_UP = 105;

        /// <summary>
        /// エフェクトタイプ : 会心ダメージ発生率上昇
        /// </summary>
        public const byte EFFECT_TYPE_CRITICAL_DAMAGE_PROBABILITY_UP = 106;

        /// <summary>
        /// エフェクトタイプ : 秘技上昇
        /// </summary>
        public const byte EFFECT_TYPE_TECHNIQUE_UP = 107;

        /// <summary>
        /// エフェクトタイプ : 火属性上昇
        /// </summary>
        public const byte EFFECT_TYPE_FIRE_UP = 109;

        /// <summary>
        /// エフェクトタイプ : 水属性上昇
        /// </summary>
        public const byte EFFECT_TYPE_WATER_UP = 110;

        /// <summary>
        /// エフェクトタイプ : 木属性上昇
        /// </summary>
        public const byte EFFECT_TYPE_TREE_UP = 111;

        /// <summary>
        /// エフェクトタイプ : 光属性上昇
        /// </summary>
        public const byte EFFECT_TYPE_LIGHT_UP = 112;

        /// <summary>
        /// エフェクトタイプ : 闇属性上昇
        /// </summary>
        public const byte EFFECT_TYPE_DARK_UP = 113;

        /// <summary>
        /// エフェクトタイプ : 最大HP低下
        /// </summary>
        public const byte EFFECT_TYPE_MAX_HP_DOWN = 120;

        /// <summary>
        /// エフェクトタイプ : ATK低下
        /// </summary>
        public const byte EFFECT_TYPE_ATK_DOWN = 121;

        /// <summary>
        /// エフェクトタイプ : DEF低下
        /// </summary>
        public const byte EFFECT_TYPE_DEF_DOWN = 122;

        /// <summary>
        /// エフェクトタイプ : 命中低下
        /// </summary>
        public const byte EFFECT_TYPE_ACCURACY_DOWN = 123;

        /// <summary>
        /// エフェクトタイプ : 回避低下
        /// </summary>
        public const byte EFFECT_TYPE_EVASION_DOWN = 124;

        /// <summary>
        /// エフェクトタイプ : 会心低下
        /// </summary>
        public const byte EFFECT_TYPE_CRITICAL_DOWN = 125;

        /// <summary>
        /// エフェクトタイプ : 会心ダメージ発生率低下
        /// </summary>
        public const byte EFFECT_TYPE_CRITICAL_DAMAGE_PROBABILITY_DOWN = 126;

        /// <summary>
        /// エフェクトタイプ : 秘技低下
        /// </summary>
        public const byte EFFECT_TYPE_TECHNIQUE_DOWN = 127;

        /// <summary>
        /// エフェクトタイプ : 火属性低下
        /// </summary>
        public const byte EFFECT_TYPE_FIRE_DOWN = 129;

        /// <summary>
        /// エフェクトタイプ : 水属性低下
        /// </summary>
        public const byte EFFECT_TYPE_WATER_DOWN = 130;

        /// <summary>
        /// エフェクトタイプ : 木属性低下
        /// </summary>
        public const byte EFFECT_TYPE_TREE_DOWN = 131;

        /// <summary>
        /// エフェクトタイプ : 光属性低下
        /// </summary>
        public const byte EFFECT_TYPE_LIGHT_DOWN = 132;

        /// <summary>
        /// エフェクトタイプ : 闇属性低下
        /// </summary>
        public const byte EFFECT_TYPE_DARK_DOWN = 133;

        /// <summary>
        /// エフェクトタイプ : 回復ブレイク
        /// </summary>
        public const byte EFFECT_TYPE_BLOCK_HEAL = 140;

        /// <summary>
        /// エフェクトタイプ : 弱点上書き
        /// </summary>
        public const byte EFFECT_TYPE_WEAKNESS_DOWN = 141;

        /// <summary>
        /// エフェクトタイプ : バフ解除
        /// </summary>
        public const byte EFFECT_TYPE_ALL_BUFF_OFF = 142;

        /// <summary>
        /// エフェクトタイプ : HPバリア回復上昇
        /// </summary>
        public const byte EFFECT_TYPE_HP_BARRIER = 143;

        /// <summary>
        /// エフェクトタイプ : ラッシュボーアの怒り
        /// </summary>
        public const byte EFFECT_TYPE_RUSHBOAR_ANGER = 150;

        /// <summary>
        /// 計算処理概要ダメージログ用 : Duplicate
        /// </summary>
        public const byte EFFECT_TYPE_DUPLICATE = 251;

        /// <summary>
        /// 計算処理概要ダメージログ用 : Resistant
        /// </summary>
        public const byte EFFECT_TYPE_RESISTANT = 252;

        /// <summary>
        /// 計算処理概要ダメージログ用 : Critical
        /// </summary>
        public const byte EFFECT_TYPE_CRITICAL = 253;

        /// <summary>
        /// 計算処理概要ダメージログ用 : Miss
        /// </summary>
        public const byte EFFECT_TYPE_MISS = 254;

        /// <summary>
        /// 計算処理概要ダメージログ用 : Invalid
        /// </summary>
        public const byte EFFECT_TYPE_INVALID = 255;

        /// <summary>
        /// グループ : 蘇生
        /// </summary>
        public const byte GROUP_REBIRTH = 1;

        // ここから引継ぎデータ
        /// <summary>
        /// グループ : バフ/回復
        /// </summary>
        public const byte GROUP_BUFF_AND_HEAL = 2;

        /// <summary>
        /// グループ : かばう/武器変更
        /// </summary>
        public const byte GROUP_TAUNT_AND_CONVERSION = 3;

        /// <summary>
        /// グループ : ガード
        /// </summary>
        public const byte GROUP_GUARD = 4;

        /// <summary>
        /// グループ : 防御シールド
        /// </summary>
        public const byte GROUP_SHIELD = 5;

        /// <summary>
        /// グループ : デバフ
        /// </summary>
        public const byte GROUP_DEBUFF = 6;

        /// <summary>
        /// グループ : 起こさない/スタン
        /// </summary>
        public const byte GROUP_SLEEP_AND_STUN = 7;

        /// <summary>
        /// グループ : 攻撃
        /// </summary>
        public const byte GROUP_ATTACK = 8;
        // ここまで引継ぎデータ

        /// <summary>
        /// グループ : 持続回復/ダメージ持続
        /// </summary>
        public const byte GROUP_DOT_AND_HOT = 164;

        /// <summary>
        /// グループ : ボス反撃/屈強
        /// </summary>
        public const byte GROUP_BOSS_COUNTER = 165;

        /// <summary>
        /// グループ : ボス溜め
        /// </summary>
        public const byte GROUP_BOSS_CHARGE = 166;

        /// <summary>
        /// グループ : ボス攻撃(中央)
        /// </summary>
        public const byte GROUP_BOSS_ATTACK_CENTER = 167;

        /// <summary>
        /// グループ : ボス攻撃(左)
        /// </summary>
        public const byte GROUP_BOSS_ATTACK_LEFT = 168;

        /// <summary>
        /// グループ : ボス攻撃(右)
        /// </summary>
        public const byte GROUP_BOSS_ATTACK_RIGHT = 169;

        /// <summary>
        /// グループ : ボス屈強
        /// </summary>
        public const byte GROUP_BOSS_TIER = 170;

        /// <summary>
        /// グループ : 雑魚攻撃(中央)
        /// </summary>
        public const byte GROUP_ZAKO_ATTACK_CENTER = 174;

        /// <summary>
        /// グループ : 雑魚攻撃(左)
        /// </summary>
        public const byte GROUP_ZAKO_ATTACK_LEFT = 175;

        /// <summary>
        /// グループ : 雑魚攻撃(右)
        /// </summary>
        public const byte GROUP_ZAKO_ATTACK_RIGHT = 176;

        #endregion 内部属性種別

        #region コンフィグ定数
        /// <summary>
        /// ツインシールド属性下降効果 1<->2%補正
        /// </summary>
        public const ushort CONFIG_TWIN_SHIELD_ELEMENT_DOWN_1_TO_2 = 58356;

        /// <summary>
        /// リュート直接回復 1<->2%補正
        /// </summary>
        public const ushort CONFIG_LUTE_DIRECT_HEAL_1_TO_2 = 58368;

        /// <summary>
        /// HPバリア回復補正値(キャラクタ)
        /// </summary>
        public const ushort CONFIG_HP_BARRIER_COEFFICIENT_FOR_CHARACTER = 60345;

        /// <summary>
        /// HPバリア回復補正値(エネミー)
        /// </summary>
        public const ushort CONFIG_HP_BARRIER_COEFFICIENT_FOR_ENEMY = 60346;
        #endregion コンフィグ定数
    }
}
