/*
 * Copies game-wide integer and string values received from the server into static properties that
 * only this class can write. Each Set overload walks its key/value list once and switches on the
 * dotted key. It narrows the value to the property's declared type, stores it, and tallies every
 * matched key. Unrecognised keys are skipped, and properties whose key never arrives keep their
 * earlier value, which is 0 or null before any call. After the loop each overload logs an error
 * when its tally differs from a fixed total, but it neither throws nor undoes the assignments
 * already made. Integer and string values are filled by separate overloads, so every property
 * reads as its default until its own overload has run.
 */
using System.Collections.Generic;


/// <summary>
/// 定数のクラス
/// サーバサイドから受け取った整数値・文字列値の定数を保持する
/// </summary>
public class Constants {
	
	/// <summary>
	/// スケジュールの限度のタイプ・制限なし
	/// </summary>
	public static int SCHEDULE_LIMIT_TYPE_UNLIMITED { get; private set; }
	
	/// <summary>
	/// スケジュールの限度のタイプ・全体で
	/// </summary>
	public static int SCHEDULE_LIMIT_TYPE_TOTAL { get; private set; }
	
	/// <summary>
	/// スケジュールの限度のタイプ・日毎
	/// </summary>
	public static int SCHEDULE_LIMIT_TYPE_DAILY { get; private set; }
	
	/// <summary>
	/// スケジュールの限度のタイプ・週毎
	/// </summary>
	public static int SCHEDULE_LIMIT_TYPE_WEEKLY { get; private set; }
	
	/// <summary>
	/// スケジュールの限度のタイプ・月毎
	/// </summary>
	public static int SCHEDULE_LIMIT_TYPE_MONTHLY { get; private set; }
	
	/// <summary>
	/// 職業・騎士
	/// </summary>
	public static byte JOB_KNIGHT { get; private set; }
	
	/// <summary>
	/// 職業・ヒーラー
	/// </summary>
	public static byte JOB_HEALER { get; private set; }
	
	/// <summary>
	/// 職業・ハンター
	/// </summary>
	public static byte JOB_HUNTER { get; private set; }
	
	/// <summary>
	/// 部位・武器
	/// </summary>
	public static byte REGION_WEAPON { get; private set; }
	
	/// <summary>
	/// 部位・頭
	/// </summary>
	public static byte REGION_HEAD { get; private set; }
	
	/// <summary>
	/// 部位・体
	/// </summary>
	public static byte REGION_BODY { get; private set; }
	
	/// <summary>
	/// 部位・アクセサリ
	/// </summary>
	public static byte REGION_ACCESSORY { get; private set; }
	
	/// <summary>
	/// 部位・アシスト
	/// </summary>
	public static byte REGION_ASSIST { get; private set; }
	
	/// <summary>
	/// スタミナ・回復量（分）
	/// </summary>
	public static byte STAMINA_HEAL { get; private set; }
	
	/// <summary>
	/// スタミナ・回復時間間隔（分）
	/// </summary>
	public static byte STAMINA_INTERVAL { get; private set; }
	
	/// <summary>
	/// スタミナの最大値の初期値
	/// </summary>
	public static byte STAMINA_MAX_INITIAL_VALUE { get; private set; }
	
	/// <summary>
	/// アリーナ・マッチンググループのメンバー数上限
	/// </summary>
	public static byte ARENA_MATCHING_GROUP_MEMBER_LIMIT { get; private set; }
	
	/// <summary>
	/// アリーナ・キューのメンバー数上限
	/// </summary>
	public static byte ARENA_QUEUE_MEMBER_LIMIT { get; private set; }
	
	/// <summary>
	/// アリーナのレイト値の上限
	/// </summary>
	public static ushort ARENA_RATE_UPPER_LIMIT { get; private set; }
	
	/// <summary>
	/// アリーナのレイト値の下限
	/// </summary>
	public static ushort ARENA_RATE_LOWER_LIMIT { get; private set; }
	
	/// <summary>
	/// メッセージの最大保有数
	/// </summary>
	public static ushort MESSAGE_MAXIMUM { get; private set; }
	
	/// <summary>
	/// アイテム・インベントリ初期拡張数
	/// </summary>
	public static ushort ITEM_INVENTORY_INITIAL_SIZE { get; private set; }
	
	/// <summary>
	/// アイテム・インベントリ拡張単位
	/// </summary>
	public static ushort ITEM_INVENTORY_RELEASABLE_SIZE { get; private set; }
	
	/// <summary>
	/// アイテムのレアリティ・N
	/// </summary>
	public static byte ITEM_RARITY_N { get; private set; }
	
	/// <summary>
	/// アイテムのレアリティ・HN
	/// </summary>
	public static byte ITEM_RARITY_HN { get; private set; }
	
	/// <summary>
	/// アイテムのレアリティ・R
	/// </summary>
	public static byte ITEM_RARITY_R { get; private set; }
	
	/// <summary>
	/// アイテムのレアリティ・SR
	/// </summary>
	public static byte ITEM_RARITY_SR { get; private set; }
	
	/// <summary>
	/// アイテムのレアリティ・L
	/// </summary>
	public static byte ITEM_RARITY_L { get; private set; }
	
	/// <summary>
	/// アイテムのレアリティ・LL
	/// </summary>
	public static byte ITEM_RARITY_LL { get; private set; }
	
	/// <summary>
	/// アイテムのレアリティ・未定義
	/// </summary>
	public static byte ITEM_RARITY_UNKNOWN { get; private set; }
	
	/// <summary>
	/// スキルレベルアップ素材アイテム・N
	/// </summary>
	public static uint ITEM_MASTER_ID_SKILL_LEVEL_UP_MATERIAL_N { get; private set; }
	
	/// <summary>
	/// スキルレベルアップ素材アイテム・???(2)
	/// </summary>
	public static uint ITEM_MASTER_ID_SKILL_LEVEL_UP_MATERIAL_UNKNOWN_2 { get; private set; }
	
	/// <summary>
	/// アイテムの大分類・装備
	/// </summary>
	public static byte ITEM_MAIN_CATEGORY_EQUIPMENT { get; private set; }
	
	/// <summary>
	/// アイテムの大分類・強化素材
	/// </summary>
	public static byte ITEM_MAIN_CATEGORY_ENHANCEMENT_MATERIAL { get; private set; }
	
	/// <summary>
	/// アイテムの大分類・売却素材
	/// </summary>
	public static byte ITEM_MAIN_CATEGORY_SALE_MATERIAL { get; private set; }
	
	/// <summary>
	/// アイテムの大分類・スキルレベルアップ素材
	/// </summary>
	public static byte ITEM_MAIN_CATEGORY_SKILL_LEVEL_UP_MATERIAL { get; private set; }
	
	/// <summary>
	/// 装備アイテムの種類コード・剣
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_SWORD_CODE { get; private set; }
	
	/// <summary>
	/// 装備アイテムの職業種類コード・剣
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_SWORD_JOB { get; private set; }
	
	/// <summary>
	/// 装備アイテムの部位の種類コード・剣
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_SWORD_REGION { get; private set; }
	
	/// <summary>
	/// 装備アイテムの種類コード・大剣
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_GRAET_SWORD_CODE { get; private set; }
	
	/// <summary>
	/// 装備アイテムの職業種類コード・大剣
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_GRAET_SWORD_JOB { get; private set; }
	
	/// <summary>
	/// 装備アイテムの部位の種類コード・大剣
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_GRAET_SWORD_REGION { get; private set; }
	
	/// <summary>
	/// 装備アイテムの種類コード・大盾
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_GRAET_SHIELD_CODE { get; private set; }
	
	/// <summary>
	/// 装備アイテムの職業種類コード・大盾
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_GRAET_SHIELD_JOB { get; private set; }
	
	/// <summary>
	/// 装備アイテムの部位の種類コード・大盾
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_GRAET_SHIELD_REGION { get; private set; }
	
	/// <summary>
	/// 装備アイテムの種類コード・双盾
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_TWIN_SHIELD_CODE { get; private set; }
	
	/// <summary>
	/// 装備アイテムの職業種類コード・双盾
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_TWIN_SHIELD_JOB { get; private set; }
	
	/// <summary>
	/// 装備アイテムの部位の種類コード・双盾
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_TWIN_SHIELD_REGION { get; private set; }
	
	/// <summary>
	/// 装備アイテムの種類コード・杖
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_STAFF_CODE { get; private set; }
	
	/// <summary>
	/// 装備アイテムの職業種類コード・杖
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_STAFF_JOB { get; private set; }
	
	/// <summary>
	/// 装備アイテムの部位の種類コード・杖
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_STAFF_REGION { get; private set; }
	
	/// <summary>
	/// 装備アイテムの種類コード・槍
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_POLE_CODE { get; private set; }
	
	/// <summary>
	/// 装備アイテムの職業種類コード・槍
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_POLE_JOB { get; private set; }
	
	/// <summary>
	/// 装備アイテムの部位の種類コード・槍
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_POLE_REGION { get; private set; }
	
	/// <summary>
	/// 装備アイテムの種類コード・魔本
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_BOOK_CODE { get; private set; }
	
	/// <summary>
	/// 装備アイテムの職業種類コード・魔本
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_BOOK_JOB { get; private set; }
	
	/// <summary>
	/// 装備アイテムの部位の種類コード・魔本
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_BOOK_REGION { get; private set; }
	
	/// <summary>
	/// 装備アイテムの種類コード・法弦
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_LUTE_CODE { get; private set; }
	
	/// <summary>
	/// 装備アイテムの職業種類コード・法弦
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_LUTE_JOB { get; private set; }
	
	/// <summary>
	/// 装備アイテムの部位の種類コード・法弦
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_LUTE_REGION { get; private set; }
	
	/// <summary>
	/// 装備アイテムの種類コード・トロン
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_BOW_CODE { get; private set; }
	
	/// <summary>
	/// 装備アイテムの職業種類コード・トロン
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_BOW_JOB { get; private set; }
	
	/// <summary>
	/// 装備アイテムの部位の種類コード・トロン
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_BOW_REGION { get; private set; }
	
	/// <summary>
	/// 装備アイテムの種類コード・サジタ
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_LANCE_CODE { get; private set; }
	
	/// <summary>
	/// 装備アイテムの職業種類コード・サジタ
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_LANCE_JOB { get; private set; }
	
	/// <summary>
	/// 装備アイテムの部位の種類コード・サジタ
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_LANCE_REGION { get; private set; }
	
	/// <summary>
	/// 装備アイテムの種類コード・バルディックス
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_AXE_CODE { get; private set; }
	
	/// <summary>
	/// 装備アイテムの職業種類コード・バルディックス
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_AXE_JOB { get; private set; }
	
	/// <summary>
	/// 装備アイテムの部位の種類コード・バルディックス
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_AXE_REGION { get; private set; }
	
	/// <summary>
	/// 装備アイテムの種類コード・ダチュラ
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_TWIN_SWORD_CODE { get; private set; }
	
	/// <summary>
	/// 装備アイテムの職業種類コード・ダチュラ
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_TWIN_SWORD_JOB { get; private set; }
	
	/// <summary>
	/// 装備アイテムの部位の種類コード・ダチュラ
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_TWIN_SWORD_REGION { get; private set; }
	
	/// <summary>
	/// 装備アイテムの種類コード・重装備（頭部）
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_HEAVY_HEAD_CODE { get; private set; }
	
	/// <summary>
	/// 装備アイテムの職業種類コード・重装備（頭部）
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_HEAVY_HEAD_JOB { get; private set; }
	
	/// <summary>
	/// 装備アイテムの部位の種類コード・重装備（頭部）
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_HEAVY_HEAD_REGION { get; private set; }
	
	/// <summary>
	/// 装備アイテムの種類コード・重装備（体）
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_HEAVY_BODY_CODE { get; private set; }
	
	/// <summary>
	/// 装備アイテムの職業種類コード・重装備（体）
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_HEAVY_BODY_JOB { get; private set; }
	
	/// <summary>
	/// 装備アイテムの部位の種類コード・重装備（体）
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_HEAVY_BODY_REGION { get; private set; }
	
	/// <summary>
	/// 装備アイテムの種類コード・衣装備（頭部）
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_CLOTH_HEAD_CODE { get; private set; }
	
	/// <summary>
	/// 装備アイテムの職業種類コード・衣装備（頭部）
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_CLOTH_HEAD_JOB { get; private set; }
	
	/// <summary>
	/// 装備アイテムの部位の種類コード・衣装備（頭部）
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_CLOTH_HEAD_REGION { get; private set; }
	
	/// <summary>
	/// 装備アイテムの種類コード・衣装備（体）
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_CLOTH_BODY_CODE { get; private set; }
	
	/// <summary>
	/// 装備アイテムの職業種類コード・衣装備（体）
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_CLOTH_BODY_JOB { get; private set; }
	
	/// <summary>
	/// 装備アイテムの部位の種類コード・衣装備（体）
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_CLOTH_BODY_REGION { get; private set; }
	
	/// <summary>
	/// 装備アイテムの種類コード・軽装備（頭部）
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_LIGHT_HEAD_CODE { get; private set; }
	
	/// <summary>
	/// 装備アイテムの職業種類コード・軽装備（頭部）
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_LIGHT_HEAD_JOB { get; private set; }
	
	/// <summary>
	/// 装備アイテムの部位の種類コード・軽装備（頭部）
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_LIGHT_HEAD_REGION { get; private set; }
	
	/// <summary>
	/// 装備アイテムの種類コード・軽装備（体）
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_LIGHT_BODY_CODE { get; private set; }
	
	/// <summary>
	/// 装備アイテムの職業種類コード・軽装備（体）
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_LIGHT_BODY_JOB { get; private set; }
	
	/// <summary>
	/// 装備アイテムの部位の種類コード・軽装備（体）
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_LIGHT_BODY_REGION { get; private set; }
	
	/// <summary>
	/// 装備アイテムの種類コード・首飾り
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_NECKLACE_CODE { get; private set; }
	
	/// <summary>
	/// 装備アイテムの職業種類コード・首飾り
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_NECKLACE_JOB { get; private set; }
	
	/// <summary>
	/// 装備アイテムの部位の種類コード・首飾り
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_NECKLACE_REGION { get; private set; }
	
	/// <summary>
	/// 装備アイテムの種類コード・耳飾り
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_PIERCE_CODE { get; private set; }
	
	/// <summary>
	/// 装備アイテムの職業種類コード・耳飾り
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_PIERCE_JOB { get; private set; }
	
	/// <summary>
	/// 装備アイテムの部位の種類コード・耳飾り
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_PIERCE_REGION { get; private set; }
	
	/// <summary>
	/// 装備アイテムの種類コード・指輪
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_RING_CODE { get; private set; }
	
	/// <summary>
	/// 装備アイテムの職業種類コード・指輪
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_RING_JOB { get; private set; }
	
	/// <summary>
	/// 装備アイテムの部位の種類コード・指輪
	/// </summary>
	public static byte ITEM_EQUIPMENT_CATEGORY_RING_REGION { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの種類コード・剣
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_SWORD_CODE { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの職業種類コード・剣
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_SWORD_JOB { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの部位の種類コード・剣
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_SWORD_REGION { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの種類コード・大剣
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_GRAET_SWORD_CODE { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの職業種類コード・大剣
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_GRAET_SWORD_JOB { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの部位の種類コード・大剣
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_GRAET_SWORD_REGION { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの種類コード・大盾
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_GRAET_SHIELD_CODE { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの職業種類コード・大盾
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_GRAET_SHIELD_JOB { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの部位の種類コード・大盾
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_GRAET_SHIELD_REGION { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの種類コード・双盾
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_TWIN_SHIELD_CODE { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの職業種類コード・双盾
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_TWIN_SHIELD_JOB { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの部位の種類コード・双盾
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_TWIN_SHIELD_REGION { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの種類コード・杖
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_STAFF_CODE { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの職業種類コード・杖
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_STAFF_JOB { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの部位の種類コード・杖
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_STAFF_REGION { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの種類コード・槍
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_POLE_CODE { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの職業種類コード・槍
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_POLE_JOB { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの部位の種類コード・槍
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_POLE_REGION { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの種類コード・魔本
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_BOOK_CODE { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの職業種類コード・魔本
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_BOOK_JOB { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの部位の種類コード・魔本
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_BOOK_REGION { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの種類コード・法弦
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_LUTE_CODE { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの職業種類コード・法弦
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_LUTE_JOB { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの部位の種類コード・法弦
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_LUTE_REGION { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの種類コード・トロン
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_BOW_CODE { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの職業種類コード・トロン
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_BOW_JOB { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの部位の種類コード・トロン
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_BOW_REGION { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの種類コード・サジタ
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_LANCE_CODE { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの職業種類コード・サジタ
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_LANCE_JOB { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの部位の種類コード・サジタ
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_LANCE_REGION { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの種類コード・バルディックス
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_AXE_CODE { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの職業種類コード・バルディックス
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_AXE_JOB { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの部位の種類コード・バルディックス
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_AXE_REGION { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの種類コード・ダチュラ
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_TWIN_SWORD_CODE { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの職業種類コード・ダチュラ
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_TWIN_SWORD_JOB { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの部位の種類コード・ダチュラ
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_TWIN_SWORD_REGION { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの種類コード・重装備（頭部）
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_HEAVY_HEAD_CODE { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの職業種類コード・重装備（頭部）
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_HEAVY_HEAD_JOB { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの部位の種類コード・重装備（頭部）
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_HEAVY_HEAD_REGION { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの種類コード・重装備（体）
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_HEAVY_BODY_CODE { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの職業種類コード・重装備（体）
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_HEAVY_BODY_JOB { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの部位の種類コード・重装備（体）
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_HEAVY_BODY_REGION { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの種類コード・衣装備（頭部）
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_CLOTH_HEAD_CODE { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの職業種類コード・衣装備（頭部）
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_CLOTH_HEAD_JOB { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの部位の種類コード・衣装備（頭部）
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_CLOTH_HEAD_REGION { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの種類コード・衣装備（体）
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_CLOTH_BODY_CODE { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの職業種類コード・衣装備（体）
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_CLOTH_BODY_JOB { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの部位の種類コード・衣装備（体）
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_CLOTH_BODY_REGION { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの種類コード・軽装備（頭部）
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_LIGHT_HEAD_CODE { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの職業種類コード・軽装備（頭部）
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_LIGHT_HEAD_JOB { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの部位の種類コード・軽装備（頭部）
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_LIGHT_HEAD_REGION { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの種類コード・軽装備（体）
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_LIGHT_BODY_CODE { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの職業種類コード・軽装備（体）
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_LIGHT_BODY_JOB { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの部位の種類コード・軽装備（体）
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_LIGHT_BODY_REGION { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの種類コード・首飾り
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_NECKLACE_CODE { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの職業種類コード・首飾り
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_NECKLACE_JOB { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの部位の種類コード・首飾り
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_NECKLACE_REGION { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの種類コード・耳飾り
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_PIERCE_CODE { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの職業種類コード・耳飾り
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_PIERCE_JOB { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの部位の種類コード・耳飾り
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_PIERCE_REGION { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの種類コード・指輪
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_RING_CODE { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの職業種類コード・指輪
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_RING_JOB { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの部位の種類コード・指輪
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_RING_REGION { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの種類コード・騎士スキル強化素材
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_KNIGHT_MATERIAL_CODE { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの職業種類コード・騎士スキル強化素材
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_KNIGHT_MATERIAL_JOB { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの種類コード・ヒーラースキル強化素材
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_HEALER_MATERIAL_CODE { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの職業種類コード・ヒーラースキル強化素材
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_HEALER_MATERIAL_JOB { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの種類コード・ハンタースキル強化素材
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_HUNTER_MATERIAL_CODE { get; private set; }
	
	/// <summary>
	/// 強化素材アイテムの職業種類コード・ハンタースキル強化素材
	/// </summary>
	public static byte ITEM_ENHANCEMENT_MATERIAL_CATEGORY_HUNTER_MATERIAL_JOB { get; private set; }
	
	/// <summary>
	/// アイテムの売却上限金額
	/// </summary>
	public static int ITEM_SELL_MAXIMUM { get; private set; }
	
	/// <summary>
	/// ジュエルのレアリティ・N
	/// </summary>
	public static byte JEWEL_RARITY_N { get; private set; }
	
	/// <summary>
	/// ジュエルのレアリティ・HN
	/// </summary>
	public static byte JEWEL_RARITY_HN { get; private set; }
	
	/// <summary>
	/// ジュエルのレアリティ・R
	/// </summary>
	public static byte JEWEL_RARITY_R { get; private set; }
	
	/// <summary>
	/// ジュエルのレアリティ・SR
	/// </summary>
	public static byte JEWEL_RARITY_SR { get; private set; }
	
	/// <summary>
	/// ジュエルのレアリティ・L
	/// </summary>
	public static byte JEWEL_RARITY_L { get; private set; }
	
	/// <summary>
	/// ジュエルのレアリティ・LL
	/// </summary>
	public static byte JEWEL_RARITY_LL { get; private set; }
	
	/// <summary>
	/// ジュエルのレアリティ・未定義
	/// </summary>
	public static byte JEWEL_RARITY_UNKNOWN { get; private set; }
	
	/// <summary>
	/// ジュエル解放費用・N
	/// </summary>
	public static int JEWEL_RELEASING_COST_N { get; private set; }
	
	/// <summary>
	/// ジュエル解放費用・HN
	/// </summary>
	public static int JEWEL_RELEASING_COST_HN { get; private set; }
	
	/// <summary>
	/// ジュエル解放費用・R
	/// </summary>
	public static int JEWEL_RELEASING_COST_R { get; private set; }
	
	/// <summary>
	/// ジュエル解放費用・SR
	/// </summary>
	public static int JEWEL_RELEASING_COST_SR { get; private set; }
	
	/// <summary>
	/// ジュエル解放費用・L
	/// </summary>
	public static int JEWEL_RELEASING_COST_L { get; private set; }
	
	/// <summary>
	/// ジュエル解放費用・LL
	/// </summary>
	public static int JEWEL_RELEASING_COST_LL { get; private set; }
	
	/// <summary>
	/// ジュエル解放費用・未定義
	/// </summary>
	public static int JEWEL_RELEASING_COST_UNKNOWN { get; private set; }
	
	/// <summary>
	/// ジュエルの最大保有数
	/// </summary>
	public static ushort JEWEL_MAXIMUM { get; private set; }
	
	/// <summary>
	/// ジュエルの最大レベル
	/// </summary>
	public static byte JEWEL_MAXIMUM_LEVEL { get; private set; }
	
	/// <summary>
	/// ジュエルの売却上限金額
	/// </summary>
	public static int JEWEL_SELL_MAXIMUM { get; private set; }
	
	/// <summary>
	/// スタック可能アイテムのレアリティ・N
	/// </summary>
	public static byte STACKED_ITEM_RARITY_N { get; private set; }
	
	/// <summary>
	/// スタック可能アイテムのレアリティ・HN
	/// </summary>
	public static byte STACKED_ITEM_RARITY_HN { get; private set; }
	
	/// <summary>
	/// スタック可能アイテムのレアリティ・R
	/// </summary>
	public static byte STACKED_ITEM_RARITY_R { get; private set; }
	
	/// <summary>
	/// スタック可能アイテムのレアリティ・SR
	/// </summary>
	public static byte STACKED_ITEM_RARITY_SR { get; private set; }
	
	/// <summary>
	/// スタック可能アイテムのレアリティ・L
	/// </summary>
	public static byte STACKED_ITEM_RARITY_L { get; private set; }
	
	/// <summary>
	/// スタック可能アイテムのレアリティ・LL
	/// </summary>
	public static byte STACKED_ITEM_RARITY_LL { get; private set; }
	
	/// <summary>
	/// スタック可能アイテムの最大所持数・通常
	/// </summary>
	public static uint STACKED_ITEM_MAXIMUM_DEFAULT { get; private set; }
	
	/// <summary>
	/// スタック可能アイテムの最大所持数・WellCoinポイント
	/// </summary>
	public static uint STACKED_ITEM_MAXIMUM_STORE_POINT { get; private set; }
	
	/// <summary>
	/// スタック可能アイテムの最大所持数・リベンジポイント
	/// </summary>
	public static uint STACKED_ITEM_MAXIMUM_REVENGE_POINT { get; private set; }
	
	/// <summary>
	/// スタック可能アイテムの最大所持数・パス（金貨・金貨袋）
	/// </summary>
	public static uint STACKED_ITEM_MAXIMUM_GOLD { get; private set; }
	
	/// <summary>
	/// スタック可能アイテムの最大所持数・パス（無償石）
	/// </summary>
	public static uint STACKED_ITEM_MAXIMUM_FREE_STONE { get; private set; }
	
	/// <summary>
	/// スタック可能アイテムの最大所持数・パス（エメス）
	/// </summary>
	public static uint STACKED_ITEM_MAXIMUM_MONOLITH { get; private set; }
	
	/// <summary>
	/// スタック可能アイテムの最大所持数・進化素材判定用
	/// </summary>
	public static uint STACKED_ITEM_MAXIMUM_EVOLUTION_MATERIAL { get; private set; }
	
	/// <summary>
	/// スタック可能アイテムのマスター番号・無効
	/// </summary>
	public static uint STACKED_ITEM_MASTER_ID_INVALID { get; private set; }
	
	/// <summary>
	/// スタック可能アイテムのマスター番号・パス（金貨・金貨袋）
	/// </summary>
	public static uint STACKED_ITEM_MASTER_ID_GOLD { get; private set; }
	
	/// <summary>
	/// スタック可能アイテムのマスター番号・パス（無償石）
	/// </summary>
	public static uint STACKED_ITEM_MASTER_ID_FREE_STONE { get; private set; }
	
	/// <summary>
	/// スタック可能アイテムのマスター番号・WellCoinポイント（ヒーロー）
	/// </summary>
	public static uint STACKED_ITEM_MASTER_ID_STORE_POINT_HERO { get; private set; }
	
	/// <summary>
	/// スタック可能アイテムのマスター番号・WellCoinポイント（ギルド）
	/// </summary>
	public static uint STACKED_ITEM_MASTER_ID_STORE_POINT_GUILD { get; private set; }
	
	/// <summary>
	/// スタック可能アイテムのマスター番号・WellCoinポイント（PvP）
	/// </summary>
	public static uint STACKED_ITEM_MASTER_ID_STORE_POINT_PVP { get; private set; }
	
	/// <summary>
	/// スタック可能アイテムのマスター番号・リベンジポイント（無属性）
	/// </summary>
	public static uint STACKED_ITEM_MASTER_ID_STORE_POINT_REVENGE_NONE { get; private set; }
	
	/// <summary>
	/// スタック可能アイテムのマスター番号・リベンジポイント（火属性）
	/// </summary>
	public static uint STACKED_ITEM_MASTER_ID_STORE_POINT_REVENGE_FIRE { get; private set; }
	
	/// <summary>
	/// スタック可能アイテムのマスター番号・リベンジポイント（水属性）
	/// </summary>
	public static uint STACKED_ITEM_MASTER_ID_STORE_POINT_REVENGE_WATER { get; private set; }
	
	/// <summary>
	/// スタック可能アイテムのマスター番号・リベンジポイント（樹属性）
	/// </summary>
	public static uint STACKED_ITEM_MASTER_ID_STORE_POINT_REVENGE_TREE { get; private set; }
	
	/// <summary>
	/// スタック可能アイテムのマスター番号・リベンジポイント（光属性）
	/// </summary>
	public static uint STACKED_ITEM_MASTER_ID_STORE_POINT_REVENGE_LIGHT { get; private set; }
	
	/// <summary>
	/// スタック可能アイテムのマスター番号・リベンジポイント（闇属性）
	/// </summary>
	public static uint STACKED_ITEM_MASTER_ID_STORE_POINT_REVENGE_DARK { get; private set; }
	
	/// <summary>
	/// スタック可能アイテムのマスター番号・エメス・通常
	/// </summary>
	public static uint STACKED_ITEM_MASTER_ID_MONOLITH_NORMAL { get; private set; }
	
	/// <summary>
	/// スタック可能アイテムのマスター番号・エメス・期間限定（1）
	/// </summary>
	public static uint STACKED_ITEM_MASTER_ID_MONOLITH_LIMITED_1 { get; private set; }
	
	/// <summary>
	/// スタック可能アイテムのマスター番号・エメス・期間限定（2）
	/// </summary>
	public static uint STACKED_ITEM_MASTER_ID_MONOLITH_LIMITED_2 { get; private set; }
	
	/// <summary>
	/// スタック可能アイテムのマスター番号・エメス・期間限定（3）
	/// </summary>
	public static uint STACKED_ITEM_MASTER_ID_MONOLITH_LIMITED_3 { get; private set; }
	
	/// <summary>
	/// スタック可能アイテムのマスター番号・チケット（騎士）
	/// </summary>
	public static uint STACKED_ITEM_MASTER_ID_TICKET_KNIGHT { get; private set; }
	
	/// <summary>
	/// スタック可能アイテムのマスター番号・チケット（ヒーラー）
	/// </summary>
	public static uint STACKED_ITEM_MASTER_ID_TICKET_HEALER { get; private set; }
	
	/// <summary>
	/// スタック可能アイテムのマスター番号・チケット（ハンター）
	/// </summary>
	public static uint STACKED_ITEM_MASTER_ID_TICKET_HUNTER { get; private set; }
	
	/// <summary>
	/// スタック可能アイテムのマスター番号・チケット（ミックス）
	/// </summary>
	public static uint STACKED_ITEM_MASTER_ID_TICKET_MIX { get; private set; }
	
	/// <summary>
	/// スタック可能アイテムのマスター番号・鞄（武器）
	/// </summary>
	public static uint STACKED_ITEM_MASTER_ID_BAG_WEAPON { get; private set; }
	
	/// <summary>
	/// スタック可能アイテムのマスター番号・鞄（体）
	/// </summary>
	public static uint STACKED_ITEM_MASTER_ID_BAG_BODY { get; private set; }
	
	/// <summary>
	/// スタック可能アイテムのマスター番号・鞄（頭）
	/// </summary>
	public static uint STACKED_ITEM_MASTER_ID_BAG_HEAD { get; private set; }
	
	/// <summary>
	/// スタック可能アイテムのマスター番号・鞄（アクセサリ）
	/// </summary>
	public static uint STACKED_ITEM_MASTER_ID_BAG_ACCESSORY { get; private set; }
	
	/// <summary>
	/// スタック可能アイテムのマスター番号・鞄（アシスト）
	/// </summary>
	public static uint STACKED_ITEM_MASTER_ID_BAG_ASSIST { get; private set; }
	
	/// <summary>
	/// スタック可能アイテムのマスター番号・イベント攻略チケット（ヴェクターズ）
	/// </summary>
	public static uint STACKED_ITEM_MASTER_ID_EVENT_TICKET_REVENGE_TICKET { get; private set; }
	
	/// <summary>
	/// スタック可能アイテムの種別・金貨
	/// </summary>
	public static byte STACKED_ITEM_ITEM_TYPE_GOLD { get; private set; }
	
	/// <summary>
	/// スタック可能アイテムの種別・金貨袋
	/// </summary>
	public static byte STACKED_ITEM_ITEM_TYPE_GOLD_BAG { get; private set; }
	
	/// <summary>
	/// スタック可能アイテムの種別・無償石
	/// </summary>
	public static byte STACKED_ITEM_ITEM_TYPE_FREE_STONE { get; private set; }
	
	/// <summary>
	/// スタック可能アイテムの種別・WellCoinポイント
	/// </summary>
	public static byte STACKED_ITEM_ITEM_TYPE_STORE_POINT { get; private set; }
	
	/// <summary>
	/// スタック可能アイテムの種別・エメス・通常
	/// </summary>
	public static byte STACKED_ITEM_ITEM_TYPE_MONOLITH_NORMAL { get; private set; }
	
	/// <summary>
	/// スタック可能アイテムの種別・エメス・期間限定
	/// </summary>
	public static byte STACKED_ITEM_ITEM_TYPE_MONOLITH_LIMITED { get; private set; }
	
	/// <summary>
	/// スタック可能アイテムの種別・チケット
	/// </summary>
	public static byte STACKED_ITEM_ITEM_TYPE_TICKET { get; private set; }
	
	/// <summary>
	/// スタック可能アイテムの種別・装備枠解放アイテム
	/// </summary>
	public static byte STACKED_ITEM_ITEM_TYPE_ENABLE_SLOT_ITEM { get; private set; }
	
	/// <summary>
	/// スタック可能アイテムの種別・進化素材
	/// </summary>
	public static byte STACKED_ITEM_ITEM_TYPE_EVOLUTION_MATERIAL { get; private set; }
	
	/// <summary>
	/// スタック可能アイテムの種別・リセットジェム再生成用アイテム
	/// </summary>
	public static byte STACKED_ITEM_ITEM_TYPE_RESET_GEM_ITEM { get; private set; }
	
	/// <summary>
	/// スタック可能アイテムの種別・リベンジポイント
	/// </summary>
	public static byte STACKED_ITEM_ITEM_TYPE_REVENGE_POINT { get; private set; }
	
	/// <summary>
	/// スタック可能アイテムの種別・Vectars チケット
	/// </summary>
	public static byte STACKED_ITEM_ITEM_TYPE_EVENT_TICKET { get; private set; }
	
	/// <summary>
	/// アイテムの種別・剣
	/// </summary>
	public static byte ITEM_TYPE_SWORD { get; private set; }
	
	/// <summary>
	/// アイテムの種別・大剣
	/// </summary>
	public static byte ITEM_TYPE_GRAET_SWORD { get; private set; }
	
	/// <summary>
	/// アイテムの種別・大盾
	/// </summary>
	public static byte ITEM_TYPE_GRAET_SHIELD { get; private set; }
	
	/// <summary>
	/// アイテムの種別・双盾
	/// </summary>
	public static byte ITEM_TYPE_TWIN_SHIELD { get; private set; }
	
	/// <summary>
	/// アイテムの種別・杖
	/// </summary>
	public static byte ITEM_TYPE_STAFF { get; private set; }
	
	/// <summary>
	/// アイテムの種別・槍
	/// </summary>
	public static byte ITEM_TYPE_POLE { get; private set; }
	
	/// <summary>
	/// アイテムの種別・魔本
	/// </summary>
	public static byte ITEM_TYPE_BOOK { get; private set; }
	
	/// <summary>
	/// アイテムの種別・法弦
	/// </summary>
	public static byte ITEM_TYPE_LUTE { get; private set; }
	
	/// <summary>
	/// アイテムの種別・トロン
	/// </summary>
	public static byte ITEM_TYPE_BOW { get; private set; }
	
	/// <summary>
	/// アイテムの種別・サジタ
	/// </summary>
	public static byte ITEM_TYPE_LANCE { get; private set; }
	
	/// <summary>
	/// アイテムの種別・バルディックス
	/// </summary>
	public static byte ITEM_TYPE_AXE { get; private set; }
	
	/// <summary>
	/// アイテムの種別・ダチュラ
	/// </summary>
	public static byte ITEM_TYPE_TWIN_SWORD { get; private set; }
	
	/// <summary>
	/// アイテムの種別・重装備（頭部）
	/// </summary>
	public static byte ITEM_TYPE_HEAVY_HEAD { get; private set; }
	
	/// <summary>
	/// アイテムの種別・重装備（体）
	/// </summary>
	public static byte ITEM_TYPE_HEAVY_BODY { get; private set; }
	
	/// <summary>
	/// アイテムの種別・衣装備（頭部）
	/// </summary>
	public static byte ITEM_TYPE_CLOTH_HEAD { get; private set; }
	
	/// <summary>
	/// アイテムの種別・衣装備（体）
	/// </summary>
	public static byte ITEM_TYPE_CLOTH_BODY { get; private set; }
	
	/// <summary>
	/// アイテムの種別・軽装備（頭部）
	/// </summary>
	public static byte ITEM_TYPE_LIGHT_HEAD { get; private set; }
	
	/// <summary>
	/// アイテムの種別・軽装備（体）
	/// </summary>
	public static byte ITEM_TYPE_LIGHT_BODY { get; private set; }
	
	/// <summary>
	/// アイテムの種別・首飾り
	/// </summary>
	public static byte ITEM_TYPE_NECKLACE { get; private set; }
	
	/// <summary>
	/// アイテムの種別・耳飾り
	/// </summary>
	public static byte ITEM_TYPE_PIERCE { get; private set; }
	
	/// <summary>
	/// アイテムの種別・指輪
	/// </summary>
	public static byte ITEM_TYPE_RING { get; private set; }
	
	/// <summary>
	/// アイテムの種別・強化素材
	/// </summary>
	public static byte ITEM_TYPE_ENHANCE_MATERIAL { get; private set; }
	
	/// <summary>
	/// アイテムの種別・スキル強化素材
	/// </summary>
	public static byte ITEM_TYPE_SKILL_MATERIAL { get; private set; }
	
	/// <summary>
	/// アイテムの種別・進化素材
	/// </summary>
	public static byte ITEM_TYPE_EVOLUTION_MATERIAL { get; private set; }
	
	/// <summary>
	/// アイテムの種別・無料配布消化用アイテム
	/// </summary>
	public static byte ITEM_TYPE_FREE_CONSUMABLE { get; private set; }
	
	/// <summary>
	/// 強化を行う際に素材として同時に使用できる個数の上限
	/// </summary>
	public static byte ENHANCEMENT_MATERIAL_AMOUNT_MAXIMUM { get; private set; }
	
	/// <summary>
	/// 無償石を最大まで所持できる量
	/// </summary>
	public static uint CHARGED_STONE_MAXIMUM { get; private set; }
	
	/// <summary>
	/// プラットフォーム・iOS
	/// </summary>
	public static string PLATFORMS_IOS { get; private set; }
	
	/// <summary>
	/// プラットフォーム・Android
	/// </summary>
	public static string PLATFORMS_ANDROID { get; private set; }
	
	/// <summary>
	/// プラットフォーム・不明
	/// </summary>
	public static string PLATFORMS_UNKNOWN { get; private set; }
	
	/// <summary>
	/// 装備・デフォルトの部位スロット数・武器
	/// </summary>
	public static byte EQUIPMENT_DEFAULT_REGION_SLOTS_WEAPON { get; private set; }
	
	/// <summary>
	/// 装備・デフォルトの部位スロット数・頭
	/// </summary>
	public static byte EQUIPMENT_DEFAULT_REGION_SLOTS_HEAD { get; private set; }
	
	/// <summary>
	/// 装備・デフォルトの部位スロット数・体
	/// </summary>
	public static byte EQUIPMENT_DEFAULT_REGION_SLOTS_BODY { get; private set; }
	
	/// <summary>
	/// 装備・デフォルトの部位スロット数・アイテム（アクセサリ）
	/// </summary>
	public static byte EQUIPMENT_DEFAULT_REGION_SLOTS_ACCESSORY { get; private set; }
	
	/// <summary>
	/// 装備・デフォルトの部位スロット数・アシスト
	/// </summary>
	public static byte EQUIPMENT_DEFAULT_REGION_SLOTS_ASSIST { get; private set; }
	
	/// <summary>
	/// 装備・セットできる部位数
	/// </summary>
	public static byte EQUIPMENT_SET_SIZE { get; private set; }
	
	/// <summary>
	/// デバッグ機能のファイルパス
	/// </summary>
	public static string USER_DEBUG_FUNCTION_TOGGLE_FILE_PATH { get; private set; }
	
	/// <summary>
	/// ユーザ毎のギルド入会要請メッセージ上限数
	/// </summary>
	public static int USER_GUILD_MEMBERSHIP_REQUEST_MAXIMUM { get; private set; }
	
	/// <summary>
	/// ユーザ毎のギルド入会招待メッセージ上限数
	/// </summary>
	public static int USER_GUILD_MEMBERSHIP_INVITATION_MAXIMUM { get; private set; }
	
	/// <summary>
	/// キャラクタボイス・発話なし
	/// </summary>
	public static byte CHARACTER_VOICE_NONE { get; private set; }
	
	/// <summary>
	/// チュートリアルのマスタ用ステージ番号
	/// </summary>
	public static ushort TUTORIAL_MASTER_STAGE_ID { get; private set; }
	
	/// <summary>
	/// 初級のマスタ用ステージ番号
	/// </summary>
	public static ushort BASIC_TRAINING_MASTER_STAGE_ID { get; private set; }
	
	/// <summary>
	/// AL赤弁の穴のマスタ用ステージ番号
	/// </summary>
	public static ushort ADVANCED_LAHARL_MASTER_STAGE_ID { get; private set; }
	
	/// <summary>
	/// 仲間の親密度上限
	/// </summary>
	public static ushort FRIENDSHIP_MAXIMUM { get; private set; }
	
	/// <summary>
	/// ストーリーのネタバレ防止の依頼人名上限
	/// </summary>
	public static ushort BLOCKING_MAXIMUM { get; private set; }
	
	/// <summary>
	/// スキルの印カテゴリ・無
	/// </summary>
	public static byte SKILL_MARK_CATEGORY_NONE { get; private set; }
	
	/// <summary>
	/// スキルの印カテゴリ・斬
	/// </summary>
	public static byte SKILL_MARK_CATEGORY_SLASH { get; private set; }
	
	/// <summary>
	/// スキルの印カテゴリ・突
	/// </summary>
	public static byte SKILL_MARK_CATEGORY_SPEAR { get; private set; }
	
	/// <summary>
	/// スキルの印カテゴリ・打
	/// </summary>
	public static byte SKILL_MARK_CATEGORY_SMASH { get; private set; }
	
	/// <summary>
	/// スキルの印カテゴリ・回復
	/// </summary>
	public static byte SKILL_MARK_CATEGORY_HEAL { get; private set; }
	
	/// <summary>
	/// スキルの印カテゴリ・防御
	/// </summary>
	public static byte SKILL_MARK_CATEGORY_GUARD { get; private set; }
	
	/// <summary>
	/// スキルの印カテゴリ・状態異常
	/// </summary>
	public static byte SKILL_MARK_CATEGORY_ABNORMAL { get; private set; }
	
	/// <summary>
	/// スキルの印カテゴリ・バフ
	/// </summary>
	public static byte SKILL_MARK_CATEGORY_BUFF { get; private set; }
	
	/// <summary>
	/// スキルの印カテゴリ・デバフ
	/// </summary>
	public static byte SKILL_MARK_CATEGORY_DEBUFF { get; private set; }
	
	/// <summary>
	/// スキルの印カテゴリ・シールド
	/// </summary>
	public static byte SKILL_MARK_CATEGORY_SHIELD { get; private set; }
	
	/// <summary>
	/// スキルの印カテゴリ・継続回復
	/// </summary>
	public static byte SKILL_MARK_CATEGORY_HEAL_OVER_TIME { get; private set; }
	
	/// <summary>
	/// スキルの印カテゴリ・全体 斬
	/// </summary>
	public static byte SKILL_MARK_CATEGORY_SLASH_ALL { get; private set; }
	
	/// <summary>
	/// スキルの印カテゴリ・全体 突
	/// </summary>
	public static byte SKILL_MARK_CATEGORY_SPEAR_ALL { get; private set; }
	
	/// <summary>
	/// スキルの印カテゴリ・全体 打
	/// </summary>
	public static byte SKILL_MARK_CATEGORY_SMASH_ALL { get; private set; }
	
	/// <summary>
	/// スキルの印カテゴリ・蘇生
	/// </summary>
	public static byte SKILL_MARK_CATEGORY_REVIVAL { get; private set; }
	
	/// <summary>
	/// スキルの印カテゴリ・死亡強化
	/// </summary>
	public static byte SKILL_MARK_CATEGORY_VAPORIZE { get; private set; }
	
	/// <summary>
	/// スキルの印カテゴリ・攻撃バフ
	/// </summary>
	public static byte SKILL_MARK_CATEGORY_ATTACK_BUFF { get; private set; }
	
	/// <summary>
	/// スキルの印カテゴリ・効果リセット
	/// </summary>
	public static byte SKILL_MARK_CATEGORY_RESET { get; private set; }
	
	/// <summary>
	/// スキルの印カテゴリ・継続ダメージ
	/// </summary>
	public static byte SKILL_MARK_CATEGORY_DAMAGE_OVER_TIME { get; private set; }
	
	/// <summary>
	/// スキルの印カテゴリ・敵専用スキル
	/// </summary>
	public static byte SKILL_MARK_CATEGORY_MONSTER_SKILL { get; private set; }
	
	/// <summary>
	/// スキルの対象タイプ・なし
	/// </summary>
	public static byte SKILL_TARGET_TYPE_NONE { get; private set; }
	
	/// <summary>
	/// スキルの対象タイプ・(パーティー)味方
	/// </summary>
	public static byte SKILL_TARGET_TYPE_FRIEND_PARTY { get; private set; }
	
	/// <summary>
	/// スキルの対象タイプ・(レイド)味方
	/// </summary>
	public static byte SKILL_TARGET_TYPE_FRIEND_RAID { get; private set; }
	
	/// <summary>
	/// スキルの対象タイプ・(パーティー)敵
	/// </summary>
	public static byte SKILL_TARGET_TYPE_ENEMY_PARTY { get; private set; }
	
	/// <summary>
	/// スキルの対象タイプ・(レイド)敵
	/// </summary>
	public static byte SKILL_TARGET_TYPE_ENEMY_RAID { get; private set; }
	
	/// <summary>
	/// スキルの対象タイプ・単体
	/// </summary>
	public static byte SKILL_TARGET_TYPE_SINGLE { get; private set; }
	
	/// <summary>
	/// スキルの対象サブタイプ・ランダム
	/// </summary>
	public static byte SKILL_TARGET_SUB_TYPE_RANDOM { get; private set; }
	
	/// <summary>
	/// スキルの対象サブタイプ・自分
	/// </summary>
	public static byte SKILL_TARGET_SUB_TYPE_SELF { get; private set; }
	
	/// <summary>
	/// スキルの対象サブタイプ・守護者
	/// </summary>
	public static byte SKILL_TARGET_SUB_TYPE_KNIGHT { get; private set; }
	
	/// <summary>
	/// スキルの対象サブタイプ・癒術師
	/// </summary>
	public static byte SKILL_TARGET_SUB_TYPE_HEALER { get; private set; }
	
	/// <summary>
	/// スキルの対象サブタイプ・狩猟者
	/// </summary>
	public static byte SKILL_TARGET_SUB_TYPE_HUNTER { get; private set; }
	
	/// <summary>
	/// スキルの対象サブタイプ・HP割合が最少
	/// </summary>
	public static byte SKILL_TARGET_SUB_TYPE_HP_RATIO_MIN { get; private set; }
	
	/// <summary>
	/// スキルの対象サブタイプ・死亡
	/// </summary>
	public static byte SKILL_TARGET_SUB_TYPE_DEAD { get; private set; }
	
	/// <summary>
	/// スキルの対象サブタイプ・ボス
	/// </summary>
	public static byte SKILL_TARGET_SUB_TYPE_BOSS { get; private set; }
	
	/// <summary>
	/// スキルの対象サブタイプ・護衛
	/// </summary>
	public static byte SKILL_TARGET_SUB_TYPE_ZAKO { get; private set; }
	
	/// <summary>
	/// 敵キャラの特別タイプ・なし
	/// </summary>
	public static byte NPC_TYPE_NONE { get; private set; }
	
	/// <summary>
	/// 敵キャラの特別タイプ・ボス・本体
	/// </summary>
	public static byte NPC_TYPE_BOSS_BODY { get; private set; }
	
	/// <summary>
	/// 敵キャラの特別タイプ・ボス・部位
	/// </summary>
	public static byte NPC_TYPE_BOSS_REGION { get; private set; }
	
	/// <summary>
	/// 敵キャラの特別タイプ・ザコ・本体
	/// </summary>
	public static byte NPC_TYPE_LESSER_BODY { get; private set; }
	
	/// <summary>
	/// 敵キャラの特別タイプ・ボス・部位（控えあり）
	/// </summary>
	public static byte NPC_TYPE_BOSS_REGION_WITH_SPARE { get; private set; }
	
	/// <summary>
	/// 敵キャラの配置レーン・なし
	/// </summary>
	public static byte LANE_NONE { get; private set; }
	
	/// <summary>
	/// 敵キャラの配置レーン・中央
	/// </summary>
	public static byte LANE_CENTER { get; private set; }
	
	/// <summary>
	/// 敵キャラの配置レーン・左
	/// </summary>
	public static byte LANE_LEFT { get; private set; }
	
	/// <summary>
	/// 敵キャラの配置レーン・右
	/// </summary>
	public static byte LANE_RIGHT { get; private set; }
	
	/// <summary>
	/// 敵キャラの配置レーン・全体
	/// </summary>
	public static byte LANE_WHOLE { get; private set; }
	
	/// <summary>
	/// 敵キャラの配置レーン・左/中央
	/// </summary>
	public static byte LANE_CENTER_LEFT { get; private set; }
	
	/// <summary>
	/// 敵キャラの配置レーン・中央/右
	/// </summary>
	public static byte LANE_CENTER_RIGHT { get; private set; }
	
	/// <summary>
	/// 敵キャラの配置レーン・左/右
	/// </summary>
	public static byte LANE_LEFT_RIGHT { get; private set; }
	
	/// <summary>
	/// エラーコード・メンテナンス
	/// </summary>
	public static int ERROR_CODE_UNDER_MAINTENANCE { get; private set; }
	
	/// <summary>
	/// エラーコード・強化したアイテムが無効
	/// </summary>
	public static int ERROR_CODE_INVALID_BASE_ITEM { get; private set; }
	
	/// <summary>
	/// エラーコード・強化に使用するアイテムが無効
	/// </summary>
	public static int ERROR_CODE_INVALID_MATERIAL_ITEM { get; private set; }
	
	/// <summary>
	/// エラーコード・同じアイテムを強化素材・進化素材に指定できない
	/// </summary>
	public static int ERROR_CODE_BASE_ITEM_INCLUDE_MATERIAL_ITEMS { get; private set; }
	
	/// <summary>
	/// エラーコード・装備中のアイテムを素材に指定できない
	/// </summary>
	public static int ERROR_CODE_MATERIAL_ITEMS_INCLUDE_EQUIPPING_ITEM { get; private set; }
	
	/// <summary>
	/// エラーコード・強化したアイテムのレベルがカンストしている
	/// </summary>
	public static int ERROR_CODE_CANNOT_ENHANCABLE_FOR_MAX_LEVEL { get; private set; }
	
	/// <summary>
	/// エラーコード・強化に必要なゴールドが足りない
	/// </summary>
	public static int ERROR_CODE_LACK_OF_GOLD { get; private set; }
	
	/// <summary>
	/// エラーコード・対象のジュエルがない
	/// </summary>
	public static int ERROR_CODE_JEWEL_NOT_FOUND { get; private set; }
	
	/// <summary>
	/// エラーコード・対象のアイテムがない
	/// </summary>
	public static int ERROR_CODE_ITEM_NOT_FOUND { get; private set; }
	
	/// <summary>
	/// エラーコード・進化しようとしたアイテムのレベルがカンストしていない
	/// </summary>
	public static int ERROR_CODE_CANNOT_EVOLVE_FOR_NOT_MAX_LEVEL { get; private set; }
	
	/// <summary>
	/// エラーコード・進化に必要な素材が足りない
	/// </summary>
	public static int ERROR_CODE_LACK_OF_MATERIALS { get; private set; }
	
	/// <summary>
	/// エラーコード・進化先のアイテム指定が最終進化段階を越えている
	/// </summary>
	public static int ERROR_CODE_NOT_EXIST_NEXT_EVOLUTION_STAGE { get; private set; }
	
	/// <summary>
	/// エラーコード・指定したステージが存在しない
	/// </summary>
	public static int ERROR_CODE_STAGE_NOT_FOUND { get; private set; }
	
	/// <summary>
	/// エラーコード・指定したユーザーの作成に失敗
	/// </summary>
	public static int ERROR_CODE_CREATE_USER_FAILED { get; private set; }
	
	/// <summary>
	/// エラーコード・指定したユーザーが見つからない
	/// </summary>
	public static int ERROR_CODE_USER_NOT_FOUND { get; private set; }
	
	/// <summary>
	/// エラーコード・認証情報が不正
	/// </summary>
	public static int ERROR_CODE_AUTHENTICATE_FAILED { get; private set; }
	
	/// <summary>
	/// エラーコード・指定したルームが見つからない
	/// </summary>
	public static int ERROR_CODE_ROOM_NOT_FOUND { get; private set; }
	
	/// <summary>
	/// エラーコード・指定したルームは既に終了している
	/// </summary>
	public static int ERROR_CODE_ROOM_ALREADY_FINISHED { get; private set; }
	
	/// <summary>
	/// エラーコード・指定したユーザー（ID）は指定したルームのメンバーではない
	/// </summary>
	public static int ERROR_CODE_USER_NOT_MEMBER { get; private set; }
	
	/// <summary>
	/// エラーコード・ボス戦がまだ開始していないため指定した処理を行えない
	/// </summary>
	public static int ERROR_CODE_BOSS_NOT_START { get; private set; }
	
	/// <summary>
	/// エラーコード・指定したバトルの情報遷移の告知が有効期限切れ
	/// </summary>
	public static int ERROR_CODE_BATTLE_INFO_TIMEOUT { get; private set; }
	
	/// <summary>
	/// エラーコード・指定したバトルの情報遷移の告知が見つからない
	/// </summary>
	public static int ERROR_CODE_BATTLE_INFO_NOT_FOUND { get; private set; }
	
	/// <summary>
	/// エラーコード・バトルAPIで指定したターンが終了しているかキャンセルされた
	/// </summary>
	public static int ERROR_CODE_TURN_ALREADY_CHANGED { get; private set; }
	
	/// <summary>
	/// エラーコード・パラメータが不正
	/// </summary>
	public static int ERROR_CODE_INVALID_PARAMETERS { get; private set; }
	
	/// <summary>
	/// エラーコード・ターン終了処理の実行がタイムアウトした
	/// </summary>
	public static int ERROR_CODE_TURN_END_TIMEOUT { get; private set; }
	
	/// <summary>
	/// エラーコード・該当データの保存に失敗(別クライアントからのキャッシュ衝突や通信エラーなど)
	/// </summary>
	public static int ERROR_CODE_SAVE_FAILURE { get; private set; }
	
	/// <summary>
	/// エラーコード・指定した条件を満たすサーバがない
	/// </summary>
	public static int ERROR_CODE_JOINABLE_GMSV_NOT_FOUND { get; private set; }
	
	/// <summary>
	/// エラーコード・配布カウンタが既に加算されている
	/// </summary>
	public static int ERROR_CODE_ALREADY_DISTRIBUTED { get; private set; }
	
	/// <summary>
	/// エラーコード・バトルが終了していない
	/// </summary>
	public static int ERROR_CODE_ROOM_NOT_FINISHED { get; private set; }
	
	/// <summary>
	/// エラーコード・実行的に叩けるはずのAPIではない
	/// </summary>
	public static int ERROR_CODE_INVALID_API { get; private set; }
	
	/// <summary>
	/// エラーコード・未受け取りの報酬がある
	/// </summary>
	public static int ERROR_CODE_REWARD_NOT_RECEIVED { get; private set; }
	
	/// <summary>
	/// エラーコード・スタミナがMAXなので消費を伴う操作が指定できない
	/// </summary>
	public static int ERROR_CODE_STAMINA_MAX { get; private set; }
	
	/// <summary>
	/// エラーコード・石が足りない
	/// </summary>
	public static int ERROR_CODE_LACK_OF_STONE { get; private set; }
	
	/// <summary>
	/// エラーコード・エメスが足りない
	/// </summary>
	public static int ERROR_CODE_LACK_OF_MONOLITH { get; private set; }
	
	/// <summary>
	/// エラーコード・アイテムインベントリが溢れるので操作ができない
	/// </summary>
	public static int ERROR_CODE_INVENTORY_ITEM_FULL { get; private set; }
	
	/// <summary>
	/// エラーコード・制限を超えた交換操作を行おうとした
	/// </summary>
	public static int ERROR_CODE_LIMIT_EXCHANGE { get; private set; }
	
	/// <summary>
	/// エラーコード・クールタイムが経過していないため操作ができない
	/// </summary>
	public static int ERROR_CODE_COOL_TIME_NOT_PAST { get; private set; }
	
	/// <summary>
	/// エラーコード・WellCoinポイントが足りない
	/// </summary>
	public static int ERROR_CODE_LACK_OF_POINT { get; private set; }
	
	/// <summary>
	/// エラーコード・ゾーン移動対象ではないルームに移動しようとした
	/// </summary>
	public static int ERROR_CODE_CANNOT_MOVE_ROOM { get; private set; }
	
	/// <summary>
	/// エラーコード・ジュエルを装備しているアイテムを削除しようとした
	/// </summary>
	public static int ERROR_CODE_EQUIPPED_JEWEL { get; private set; }
	
	/// <summary>
	/// エラーコード・指定したソケット番号が無効
	/// </summary>
	public static int ERROR_CODE_INVALID_JEWEL_SOCKET { get; private set; }
	
	/// <summary>
	/// エラーコード・ジュエルを装備できないアイテムにジュエルを装備しようとした
	/// </summary>
	public static int ERROR_CODE_ITEM_CANNOT_EQUIP_JEWEL { get; private set; }
	
	/// <summary>
	/// エラーコード・指定したステージは現在プレイできない
	/// </summary>
	public static int ERROR_CODE_STAGE_NOT_ACTIVE { get; private set; }
	
	/// <summary>
	/// エラーコード・指定したステージのスタミナを満たしていない
	/// </summary>
	public static int ERROR_CODE_LACK_OF_STAMINA { get; private set; }
	
	/// <summary>
	/// エラーコード・指定したチャットチャンネルのマスタ定義上限人数オーバー
	/// </summary>
	public static int ERROR_CODE_CHANNEL_USER_FULL { get; private set; }
	
	/// <summary>
	/// エラーコード・指定されたリンクコードが存在しない
	/// </summary>
	public static int ERROR_CODE_LINK_ACCOUNT_NOT_FOUND { get; private set; }
	
	/// <summary>
	/// エラーコード・指定されたデバイスでの登録ができない
	/// </summary>
	public static int ERROR_CODE_DEVICE_UNKNOWN { get; private set; }
	
	/// <summary>
	/// エラーコード・ユーザがBAN中
	/// </summary>
	public static int ERROR_CODE_USER_BANNED { get; private set; }
	
	/// <summary>
	/// エラーコード・ユーザが指定されたステージに挑戦する力量がない
	/// </summary>
	public static int ERROR_CODE_USER_NOT_PROPER_TO_STAGE { get; private set; }
	
	/// <summary>
	/// エラーコード・復帰可能なバトルが存在
	/// </summary>
	public static int ERROR_CODE_RECOVERABLE_BATTLE_EXISTING { get; private set; }
	
	/// <summary>
	/// エラーコード・復帰確認
	/// </summary>
	public static int ERROR_CODE_CONFIRM_TO_RESTORE { get; private set; }
	
	/// <summary>
	/// エラーコード・報酬受け取り時にスタックアイテムの所持上限になる
	/// </summary>
	public static int ERROR_CODE_STACKED_ITEM_FULL { get; private set; }
	
	/// <summary>
	/// エラーコード・報酬が見つからない
	/// </summary>
	public static int ERROR_CODE_REWARD_NOT_FOUND { get; private set; }
	
	/// <summary>
	/// エラーコード・指定したミッションの挑戦状態になっていない
	/// </summary>
	public static int ERROR_CODE_MISSION_NOT_ACTIVE { get; private set; }
	
	/// <summary>
	/// エラーコード・指定された機能解放がされていない
	/// </summary>
	public static int ERROR_CODE_FEATURE_NOT_RELEASED { get; private set; }
	
	/// <summary>
	/// エラーコード・仲間の親密度が一杯で操作ができない
	/// </summary>
	public static int ERROR_CODE_FOLLOWER_FRIENDSHIP_IS_FULL { get; private set; }
	
	/// <summary>
	/// エラーコード・全員の準備ができておらず開始不能
	/// </summary>
	public static int ERROR_CODE_MEMBERS_NOT_READY { get; private set; }
	
	/// <summary>
	/// エラーコード・ルームが一杯で参加不能
	/// </summary>
	public static int ERROR_CODE_ROOM_IS_FULL { get; private set; }
	
	/// <summary>
	/// エラーコード・定数のバージョンが不正
	/// </summary>
	public static int ERROR_CODE_INVALID_CONSTANTS_VERSION { get; private set; }
	
	/// <summary>
	/// エラーコード・ストーリー進捗の閲覧制限が一杯で追加不能
	/// </summary>
	public static int ERROR_CODE_BLOCKING_IS_FULL { get; private set; }
	
	/// <summary>
	/// エラーコード・すでにギルドに加入している
	/// </summary>
	public static int ERROR_CODE_ALREADY_GUILD_MEMBER { get; private set; }
	
	/// <summary>
	/// エラーコード・重複するギルド名のギルドを登録しようとした
	/// </summary>
	public static int ERROR_CODE_DUPLICATE_GUILD_NAME { get; private set; }
	
	/// <summary>
	/// エラーコード・ギルドのオーナーではない
	/// </summary>
	public static int ERROR_CODE_NOT_GUILD_OWNER { get; private set; }
	
	/// <summary>
	/// エラーコード・ギルドメンバー上限を超過している
	/// </summary>
	public static int ERROR_CODE_GUILD_MEMBER_IS_FULL { get; private set; }
	
	/// <summary>
	/// エラーコード・送信しようとしたギルド入会要請メッセージがギルド側の上限を超過している
	/// </summary>
	public static int ERROR_CODE_GUILD_MEMBERSHIP_REQUEST_IS_FULL { get; private set; }
	
	/// <summary>
	/// エラーコード・送信しようとしたギルド入会要請メッセージがユーザ側の上限を超過している
	/// </summary>
	public static int ERROR_CODE_USER_MEMBERSHIP_REQUEST_IS_FULL { get; private set; }
	
	/// <summary>
	/// エラーコード・入会要請が許可されていないためギルドに加入できない
	/// </summary>
	public static int ERROR_CODE_GUILD_INITIATION_IS_DISABLED { get; private set; }
	
	/// <summary>
	/// エラーコード・送信しようとしたギルド入会招待メッセージがギルド側の上限を超過している
	/// </summary>
	public static int ERROR_CODE_GUILD_MEMBERSHIP_INVITATION_IS_FULL { get; private set; }
	
	/// <summary>
	/// エラーコード・送信しようとしたギルド入会招待メッセージがユーザ側の上限を超過している
	/// </summary>
	public static int ERROR_CODE_USER_MEMBERSHIP_INVITATION_IS_FULL { get; private set; }
	
	/// <summary>
	/// エラーコード・ギルドに加入していないため処理を続行できない
	/// </summary>
	public static int ERROR_CODE_NOT_GUILD_MEMBER { get; private set; }
	
	/// <summary>
	/// エラーコード・検索期間の日数を超過している
	/// </summary>
	public static int ERROR_CODE_EXCEEDED_LIMIT_OF_DAY { get; private set; }
	
	/// <summary>
	/// エラーコード・主人の親密度が一杯で操作ができない
	/// </summary>
	public static int ERROR_CODE_FOLLOWEE_FRIENDSHIP_IS_FULL { get; private set; }
	
	/// <summary>
	/// エラーコード・挑戦状態ではないアリーナに対して操作をしようとした
	/// </summary>
	public static int ERROR_CODE_ARENA_NOT_STARTED { get; private set; }
	
	/// <summary>
	/// エラーコード・復帰可能なアリーナ対戦が存在
	/// </summary>
	public static int ERROR_CODE_RECOVERABLE_ARENA_EXISTING { get; private set; }
	
	/// <summary>
	/// エラーコード・アリーナのキューが一杯
	/// </summary>
	public static int ERROR_CODE_QUEUE_IS_FULL { get; private set; }
	
	/// <summary>
	/// エラーコード・陳列可能な数の上限値
	/// </summary>
	public static int ERROR_CODE_RELEASE_LIMIT_IS_MAXIMUM { get; private set; }
	
	/// <summary>
	/// エラーコード・指定した所持数だけ持っていない
	/// </summary>
	public static int ERROR_CODE_LACK_OF_AMOUNT { get; private set; }
	
	/// <summary>
	/// エラーコード・出品していない陳列枠
	/// </summary>
	public static int ERROR_CODE_LINEUP_IS_NOT_SELLING { get; private set; }
	
	/// <summary>
	/// エラーコード・交換可能数が指定した対象分だけない
	/// </summary>
	public static int ERROR_CODE_REACHED_EXCHANGABLE_AMOUNT_LIMIT { get; private set; }
	
	/// <summary>
	/// エラーコード・メッセージの所持数が満杯
	/// </summary>
	public static int ERROR_CODE_REACHED_MESSAGE_CAPACITY { get; private set; }
	
	/// <summary>
	/// エラーコード・ジュエルの所持数が満杯
	/// </summary>
	public static int ERROR_CODE_INVENTORY_JEWEL_FULL { get; private set; }
	
	/// <summary>
	/// エラーコード・アリーナのキューが壊れている
	/// </summary>
	public static int ERROR_CODE_ARENA_QUEUE_BROKEN { get; private set; }
	
	/// <summary>
	/// エラーコード・親密度が見つからない
	/// </summary>
	public static int ERROR_CODE_NOT_FOUND_FRIENDSHIP_ERROR { get; private set; }
	
	/// <summary>
	/// エラーコード・フレンドの友情ポイント付与バグ対応
	/// </summary>
	public static int ERROR_CODE_FOLLOWER_FRIEND_IS_FULL { get; private set; }
	
	/// <summary>
	/// エラーコード・フレンドの友情ポイント付与バグ対応
	/// </summary>
	public static int ERROR_CODE_FOLLOWEE_FRIEND_IS_FULL { get; private set; }
	
	/// <summary>
	/// エラーコード・リベンジコインの所持数が条件を満たしていない
	/// </summary>
	public static int ERROR_CODE_REACHED_LOTTABLE_LIMIT { get; private set; }
	
	/// <summary>
	/// エラーコード・検査でアセットの文字数制限オーバーを検出した
	/// </summary>
	public static int ERROR_CODE_INCLUDING_INVALID_CHARACTERS { get; private set; }
	
	/// <summary>
	/// エラーコード・アリーナのプレイ可能済回数を超過している
	/// </summary>
	public static int ERROR_CODE_EXCEEDED_ARENA_PLAYABLE_LIMIT_OF_DAY { get; private set; }
	
	/// <summary>
	/// エラーコード・重複する引き継ぎのプロバイダ ＆ IDを登録しようとした
	/// </summary>
	public static int ERROR_CODE_DUPLICATE_LINK_AUTH_ID { get; private set; }
	
	/// <summary>
	/// エラーコード・指定した引き継ぎ先ユーザが存在しない
	/// </summary>
	public static int ERROR_CODE_DESTINATION_NOT_FOUND { get; private set; }
	
	/// <summary>
	/// エラーコード・売却不可アイテムを含めて売ろうとしている場合
	/// </summary>
	public static int ERROR_CODE_INCLUDE_CANNOT_SELLABLE { get; private set; }
	
	/// <summary>
	/// エラーコード・ボス出現中
	/// </summary>
	public static int ERROR_CODE_BOSS_STARTED { get; private set; }
	
	/// <summary>
	/// エラーコード・Linkアカウント登録済み
	/// </summary>
	public static int ERROR_CODE_LINK_ALREADY_REGISTERED { get; private set; }
	
	/// <summary>
	/// ガチャの回数・複数
	/// </summary>
	public static byte GACHA_MULTIPLE_NUM { get; private set; }
	
	/// <summary>
	/// ガチャの消費パス・エメス
	/// </summary>
	public static byte GACHA_CONSUME_MONOLITH { get; private set; }
	
	/// <summary>
	/// ガチャの消費パス・石
	/// </summary>
	public static byte GACHA_CONSUME_STONE { get; private set; }
	
	/// <summary>
	/// ガチャの表示タイプ・単発
	/// </summary>
	public static byte GACHA_VIEW_TYPE_SINGLE { get; private set; }
	
	/// <summary>
	/// ガチャの表示タイプ・複数（１０連）
	/// </summary>
	public static byte GACHA_VIEW_TYPE_MULTIPLE10 { get; private set; }
	
	/// <summary>
	/// ガチャの表示タイプ・ミックスガチャ用チケット
	/// </summary>
	public static byte GACHA_VIEW_TYPE_TICKET { get; private set; }
	
	/// <summary>
	/// ガチャの実行可能回数デフォルト値
	/// </summary>
	public static int GACHA_PLAYABLE_DEFAULT_TIMES { get; private set; }
	
	/// <summary>
	/// ガチャの実行可能回数最大値・エメス・単発
	/// </summary>
	public static int GACHA_PLAYABLE_MAX_TIMES_MONOLITH_SINGLE { get; private set; }
	
	/// <summary>
	/// ガチャの実行可能回数最大値・イベントガチャ(1)・単発
	/// </summary>
	public static int GACHA_PLAYABLE_MAX_TIMES_EVENT_1_SINGLE { get; private set; }
	
	/// <summary>
	/// ガチャの実行可能回数最大値・イベントガチャ(2)・単発
	/// </summary>
	public static int GACHA_PLAYABLE_MAX_TIMES_EVENT_2_SINGLE { get; private set; }
	
	/// <summary>
	/// ガチャの実行可能回数最大値・イベントガチャ(3)・単発
	/// </summary>
	public static int GACHA_PLAYABLE_MAX_TIMES_EVENT_3_SINGLE { get; private set; }
	
	/// <summary>
	/// ガチャタイプ・通常
	/// </summary>
	public static byte GACHA_TYPE_NORMAL { get; private set; }
	
	/// <summary>
	/// ガチャタイプ・ミックス
	/// </summary>
	public static byte GACHA_TYPE_MIX { get; private set; }
	
	/// <summary>
	/// ガチャタイプ・守護者
	/// </summary>
	public static byte GACHA_TYPE_KNIGHT { get; private set; }
	
	/// <summary>
	/// ガチャタイプ・癒術師
	/// </summary>
	public static byte GACHA_TYPE_HEALER { get; private set; }
	
	/// <summary>
	/// ガチャタイプ・狩猟者
	/// </summary>
	public static byte GACHA_TYPE_HUNTER { get; private set; }
	
	/// <summary>
	/// ガチャタイプ・キャンペーン(1)
	/// </summary>
	public static byte GACHA_TYPE_CAMPAIGN_1 { get; private set; }
	
	/// <summary>
	/// ガチャタイプ・キャンペーン(2)
	/// </summary>
	public static byte GACHA_TYPE_CAMPAIGN_2 { get; private set; }
	
	/// <summary>
	/// ガチャタイプ・キャンペーン(3)
	/// </summary>
	public static byte GACHA_TYPE_CAMPAIGN_3 { get; private set; }
	
	/// <summary>
	/// ガチャタイプ・イベント(1)
	/// </summary>
	public static byte GACHA_TYPE_EVENT_1 { get; private set; }
	
	/// <summary>
	/// ガチャタイプ・イベント(2)
	/// </summary>
	public static byte GACHA_TYPE_EVENT_2 { get; private set; }
	
	/// <summary>
	/// ガチャタイプ・イベント(3)
	/// </summary>
	public static byte GACHA_TYPE_EVENT_3 { get; private set; }
	
	/// <summary>
	/// ガチャタイプ・チュートリアル
	/// </summary>
	public static byte GACHA_TYPE_TUTORIAL { get; private set; }
	
	/// <summary>
	/// ガチャタイプ・キャンペーン(4)
	/// </summary>
	public static byte GACHA_TYPE_CAMPAIGN_4 { get; private set; }
	
	/// <summary>
	/// ガチャタイプ・イベント(4)
	/// </summary>
	public static byte GACHA_TYPE_EVENT_4 { get; private set; }
	
	/// <summary>
	/// ガチャタイプ・イベント(5)
	/// </summary>
	public static byte GACHA_TYPE_EVENT_5 { get; private set; }
	
	/// <summary>
	/// ガチャタイプ・イベント(6)
	/// </summary>
	public static byte GACHA_TYPE_EVENT_6 { get; private set; }
	
	/// <summary>
	/// ガチャタイプ・キャンペーン(5)
	/// </summary>
	public static byte GACHA_TYPE_CAMPAIGN_5 { get; private set; }
	
	/// <summary>
	/// ガチャタイプ・キャンペーン(6)
	/// </summary>
	public static byte GACHA_TYPE_CAMPAIGN_6 { get; private set; }
	
	/// <summary>
	/// ガチャタイプ・守護者・武器
	/// </summary>
	public static byte GACHA_TYPE_KNIGHT_WEAPON { get; private set; }
	
	/// <summary>
	/// ガチャタイプ・守護者・頭部アクセサリ
	/// </summary>
	public static byte GACHA_TYPE_KNIGHT_HEAD { get; private set; }
	
	/// <summary>
	/// ガチャタイプ・守護者・防具
	/// </summary>
	public static byte GACHA_TYPE_KNIGHT_BODY { get; private set; }
	
	/// <summary>
	/// ガチャタイプ・癒術師・武器
	/// </summary>
	public static byte GACHA_TYPE_HEALER_WEAPON { get; private set; }
	
	/// <summary>
	/// ガチャタイプ・癒術師・頭部アクセサリ
	/// </summary>
	public static byte GACHA_TYPE_HEALER_HEAD { get; private set; }
	
	/// <summary>
	/// ガチャタイプ・癒術師・防具
	/// </summary>
	public static byte GACHA_TYPE_HEALER_BODY { get; private set; }
	
	/// <summary>
	/// ガチャタイプ・狩猟者・武器
	/// </summary>
	public static byte GACHA_TYPE_HUNTER_WEAPON { get; private set; }
	
	/// <summary>
	/// ガチャタイプ・狩猟者・頭部アクセサリ
	/// </summary>
	public static byte GACHA_TYPE_HUNTER_HEAD { get; private set; }
	
	/// <summary>
	/// ガチャタイプ・狩猟者・防具
	/// </summary>
	public static byte GACHA_TYPE_HUNTER_BODY { get; private set; }
	
	/// <summary>
	/// ガチャタイプ・守護者キャンペーン（１）
	/// </summary>
	public static byte GACHA_TYPE_KNIGHT_CAMPAIGN_1 { get; private set; }
	
	/// <summary>
	/// ガチャタイプ・守護者キャンペーン（２）
	/// </summary>
	public static byte GACHA_TYPE_KNIGHT_CAMPAIGN_2 { get; private set; }
	
	/// <summary>
	/// ガチャタイプ・守護者キャンペーン（３）
	/// </summary>
	public static byte GACHA_TYPE_KNIGHT_CAMPAIGN_3 { get; private set; }
	
	/// <summary>
	/// ガチャタイプ・癒術師キャンペーン（１）
	/// </summary>
	public static byte GACHA_TYPE_HEALER_CAMPAIGN_1 { get; private set; }
	
	/// <summary>
	/// ガチャタイプ・癒術師キャンペーン（２）
	/// </summary>
	public static byte GACHA_TYPE_HEALER_CAMPAIGN_2 { get; private set; }
	
	/// <summary>
	/// ガチャタイプ・癒術師キャンペーン（３）
	/// </summary>
	public static byte GACHA_TYPE_HEALER_CAMPAIGN_3 { get; private set; }
	
	/// <summary>
	/// ガチャタイプ・狩猟者キャンペーン（１）
	/// </summary>
	public static byte GACHA_TYPE_HUNTER_CAMPAIGN_1 { get; private set; }
	
	/// <summary>
	/// ガチャタイプ・狩猟者キャンペーン（２）
	/// </summary>
	public static byte GACHA_TYPE_HUNTER_CAMPAIGN_2 { get; private set; }
	
	/// <summary>
	/// ガチャタイプ・狩猟者キャンペーン（３）
	/// </summary>
	public static byte GACHA_TYPE_HUNTER_CAMPAIGN_3 { get; private set; }
	
	/// <summary>
	/// ガチャタイプ・贈り物
	/// </summary>
	public static byte GACHA_TYPE_GIFT { get; private set; }
	
	/// <summary>
	/// ガチャ抽選タイプ・通常
	/// </summary>
	public static byte GACHA_LOTTERY_TYPE_NORMAL { get; private set; }
	
	/// <summary>
	/// ガチャ抽選タイプ・レア度4以上確定
	/// </summary>
	public static byte GACHA_LOTTERY_TYPE_GTEQ_TIER4 { get; private set; }
	
	/// <summary>
	/// ガチャ抽選タイプ・レア度5以上確定
	/// </summary>
	public static byte GACHA_LOTTERY_TYPE_GTEQ_TIER5 { get; private set; }
	
	/// <summary>
	/// ドロップカテゴリ・ステージクリア
	/// </summary>
	public static byte DROP_CATEGORY_STAGE_CLEAR { get; private set; }
	
	/// <summary>
	/// ドロップカテゴリ・領域破壊
	/// </summary>
	public static byte DROP_CATEGORY_REGION_DESTRUCTION { get; private set; }
	
	/// <summary>
	/// ドロップカテゴリ・ガチャ排出・通常
	/// </summary>
	public static byte DROP_CATEGORY_GACHA_NORMAL { get; private set; }
	
	/// <summary>
	/// ドロップカテゴリ・ガチャ排出・ミックス
	/// </summary>
	public static byte DROP_CATEGORY_GACHA_MIX { get; private set; }
	
	/// <summary>
	/// ドロップカテゴリ・ガチャ排出・キャンペーン（1）
	/// </summary>
	public static byte DROP_CATEGORY_GACHA_CAMPAIGN_1 { get; private set; }
	
	/// <summary>
	/// ドロップカテゴリ・ガチャ排出・キャンペーン（2）
	/// </summary>
	public static byte DROP_CATEGORY_GACHA_CAMPAIGN_2 { get; private set; }
	
	/// <summary>
	/// ドロップカテゴリ・ガチャ排出・キャンペーン（3）
	/// </summary>
	public static byte DROP_CATEGORY_GACHA_CAMPAIGN_3 { get; private set; }
	
	/// <summary>
	/// ドロップカテゴリ・ガチャ排出・キャンペーン（4）
	/// </summary>
	public static byte DROP_CATEGORY_GACHA_CAMPAIGN_4 { get; private set; }
	
	/// <summary>
	/// ドロップカテゴリ・ガチャ排出・キャンペーン（5）
	/// </summary>
	public static byte DROP_CATEGORY_GACHA_CAMPAIGN_5 { get; private set; }
	
	/// <summary>
	/// ドロップカテゴリ・ガチャ排出・キャンペーン（6）
	/// </summary>
	public static byte DROP_CATEGORY_GACHA_CAMPAIGN_6 { get; private set; }
	
	/// <summary>
	/// ドロップカテゴリ・ガチャ排出・イベント（1）
	/// </summary>
	public static byte DROP_CATEGORY_GACHA_EVENT_1 { get; private set; }
	
	/// <summary>
	/// ドロップカテゴリ・ガチャ排出・イベント（2）
	/// </summary>
	public static byte DROP_CATEGORY_GACHA_EVENT_2 { get; private set; }
	
	/// <summary>
	/// ドロップカテゴリ・ガチャ排出・イベント（3）
	/// </summary>
	public static byte DROP_CATEGORY_GACHA_EVENT_3 { get; private set; }
	
	/// <summary>
	/// ドロップカテゴリ・ガチャ排出・イベント（4）
	/// </summary>
	public static byte DROP_CATEGORY_GACHA_EVENT_4 { get; private set; }
	
	/// <summary>
	/// ドロップカテゴリ・ガチャ排出・イベント（5）
	/// </summary>
	public static byte DROP_CATEGORY_GACHA_EVENT_5 { get; private set; }
	
	/// <summary>
	/// ドロップカテゴリ・ガチャ排出・イベント（6）
	/// </summary>
	public static byte DROP_CATEGORY_GACHA_EVENT_6 { get; private set; }
	
	/// <summary>
	/// ドロップカテゴリ・ガチャ排出・チュートリアル
	/// </summary>
	public static byte DROP_CATEGORY_GACHA_TUTORIAL { get; private set; }
	
	/// <summary>
	/// ドロップカテゴリ・ガチャ排出・守護者・武器
	/// </summary>
	public static byte DROP_CATEGORY_GACHA_KNIGHT_WEAPON { get; private set; }
	
	/// <summary>
	/// ドロップカテゴリ・ガチャ排出・守護者・頭部アクセサリ
	/// </summary>
	public static byte DROP_CATEGORY_GACHA_KNIGHT_HEAD { get; private set; }
	
	/// <summary>
	/// ドロップカテゴリ・ガチャ排出・守護者・防具
	/// </summary>
	public static byte DROP_CATEGORY_GACHA_KNIGHT_BODY { get; private set; }
	
	/// <summary>
	/// ドロップカテゴリ・ガチャ排出・癒術師・武器
	/// </summary>
	public static byte DROP_CATEGORY_GACHA_HEALER_WEAPON { get; private set; }
	
	/// <summary>
	/// ドロップカテゴリ・ガチャ排出・癒術師・頭部アクセサリ
	/// </summary>
	public static byte DROP_CATEGORY_GACHA_HEALER_HEAD { get; private set; }
	
	/// <summary>
	/// ドロップカテゴリ・ガチャ排出・癒術師・防具
	/// </summary>
	public static byte DROP_CATEGORY_GACHA_HEALER_BODY { get; private set; }
	
	/// <summary>
	/// ドロップカテゴリ・ガチャ排出・狩猟者・武器
	/// </summary>
	public static byte DROP_CATEGORY_GACHA_HUNTER_WEAPON { get; private set; }
	
	/// <summary>
	/// ドロップカテゴリ・ガチャ排出・狩猟者・頭部アクセサリ
	/// </summary>
	public static byte DROP_CATEGORY_GACHA_HUNTER_HEAD { get; private set; }
	
	/// <summary>
	/// ドロップカテゴリ・ガチャ排出・狩猟者・防具
	/// </summary>
	public static byte DROP_CATEGORY_GACHA_HUNTER_BODY { get; private set; }
	
	/// <summary>
	/// ドロップカテゴリ・ガチャ排出・守護者キャンペーン（１）
	/// </summary>
	public static byte DROP_CATEGORY_GACHA_KNIGHT_CAMPAIGN_1 { get; private set; }
	
	/// <summary>
	/// ドロップカテゴリ・ガチャ排出・守護者キャンペーン（２）
	/// </summary>
	public static byte DROP_CATEGORY_GACHA_KNIGHT_CAMPAIGN_2 { get; private set; }
	
	/// <summary>
	/// ドロップカテゴリ・ガチャ排出・守護者キャンペーン（３）
	/// </summary>
	public static byte DROP_CATEGORY_GACHA_KNIGHT_CAMPAIGN_3 { get; private set; }
	
	/// <summary>
	/// ドロップカテゴリ・ガチャ排出・癒術師キャンペーン（１）
	/// </summary>
	public static byte DROP_CATEGORY_GACHA_HEALER_CAMPAIGN_1 { get; private set; }
	
	/// <summary>
	/// ドロップカテゴリ・ガチャ排出・癒術師キャンペーン（２）
	/// </summary>
	public static byte DROP_CATEGORY_GACHA_HEALER_CAMPAIGN_2 { get; private set; }
	
	/// <summary>
	/// ドロップカテゴリ・ガチャ排出・癒術師キャンペーン（３）
	/// </summary>
	public static byte DROP_CATEGORY_GACHA_HEALER_CAMPAIGN_3 { get; private set; }
	
	/// <summary>
	/// ドロップカテゴリ・ガチャ排出・狩猟者キャンペーン（１）
	/// </summary>
	public static byte DROP_CATEGORY_GACHA_HUNTER_CAMPAIGN_1 { get; private set; }
	
	/// <summary>
	/// ドロップカテゴリ・ガチャ排出・狩猟者キャンペーン（２）
	/// </summary>
	public static byte DROP_CATEGORY_GACHA_HUNTER_CAMPAIGN_2 { get; private set; }
	
	/// <summary>
	/// ドロップカテゴリ・ガチャ排出・狩猟者キャンペーン（３）
	/// </summary>
	public static byte DROP_CATEGORY_GACHA_HUNTER_CAMPAIGN_3 { get; private set; }
	
	/// <summary>
	/// ドロップカテゴリ・ガチャ排出・贈り物
	/// </summary>
	public static byte DROP_CATEGORY_GACHA_GIFT { get; private set; }
	
	/// <summary>
	/// チャットチャンネル・チャンネル単位のユーザ上限
	/// </summary>
	public static ushort CHAT_CHANNEL_USER_MAX { get; private set; }
	
	/// <summary>
	/// チャットチャンネル・ChannelID列挙上限
	/// </summary>
	public static ushort CHAT_CHANNEL_ID_MAX { get; private set; }
	
	/// <summary>
	/// チャットチャンネル・優先チャンネル表示数
	/// </summary>
	public static byte CHAT_CHANNEL_PRIOR_CHANNEL_NUM { get; private set; }
	
	/// <summary>
	/// 各種プリセットマスターにおいて、初期プリセットで設定するキャラクター群のID
	/// </summary>
	public static byte MASTER_PLAYER_PRESET_INITIAL_CHARACTER_GROUP_ID { get; private set; }
	
	/// <summary>
	/// ルームID・存在しないことを表す特殊な値
	/// </summary>
	public static uint ROOM_INVALID_ID { get; private set; }
	
	/// <summary>
	/// ルーム・GMSVごとのルーム数上限
	/// </summary>
	public static ushort ROOM_MAX_PER_GMSV { get; private set; }
	
	/// <summary>
	/// ルーム・有効期間 ※単位はminute
	/// </summary>
	public static ushort ROOM_VALID_PERIOD { get; private set; }
	
	/// <summary>
	/// バトル中断時のstart_type・自分で選択して開始した戦闘
	/// </summary>
	public static sbyte BATTLE_IN_PROGRESS_STARTED_BY_FREE { get; private set; }
	
	/// <summary>
	/// バトル中断時のstart_type・魔王の転送陣/ パーティープレイ経由で開始した戦闘
	/// </summary>
	public static sbyte BATTLE_IN_PROGRESS_STARTED_BY_PORTAL { get; private set; }
	
	/// <summary>
	/// バトル中断時のstart_type・アリーナもしくはリベンジバトルのマッチング経由で開始した戦闘
	/// </summary>
	public static sbyte BATTLE_IN_PROGRESS_STARTED_BY_ROULETTE { get; private set; }
	
	/// <summary>
	/// ポイントの種別のカテゴリ・ヒーロー
	/// </summary>
	public static byte STORE_POINT_CATEGORY_HERO { get; private set; }
	
	/// <summary>
	/// ポイントの種別のカテゴリ・ギルド
	/// </summary>
	public static byte STORE_POINT_CATEGORY_GUILD { get; private set; }
	
	/// <summary>
	/// ポイントの種別のカテゴリ・ＰｖＰ
	/// </summary>
	public static byte STORE_POINT_CATEGORY_PVP { get; private set; }
	
	/// <summary>
	/// 実行したステージの記録保持数
	/// </summary>
	public static int TEAM_HISTORY_MAXIMUM { get; private set; }
	
	/// <summary>
	/// ギルド・メンバー数の上限
	/// </summary>
	public static int GUILD_MEMBER_MAXIMUM { get; private set; }
	
	/// <summary>
	/// ギルド・入会要請メッセージの上限数
	/// </summary>
	public static int GUILD_MEMBERSHIP_REQUEST_MAXIMUM { get; private set; }
	
	/// <summary>
	/// ギルド・入会招待メッセージの上限数
	/// </summary>
	public static int GUILD_MEMBERSHIP_INVITATION_MAXIMUM { get; private set; }
	
	/// <summary>
	/// ギルド・直近加入退会グラフの日数の上限
	/// </summary>
	public static int GUILD_JOINING_LIMIT_OF_DAY_MAXIMUM { get; private set; }
	
	/// <summary>
	/// アイテム制限・ストーン消費数量
	/// </summary>
	public static int ITEM_LIMIT_STONE_USED_QUANTITY { get; private set; }
	
	/// <summary>
	/// アイテム制限・リリースアイテム数値
	/// </summary>
	public static int ITEM_LIMIT_RELEASE_QUANTITY { get; private set; }
	
	/// <summary>
	/// アイテム制限・交換できる戦利品の種別・アイテム
	/// </summary>
	public static string ABSTRACT_ITEM_TYPE_ITEM { get; private set; }
	
	/// <summary>
	/// アイテム制限・交換できる戦利品の種別・スタックアイテム
	/// </summary>
	public static string ABSTRACT_ITEM_TYPE_STACKED_ITEM { get; private set; }
	
	/// <summary>
	/// アイテム制限・交換できる戦利品の種別・ジュエル
	/// </summary>
	public static string ABSTRACT_ITEM_TYPE_JEWEL { get; private set; }
	
	/// <summary>
	/// 交換所交換・特別交換所
	/// </summary>
	public static int STORE_EXCHANGE_STORE_CATEGORY_SPECIAL { get; private set; }
	
	/// <summary>
	/// 交換所交換・アクセサリ交換所
	/// </summary>
	public static int STORE_EXCHANGE_STORE_CATEGORY_ACCESSORY { get; private set; }
	
	/// <summary>
	/// 交換所交換・アリーナ交換所
	/// </summary>
	public static int STORE_EXCHANGE_STORE_CATEGORY_ARENA { get; private set; }
	
	/// <summary>
	/// 交換所交換・ギルド交換所
	/// </summary>
	public static int STORE_EXCHANGE_STORE_CATEGORY_GUILD { get; private set; }
	
	/// <summary>
	/// 交換所交換・リベンジ交換所
	/// </summary>
	public static int STORE_EXCHANGE_STORE_CATEGORY_REVENGE { get; private set; }
	
	/// <summary>
	/// 交換所取引限度タイプ・無限
	/// </summary>
	public static int STORE_LIMIT_TYPE_UNLIMITED { get; private set; }
	
	/// <summary>
	/// 交換所取引限度タイプ・累計
	/// </summary>
	public static int STORE_LIMIT_TYPE_TOTAL { get; private set; }
	
	/// <summary>
	/// 交換所取引限度タイプ・毎日
	/// </summary>
	public static int STORE_LIMIT_TYPE_DAILY { get; private set; }
	
	/// <summary>
	/// 交換所取引限度タイプ・毎週
	/// </summary>
	public static int STORE_LIMIT_TYPE_WEEKLY { get; private set; }
	
	/// <summary>
	/// 交換所取引限度タイプ・毎月
	/// </summary>
	public static int STORE_LIMIT_TYPE_MONTHLY { get; private set; }
	
	/// <summary>
	/// 交換所・New Ribbon 新しい
	/// </summary>
	public static int STORE_RIBBON_NEW_RIBBON { get; private set; }
	
	/// <summary>
	/// 交換所・Hot Ribbon 人気
	/// </summary>
	public static int STORE_RIBBON_HOT_RIBBON { get; private set; }
	
	/// <summary>
	/// ショップカテゴリ・おまけ無し
	/// </summary>
	public static int STORE_STORE_CATEGORY_NO_BONUS { get; private set; }
	
	/// <summary>
	/// ショップカテゴリ・おまけ有り
	/// </summary>
	public static int STORE_STORE_CATEGORY_WITH_BONUS { get; private set; }
	
	/// <summary>
	/// ショップカテゴリ・限定品
	/// </summary>
	public static int STORE_STORE_CATEGORY_LIMITED { get; private set; }
	
	/// <summary>
	/// ミッションの報酬タイプ・アイテム
	/// </summary>
	public static byte MASTER_MISSION_REWARD_TYPE_ITEM { get; private set; }
	
	/// <summary>
	/// ミッションの報酬タイプ・スタックアイテム
	/// </summary>
	public static byte MASTER_MISSION_REWARD_TYPE_STACKED_ITEM { get; private set; }
	
	/// <summary>
	/// ミッションの報酬タイプ・ステージ開放
	/// </summary>
	public static byte MASTER_MISSION_REWARD_TYPE_STAGE_RELEASE { get; private set; }
	
	/// <summary>
	/// ミッションの報酬タイプ・キャラクター開放
	/// </summary>
	public static byte MASTER_MISSION_REWARD_TYPE_CHARACTER_RELEASE { get; private set; }
	
	/// <summary>
	/// ミッションの報酬タイプ・ガチャ開放
	/// </summary>
	public static byte MASTER_MISSION_REWARD_TYPE_GACHA_RELEASE { get; private set; }
	
	/// <summary>
	/// ミッションの報酬タイプ・ショップ開放
	/// </summary>
	public static byte MASTER_MISSION_REWARD_TYPE_SHOP_RELEASE { get; private set; }
	
	/// <summary>
	/// ミッションの報酬タイプ・メニュー開放
	/// </summary>
	public static byte MASTER_MISSION_REWARD_TYPE_MENU_RELEASE { get; private set; }
	
	/// <summary>
	/// ミッションの報酬タイプ・メッセージ開放
	/// </summary>
	public static byte MASTER_MISSION_REWARD_TYPE_MESSAGE_RELEASE { get; private set; }
	
	/// <summary>
	/// ミッションの報酬タイプ・詳細ページ開放
	/// </summary>
	public static byte MASTER_MISSION_REWARD_TYPE_USER_DETAIL_RELEASE { get; private set; }
	
	/// <summary>
	/// ミッションの報酬タイプ・コミュニティ
	/// </summary>
	public static byte MASTER_MISSION_REWARD_TYPE_COMMUNITY_RELEASE { get; private set; }
	
	/// <summary>
	/// ミッションの報酬タイプ・ロビー開放
	/// </summary>
	public static byte MASTER_MISSION_REWARD_TYPE_LOBI_RELEASE { get; private set; }
	
	/// <summary>
	/// ミッションの報酬タイプ・ログインボーナス開放
	/// </summary>
	public static byte MASTER_MISSION_REWARD_TYPE_LOGIN_BONUS_RELEASE { get; private set; }
	
	/// <summary>
	/// ミッションの報酬タイプ・ホーム画面表示
	/// </summary>
	public static byte MASTER_MISSION_REWARD_TYPE_HOME_VIEW_RELEASE { get; private set; }
	
	/// <summary>
	/// ミッションの報酬タイプ・依頼ページ開放
	/// </summary>
	public static byte MASTER_MISSION_REWARD_TYPE_QUEST_RELEASE { get; private set; }
	
	/// <summary>
	/// ミッションの報酬タイプ・ギルド開放
	/// </summary>
	public static byte MASTER_MISSION_REWARD_TYPE_GUILD_RELEASE { get; private set; }
	
	/// <summary>
	/// ミッションの報酬タイプ・アリーナ開放
	/// </summary>
	public static byte MASTER_MISSION_REWARD_TYPE_ARENA_RELEASE { get; private set; }
	
	/// <summary>
	/// ミッションの報酬タイプ・賭け開放
	/// </summary>
	public static byte MASTER_MISSION_REWARD_TYPE_BET_RELEASE { get; private set; }
	
	/// <summary>
	/// ミッションの報酬タイプ・おすすめページ開放
	/// </summary>
	public static byte MASTER_MISSION_REWARD_TYPE_SUGGEST_OFF { get; private set; }
	
	/// <summary>
	/// ミッションの報酬タイプ・戦利品の並び替え開放
	/// </summary>
	public static byte MASTER_MISSION_REWARD_TYPE_SHUFFLE_RELEASE { get; private set; }
	
	/// <summary>
	/// ミッションの報酬タイプ・スキルレベルアップ開放
	/// </summary>
	public static byte MASTER_MISSION_REWARD_TYPE_CASS_RELEASE { get; private set; }
	
	/// <summary>
	/// ミッションの報酬タイプ・はじめてのミッションページ「閉じる」ボタン表示
	/// </summary>
	public static byte MASTER_MISSION_REWARD_TYPE_NEWBIE_NAVIGATION_OFF { get; private set; }
	
	/// <summary>
	/// ミッションの報酬タイプ・ファーストクリアミッションページ「閉じる」ボタン非表示
	/// </summary>
	public static byte MASTER_MISSION_REWARD_TYPE_GROWTH_QUEST_NAVIGATION_ON { get; private set; }
	
	/// <summary>
	/// ミッションの報酬タイプ・ファーストクリアミッションページ「閉じる」ボタン表示
	/// </summary>
	public static byte MASTER_MISSION_REWARD_TYPE_GROWTH_QUEST_NAVIGATION_OFF { get; private set; }
	
	/// <summary>
	/// ミッションの報酬タイプ・リベンジクエスト開放
	/// </summary>
	public static byte MASTER_MISSION_REWARD_TYPE_REVENGE_RELEASE { get; private set; }
	
	/// <summary>
	/// ミッションの報酬タイプ・ルーレットマッチング開放
	/// </summary>
	public static byte MASTER_MISSION_REWARD_TYPE_ROULETTE_MATCHING_RELEASE { get; private set; }
	
	/// <summary>
	/// ミッションの報酬タイプ・モーダル同意
	/// </summary>
	public static byte MASTER_MISSION_REWARD_TYPE_AGREE_MODAL { get; private set; }
	
	/// <summary>
	/// ミッションの報酬タイプ・モーダル受諾（不許可時処理あり）
	/// </summary>
	public static byte MASTER_MISSION_REWARD_TYPE_AGREE_OR_DECLINE_MODAL { get; private set; }
	
	/// <summary>
	/// ミッションの条件タイプ・即でミッション・アカウント連携
	/// </summary>
	public static byte MASTER_MISSION_CONDITION_TYPE_INSTANT_MISSIONS_ACCOUNT_LINKAGE { get; private set; }
	
	/// <summary>
	/// ミッションの条件タイプ・即でミッション・ストアレビュー
	/// </summary>
	public static byte MASTER_MISSION_CONDITION_TYPE_INSTANT_MISSIONS_STORE_REVIEW { get; private set; }
	
	/// <summary>
	/// ミッションの条件タイプ・即でミッション・lobi参加
	/// </summary>
	public static byte MASTER_MISSION_CONDITION_TYPE_INSTANT_MISSIONS_LOBI_ENTRY { get; private set; }
	
	/// <summary>
	/// ミッションの条件タイプ・即でミッション・SNS連携
	/// </summary>
	public static byte MASTER_MISSION_CONDITION_TYPE_INSTANT_MISSIONS_SEMIPRO_CONNECTED_SNS { get; private set; }
	
	/// <summary>
	/// キャンペーンの種別・戦利品の強化に必要なゴールドの割引
	/// </summary>
	public static byte CAMPAIGN_ITEM_ENHANCING_CONSUMPTION_GOLD_DISCOUNT { get; private set; }
	
	/// <summary>
	/// キャンペーンの種別・戦利品の進化に必要なゴールドの割引
	/// </summary>
	public static byte CAMPAIGN_ITEM_EVOLVING_CONSUMPTION_GOLD_DISCOUNT { get; private set; }
	
	/// <summary>
	/// キャンペーンの種別・ジュエルの強化に必要なゴールドの割引
	/// </summary>
	public static byte CAMPAIGN_JEWEL_ENHANCING_CONSUMPTION_GOLD_DISCOUNT { get; private set; }
	
	/// <summary>
	/// キャンペーンの種別・ゲットする経験値の増加
	/// </summary>
	public static byte CAMPAIGN_GAIN_EXP_UP { get; private set; }
	
	/// <summary>
	/// キャンペーンの種別・ゲットするゴールドの増加
	/// </summary>
	public static byte CAMPAIGN_GAIN_GOLD_UP { get; private set; }
	
	/// <summary>
	/// キャンペーンの種別・ジュエルの強化に成功する確率の上昇
	/// </summary>
	public static byte CAMPAIGN_GEM_ENHANCEMENT_RATE_UP { get; private set; }
	
	/// <summary>
	/// キャンペーンの種別・アイテムの強化に使用する戦利品の経験値の上昇
	/// </summary>
	public static byte CAMPAIGN_ITEM_ENHANCEMENT_EXP_UP { get; private set; }
	
	/// <summary>
	/// キャンペーンの種別・領域破壊報酬上昇
	/// </summary>
	public static byte CAMPAIGN_REGION_BREAK_REWARD_QUANTITY_UP { get; private set; }
	
	/// <summary>
	/// キャンペーンの種別・スキルレベルアップに成功する確率の上昇
	/// </summary>
	public static byte CAMPAIGN_SKILL_LEVEL_UP_RATE_UP { get; private set; }
	
	/// <summary>
	/// キャンペーンの種別・スタミナの消費量の削減
	/// </summary>
	public static byte CAMPAIGN_STAMINA_COST_DISCOUNT { get; private set; }
	
	/// <summary>
	/// イベントバナーの表示位置・ホーム画面左上
	/// </summary>
	public static byte EVENT_BANNER_VIEW_LOCATION_HOME_TOP_LEFT { get; private set; }
	
	/// <summary>
	/// ログインボーナスの報酬の種別・通常
	/// </summary>
	public static byte LOGIN_BONUS_SCHEDULE_BONUS_TYPE_REGULAR { get; private set; }
	
	/// <summary>
	/// ログインボーナスの報酬の種別・感謝
	/// </summary>
	public static byte LOGIN_BONUS_SCHEDULE_BONUS_TYPE_CAMPAIGN { get; private set; }
	
	/// <summary>
	/// バージョン
	/// </summary>
	public static string VERSION { get; private set; }
	
	
	/// <summary>
	/// 定数の値をセットするメソッド
	/// 通信で入手した値を限定的にこのメソッドだけ利用
	/// </summary>
	/// <param name='constants'>
	/// 変換テーブルが入ったリスト
	/// </param>
	public static void Set( List<LANRIVEX.Api.ConstantInteger> constants ) {
		// Tally of list entries whose key matched a case below; it is used only for the check
		// after the loop. It counts matched entries, not distinct keys, so a key that appears
		// twice adds 2 here, and the second value overwrites the first.
		int count = 0;

		// A null list makes the foreach throw NullReferenceException before any property changes.
		// An empty list changes nothing, leaves count at 0, and so reaches the error log. Entry
		// order only matters for repeated keys, where the later entry wins.
		foreach( var constant in constants ) {
			// A switch on a string compares ordinally and case-sensitively, so "Job.Knight" or a
			// key with a trailing space falls to default. A null Key matches no case and also goes
			// to default. A null element in the list makes constant.Key throw partway through, and
			// the properties assigned from earlier entries keep their new values.
			switch ( constant.Key ) {
			// The five schedule limit types are stored as int with no narrowing, so the full value
			// arrives unchanged. Code that tests a schedule's limit type against these properties
			// picks up whatever numbers the server sent, rather than numbers fixed in the client.
			case "schedule.limit_type.unlimited":
				// Value is assigned to an int property without a cast, so its type must convert to
				// int implicitly. That bounds every value handled in this overload to the int
				// range.
				SCHEDULE_LIMIT_TYPE_UNLIMITED = constant.Value;
				count += 1;
				break;
			case "schedule.limit_type.total":
				SCHEDULE_LIMIT_TYPE_TOTAL = constant.Value;
				count += 1;
				break;
			case "schedule.limit_type.daily":
				SCHEDULE_LIMIT_TYPE_DAILY = constant.Value;
				count += 1;
				break;
			case "schedule.limit_type.weekly":
				SCHEDULE_LIMIT_TYPE_WEEKLY = constant.Value;
				count += 1;
				break;
			case "schedule.limit_type.monthly":
				SCHEDULE_LIMIT_TYPE_MONTHLY = constant.Value;
				count += 1;
				break;
			// The job codes are narrowed with (byte). In C#'s default unchecked context this keeps
			// the low 8 bits: 300 becomes 44, −1 becomes 255, and 0 to 255 pass through unchanged.
			// If the build enables overflow checking, an out-of-range value throws
			// OverflowException instead, ending the loop early.
			case "job.knight":
				JOB_KNIGHT = (byte) constant.Value;
				count += 1;
				break;
			case "job.healer":
				JOB_HEALER = (byte) constant.Value;
				count += 1;
				break;
			case "job.hunter":
				JOB_HUNTER = (byte) constant.Value;
				count += 1;
				break;
			// The five region codes use the same byte narrowing as the job codes. They are plain
			// properties, separate from the per-item .region properties set further down. Whether
			// those per-item values equal one of these codes depends only on what the server
			// sends; nothing here checks it.
			case "region.weapon":
				REGION_WEAPON = (byte) constant.Value;
				count += 1;
				break;
			case "region.head":
				REGION_HEAD = (byte) constant.Value;
				count += 1;
				break;
			case "region.body":
				REGION_BODY = (byte) constant.Value;
				count += 1;
				break;
			case "region.accessory":
				REGION_ACCESSORY = (byte) constant.Value;
				count += 1;
				break;
			case "region.assist":
				REGION_ASSIST = (byte) constant.Value;
				count += 1;
				break;
			// The three stamina settings are bytes, so anything above 255 wraps: 256 becomes 0 and
			// 260 becomes 4. According to the property docs, heal and interval are in minutes,
			// which limits the interval to at most 255 minutes as stored.
			case "stamina.heal":
				STAMINA_HEAL = (byte) constant.Value;
				count += 1;
				break;
			case "stamina.interval":
				STAMINA_INTERVAL = (byte) constant.Value;
				count += 1;
				break;
			// The initial stamina maximum is also a byte. A server value of 255 is the largest
			// that survives unchanged.
			case "stamina.max.initial_value":
				STAMINA_MAX_INITIAL_VALUE = (byte) constant.Value;
				count += 1;
				break;
			// The two arena member limits are bytes, one for a matching group and one for the
			// queue. They are stored independently, and nothing here relates the group size to the
			// queue size.
			case "arena.matching_group.member_limit":
				ARENA_MATCHING_GROUP_MEMBER_LIMIT = (byte) constant.Value;
				count += 1;
				break;
			case "arena.queue.member_limit":
				ARENA_QUEUE_MEMBER_LIMIT = (byte) constant.Value;
				count += 1;
				break;
			// The arena rate bounds are narrowed with (ushort), which unchecked keeps the low 16
			// bits. For example, 70000 − 65536 = 4464, and −5 becomes 65531. The upper and lower
			// limits come from separate keys, and nothing here checks that lower is at most upper.
			case "arena.rate.upper_limit":
				ARENA_RATE_UPPER_LIMIT = (ushort) constant.Value;
				count += 1;
				break;
			case "arena.rate.lower_limit":
				ARENA_RATE_LOWER_LIMIT = (ushort) constant.Value;
				count += 1;
				break;
			// The message-holding maximum is a ushort, so counts up to 65535 survive the narrowing
			// unchanged.
			case "message.maximum":
				MESSAGE_MAXIMUM = (ushort) constant.Value;
				count += 1;
				break;
			// The initial inventory size and the unit by which it grows are separate ushort
			// properties. Any total such as initial plus n units is computed elsewhere, if at all;
			// this method only stores the two numbers.
			case "item.inventory.initial_size":
				ITEM_INVENTORY_INITIAL_SIZE = (ushort) constant.Value;
				count += 1;
				break;
			case "item.inventory.releasable_size":
				ITEM_INVENTORY_RELEASABLE_SIZE = (ushort) constant.Value;
				count += 1;
				break;
			// Seven item rarity codes, from n through ll plus unknown. Each is narrowed to byte,
			// and a key is counted even if its value repeats another rarity's value.
			case "item.rarity.n":
				ITEM_RARITY_N = (byte) constant.Value;
				count += 1;
				break;
			case "item.rarity.hn":
				ITEM_RARITY_HN = (byte) constant.Value;
				count += 1;
				break;
			case "item.rarity.r":
				ITEM_RARITY_R = (byte) constant.Value;
				count += 1;
				break;
			case "item.rarity.sr":
				ITEM_RARITY_SR = (byte) constant.Value;
				count += 1;
				break;
			case "item.rarity.l":
				ITEM_RARITY_L = (byte) constant.Value;
				count += 1;
				break;
			case "item.rarity.ll":
				ITEM_RARITY_LL = (byte) constant.Value;
				count += 1;
				break;
			// The unknown rarity is its own key. Leaving it out of the server list leaves
			// ITEM_RARITY_UNKNOWN at its previous value, 0 on first use, and lowers the tally by
			// one.
			case "item.rarity.unknown":
				ITEM_RARITY_UNKNOWN = (byte) constant.Value;
				count += 1;
				break;
			// Item master ids are narrowed with (uint). Non-negative values pass through
			// unchanged, and unchecked a negative one wraps: −1 becomes 4294967295.
			case "item.master_id.skill_level_up_material_n":
				ITEM_MASTER_ID_SKILL_LEVEL_UP_MATERIAL_N = (uint) constant.Value;
				count += 1;
				break;
			// The key ends in "unknown_2" and must match the server's key letter for letter, like
			// every case label here.
			case "item.master_id.skill_level_up_material_unknown_2":
				ITEM_MASTER_ID_SKILL_LEVEL_UP_MATERIAL_UNKNOWN_2 = (uint) constant.Value;
				count += 1;
				break;
			// Four main-category codes for items. Each is narrowed to byte and counted once.
			case "item.main_category.equipment":
				ITEM_MAIN_CATEGORY_EQUIPMENT = (byte) constant.Value;
				count += 1;
				break;
			case "item.main_category.enhancement_material":
				ITEM_MAIN_CATEGORY_ENHANCEMENT_MATERIAL = (byte) constant.Value;
				count += 1;
				break;
			case "item.main_category.sale_material":
				ITEM_MAIN_CATEGORY_SALE_MATERIAL = (byte) constant.Value;
				count += 1;
				break;
			case "item.main_category.skill_level_up_material":
				ITEM_MAIN_CATEGORY_SKILL_LEVEL_UP_MATERIAL = (byte) constant.Value;
				count += 1;
				break;
			// Each equipment kind arrives as three keys ending in .code, .job and .region, stored
			// in three byte properties. Each key is counted on its own, so one equipment kind
			// contributes 3 to the tally, and a server that omits only the .job key leaves that
			// one property stale.
			case "item.equipment_category.sword.code":
				ITEM_EQUIPMENT_CATEGORY_SWORD_CODE = (byte) constant.Value;
				count += 1;
				break;
			case "item.equipment_category.sword.job":
				ITEM_EQUIPMENT_CATEGORY_SWORD_JOB = (byte) constant.Value;
				count += 1;
				break;
			case "item.equipment_category.sword.region":
				ITEM_EQUIPMENT_CATEGORY_SWORD_REGION = (byte) constant.Value;
				count += 1;
				break;
			// The keys and properties spell "graet". A case label changed to any other spelling
			// would no longer match the server key, would fall to default, and would lower the
			// tally by one.
			case "item.equipment_category.graet_sword.code":
				ITEM_EQUIPMENT_CATEGORY_GRAET_SWORD_CODE = (byte) constant.Value;
				count += 1;
				break;
			case "item.equipment_category.graet_sword.job":
				ITEM_EQUIPMENT_CATEGORY_GRAET_SWORD_JOB = (byte) constant.Value;
				count += 1;
				break;
			case "item.equipment_category.graet_sword.region":
				ITEM_EQUIPMENT_CATEGORY_GRAET_SWORD_REGION = (byte) constant.Value;
				count += 1;
				break;
			// The graet_shield triple follows the same code/job/region pattern. Its values are
			// stored apart from the graet_sword ones, even if the server sends identical numbers.
			case "item.equipment_category.graet_shield.code":
				ITEM_EQUIPMENT_CATEGORY_GRAET_SHIELD_CODE = (byte) constant.Value;
				count += 1;
				break;
			case "item.equipment_category.graet_shield.job":
				ITEM_EQUIPMENT_CATEGORY_GRAET_SHIELD_JOB = (byte) constant.Value;
				count += 1;
				break;
			case "item.equipment_category.graet_shield.region":
				ITEM_EQUIPMENT_CATEGORY_GRAET_SHIELD_REGION = (byte) constant.Value;
				count += 1;
				break;
			// The twin_shield triple. Case order inside the switch has no effect on matching; only
			// the exact key text matters.
			case "item.equipment_category.twin_shield.code":
				ITEM_EQUIPMENT_CATEGORY_TWIN_SHIELD_CODE = (byte) constant.Value;
				count += 1;
				break;
			case "item.equipment_category.twin_shield.job":
				ITEM_EQUIPMENT_CATEGORY_TWIN_SHIELD_JOB = (byte) constant.Value;
				count += 1;
				break;
			case "item.equipment_category.twin_shield.region":
				ITEM_EQUIPMENT_CATEGORY_TWIN_SHIELD_REGION = (byte) constant.Value;
				count += 1;
				break;
			// The staff triple, stored in three byte properties like the other equipment kinds.
			case "item.equipment_category.staff.code":
				ITEM_EQUIPMENT_CATEGORY_STAFF_CODE = (byte) constant.Value;
				count += 1;
				break;
			case "item.equipment_category.staff.job":
				ITEM_EQUIPMENT_CATEGORY_STAFF_JOB = (byte) constant.Value;
				count += 1;
				break;
			case "item.equipment_category.staff.region":
				ITEM_EQUIPMENT_CATEGORY_STAFF_REGION = (byte) constant.Value;
				count += 1;
				break;
			// The pole triple. An out-of-range value wraps like the others, for example 511
			// becomes 255.
			case "item.equipment_category.pole.code":
				ITEM_EQUIPMENT_CATEGORY_POLE_CODE = (byte) constant.Value;
				count += 1;
				break;
			case "item.equipment_category.pole.job":
				ITEM_EQUIPMENT_CATEGORY_POLE_JOB = (byte) constant.Value;
				count += 1;
				break;
			case "item.equipment_category.pole.region":
				ITEM_EQUIPMENT_CATEGORY_POLE_REGION = (byte) constant.Value;
				count += 1;
				break;
			// The book triple, narrowed to byte.
			case "item.equipment_category.book.code":
				ITEM_EQUIPMENT_CATEGORY_BOOK_CODE = (byte) constant.Value;
				count += 1;
				break;
			case "item.equipment_category.book.job":
				ITEM_EQUIPMENT_CATEGORY_BOOK_JOB = (byte) constant.Value;
				count += 1;
				break;
			case "item.equipment_category.book.region":
				ITEM_EQUIPMENT_CATEGORY_BOOK_REGION = (byte) constant.Value;
				count += 1;
				break;
			// The lute triple, narrowed to byte.
			case "item.equipment_category.lute.code":
				ITEM_EQUIPMENT_CATEGORY_LUTE_CODE = (byte) constant.Value;
				count += 1;
				break;
			case "item.equipment_category.lute.job":
				ITEM_EQUIPMENT_CATEGORY_LUTE_JOB = (byte) constant.Value;
				count += 1;
				break;
			case "item.equipment_category.lute.region":
				ITEM_EQUIPMENT_CATEGORY_LUTE_REGION = (byte) constant.Value;
				count += 1;
				break;
			// The bow triple, narrowed to byte.
			case "item.equipment_category.bow.code":
				ITEM_EQUIPMENT_CATEGORY_BOW_CODE = (byte) constant.Value;
				count += 1;
				break;
			case "item.equipment_category.bow.job":
				ITEM_EQUIPMENT_CATEGORY_BOW_JOB = (byte) constant.Value;
				count += 1;
				break;
			case "item.equipment_category.bow.region":
				ITEM_EQUIPMENT_CATEGORY_BOW_REGION = (byte) constant.Value;
				count += 1;
				break;
			// The lance triple, narrowed to byte.
			case "item.equipment_category.lance.code":
				ITEM_EQUIPMENT_CATEGORY_LANCE_CODE = (byte) constant.Value;
				count += 1;
				break;
			case "item.equipment_category.lance.job":
				ITEM_EQUIPMENT_CATEGORY_LANCE_JOB = (byte) constant.Value;
				count += 1;
				break;
			case "item.equipment_category.lance.region":
				ITEM_EQUIPMENT_CATEGORY_LANCE_REGION = (byte) constant.Value;
				count += 1;
				break;
			// The axe triple, narrowed to byte.
			case "item.equipment_category.axe.code":
				ITEM_EQUIPMENT_CATEGORY_AXE_CODE = (byte) constant.Value;
				count += 1;
				break;
			case "item.equipment_category.axe.job":
				ITEM_EQUIPMENT_CATEGORY_AXE_JOB = (byte) constant.Value;
				count += 1;
				break;
			case "item.equipment_category.axe.region":
				ITEM_EQUIPMENT_CATEGORY_AXE_REGION = (byte) constant.Value;
				count += 1;
				break;
			// The twin_sword triple closes the weapon-style equipment keys. The next keys cover
			// head and body armor.
			case "item.equipment_category.twin_sword.code":
				ITEM_EQUIPMENT_CATEGORY_TWIN_SWORD_CODE = (byte) constant.Value;
				count += 1;
				break;
			case "item.equipment_category.twin_sword.job":
				ITEM_EQUIPMENT_CATEGORY_TWIN_SWORD_JOB = (byte) constant.Value;
				count += 1;
				break;
			case "item.equipment_category.twin_sword.region":
				ITEM_EQUIPMENT_CATEGORY_TWIN_SWORD_REGION = (byte) constant.Value;
				count += 1;
				break;
			// The heavy_head triple. Head and body variants of the same armor class are separate
			// keys and separate properties, so each half can be updated on its own.
			case "item.equipment_category.heavy_head.code":
				ITEM_EQUIPMENT_CATEGORY_HEAVY_HEAD_CODE = (byte) constant.Value;
				count += 1;
				break;
			case "item.equipment_category.heavy_head.job":
				ITEM_EQUIPMENT_CATEGORY_HEAVY_HEAD_JOB = (byte) constant.Value;
				count += 1;
				break;
			case "item.equipment_category.heavy_head.region":
				ITEM_EQUIPMENT_CATEGORY_HEAVY_HEAD_REGION = (byte) constant.Value;
				count += 1;
				break;
			// The heavy_body triple, stored separately from the heavy_head triple.
			case "item.equipment_category.heavy_body.code":
				ITEM_EQUIPMENT_CATEGORY_HEAVY_BODY_CODE = (byte) constant.Value;
				count += 1;
				break;
			case "item.equipment_category.heavy_body.job":
				ITEM_EQUIPMENT_CATEGORY_HEAVY_BODY_JOB = (byte) constant.Value;
				count += 1;
				break;
			case "item.equipment_category.heavy_body.region":
				ITEM_EQUIPMENT_CATEGORY_HEAVY_BODY_REGION = (byte) constant.Value;
				count += 1;
				break;
			// The cloth_head triple, narrowed to byte.
			case "item.equipment_category.cloth_head.code":
				ITEM_EQUIPMENT_CATEGORY_CLOTH_HEAD_CODE = (byte) constant.Value;
				count += 1;
				break;
			case "item.equipment_category.cloth_head.job":
				ITEM_EQUIPMENT_CATEGORY_CLOTH_HEAD_JOB = (byte) constant.Value;
				count += 1;
				break;
			case "item.equipment_category.cloth_head.region":
				ITEM_EQUIPMENT_CATEGORY_CLOTH_HEAD_REGION = (byte) constant.Value;
				count += 1;
				break;
			// The cloth_body triple, narrowed to byte.
			case "item.equipment_category.cloth_body.code":
				ITEM_EQUIPMENT_CATEGORY_CLOTH_BODY_CODE = (byte) constant.Value;
				count += 1;
				break;
			case "item.equipment_category.cloth_body.job":
				ITEM_EQUIPMENT_CATEGORY_CLOTH_BODY_JOB = (byte) constant.Value;
				count += 1;
				break;
			case "item.equipment_category.cloth_body.region":
				ITEM_EQUIPMENT_CATEGORY_CLOTH_BODY_REGION = (byte) constant.Value;
				count += 1;
				break;
			// The light_head triple, narrowed to byte.
			case "item.equipment_category.light_head.code":
				ITEM_EQUIPMENT_CATEGORY_LIGHT_HEAD_CODE = (byte) constant.Value;
				count += 1;
				break;
			case "item.equipment_category.light_head.job":
				ITEM_EQUIPMENT_CATEGORY_LIGHT_HEAD_JOB = (byte) constant.Value;
				count += 1;
				break;
			case "item.equipment_category.light_head.region":
				ITEM_EQUIPMENT_CATEGORY_LIGHT_HEAD_REGION = (byte) constant.Value;
				count += 1;
				break;
			// The light_body triple, narrowed to byte.
			case "item.equipment_category.light_body.code":
				ITEM_EQUIPMENT_CATEGORY_LIGHT_BODY_CODE = (byte) constant.Value;
				count += 1;
				break;
			case "item.equipment_category.light_body.job":
				ITEM_EQUIPMENT_CATEGORY_LIGHT_BODY_JOB = (byte) constant.Value;
				count += 1;
				break;
			case "item.equipment_category.light_body.region":
				ITEM_EQUIPMENT_CATEGORY_LIGHT_BODY_REGION = (byte) constant.Value;
				count += 1;
				break;
			// The necklace triple begins the accessory kinds, which continue with pierce and ring.
			case "item.equipment_category.necklace.code":
				ITEM_EQUIPMENT_CATEGORY_NECKLACE_CODE = (byte) constant.Value;
				count += 1;
				break;
			case "item.equipment_category.necklace.job":
				ITEM_EQUIPMENT_CATEGORY_NECKLACE_JOB = (byte) constant.Value;
				count += 1;
				break;
			case "item.equipment_category.necklace.region":
				ITEM_EQUIPMENT_CATEGORY_NECKLACE_REGION = (byte) constant.Value;
				count += 1;
				break;
			// The pierce triple, narrowed to byte.
			case "item.equipment_category.pierce.code":
				ITEM_EQUIPMENT_CATEGORY_PIERCE_CODE = (byte) constant.Value;
				count += 1;
				break;
			case "item.equipment_category.pierce.job":
				ITEM_EQUIPMENT_CATEGORY_PIERCE_JOB = (byte) constant.Value;
				count += 1;
				break;
			case "item.equipment_category.pierce.region":
				ITEM_EQUIPMENT_CATEGORY_PIERCE_REGION = (byte) constant.Value;
				count += 1;
				break;
			// The ring triple is the last of the equipment-category keys. Across sword through
			// ring there are 21 kinds, so this block adds 63 to the tally when all of its keys
			// arrive.
			case "item.equipment_category.ring.code":
				ITEM_EQUIPMENT_CATEGORY_RING_CODE = (byte) constant.Value;
				count += 1;
				break;
			case "item.equipment_category.ring.job":
				ITEM_EQUIPMENT_CATEGORY_RING_JOB = (byte) constant.Value;
				count += 1;
				break;
			case "item.equipment_category.ring.region":
				ITEM_EQUIPMENT_CATEGORY_RING_REGION = (byte) constant.Value;
				count += 1;
				break;
			// The enhancement-material categories repeat the equipment kinds with the prefix
			// "item.enhancement_material_category." instead of "item.equipment_category.". They
			// are held in different properties, so a material code can differ from the matching
			// equipment code.
			case "item.enhancement_material_category.sword.code":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_SWORD_CODE = (byte) constant.Value;
				count += 1;
				break;
			case "item.enhancement_material_category.sword.job":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_SWORD_JOB = (byte) constant.Value;
				count += 1;
				break;
			case "item.enhancement_material_category.sword.region":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_SWORD_REGION = (byte) constant.Value;
				count += 1;
				break;
			// Here too the key says "graet", which must match exactly.
			case "item.enhancement_material_category.graet_sword.code":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_GRAET_SWORD_CODE = (byte) constant.Value;
				count += 1;
				break;
			case "item.enhancement_material_category.graet_sword.job":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_GRAET_SWORD_JOB = (byte) constant.Value;
				count += 1;
				break;
			case "item.enhancement_material_category.graet_sword.region":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_GRAET_SWORD_REGION = (byte) constant.Value;
				count += 1;
				break;
			// The graet_shield material triple, narrowed to byte.
			case "item.enhancement_material_category.graet_shield.code":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_GRAET_SHIELD_CODE = (byte) constant.Value;
				count += 1;
				break;
			case "item.enhancement_material_category.graet_shield.job":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_GRAET_SHIELD_JOB = (byte) constant.Value;
				count += 1;
				break;
			case "item.enhancement_material_category.graet_shield.region":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_GRAET_SHIELD_REGION = (byte) constant.Value;
				count += 1;
				break;
			// The twin_shield material triple, narrowed to byte.
			case "item.enhancement_material_category.twin_shield.code":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_TWIN_SHIELD_CODE = (byte) constant.Value;
				count += 1;
				break;
			case "item.enhancement_material_category.twin_shield.job":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_TWIN_SHIELD_JOB = (byte) constant.Value;
				count += 1;
				break;
			case "item.enhancement_material_category.twin_shield.region":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_TWIN_SHIELD_REGION = (byte) constant.Value;
				count += 1;
				break;
			// The staff material triple, narrowed to byte.
			case "item.enhancement_material_category.staff.code":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_STAFF_CODE = (byte) constant.Value;
				count += 1;
				break;
			case "item.enhancement_material_category.staff.job":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_STAFF_JOB = (byte) constant.Value;
				count += 1;
				break;
			case "item.enhancement_material_category.staff.region":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_STAFF_REGION = (byte) constant.Value;
				count += 1;
				break;
			// The pole material triple, narrowed to byte.
			case "item.enhancement_material_category.pole.code":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_POLE_CODE = (byte) constant.Value;
				count += 1;
				break;
			case "item.enhancement_material_category.pole.job":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_POLE_JOB = (byte) constant.Value;
				count += 1;
				break;
			case "item.enhancement_material_category.pole.region":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_POLE_REGION = (byte) constant.Value;
				count += 1;
				break;
			// The book material triple, narrowed to byte.
			case "item.enhancement_material_category.book.code":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_BOOK_CODE = (byte) constant.Value;
				count += 1;
				break;
			case "item.enhancement_material_category.book.job":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_BOOK_JOB = (byte) constant.Value;
				count += 1;
				break;
			case "item.enhancement_material_category.book.region":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_BOOK_REGION = (byte) constant.Value;
				count += 1;
				break;
			// The lute material triple, narrowed to byte.
			case "item.enhancement_material_category.lute.code":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_LUTE_CODE = (byte) constant.Value;
				count += 1;
				break;
			case "item.enhancement_material_category.lute.job":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_LUTE_JOB = (byte) constant.Value;
				count += 1;
				break;
			case "item.enhancement_material_category.lute.region":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_LUTE_REGION = (byte) constant.Value;
				count += 1;
				break;
			// The bow material triple, narrowed to byte.
			case "item.enhancement_material_category.bow.code":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_BOW_CODE = (byte) constant.Value;
				count += 1;
				break;
			case "item.enhancement_material_category.bow.job":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_BOW_JOB = (byte) constant.Value;
				count += 1;
				break;
			case "item.enhancement_material_category.bow.region":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_BOW_REGION = (byte) constant.Value;
				count += 1;
				break;
			// The lance material triple, narrowed to byte.
			case "item.enhancement_material_category.lance.code":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_LANCE_CODE = (byte) constant.Value;
				count += 1;
				break;
			case "item.enhancement_material_category.lance.job":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_LANCE_JOB = (byte) constant.Value;
				count += 1;
				break;
			case "item.enhancement_material_category.lance.region":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_LANCE_REGION = (byte) constant.Value;
				count += 1;
				break;
			// The axe material triple, narrowed to byte.
			case "item.enhancement_material_category.axe.code":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_AXE_CODE = (byte) constant.Value;
				count += 1;
				break;
			case "item.enhancement_material_category.axe.job":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_AXE_JOB = (byte) constant.Value;
				count += 1;
				break;
			case "item.enhancement_material_category.axe.region":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_AXE_REGION = (byte) constant.Value;
				count += 1;
				break;
			// The twin_sword material triple, narrowed to byte.
			case "item.enhancement_material_category.twin_sword.code":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_TWIN_SWORD_CODE = (byte) constant.Value;
				count += 1;
				break;
			case "item.enhancement_material_category.twin_sword.job":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_TWIN_SWORD_JOB = (byte) constant.Value;
				count += 1;
				break;
			case "item.enhancement_material_category.twin_sword.region":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_TWIN_SWORD_REGION = (byte) constant.Value;
				count += 1;
				break;
			// The heavy_head material triple. The head/body split mirrors the equipment block.
			case "item.enhancement_material_category.heavy_head.code":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_HEAVY_HEAD_CODE = (byte) constant.Value;
				count += 1;
				break;
			case "item.enhancement_material_category.heavy_head.job":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_HEAVY_HEAD_JOB = (byte) constant.Value;
				count += 1;
				break;
			case "item.enhancement_material_category.heavy_head.region":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_HEAVY_HEAD_REGION = (byte) constant.Value;
				count += 1;
				break;
			// The heavy_body material triple, narrowed to byte.
			case "item.enhancement_material_category.heavy_body.code":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_HEAVY_BODY_CODE = (byte) constant.Value;
				count += 1;
				break;
			case "item.enhancement_material_category.heavy_body.job":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_HEAVY_BODY_JOB = (byte) constant.Value;
				count += 1;
				break;
			case "item.enhancement_material_category.heavy_body.region":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_HEAVY_BODY_REGION = (byte) constant.Value;
				count += 1;
				break;
			// The cloth_head material triple, narrowed to byte.
			case "item.enhancement_material_category.cloth_head.code":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_CLOTH_HEAD_CODE = (byte) constant.Value;
				count += 1;
				break;
			case "item.enhancement_material_category.cloth_head.job":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_CLOTH_HEAD_JOB = (byte) constant.Value;
				count += 1;
				break;
			case "item.enhancement_material_category.cloth_head.region":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_CLOTH_HEAD_REGION = (byte) constant.Value;
				count += 1;
				break;
			// The cloth_body material triple, narrowed to byte.
			case "item.enhancement_material_category.cloth_body.code":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_CLOTH_BODY_CODE = (byte) constant.Value;
				count += 1;
				break;
			case "item.enhancement_material_category.cloth_body.job":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_CLOTH_BODY_JOB = (byte) constant.Value;
				count += 1;
				break;
			case "item.enhancement_material_category.cloth_body.region":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_CLOTH_BODY_REGION = (byte) constant.Value;
				count += 1;
				break;
			// The light_head material triple, narrowed to byte.
			case "item.enhancement_material_category.light_head.code":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_LIGHT_HEAD_CODE = (byte) constant.Value;
				count += 1;
				break;
			case "item.enhancement_material_category.light_head.job":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_LIGHT_HEAD_JOB = (byte) constant.Value;
				count += 1;
				break;
			case "item.enhancement_material_category.light_head.region":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_LIGHT_HEAD_REGION = (byte) constant.Value;
				count += 1;
				break;
			// The light_body material triple, narrowed to byte.
			case "item.enhancement_material_category.light_body.code":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_LIGHT_BODY_CODE = (byte) constant.Value;
				count += 1;
				break;
			case "item.enhancement_material_category.light_body.job":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_LIGHT_BODY_JOB = (byte) constant.Value;
				count += 1;
				break;
			case "item.enhancement_material_category.light_body.region":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_LIGHT_BODY_REGION = (byte) constant.Value;
				count += 1;
				break;
			// The necklace material triple, narrowed to byte.
			case "item.enhancement_material_category.necklace.code":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_NECKLACE_CODE = (byte) constant.Value;
				count += 1;
				break;
			case "item.enhancement_material_category.necklace.job":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_NECKLACE_JOB = (byte) constant.Value;
				count += 1;
				break;
			case "item.enhancement_material_category.necklace.region":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_NECKLACE_REGION = (byte) constant.Value;
				count += 1;
				break;
			// The pierce material triple, narrowed to byte.
			case "item.enhancement_material_category.pierce.code":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_PIERCE_CODE = (byte) constant.Value;
				count += 1;
				break;
			case "item.enhancement_material_category.pierce.job":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_PIERCE_JOB = (byte) constant.Value;
				count += 1;
				break;
			case "item.enhancement_material_category.pierce.region":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_PIERCE_REGION = (byte) constant.Value;
				count += 1;
				break;
			// The ring material triple ends the 21 material kinds that mirror the equipment block,
			// another 63 keys when all arrive.
			case "item.enhancement_material_category.ring.code":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_RING_CODE = (byte) constant.Value;
				count += 1;
				break;
			case "item.enhancement_material_category.ring.job":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_RING_JOB = (byte) constant.Value;
				count += 1;
				break;
			case "item.enhancement_material_category.ring.region":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_RING_REGION = (byte) constant.Value;
				count += 1;
				break;
			// The knight, healer and hunter skill materials each have only .code and .job keys;
			// there is no .region case or property for them. These three kinds therefore add 6 to
			// the tally, not 9.
			case "item.enhancement_material_category.knight_material.code":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_KNIGHT_MATERIAL_CODE = (byte) constant.Value;
				count += 1;
				break;
			case "item.enhancement_material_category.knight_material.job":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_KNIGHT_MATERIAL_JOB = (byte) constant.Value;
				count += 1;
				break;
			// The healer material pair, code then job, both narrowed to byte.
			case "item.enhancement_material_category.healer_material.code":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_HEALER_MATERIAL_CODE = (byte) constant.Value;
				count += 1;
				break;
			case "item.enhancement_material_category.healer_material.job":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_HEALER_MATERIAL_JOB = (byte) constant.Value;
				count += 1;
				break;
			// The hunter material pair, code then job, both narrowed to byte.
			case "item.enhancement_material_category.hunter_material.code":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_HUNTER_MATERIAL_CODE = (byte) constant.Value;
				count += 1;
				break;
			case "item.enhancement_material_category.hunter_material.job":
				ITEM_ENHANCEMENT_MATERIAL_CATEGORY_HUNTER_MATERIAL_JOB = (byte) constant.Value;
				count += 1;
				break;
			// The item sale ceiling is stored as int without narrowing, so it keeps the value
			// exactly as sent.
			case "item.sell.maximum":
				ITEM_SELL_MAXIMUM = constant.Value;
				count += 1;
				break;
			// Seven jewel rarity codes, n through ll plus unknown, kept apart from the item
			// rarities even if the numbers match.
			case "jewel.rarity.n":
				JEWEL_RARITY_N = (byte) constant.Value;
				count += 1;
				break;
			case "jewel.rarity.hn":
				JEWEL_RARITY_HN = (byte) constant.Value;
				count += 1;
				break;
			case "jewel.rarity.r":
				JEWEL_RARITY_R = (byte) constant.Value;
				count += 1;
				break;
			case "jewel.rarity.sr":
				JEWEL_RARITY_SR = (byte) constant.Value;
				count += 1;
				break;
			case "jewel.rarity.l":
				JEWEL_RARITY_L = (byte) constant.Value;
				count += 1;
				break;
			case "jewel.rarity.ll":
				JEWEL_RARITY_LL = (byte) constant.Value;
				count += 1;
				break;
			case "jewel.rarity.unknown":
				JEWEL_RARITY_UNKNOWN = (byte) constant.Value;
				count += 1;
				break;
			// Seven jewel release costs, one per rarity including unknown. They are stored as int
			// and not narrowed. Nothing here links a cost to its rarity code; the link exists only
			// in the shared suffix of the names.
			case "jewel.releasing_cost.n":
				JEWEL_RELEASING_COST_N = constant.Value;
				count += 1;
				break;
			case "jewel.releasing_cost.hn":
				JEWEL_RELEASING_COST_HN = constant.Value;
				count += 1;
				break;
			case "jewel.releasing_cost.r":
				JEWEL_RELEASING_COST_R = constant.Value;
				count += 1;
				break;
			case "jewel.releasing_cost.sr":
				JEWEL_RELEASING_COST_SR = constant.Value;
				count += 1;
				break;
			case "jewel.releasing_cost.l":
				JEWEL_RELEASING_COST_L = constant.Value;
				count += 1;
				break;
			case "jewel.releasing_cost.ll":
				JEWEL_RELEASING_COST_LL = constant.Value;
				count += 1;
				break;
			case "jewel.releasing_cost.unknown":
				JEWEL_RELEASING_COST_UNKNOWN = constant.Value;
				count += 1;
				break;
			// The jewel holding maximum is a ushort, so 0 to 65535 survive.
			case "jewel.maximum":
				JEWEL_MAXIMUM = (ushort) constant.Value;
				count += 1;
				break;
			// The jewel maximum level is a byte, so a level above 255 would wrap, for example 260
			// becomes 4.
			case "jewel.maximum_level":
				JEWEL_MAXIMUM_LEVEL = (byte) constant.Value;
				count += 1;
				break;
			// The jewel sale ceiling is an int, held apart from ITEM_SELL_MAXIMUM.
			case "jewel.sell.maximum":
				JEWEL_SELL_MAXIMUM = constant.Value;
				count += 1;
				break;
			// Stacked items have six rarity keys, n through ll. Unlike items and jewels there is
			// no unknown key or property.
			case "stacked_item.rarity.n":
				STACKED_ITEM_RARITY_N = (byte) constant.Value;
				count += 1;
				break;
			case "stacked_item.rarity.hn":
				STACKED_ITEM_RARITY_HN = (byte) constant.Value;
				count += 1;
				break;
			case "stacked_item.rarity.r":
				STACKED_ITEM_RARITY_R = (byte) constant.Value;
				count += 1;
				break;
			case "stacked_item.rarity.sr":
				STACKED_ITEM_RARITY_SR = (byte) constant.Value;
				count += 1;
				break;
			case "stacked_item.rarity.l":
				STACKED_ITEM_RARITY_L = (byte) constant.Value;
				count += 1;
				break;
			case "stacked_item.rarity.ll":
				STACKED_ITEM_RARITY_LL = (byte) constant.Value;
				count += 1;
				break;
			// Seven holding maxima for stacked items, narrowed to uint. Non-negative server values
			// are stored unchanged.
			case "stacked_item.maximum.default":
				STACKED_ITEM_MAXIMUM_DEFAULT = (uint) constant.Value;
				count += 1;
				break;
			case "stacked_item.maximum.store_point":
				STACKED_ITEM_MAXIMUM_STORE_POINT = (uint) constant.Value;
				count += 1;
				break;
			case "stacked_item.maximum.revenge_point":
				STACKED_ITEM_MAXIMUM_REVENGE_POINT = (uint) constant.Value;
				count += 1;
				break;
			case "stacked_item.maximum.gold":
				STACKED_ITEM_MAXIMUM_GOLD = (uint) constant.Value;
				count += 1;
				break;
			case "stacked_item.maximum.free_stone":
				STACKED_ITEM_MAXIMUM_FREE_STONE = (uint) constant.Value;
				count += 1;
				break;
			case "stacked_item.maximum.monolith":
				STACKED_ITEM_MAXIMUM_MONOLITH = (uint) constant.Value;
				count += 1;
				break;
			// The evolution-material maximum has its own key and property, separate from the
			// default stack maximum.
			case "stacked_item.maximum.evolution_material":
				STACKED_ITEM_MAXIMUM_EVOLUTION_MATERIAL = (uint) constant.Value;
				count += 1;
				break;
			// The stacked-item id for "invalid" is a server value like the others. Before this key
			// is processed it reads 0, the same as any unset uint here.
			case "stacked_item.master_id.invalid":
				STACKED_ITEM_MASTER_ID_INVALID = (uint) constant.Value;
				count += 1;
				break;
			// Master ids for gold and free stone follow, each as a uint.
			case "stacked_item.master_id.gold":
				STACKED_ITEM_MASTER_ID_GOLD = (uint) constant.Value;
				count += 1;
				break;
			case "stacked_item.master_id.free_stone":
				STACKED_ITEM_MASTER_ID_FREE_STONE = (uint) constant.Value;
				count += 1;
				break;
			// The store-point ids use three-level keys (store_point.hero, .guild, .pvp), each in
			// its own uint property.
			case "stacked_item.master_id.store_point.hero":
				STACKED_ITEM_MASTER_ID_STORE_POINT_HERO = (uint) constant.Value;
				count += 1;
				break;
			case "stacked_item.master_id.store_point.guild":
				STACKED_ITEM_MASTER_ID_STORE_POINT_GUILD = (uint) constant.Value;
				count += 1;
				break;
			case "stacked_item.master_id.store_point.pvp":
				STACKED_ITEM_MASTER_ID_STORE_POINT_PVP = (uint) constant.Value;
				count += 1;
				break;
			// The revenge ids sit under the "store_point." key prefix, and their property names
			// keep STORE_POINT_REVENGE. There are six of them, none through dark.
			case "stacked_item.master_id.store_point.revenge_none":
				STACKED_ITEM_MASTER_ID_STORE_POINT_REVENGE_NONE = (uint) constant.Value;
				count += 1;
				break;
			case "stacked_item.master_id.store_point.revenge_fire":
				STACKED_ITEM_MASTER_ID_STORE_POINT_REVENGE_FIRE = (uint) constant.Value;
				count += 1;
				break;
			case "stacked_item.master_id.store_point.revenge_water":
				STACKED_ITEM_MASTER_ID_STORE_POINT_REVENGE_WATER = (uint) constant.Value;
				count += 1;
				break;
			case "stacked_item.master_id.store_point.revenge_tree":
				STACKED_ITEM_MASTER_ID_STORE_POINT_REVENGE_TREE = (uint) constant.Value;
				count += 1;
				break;
			case "stacked_item.master_id.store_point.revenge_light":
				STACKED_ITEM_MASTER_ID_STORE_POINT_REVENGE_LIGHT = (uint) constant.Value;
				count += 1;
				break;
			case "stacked_item.master_id.store_point.revenge_dark":
				STACKED_ITEM_MASTER_ID_STORE_POINT_REVENGE_DARK = (uint) constant.Value;
				count += 1;
				break;
			// One normal and three limited master ids for monolith, each a uint from its own key.
			case "stacked_item.master_id.monolith_normal":
				STACKED_ITEM_MASTER_ID_MONOLITH_NORMAL = (uint) constant.Value;
				count += 1;
				break;
			case "stacked_item.master_id.monolith_limited_1":
				STACKED_ITEM_MASTER_ID_MONOLITH_LIMITED_1 = (uint) constant.Value;
				count += 1;
				break;
			case "stacked_item.master_id.monolith_limited_2":
				STACKED_ITEM_MASTER_ID_MONOLITH_LIMITED_2 = (uint) constant.Value;
				count += 1;
				break;
			case "stacked_item.master_id.monolith_limited_3":
				STACKED_ITEM_MASTER_ID_MONOLITH_LIMITED_3 = (uint) constant.Value;
				count += 1;
				break;
			// Four ticket ids (knight, healer, hunter, mix), narrowed to uint.
			case "stacked_item.master_id.ticket.knight":
				STACKED_ITEM_MASTER_ID_TICKET_KNIGHT = (uint) constant.Value;
				count += 1;
				break;
			case "stacked_item.master_id.ticket.healer":
				STACKED_ITEM_MASTER_ID_TICKET_HEALER = (uint) constant.Value;
				count += 1;
				break;
			case "stacked_item.master_id.ticket.hunter":
				STACKED_ITEM_MASTER_ID_TICKET_HUNTER = (uint) constant.Value;
				count += 1;
				break;
			case "stacked_item.master_id.ticket.mix":
				STACKED_ITEM_MASTER_ID_TICKET_MIX = (uint) constant.Value;
				count += 1;
				break;
			// Five bag ids, one per region name (weapon, body, head, accessory, assist). Each is a
			// uint.
			case "stacked_item.master_id.bag.weapon":
				STACKED_ITEM_MASTER_ID_BAG_WEAPON = (uint) constant.Value;
				count += 1;
				break;
			case "stacked_item.master_id.bag.body":
				STACKED_ITEM_MASTER_ID_BAG_BODY = (uint) constant.Value;
				count += 1;
				break;
			case "stacked_item.master_id.bag.head":
				STACKED_ITEM_MASTER_ID_BAG_HEAD = (uint) constant.Value;
				count += 1;
				break;
			case "stacked_item.master_id.bag.accessory":
				STACKED_ITEM_MASTER_ID_BAG_ACCESSORY = (uint) constant.Value;
				count += 1;
				break;
			case "stacked_item.master_id.bag.assist":
				STACKED_ITEM_MASTER_ID_BAG_ASSIST = (uint) constant.Value;
				count += 1;
				break;
			// A single event-ticket master id, with the key ending in revenge_ticket.
			case "stacked_item.master_id.event_ticket.revenge_ticket":
				STACKED_ITEM_MASTER_ID_EVENT_TICKET_REVENGE_TICKET = (uint) constant.Value;
				count += 1;
				break;
			// Twelve stacked-item type codes, narrowed to byte. Their keys start with
			// "stacked_item.item_type.", which keeps them apart from the "item_type." keys below
			// even where the final word repeats, such as evolution_material.
			case "stacked_item.item_type.gold":
				STACKED_ITEM_ITEM_TYPE_GOLD = (byte) constant.Value;
				count += 1;
				break;
			case "stacked_item.item_type.gold_bag":
				STACKED_ITEM_ITEM_TYPE_GOLD_BAG = (byte) constant.Value;
				count += 1;
				break;
			case "stacked_item.item_type.free_stone":
				STACKED_ITEM_ITEM_TYPE_FREE_STONE = (byte) constant.Value;
				count += 1;
				break;
			case "stacked_item.item_type.store_point":
				STACKED_ITEM_ITEM_TYPE_STORE_POINT = (byte) constant.Value;
				count += 1;
				break;
			case "stacked_item.item_type.monolith_normal":
				STACKED_ITEM_ITEM_TYPE_MONOLITH_NORMAL = (byte) constant.Value;
				count += 1;
				break;
			case "stacked_item.item_type.monolith_limited":
				STACKED_ITEM_ITEM_TYPE_MONOLITH_LIMITED = (byte) constant.Value;
				count += 1;
				break;
			case "stacked_item.item_type.ticket":
				STACKED_ITEM_ITEM_TYPE_TICKET = (byte) constant.Value;
				count += 1;
				break;
			case "stacked_item.item_type.enable_slot_item":
				STACKED_ITEM_ITEM_TYPE_ENABLE_SLOT_ITEM = (byte) constant.Value;
				count += 1;
				break;
			// This evolution_material value goes to STACKED_ITEM_ITEM_TYPE_EVOLUTION_MATERIAL. The
			// key item_type.evolution_material further down fills ITEM_TYPE_EVOLUTION_MATERIAL, a
			// separate property.
			case "stacked_item.item_type.evolution_material":
				STACKED_ITEM_ITEM_TYPE_EVOLUTION_MATERIAL = (byte) constant.Value;
				count += 1;
				break;
			case "stacked_item.item_type.reset_gem_item":
				STACKED_ITEM_ITEM_TYPE_RESET_GEM_ITEM = (byte) constant.Value;
				count += 1;
				break;
			case "stacked_item.item_type.revenge_point":
				STACKED_ITEM_ITEM_TYPE_REVENGE_POINT = (byte) constant.Value;
				count += 1;
				break;
			case "stacked_item.item_type.event_ticket":
				STACKED_ITEM_ITEM_TYPE_EVENT_TICKET = (byte) constant.Value;
				count += 1;
				break;
			// Item type codes start here with the prefix "item_type.". They cover the 21 equipment
			// kinds and then four material or consumable kinds, each narrowed to byte.
			case "item_type.sword":
				ITEM_TYPE_SWORD = (byte) constant.Value;
				count += 1;
				break;
			// Here too the key and property say "graet", matching the spelling used in the
			// category keys above.
			case "item_type.graet_sword":
				ITEM_TYPE_GRAET_SWORD = (byte) constant.Value;
				count += 1;
				break;
			case "item_type.graet_shield":
				ITEM_TYPE_GRAET_SHIELD = (byte) constant.Value;
				count += 1;
				break;
			case "item_type.twin_shield":
				ITEM_TYPE_TWIN_SHIELD = (byte) constant.Value;
				count += 1;
				break;
			case "item_type.staff":
				ITEM_TYPE_STAFF = (byte) constant.Value;
				count += 1;
				break;
			case "item_type.pole":
				ITEM_TYPE_POLE = (byte) constant.Value;
				count += 1;
				break;
			case "item_type.book":
				ITEM_TYPE_BOOK = (byte) constant.Value;
				count += 1;
				break;
			case "item_type.lute":
				ITEM_TYPE_LUTE = (byte) constant.Value;
				count += 1;
				break;
			case "item_type.bow":
				ITEM_TYPE_BOW = (byte) constant.Value;
				count += 1;
				break;
			case "item_type.lance":
				ITEM_TYPE_LANCE = (byte) constant.Value;
				count += 1;
				break;
			case "item_type.axe":
				ITEM_TYPE_AXE = (byte) constant.Value;
				count += 1;
				break;
			case "item_type.twin_sword":
				ITEM_TYPE_TWIN_SWORD = (byte) constant.Value;
				count += 1;
				break;
			case "item_type.heavy_head":
				ITEM_TYPE_HEAVY_HEAD = (byte) constant.Value;
				count += 1;
				break;
			case "item_type.heavy_body":
				ITEM_TYPE_HEAVY_BODY = (byte) constant.Value;
				count += 1;
				break;
			case "item_type.cloth_head":
				ITEM_TYPE_CLOTH_HEAD = (byte) constant.Value;
				count += 1;
				break;
			case "item_type.cloth_body":
				ITEM_TYPE_CLOTH_BODY = (byte) constant.Value;
				count += 1;
				break;
			case "item_type.light_head":
				ITEM_TYPE_LIGHT_HEAD = (byte) constant.Value;
				count += 1;
				break;
			case "item_type.light_body":
				ITEM_TYPE_LIGHT_BODY = (byte) constant.Value;
				count += 1;
				break;
			case "item_type.necklace":
				ITEM_TYPE_NECKLACE = (byte) constant.Value;
				count += 1;
				break;
			case "item_type.pierce":
				ITEM_TYPE_PIERCE = (byte) constant.Value;
				count += 1;
				break;
			case "item_type.ring":
				ITEM_TYPE_RING = (byte) constant.Value;
				count += 1;
				break;
			// The last four item types cover materials and a free consumable. They are counted
			// like every other key.
			case "item_type.enhance_material":
				ITEM_TYPE_ENHANCE_MATERIAL = (byte) constant.Value;
				count += 1;
				break;
			case "item_type.skill_material":
				ITEM_TYPE_SKILL_MATERIAL = (byte) constant.Value;
				count += 1;
				break;
			case "item_type.evolution_material":
				ITEM_TYPE_EVOLUTION_MATERIAL = (byte) constant.Value;
				count += 1;
				break;
			case "item_type.free_consumable":
				ITEM_TYPE_FREE_CONSUMABLE = (byte) constant.Value;
				count += 1;
				break;
			// The limit on material count per enhancement is a byte, so up to 255 survives.
			case "enhancement.material_amount.maximum":
				ENHANCEMENT_MATERIAL_AMOUNT_MAXIMUM = (byte) constant.Value;
				count += 1;
				break;
			// CHARGED_STONE_MAXIMUM comes from its own key, charged_stone.maximum, and is separate
			// from STACKED_ITEM_MAXIMUM_FREE_STONE even though the property docs describe both in
			// terms of free stone.
			case "charged_stone.maximum":
				CHARGED_STONE_MAXIMUM = (uint) constant.Value;
				count += 1;
				break;
			// Five default slot counts, one per region name, each narrowed to byte.
			case "equipment.default_region_slots.weapon":
				EQUIPMENT_DEFAULT_REGION_SLOTS_WEAPON = (byte) constant.Value;
				count += 1;
				break;
			case "equipment.default_region_slots.head":
				EQUIPMENT_DEFAULT_REGION_SLOTS_HEAD = (byte) constant.Value;
				count += 1;
				break;
			case "equipment.default_region_slots.body":
				EQUIPMENT_DEFAULT_REGION_SLOTS_BODY = (byte) constant.Value;
				count += 1;
				break;
			case "equipment.default_region_slots.accessory":
				EQUIPMENT_DEFAULT_REGION_SLOTS_ACCESSORY = (byte) constant.Value;
				count += 1;
				break;
			case "equipment.default_region_slots.assist":
				EQUIPMENT_DEFAULT_REGION_SLOTS_ASSIST = (byte) constant.Value;
				count += 1;
				break;
			// The equipment set size uses the key "equipment_set.size", with an underscore rather
			// than a dot after equipment.
			case "equipment_set.size":
				EQUIPMENT_SET_SIZE = (byte) constant.Value;
				count += 1;
				break;
			// Per-user guild request and invitation limits, stored as int. The guild-side limits
			// come later under the separate keys guild.membership.*.
			case "user.guild_membership_request.maximum":
				USER_GUILD_MEMBERSHIP_REQUEST_MAXIMUM = constant.Value;
				count += 1;
				break;
			case "user.guild_membership_invitation.maximum":
				USER_GUILD_MEMBERSHIP_INVITATION_MAXIMUM = constant.Value;
				count += 1;
				break;
			// The no-voice character value, narrowed to byte.
			case "character.voice_none":
				CHARACTER_VOICE_NONE = (byte) constant.Value;
				count += 1;
				break;
			// Three stage ids, narrowed to ushort, so 0 to 65535 survive unchanged.
			case "tutorial.master_stage_id":
				TUTORIAL_MASTER_STAGE_ID = (ushort) constant.Value;
				count += 1;
				break;
			// The space after the colon in this and the next few labels has no effect on matching.
			case "basic_training.master_stage_id": 
				BASIC_TRAINING_MASTER_STAGE_ID = (ushort) constant.Value;
				count += 1;
				break;
			case "advanced_laharl.master_stage_id": 
				ADVANCED_LAHARL_MASTER_STAGE_ID = (ushort) constant.Value;
				count += 1;
				break;
			// The friendship maximum is a ushort.
			case "friendship.maximum": 
				FRIENDSHIP_MAXIMUM = (ushort) constant.Value;
				count += 1;
				break;
			// The blocking maximum is a ushort.
			case "blocking.maximum": 
				BLOCKING_MAXIMUM = (ushort) constant.Value;
				count += 1;
				break;
			// Twenty skill mark categories, from none through monster_skill, each narrowed to
			// byte. Nothing here requires the values to be distinct.
			case "skill.mark_category.none":
				SKILL_MARK_CATEGORY_NONE = (byte) constant.Value;
				count += 1;
				break;
			case "skill.mark_category.slash":
				SKILL_MARK_CATEGORY_SLASH = (byte) constant.Value;
				count += 1;
				break;
			case "skill.mark_category.spear":
				SKILL_MARK_CATEGORY_SPEAR = (byte) constant.Value;
				count += 1;
				break;
			case "skill.mark_category.smash":
				SKILL_MARK_CATEGORY_SMASH = (byte) constant.Value;
				count += 1;
				break;
			case "skill.mark_category.heal":
				SKILL_MARK_CATEGORY_HEAL = (byte) constant.Value;
				count += 1;
				break;
			case "skill.mark_category.guard":
				SKILL_MARK_CATEGORY_GUARD = (byte) constant.Value;
				count += 1;
				break;
			case "skill.mark_category.abnormal":
				SKILL_MARK_CATEGORY_ABNORMAL = (byte) constant.Value;
				count += 1;
				break;
			case "skill.mark_category.buff":
				SKILL_MARK_CATEGORY_BUFF = (byte) constant.Value;
				count += 1;
				break;
			case "skill.mark_category.debuff":
				SKILL_MARK_CATEGORY_DEBUFF = (byte) constant.Value;
				count += 1;
				break;
			case "skill.mark_category.shield":
				SKILL_MARK_CATEGORY_SHIELD = (byte) constant.Value;
				count += 1;
				break;
			case "skill.mark_category.heal_over_time":
				SKILL_MARK_CATEGORY_HEAL_OVER_TIME = (byte) constant.Value;
				count += 1;
				break;
			// The slash_all, spear_all and smash_all keys have their own properties, apart from
			// slash, spear and smash.
			case "skill.mark_category.slash_all":
				SKILL_MARK_CATEGORY_SLASH_ALL = (byte) constant.Value;
				count += 1;
				break;
			case "skill.mark_category.spear_all":
				SKILL_MARK_CATEGORY_SPEAR_ALL = (byte) constant.Value;
				count += 1;
				break;
			case "skill.mark_category.smash_all":
				SKILL_MARK_CATEGORY_SMASH_ALL = (byte) constant.Value;
				count += 1;
				break;
			case "skill.mark_category.revival":
				SKILL_MARK_CATEGORY_REVIVAL = (byte) constant.Value;
				count += 1;
				break;
			case "skill.mark_category.vaporize":
				SKILL_MARK_CATEGORY_VAPORIZE = (byte) constant.Value;
				count += 1;
				break;
			case "skill.mark_category.attack_buff":
				SKILL_MARK_CATEGORY_ATTACK_BUFF = (byte) constant.Value;
				count += 1;
				break;
			case "skill.mark_category.reset":
				SKILL_MARK_CATEGORY_RESET = (byte) constant.Value;
				count += 1;
				break;
			case "skill.mark_category.damage_over_time":
				SKILL_MARK_CATEGORY_DAMAGE_OVER_TIME = (byte) constant.Value;
				count += 1;
				break;
			case "skill.mark_category.monster_skill":
				SKILL_MARK_CATEGORY_MONSTER_SKILL = (byte) constant.Value;
				count += 1;
				break;
			// Six skill target types, narrowed to byte.
			case "skill.target_type.none":
				SKILL_TARGET_TYPE_NONE = (byte) constant.Value;
				count += 1;
				break;
			case "skill.target_type.friend_party":
				SKILL_TARGET_TYPE_FRIEND_PARTY = (byte) constant.Value;
				count += 1;
				break;
			case "skill.target_type.friend_raid":
				SKILL_TARGET_TYPE_FRIEND_RAID = (byte) constant.Value;
				count += 1;
				break;
			case "skill.target_type.enemy_party":
				SKILL_TARGET_TYPE_ENEMY_PARTY = (byte) constant.Value;
				count += 1;
				break;
			case "skill.target_type.enemy_raid":
				SKILL_TARGET_TYPE_ENEMY_RAID = (byte) constant.Value;
				count += 1;
				break;
			case "skill.target_type.single":
				SKILL_TARGET_TYPE_SINGLE = (byte) constant.Value;
				count += 1;
				break;
			// Nine target sub-types, including knight, healer and hunter. They are stored apart
			// from JOB_* even if the numbers match.
			case "skill.target_sub_type.random":
				SKILL_TARGET_SUB_TYPE_RANDOM = (byte) constant.Value;
				count += 1;
				break;
			case "skill.target_sub_type.self":
				SKILL_TARGET_SUB_TYPE_SELF = (byte) constant.Value;
				count += 1;
				break;
			case "skill.target_sub_type.knight":
				SKILL_TARGET_SUB_TYPE_KNIGHT = (byte) constant.Value;
				count += 1;
				break;
			case "skill.target_sub_type.healer":
				SKILL_TARGET_SUB_TYPE_HEALER = (byte) constant.Value;
				count += 1;
				break;
			case "skill.target_sub_type.hunter":
				SKILL_TARGET_SUB_TYPE_HUNTER = (byte) constant.Value;
				count += 1;
				break;
			case "skill.target_sub_type.hp_ratio_min":
				SKILL_TARGET_SUB_TYPE_HP_RATIO_MIN = (byte) constant.Value;
				count += 1;
				break;
			case "skill.target_sub_type.dead":
				SKILL_TARGET_SUB_TYPE_DEAD = (byte) constant.Value;
				count += 1;
				break;
			case "skill.target_sub_type.boss":
				SKILL_TARGET_SUB_TYPE_BOSS = (byte) constant.Value;
				count += 1;
				break;
			case "skill.target_sub_type.zako":
				SKILL_TARGET_SUB_TYPE_ZAKO = (byte) constant.Value;
				count += 1;
				break;
			// Five NPC type codes, narrowed to byte.
			case "npc_type.none":
				NPC_TYPE_NONE = (byte) constant.Value;
				count += 1;
				break;
			case "npc_type.boss_body":
				NPC_TYPE_BOSS_BODY = (byte) constant.Value;
				count += 1;
				break;
			case "npc_type.boss_region":
				NPC_TYPE_BOSS_REGION = (byte) constant.Value;
				count += 1;
				break;
			case "npc_type.lesser_body":
				NPC_TYPE_LESSER_BODY = (byte) constant.Value;
				count += 1;
				break;
			case "npc_type.boss_region_with_spare":
				NPC_TYPE_BOSS_REGION_WITH_SPARE = (byte) constant.Value;
				count += 1;
				break;
			// Eight lane codes: none, center, left, right, whole, and three two-lane combinations.
			// The combination values come from the server as separate numbers and are not built
			// here from the single lanes.
			case "lane.none":
				LANE_NONE = (byte) constant.Value;
				count += 1;
				break;
			case "lane.center":
				LANE_CENTER = (byte) constant.Value;
				count += 1;
				break;
			case "lane.left":
				LANE_LEFT = (byte) constant.Value;
				count += 1;
				break;
			case "lane.right":
				LANE_RIGHT = (byte) constant.Value;
				count += 1;
				break;
			case "lane.whole":
				LANE_WHOLE = (byte) constant.Value;
				count += 1;
				break;
			case "lane.center_left":
				LANE_CENTER_LEFT = (byte) constant.Value;
				count += 1;
				break;
			case "lane.center_right":
				LANE_CENTER_RIGHT = (byte) constant.Value;
				count += 1;
				break;
			case "lane.left_right":
				LANE_LEFT_RIGHT = (byte) constant.Value;
				count += 1;
				break;
			// Error codes are stored as int without narrowing, so a client comparing a server
			// error against these properties uses the server's own numbering.
			case "error_code.under_maintenance":
				ERROR_CODE_UNDER_MAINTENANCE = constant.Value;
				count += 1;
				break;
			case "error_code.invalid_base_item":
				ERROR_CODE_INVALID_BASE_ITEM = constant.Value;
				count += 1;
				break;
			case "error_code.invalid_material_item":
				ERROR_CODE_INVALID_MATERIAL_ITEM = constant.Value;
				count += 1;
				break;
			case "error_code.base_item_include_material_items":
				ERROR_CODE_BASE_ITEM_INCLUDE_MATERIAL_ITEMS = constant.Value;
				count += 1;
				break;
			case "error_code.material_items_include_equipping_item":
				ERROR_CODE_MATERIAL_ITEMS_INCLUDE_EQUIPPING_ITEM = constant.Value;
				count += 1;
				break;
			// The key spells "enhancable" and must match exactly.
			case "error_code.cannot_enhancable_for_max_level":
				ERROR_CODE_CANNOT_ENHANCABLE_FOR_MAX_LEVEL = constant.Value;
				count += 1;
				break;
			case "error_code.lack_of_gold":
				ERROR_CODE_LACK_OF_GOLD = constant.Value;
				count += 1;
				break;
			case "error_code.jewel_not_found":
				ERROR_CODE_JEWEL_NOT_FOUND = constant.Value;
				count += 1;
				break;
			case "error_code.item_not_found":
				ERROR_CODE_ITEM_NOT_FOUND = constant.Value;
				count += 1;
				break;
			case "error_code.cannot_evolve_for_not_max_level":
				ERROR_CODE_CANNOT_EVOLVE_FOR_NOT_MAX_LEVEL = constant.Value;
				count += 1;
				break;
			case "error_code.lack_of_materials":
				ERROR_CODE_LACK_OF_MATERIALS = constant.Value;
				count += 1;
				break;
			case "error_code.not_exist_next_evolution_stage":
				ERROR_CODE_NOT_EXIST_NEXT_EVOLUTION_STAGE = constant.Value;
				count += 1;
				break;
			case "error_code.stage_not_found":
				ERROR_CODE_STAGE_NOT_FOUND = constant.Value;
				count += 1;
				break;
			// Error codes for users, authentication and rooms. Each is counted like any other key.
			case "error_code.create_user_failed":
				ERROR_CODE_CREATE_USER_FAILED = constant.Value;
				count += 1;
				break;
			case "error_code.user_not_found":
				ERROR_CODE_USER_NOT_FOUND = constant.Value;
				count += 1;
				break;
			case "error_code.authenticate_failed":
				ERROR_CODE_AUTHENTICATE_FAILED = constant.Value;
				count += 1;
				break;
			case "error_code.room_not_found":
				ERROR_CODE_ROOM_NOT_FOUND = constant.Value;
				count += 1;
				break;
			case "error_code.room_already_finished":
				ERROR_CODE_ROOM_ALREADY_FINISHED = constant.Value;
				count += 1;
				break;
			case "error_code.user_not_member":
				ERROR_CODE_USER_NOT_MEMBER = constant.Value;
				count += 1;
				break;
			case "error_code.boss_not_start":
				ERROR_CODE_BOSS_NOT_START = constant.Value;
				count += 1;
				break;
			// Battle timing error codes, each stored as int.
			case "error_code.battle_info_timeout":
				ERROR_CODE_BATTLE_INFO_TIMEOUT = constant.Value;
				count += 1;
				break;
			case "error_code.battle_info_not_found":
				ERROR_CODE_BATTLE_INFO_NOT_FOUND = constant.Value;
				count += 1;
				break;
			case "error_code.turn_already_changed":
				ERROR_CODE_TURN_ALREADY_CHANGED = constant.Value;
				count += 1;
				break;
			case "error_code.invalid_parameters":
				ERROR_CODE_INVALID_PARAMETERS = constant.Value;
				count += 1;
				break;
			case "error_code.turn_end_timeout":
				ERROR_CODE_TURN_END_TIMEOUT = constant.Value;
				count += 1;
				break;
			case "error_code.save_failure":
				ERROR_CODE_SAVE_FAILURE = constant.Value;
				count += 1;
				break;
			// The key uses "gmsv", and its property keeps the same word.
			case "error_code.joinable_gmsv_not_found":
				ERROR_CODE_JOINABLE_GMSV_NOT_FOUND = constant.Value;
				count += 1;
				break;
			case "error_code.already_distributed":
				ERROR_CODE_ALREADY_DISTRIBUTED = constant.Value;
				count += 1;
				break;
			case "error_code.room_not_finished":
				ERROR_CODE_ROOM_NOT_FINISHED = constant.Value;
				count += 1;
				break;
			case "error_code.invalid_api":
				ERROR_CODE_INVALID_API = constant.Value;
				count += 1;
				break;
			case "error_code.reward_not_received":
				ERROR_CODE_REWARD_NOT_RECEIVED = constant.Value;
				count += 1;
				break;
			case "error_code.stamina_max":
				ERROR_CODE_STAMINA_MAX = constant.Value;
				count += 1;
				break;
			case "error_code.lack_of_stone":
				ERROR_CODE_LACK_OF_STONE = constant.Value;
				count += 1;
				break;
			// Error codes for shortages and limits, each stored as int.
			case "error_code.lack_of_monolith":
				ERROR_CODE_LACK_OF_MONOLITH = constant.Value;
				count += 1;
				break;
			case "error_code.inventory_item_full":
				ERROR_CODE_INVENTORY_ITEM_FULL = constant.Value;
				count += 1;
				break;
			case "error_code.limit_exchange":
				ERROR_CODE_LIMIT_EXCHANGE = constant.Value;
				count += 1;
				break;
			case "error_code.cool_time_not_past":
				ERROR_CODE_COOL_TIME_NOT_PAST = constant.Value;
				count += 1;
				break;
			case "error_code.lack_of_point":
				ERROR_CODE_LACK_OF_POINT = constant.Value;
				count += 1;
				break;
			case "error_code.cannot_move_room":
				ERROR_CODE_CANNOT_MOVE_ROOM = constant.Value;
				count += 1;
				break;
			case "error_code.equipped_jewel":
				ERROR_CODE_EQUIPPED_JEWEL = constant.Value;
				count += 1;
				break;
			case "error_code.invalid_jewel_socket":
				ERROR_CODE_INVALID_JEWEL_SOCKET = constant.Value;
				count += 1;
				break;
			case "error_code.item_cannot_equip_jewel":
				ERROR_CODE_ITEM_CANNOT_EQUIP_JEWEL = constant.Value;
				count += 1;
				break;
			case "error_code.stage_not_active":
				ERROR_CODE_STAGE_NOT_ACTIVE = constant.Value;
				count += 1;
				break;
			case "error_code.lack_of_stamina":
				ERROR_CODE_LACK_OF_STAMINA = constant.Value;
				count += 1;
				break;
			// Error codes for channel, link, device and ban. Each is an independent property.
			case "error_code.channel_user_full":
				ERROR_CODE_CHANNEL_USER_FULL = constant.Value;
				count += 1;
				break;
			case "error_code.link_account_not_found":
				ERROR_CODE_LINK_ACCOUNT_NOT_FOUND = constant.Value;
				count += 1;
				break;
			case "error_code.device_unknown":
				ERROR_CODE_DEVICE_UNKNOWN = constant.Value;
				count += 1;
				break;
			case "error_code.user_banned":
				ERROR_CODE_USER_BANNED = constant.Value;
				count += 1;
				break;
			case "error_code.user_not_proper_to_stage":
				ERROR_CODE_USER_NOT_PROPER_TO_STAGE = constant.Value;
				count += 1;
				break;
			// Codes for a recoverable battle and for confirming a restore. They come from separate
			// keys and may hold different values.
			case "error_code.recoverable_battle_existing":
				ERROR_CODE_RECOVERABLE_BATTLE_EXISTING = constant.Value;
				count += 1;
				break;
			case "error_code.confirm_to_restore":
				ERROR_CODE_CONFIRM_TO_RESTORE = constant.Value;
				count += 1;
				break;
			case "error_code.stacked_item_full":
				ERROR_CODE_STACKED_ITEM_FULL = constant.Value;
				count += 1;
				break;
			case "error_code.reward_not_found":
				ERROR_CODE_REWARD_NOT_FOUND = constant.Value;
				count += 1;
				break;
			case "error_code.mission_not_active":
				ERROR_CODE_MISSION_NOT_ACTIVE = constant.Value;
				count += 1;
				break;
			case "error_code.feature_not_released":
				ERROR_CODE_FEATURE_NOT_RELEASED = constant.Value;
				count += 1;
				break;
			case "error_code.follower_friendship_is_full":
				ERROR_CODE_FOLLOWER_FRIENDSHIP_IS_FULL = constant.Value;
				count += 1;
				break;
			case "error_code.members_not_ready":
				ERROR_CODE_MEMBERS_NOT_READY = constant.Value;
				count += 1;
				break;
			case "error_code.room_is_full":
				ERROR_CODE_ROOM_IS_FULL = constant.Value;
				count += 1;
				break;
			// ERROR_CODE_INVALID_CONSTANTS_VERSION is loaded by this same routine, so it reads 0
			// until its own entry has been processed.
			case "error_code.invalid_constants_version":
				ERROR_CODE_INVALID_CONSTANTS_VERSION = constant.Value;
				count += 1;
				break;
			case "error_code.blocking_is_full":
				ERROR_CODE_BLOCKING_IS_FULL = constant.Value;
				count += 1;
				break;
			// Guild-related error codes, stored as int.
			case "error_code.already_guild_member":
				ERROR_CODE_ALREADY_GUILD_MEMBER = constant.Value;
				count += 1;
				break;
			case "error_code.duplicate_guild_name":
				ERROR_CODE_DUPLICATE_GUILD_NAME = constant.Value;
				count += 1;
				break;
			case "error_code.not_guild_owner":
				ERROR_CODE_NOT_GUILD_OWNER = constant.Value;
				count += 1;
				break;
			case "error_code.guild_member_is_full":
				ERROR_CODE_GUILD_MEMBER_IS_FULL = constant.Value;
				count += 1;
				break;
			case "error_code.guild_membership_request_is_full":
				ERROR_CODE_GUILD_MEMBERSHIP_REQUEST_IS_FULL = constant.Value;
				count += 1;
				break;
			case "error_code.user_membership_request_is_full":
				ERROR_CODE_USER_MEMBERSHIP_REQUEST_IS_FULL = constant.Value;
				count += 1;
				break;
			case "error_code.guild_initiation_is_disabled":
				ERROR_CODE_GUILD_INITIATION_IS_DISABLED = constant.Value;
				count += 1;
				break;
			case "error_code.guild_membership_invitation_is_full":
				ERROR_CODE_GUILD_MEMBERSHIP_INVITATION_IS_FULL = constant.Value;
				count += 1;
				break;
			case "error_code.user_membership_invitation_is_full":
				ERROR_CODE_USER_MEMBERSHIP_INVITATION_IS_FULL = constant.Value;
				count += 1;
				break;
			case "error_code.not_guild_member":
				ERROR_CODE_NOT_GUILD_MEMBER = constant.Value;
				count += 1;
				break;
			case "error_code.exceeded_limit_of_day":
				ERROR_CODE_EXCEEDED_LIMIT_OF_DAY = constant.Value;
				count += 1;
				break;
			case "error_code.followee_friendship_is_full":
				ERROR_CODE_FOLLOWEE_FRIENDSHIP_IS_FULL = constant.Value;
				count += 1;
				break;
			// Arena and trading error codes, stored as int.
			case "error_code.arena_not_started":
				ERROR_CODE_ARENA_NOT_STARTED = constant.Value;
				count += 1;
				break;
			case "error_code.recoverable_arena_existing":
				ERROR_CODE_RECOVERABLE_ARENA_EXISTING = constant.Value;
				count += 1;
				break;
			case "error_code.queue_is_full":
				ERROR_CODE_QUEUE_IS_FULL = constant.Value;
				count += 1;
				break;
			case "error_code.release_limit_is_maximum":
				ERROR_CODE_RELEASE_LIMIT_IS_MAXIMUM = constant.Value;
				count += 1;
				break;
			case "error_code.lack_of_amount":
				ERROR_CODE_LACK_OF_AMOUNT = constant.Value;
				count += 1;
				break;
			case "error_code.lineup_is_not_selling":
				ERROR_CODE_LINEUP_IS_NOT_SELLING = constant.Value;
				count += 1;
				break;
			case "error_code.reached_exchangable_amount_limit":
				ERROR_CODE_REACHED_EXCHANGABLE_AMOUNT_LIMIT = constant.Value;
				count += 1;
				break;
			case "error_code.reached_message_capacity":
				ERROR_CODE_REACHED_MESSAGE_CAPACITY = constant.Value;
				count += 1;
				break;
			case "error_code.inventory_jewel_full":
				ERROR_CODE_INVENTORY_JEWEL_FULL = constant.Value;
				count += 1;
				break;
			case "error_code.arena_queue_broken":
				ERROR_CODE_ARENA_QUEUE_BROKEN = constant.Value;
				count += 1;
				break;
			// The follower/followee friendship and friend variants come from four separate keys.
			case "error_code.not_found_friendship_error":
				ERROR_CODE_NOT_FOUND_FRIENDSHIP_ERROR = constant.Value;
				count += 1;
				break;
			case "error_code.follower_friend_is_full":
				ERROR_CODE_FOLLOWER_FRIEND_IS_FULL = constant.Value;
				count += 1;
				break;
			case "error_code.followee_friend_is_full":
				ERROR_CODE_FOLLOWEE_FRIEND_IS_FULL = constant.Value;
				count += 1;
				break;
			case "error_code.reached_lottable_limit":
				ERROR_CODE_REACHED_LOTTABLE_LIMIT = constant.Value;
				count += 1;
				break;
			case "error_code.including_invalid_characters":
				ERROR_CODE_INCLUDING_INVALID_CHARACTERS = constant.Value;
				count += 1;
				break;
			case "error_code.exceeded_arena_playable_limit_of_day":
				ERROR_CODE_EXCEEDED_ARENA_PLAYABLE_LIMIT_OF_DAY = constant.Value;
				count += 1;
				break;
			case "error_code.duplicate_link_auth_id":
				ERROR_CODE_DUPLICATE_LINK_AUTH_ID = constant.Value;
				count += 1;
				break;
			case "error_code.destination_not_found":
				ERROR_CODE_DESTINATION_NOT_FOUND = constant.Value;
				count += 1;
				break;
			case "error_code.include_cannot_sellable":
				ERROR_CODE_INCLUDE_CANNOT_SELLABLE = constant.Value;
				count += 1;
				break;
			case "error_code.boss_started":
				ERROR_CODE_BOSS_STARTED = constant.Value;
				count += 1;
				break;
			// The last error code. The switch moves on to gacha settings next.
			case "error_code.link_already_registered":
				ERROR_CODE_LINK_ALREADY_REGISTERED = constant.Value;
				count += 1;
				break;
			// GACHA_MULTIPLE_NUM is a byte, so a count above 255 wraps, for example 266 becomes
			// 10.
			case "gacha.multiple_num":
				GACHA_MULTIPLE_NUM = (byte) constant.Value;
				count += 1;
				break;
			// Two consume codes and three view-type codes follow, each narrowed to byte.
			case "gacha.consume.monolith":
				GACHA_CONSUME_MONOLITH = (byte) constant.Value;
				count += 1;
				break;
			case "gacha.consume.stone":
				GACHA_CONSUME_STONE = (byte) constant.Value;
				count += 1;
				break;
			case "gacha.view_type.single":
				GACHA_VIEW_TYPE_SINGLE = (byte) constant.Value;
				count += 1;
				break;
			case "gacha.view_type.multiple10":
				GACHA_VIEW_TYPE_MULTIPLE10 = (byte) constant.Value;
				count += 1;
				break;
			case "gacha.view_type.ticket":
				GACHA_VIEW_TYPE_TICKET = (byte) constant.Value;
				count += 1;
				break;
			// Playable-times settings stay as int, unlike the gacha codes around them.
			case "gacha.playable_default_times":
				GACHA_PLAYABLE_DEFAULT_TIMES = constant.Value;
				count += 1;
				break;
			case "gacha.playable_max_times.monolith_single":
				GACHA_PLAYABLE_MAX_TIMES_MONOLITH_SINGLE = constant.Value;
				count += 1;
				break;
			case "gacha.playable_max_times.event_1_single":
				GACHA_PLAYABLE_MAX_TIMES_EVENT_1_SINGLE = constant.Value;
				count += 1;
				break;
			case "gacha.playable_max_times.event_2_single":
				GACHA_PLAYABLE_MAX_TIMES_EVENT_2_SINGLE = constant.Value;
				count += 1;
				break;
			case "gacha.playable_max_times.event_3_single":
				GACHA_PLAYABLE_MAX_TIMES_EVENT_3_SINGLE = constant.Value;
				count += 1;
				break;
			// Gacha type codes, narrowed to byte. The cases are not in numeric or naming order,
			// for example campaign_4 comes after tutorial, and that order has no effect on the
			// switch.
			case "gacha_type.normal":
				GACHA_TYPE_NORMAL = (byte) constant.Value;
				count += 1;
				break;
			case "gacha_type.mix":
				GACHA_TYPE_MIX = (byte) constant.Value;
				count += 1;
				break;
			case "gacha_type.knight":
				GACHA_TYPE_KNIGHT = (byte) constant.Value;
				count += 1;
				break;
			case "gacha_type.healer":
				GACHA_TYPE_HEALER = (byte) constant.Value;
				count += 1;
				break;
			case "gacha_type.hunter":
				GACHA_TYPE_HUNTER = (byte) constant.Value;
				count += 1;
				break;
			case "gacha_type.campaign_1":
				GACHA_TYPE_CAMPAIGN_1 = (byte) constant.Value;
				count += 1;
				break;
			case "gacha_type.campaign_2":
				GACHA_TYPE_CAMPAIGN_2 = (byte) constant.Value;
				count += 1;
				break;
			case "gacha_type.campaign_3":
				GACHA_TYPE_CAMPAIGN_3 = (byte) constant.Value;
				count += 1;
				break;
			case "gacha_type.event_1":
				GACHA_TYPE_EVENT_1 = (byte) constant.Value;
				count += 1;
				break;
			case "gacha_type.event_2":
				GACHA_TYPE_EVENT_2 = (byte) constant.Value;
				count += 1;
				break;
			case "gacha_type.event_3":
				GACHA_TYPE_EVENT_3 = (byte) constant.Value;
				count += 1;
				break;
			case "gacha_type.tutorial":
				GACHA_TYPE_TUTORIAL = (byte) constant.Value;
				count += 1;
				break;
			case "gacha_type.campaign_4":
				GACHA_TYPE_CAMPAIGN_4 = (byte) constant.Value;
				count += 1;
				break;
			case "gacha_type.event_4":
				GACHA_TYPE_EVENT_4 = (byte) constant.Value;
				count += 1;
				break;
			case "gacha_type.event_5":
				GACHA_TYPE_EVENT_5 = (byte) constant.Value;
				count += 1;
				break;
			case "gacha_type.event_6":
				GACHA_TYPE_EVENT_6 = (byte) constant.Value;
				count += 1;
				break;
			case "gacha_type.campaign_5":
				GACHA_TYPE_CAMPAIGN_5 = (byte) constant.Value;
				count += 1;
				break;
			case "gacha_type.campaign_6":
				GACHA_TYPE_CAMPAIGN_6 = (byte) constant.Value;
				count += 1;
				break;
			// The job-and-region gacha types (weapon, head, body) and the job campaign types 1 to
			// 3 have separate keys and properties.
			case "gacha_type.knight_weapon":
				GACHA_TYPE_KNIGHT_WEAPON = (byte) constant.Value;
				count += 1;
				break;
			case "gacha_type.knight_head":
				GACHA_TYPE_KNIGHT_HEAD = (byte) constant.Value;
				count += 1;
				break;
			case "gacha_type.knight_body":
				GACHA_TYPE_KNIGHT_BODY = (byte) constant.Value;
				count += 1;
				break;
			case "gacha_type.healer_weapon":
				GACHA_TYPE_HEALER_WEAPON = (byte) constant.Value;
				count += 1;
				break;
			case "gacha_type.healer_head":
				GACHA_TYPE_HEALER_HEAD = (byte) constant.Value;
				count += 1;
				break;
			case "gacha_type.healer_body":
				GACHA_TYPE_HEALER_BODY = (byte) constant.Value;
				count += 1;
				break;
			case "gacha_type.hunter_weapon":
				GACHA_TYPE_HUNTER_WEAPON = (byte) constant.Value;
				count += 1;
				break;
			case "gacha_type.hunter_head":
				GACHA_TYPE_HUNTER_HEAD = (byte) constant.Value;
				count += 1;
				break;
			case "gacha_type.hunter_body":
				GACHA_TYPE_HUNTER_BODY = (byte) constant.Value;
				count += 1;
				break;
			case "gacha_type.knight_campaign_1":
				GACHA_TYPE_KNIGHT_CAMPAIGN_1 = (byte) constant.Value;
				count += 1;
				break;
			case "gacha_type.knight_campaign_2":
				GACHA_TYPE_KNIGHT_CAMPAIGN_2 = (byte) constant.Value;
				count += 1;
				break;
			case "gacha_type.knight_campaign_3":
				GACHA_TYPE_KNIGHT_CAMPAIGN_3 = (byte) constant.Value;
				count += 1;
				break;
			case "gacha_type.healer_campaign_1":
				GACHA_TYPE_HEALER_CAMPAIGN_1 = (byte) constant.Value;
				count += 1;
				break;
			case "gacha_type.healer_campaign_2":
				GACHA_TYPE_HEALER_CAMPAIGN_2 = (byte) constant.Value;
				count += 1;
				break;
			case "gacha_type.healer_campaign_3":
				GACHA_TYPE_HEALER_CAMPAIGN_3 = (byte) constant.Value;
				count += 1;
				break;
			case "gacha_type.hunter_campaign_1":
				GACHA_TYPE_HUNTER_CAMPAIGN_1 = (byte) constant.Value;
				count += 1;
				break;
			case "gacha_type.hunter_campaign_2":
				GACHA_TYPE_HUNTER_CAMPAIGN_2 = (byte) constant.Value;
				count += 1;
				break;
			case "gacha_type.hunter_campaign_3":
				GACHA_TYPE_HUNTER_CAMPAIGN_3 = (byte) constant.Value;
				count += 1;
				break;
			// The gift gacha type is the last of the gacha_type keys.
			case "gacha_type.gift":
				GACHA_TYPE_GIFT = (byte) constant.Value;
				count += 1;
				break;
			// Three lottery type codes, narrowed to byte.
			case "gacha_lottery_type.normal":
				GACHA_LOTTERY_TYPE_NORMAL = (byte) constant.Value;
				count += 1;
				break;
			case "gacha_lottery_type.gteq_tier4":
				GACHA_LOTTERY_TYPE_GTEQ_TIER4 = (byte) constant.Value;
				count += 1;
				break;
			case "gacha_lottery_type.gteq_tier5":
				GACHA_LOTTERY_TYPE_GTEQ_TIER5 = (byte) constant.Value;
				count += 1;
				break;
			// Drop categories: stage clear, region destruction, then one per gacha type with the
			// prefix "drop_category.gacha_". They are stored apart from the gacha_type values.
			case "drop_category.stage_clear":
				DROP_CATEGORY_STAGE_CLEAR = (byte) constant.Value;
				count += 1;
				break;
			case "drop_category.region_destruction":
				DROP_CATEGORY_REGION_DESTRUCTION = (byte) constant.Value;
				count += 1;
				break;
			case "drop_category.gacha_normal":
				DROP_CATEGORY_GACHA_NORMAL = (byte) constant.Value;
				count += 1;
				break;
			case "drop_category.gacha_mix":
				DROP_CATEGORY_GACHA_MIX = (byte) constant.Value;
				count += 1;
				break;
			case "drop_category.gacha_campaign_1":
				DROP_CATEGORY_GACHA_CAMPAIGN_1 = (byte) constant.Value;
				count += 1;
				break;
			case "drop_category.gacha_campaign_2":
				DROP_CATEGORY_GACHA_CAMPAIGN_2 = (byte) constant.Value;
				count += 1;
				break;
			case "drop_category.gacha_campaign_3":
				DROP_CATEGORY_GACHA_CAMPAIGN_3 = (byte) constant.Value;
				count += 1;
				break;
			case "drop_category.gacha_campaign_4":
				DROP_CATEGORY_GACHA_CAMPAIGN_4 = (byte) constant.Value;
				count += 1;
				break;
			case "drop_category.gacha_campaign_5":
				DROP_CATEGORY_GACHA_CAMPAIGN_5 = (byte) constant.Value;
				count += 1;
				break;
			case "drop_category.gacha_campaign_6":
				DROP_CATEGORY_GACHA_CAMPAIGN_6 = (byte) constant.Value;
				count += 1;
				break;
			case "drop_category.gacha_event_1":
				DROP_CATEGORY_GACHA_EVENT_1 = (byte) constant.Value;
				count += 1;
				break;
			case "drop_category.gacha_event_2":
				DROP_CATEGORY_GACHA_EVENT_2 = (byte) constant.Value;
				count += 1;
				break;
			case "drop_category.gacha_event_3":
				DROP_CATEGORY_GACHA_EVENT_3 = (byte) constant.Value;
				count += 1;
				break;
			case "drop_category.gacha_event_4":
				DROP_CATEGORY_GACHA_EVENT_4 = (byte) constant.Value;
				count += 1;
				break;
			case "drop_category.gacha_event_5":
				DROP_CATEGORY_GACHA_EVENT_5 = (byte) constant.Value;
				count += 1;
				break;
			case "drop_category.gacha_event_6":
				DROP_CATEGORY_GACHA_EVENT_6 = (byte) constant.Value;
				count += 1;
				break;
			case "drop_category.gacha_tutorial":
				DROP_CATEGORY_GACHA_TUTORIAL = (byte) constant.Value;
				count += 1;
				break;
			// The job-and-region drop categories mirror the gacha types of the same name.
			case "drop_category.gacha_knight_weapon":
				DROP_CATEGORY_GACHA_KNIGHT_WEAPON = (byte) constant.Value;
				count += 1;
				break;
			case "drop_category.gacha_knight_head":
				DROP_CATEGORY_GACHA_KNIGHT_HEAD = (byte) constant.Value;
				count += 1;
				break;
			case "drop_category.gacha_knight_body":
				DROP_CATEGORY_GACHA_KNIGHT_BODY = (byte) constant.Value;
				count += 1;
				break;
			case "drop_category.gacha_healer_weapon":
				DROP_CATEGORY_GACHA_HEALER_WEAPON = (byte) constant.Value;
				count += 1;
				break;
			case "drop_category.gacha_healer_head":
				DROP_CATEGORY_GACHA_HEALER_HEAD = (byte) constant.Value;
				count += 1;
				break;
			case "drop_category.gacha_healer_body":
				DROP_CATEGORY_GACHA_HEALER_BODY = (byte) constant.Value;
				count += 1;
				break;
			case "drop_category.gacha_hunter_weapon":
				DROP_CATEGORY_GACHA_HUNTER_WEAPON = (byte) constant.Value;
				count += 1;
				break;
			case "drop_category.gacha_hunter_head":
				DROP_CATEGORY_GACHA_HUNTER_HEAD = (byte) constant.Value;
				count += 1;
				break;
			case "drop_category.gacha_hunter_body":
				DROP_CATEGORY_GACHA_HUNTER_BODY = (byte) constant.Value;
				count += 1;
				break;
			case "drop_category.gacha_knight_campaign_1":
				DROP_CATEGORY_GACHA_KNIGHT_CAMPAIGN_1 = (byte) constant.Value;
				count += 1;
				break;
			case "drop_category.gacha_knight_campaign_2":
				DROP_CATEGORY_GACHA_KNIGHT_CAMPAIGN_2 = (byte) constant.Value;
				count += 1;
				break;
			case "drop_category.gacha_knight_campaign_3":
				DROP_CATEGORY_GACHA_KNIGHT_CAMPAIGN_3 = (byte) constant.Value;
				count += 1;
				break;
			case "drop_category.gacha_healer_campaign_1":
				DROP_CATEGORY_GACHA_HEALER_CAMPAIGN_1 = (byte) constant.Value;
				count += 1;
				break;
			case "drop_category.gacha_healer_campaign_2":
				DROP_CATEGORY_GACHA_HEALER_CAMPAIGN_2 = (byte) constant.Value;
				count += 1;
				break;
			case "drop_category.gacha_healer_campaign_3":
				DROP_CATEGORY_GACHA_HEALER_CAMPAIGN_3 = (byte) constant.Value;
				count += 1;
				break;
			case "drop_category.gacha_hunter_campaign_1":
				DROP_CATEGORY_GACHA_HUNTER_CAMPAIGN_1 = (byte) constant.Value;
				count += 1;
				break;
			case "drop_category.gacha_hunter_campaign_2":
				DROP_CATEGORY_GACHA_HUNTER_CAMPAIGN_2 = (byte) constant.Value;
				count += 1;
				break;
			case "drop_category.gacha_hunter_campaign_3":
				DROP_CATEGORY_GACHA_HUNTER_CAMPAIGN_3 = (byte) constant.Value;
				count += 1;
				break;
			// The gift drop category ends the drop keys.
			case "drop_category.gacha_gift":
				DROP_CATEGORY_GACHA_GIFT = (byte) constant.Value;
				count += 1;
				break;
			// The channel user maximum and the id maximum are ushort; the prior-channel count
			// below is a byte.
			case "chat_channel.user_max":
				CHAT_CHANNEL_USER_MAX = (ushort) constant.Value;
				count += 1;
				break;
			case "chat_channel.id_max":
				CHAT_CHANNEL_ID_MAX = (ushort) constant.Value;
				count += 1;
				break;
			case "chat_channel.prior_channel_num":
				CHAT_CHANNEL_PRIOR_CHANNEL_NUM = (byte) constant.Value;
				count += 1;
				break;
			// The initial preset character group id is narrowed to byte.
			case "master_player_preset.initial_character_group_id":
				MASTER_PLAYER_PRESET_INITIAL_CHARACTER_GROUP_ID = (byte)constant.Value;
				count += 1;
				break;
			// ROOM_INVALID_ID is a uint from the server. Before this key is processed it reads 0,
			// like every unset uint here.
			case "room.invalid_id":
				ROOM_INVALID_ID = (uint) constant.Value;
				count += 1;
				break;
			// The rooms-per-server maximum is a ushort.
			case "room.max_per_gmsv":
				ROOM_MAX_PER_GMSV = (ushort) constant.Value;
				count += 1;
				break;
			// The room valid period is a ushort, in minutes according to the property docs, so at
			// most 65535 minutes.
			case "room.valid_period":
				ROOM_VALID_PERIOD = (ushort) constant.Value;
				count += 1;
				break;
			// The start-type codes are narrowed with (sbyte), the only signed narrowing here.
			// Values −128 to 127 survive, and unchecked, 200 becomes −56 and 255 becomes −1.
			case "battle_in_progress.started_by.free":
				BATTLE_IN_PROGRESS_STARTED_BY_FREE = (sbyte) constant.Value;
				count += 1;
				break;
			case "battle_in_progress.started_by.portal":
				BATTLE_IN_PROGRESS_STARTED_BY_PORTAL = (sbyte) constant.Value;
				count += 1;
				break;
			case "battle_in_progress.started_by.roulette":
				BATTLE_IN_PROGRESS_STARTED_BY_ROULETTE = (sbyte) constant.Value;
				count += 1;
				break;
			// Three store-point category codes, narrowed to byte.
			case "store_point_category.hero":
				STORE_POINT_CATEGORY_HERO = (byte) constant.Value;
				count += 1;
				break;
			case "store_point_category.guild":
				STORE_POINT_CATEGORY_GUILD = (byte) constant.Value;
				count += 1;
				break;
			case "store_point_category.pvp":
				STORE_POINT_CATEGORY_PVP = (byte) constant.Value;
				count += 1;
				break;
			// The team history maximum is an int.
			case "team_history.maximum":
				TEAM_HISTORY_MAXIMUM = constant.Value;
				count += 1;
				break;
			// Guild-side member, request, invitation and day limits, stored as int. The request
			// and invitation limits are separate from the per-user USER_GUILD_* limits set
			// earlier.
			case "guild.member.maximum":
				GUILD_MEMBER_MAXIMUM = constant.Value;
				count += 1;
				break;
			case "guild.membership.request.maximum":
				GUILD_MEMBERSHIP_REQUEST_MAXIMUM = constant.Value;
				count += 1;
				break;
			case "guild.membership.invitation.maximum":
				GUILD_MEMBERSHIP_INVITATION_MAXIMUM = constant.Value;
				count += 1;
				break;
			case "guild.joining_limit_of_day.maximum":
				GUILD_JOINING_LIMIT_OF_DAY_MAXIMUM = constant.Value;
				count += 1;
				break;
			// Item limit quantities are stored as int.
			case "item_limit.stone_used_quantity":
				ITEM_LIMIT_STONE_USED_QUANTITY = constant.Value;
				count += 1;
				break;
			case "item_limit.release_quantity":
				ITEM_LIMIT_RELEASE_QUANTITY = constant.Value;
				count += 1;
				break;
			// Five exchange-store category codes, stored as int.
			case "store.exchange_store_category.special":
				STORE_EXCHANGE_STORE_CATEGORY_SPECIAL = constant.Value;
				count += 1;
				break;
			case "store.exchange_store_category.accessory":
				STORE_EXCHANGE_STORE_CATEGORY_ACCESSORY = constant.Value;
				count += 1;
				break;
			case "store.exchange_store_category.arena":
				STORE_EXCHANGE_STORE_CATEGORY_ARENA = constant.Value;
				count += 1;
				break;
			case "store.exchange_store_category.guild":
				STORE_EXCHANGE_STORE_CATEGORY_GUILD = constant.Value;
				count += 1;
				break;
			case "store.exchange_store_category.revenge":
				STORE_EXCHANGE_STORE_CATEGORY_REVENGE = constant.Value;
				count += 1;
				break;
			// Store limit types use their own keys and properties. They are separate from
			// SCHEDULE_LIMIT_TYPE_* even though the suffixes match.
			case "store.limit_type.unlimited":
				STORE_LIMIT_TYPE_UNLIMITED = constant.Value;
				count += 1;
				break;
			case "store.limit_type.total":
				STORE_LIMIT_TYPE_TOTAL = constant.Value;
				count += 1;
				break;
			case "store.limit_type.daily":
				STORE_LIMIT_TYPE_DAILY = constant.Value;
				count += 1;
				break;
			case "store.limit_type.weekly":
				STORE_LIMIT_TYPE_WEEKLY = constant.Value;
				count += 1;
				break;
			case "store.limit_type.monthly":
				STORE_LIMIT_TYPE_MONTHLY = constant.Value;
				count += 1;
				break;
			// Two ribbon codes, stored as int.
			case "store.ribbon.new_ribbon":
				STORE_RIBBON_NEW_RIBBON = constant.Value;
				count += 1;
				break;
			case "store.ribbon.hot_ribbon":
				STORE_RIBBON_HOT_RIBBON = constant.Value;
				count += 1;
				break;
			// Three store category codes, stored as int.
			case "store.store_category.no_bonus":
				STORE_STORE_CATEGORY_NO_BONUS = constant.Value;
				count += 1;
				break;
			case "store.store_category.with_bonus":
				STORE_STORE_CATEGORY_WITH_BONUS = constant.Value;
				count += 1;
				break;
			case "store.store_category.limited":
				STORE_STORE_CATEGORY_LIMITED = constant.Value;
				count += 1;
				break;
			// Mission reward-type codes, narrowed to byte. This block has the most cases of the
			// mission keys.
			case "master_mission.reward_type.item":
				MASTER_MISSION_REWARD_TYPE_ITEM = (byte) constant.Value;
				count += 1;
				break;
			case "master_mission.reward_type.stacked_item":
				MASTER_MISSION_REWARD_TYPE_STACKED_ITEM = (byte) constant.Value;
				count += 1;
				break;
			case "master_mission.reward_type.stage_release":
				MASTER_MISSION_REWARD_TYPE_STAGE_RELEASE = (byte) constant.Value;
				count += 1;
				break;
			case "master_mission.reward_type.character_release":
				MASTER_MISSION_REWARD_TYPE_CHARACTER_RELEASE = (byte) constant.Value;
				count += 1;
				break;
			case "master_mission.reward_type.gacha_release":
				MASTER_MISSION_REWARD_TYPE_GACHA_RELEASE = (byte) constant.Value;
				count += 1;
				break;
			case "master_mission.reward_type.shop_release":
				MASTER_MISSION_REWARD_TYPE_SHOP_RELEASE = (byte) constant.Value;
				count += 1;
				break;
			case "master_mission.reward_type.menu_release":
				MASTER_MISSION_REWARD_TYPE_MENU_RELEASE = (byte) constant.Value;
				count += 1;
				break;
			case "master_mission.reward_type.message_release":
				MASTER_MISSION_REWARD_TYPE_MESSAGE_RELEASE = (byte) constant.Value;
				count += 1;
				break;
			case "master_mission.reward_type.user_detail_release":
				MASTER_MISSION_REWARD_TYPE_USER_DETAIL_RELEASE = (byte) constant.Value;
				count += 1;
				break;
			case "master_mission.reward_type.community_release":
				MASTER_MISSION_REWARD_TYPE_COMMUNITY_RELEASE = (byte) constant.Value;
				count += 1;
				break;
			case "master_mission.reward_type.lobi_release":
				MASTER_MISSION_REWARD_TYPE_LOBI_RELEASE = (byte) constant.Value;
				count += 1;
				break;
			case "master_mission.reward_type.login_bonus_release":
				MASTER_MISSION_REWARD_TYPE_LOGIN_BONUS_RELEASE = (byte) constant.Value;
				count += 1;
				break;
			case "master_mission.reward_type.home_view_release":
				MASTER_MISSION_REWARD_TYPE_HOME_VIEW_RELEASE = (byte) constant.Value;
				count += 1;
				break;
			case "master_mission.reward_type.quest_release":
				MASTER_MISSION_REWARD_TYPE_QUEST_RELEASE = (byte) constant.Value;
				count += 1;
				break;
			case "master_mission.reward_type.guild_release":
				MASTER_MISSION_REWARD_TYPE_GUILD_RELEASE = (byte) constant.Value;
				count += 1;
				break;
			case "master_mission.reward_type.arena_release":
				MASTER_MISSION_REWARD_TYPE_ARENA_RELEASE = (byte) constant.Value;
				count += 1;
				break;
			case "master_mission.reward_type.bet_release":
				MASTER_MISSION_REWARD_TYPE_BET_RELEASE = (byte) constant.Value;
				count += 1;
				break;
			// The key uses "suggest_off" and must match exactly.
			case "master_mission.reward_type.suggest_off":
				MASTER_MISSION_REWARD_TYPE_SUGGEST_OFF = (byte) constant.Value;
				count += 1;
				break;
			case "master_mission.reward_type.shuffle_release":
				MASTER_MISSION_REWARD_TYPE_SHUFFLE_RELEASE = (byte) constant.Value;
				count += 1;
				break;
			case "master_mission.reward_type.cass_release":
				MASTER_MISSION_REWARD_TYPE_CASS_RELEASE = (byte) constant.Value;
				count += 1;
				break;
			// Three navigation reward types, each from its own key.
			case "master_mission.reward_type.newbie_navigation_off":
				MASTER_MISSION_REWARD_TYPE_NEWBIE_NAVIGATION_OFF = (byte) constant.Value;
				count += 1;
				break;
			case "master_mission.reward_type.growth_quest_navigation_on":
				MASTER_MISSION_REWARD_TYPE_GROWTH_QUEST_NAVIGATION_ON = (byte) constant.Value;
				count += 1;
				break;
			case "master_mission.reward_type.growth_quest_navigation_off":
				MASTER_MISSION_REWARD_TYPE_GROWTH_QUEST_NAVIGATION_OFF = (byte) constant.Value;
				count += 1;
				break;
			case "master_mission.reward_type.revenge_release":
				MASTER_MISSION_REWARD_TYPE_REVENGE_RELEASE = (byte) constant.Value;
				count += 1;
				break;
			case "master_mission.reward_type.roulette_matching_release":
				MASTER_MISSION_REWARD_TYPE_ROULETTE_MATCHING_RELEASE = (byte) constant.Value;
				count += 1;
				break;
			// Two modal reward types, one for agree and one for agree or decline.
			case "master_mission.reward_type.agree_modal":
				MASTER_MISSION_REWARD_TYPE_AGREE_MODAL = (byte) constant.Value;
				count += 1;
				break;
			case "master_mission.reward_type.agree_or_decline_modal":
				MASTER_MISSION_REWARD_TYPE_AGREE_OR_DECLINE_MODAL = (byte) constant.Value;
				count += 1;
				break;
			// Four instant-mission condition codes with four-level keys, narrowed to byte.
			case "master_mission.condition_type.instant_missions.account_linkage":
				MASTER_MISSION_CONDITION_TYPE_INSTANT_MISSIONS_ACCOUNT_LINKAGE = (byte) constant.Value;
				count += 1;
				break;
			case "master_mission.condition_type.instant_missions.store_review":
				MASTER_MISSION_CONDITION_TYPE_INSTANT_MISSIONS_STORE_REVIEW = (byte) constant.Value;
				count += 1;
				break;
			case "master_mission.condition_type.instant_missions.lobi_entry":
				MASTER_MISSION_CONDITION_TYPE_INSTANT_MISSIONS_LOBI_ENTRY = (byte) constant.Value;
				count += 1;
				break;
			case "master_mission.condition_type.instant_missions.semipro_connected_sns":
				MASTER_MISSION_CONDITION_TYPE_INSTANT_MISSIONS_SEMIPRO_CONNECTED_SNS = (byte) constant.Value;
				count += 1;
				break;
			// Ten campaign kind codes, narrowed to byte.
			case "campaign.item_enhancing_consumption_gold_discount":
				CAMPAIGN_ITEM_ENHANCING_CONSUMPTION_GOLD_DISCOUNT = (byte) constant.Value;
				count += 1;
				break;
			case "campaign.item_evolving_consumption_gold_discount":
				CAMPAIGN_ITEM_EVOLVING_CONSUMPTION_GOLD_DISCOUNT = (byte) constant.Value;
				count += 1;
				break;
			case "campaign.jewel_enhancing_consumption_gold_discount":
				CAMPAIGN_JEWEL_ENHANCING_CONSUMPTION_GOLD_DISCOUNT = (byte) constant.Value;
				count += 1;
				break;
			case "campaign.gain_exp_up":
				CAMPAIGN_GAIN_EXP_UP = (byte) constant.Value;
				count += 1;
				break;
			case "campaign.gain_gold_up":
				CAMPAIGN_GAIN_GOLD_UP = (byte) constant.Value;
				count += 1;
				break;
			case "campaign.gem_enhancement_rate_up":
				CAMPAIGN_GEM_ENHANCEMENT_RATE_UP = (byte) constant.Value;
				count += 1;
				break;
			case "campaign.item_enhancement_exp_up":
				CAMPAIGN_ITEM_ENHANCEMENT_EXP_UP = (byte) constant.Value;
				count += 1;
				break;
			case "campaign.region_break_reward_quantity_up":
				CAMPAIGN_REGION_BREAK_REWARD_QUANTITY_UP = (byte) constant.Value;
				count += 1;
				break;
			case "campaign.skill_level_up_rate_up":
				CAMPAIGN_SKILL_LEVEL_UP_RATE_UP = (byte) constant.Value;
				count += 1;
				break;
			case "campaign.stamina_cost_discount":
				CAMPAIGN_STAMINA_COST_DISCOUNT = (byte) constant.Value;
				count += 1;
				break;
			// One event-banner location code.
			case "event_banner.view_location.home_top_left":
				EVENT_BANNER_VIEW_LOCATION_HOME_TOP_LEFT = (byte) constant.Value;
				count += 1;
				break;
			// Two login-bonus type codes. They are the last integer keys before default.
			case "login_bonus_schedule.bonus_type.regular":
				LOGIN_BONUS_SCHEDULE_BONUS_TYPE_REGULAR = (byte) constant.Value;
				count += 1;
				break;
			case "login_bonus_schedule.bonus_type.campaign":
				LOGIN_BONUS_SCHEDULE_BONUS_TYPE_CAMPAIGN = (byte) constant.Value;
				count += 1;
				break;
			// Unrecognised keys land here and change nothing, not even count. Extra keys from the
			// server therefore neither break loading nor affect the check.
			default:
				break;
			}
		}

		// The tally must equal 585 exactly. For example, 584 recognised entries log an error,
		// while 585 recognised entries plus any number of unrecognised ones do not. A duplicated
		// key and a missing key together also total 585.
		if( count != 585 ) {
			// The check only logs. It does not throw, return a status or restore earlier values,
			// so callers continue with whatever was assigned. The same message is used in the
			// string overload, so the text alone does not show which list failed.
			TriLogger.LogError( "Constant size is invalid." );
		}
	}
	
	
	/// <summary>
	/// 定数の値をセットするメソッド
	/// 通信で入手した値を限定的にこのメソッドだけ利用
	/// </summary>
	/// <param name='constants'>
	/// 変換テーブルが入ったリスト
	/// </param>
	public static void Set( List<LANRIVEX.Api.ConstantString> constants ) {
		// A separate tally for the string list, checked against 8 after the loop.
		int count = 0;

		// Same loop rules as the integer overload: a null list throws, and an empty list logs with
		// nothing changed.
		foreach( var constant in constants ) {
			// Exact, case-sensitive key matching. A null key goes to default.
			switch ( constant.Key ) {
			// String values are stored as given, with no conversion or trimming. A null Value
			// makes the property null, and the key is still counted.
			case "platforms.ios":
				PLATFORMS_IOS = constant.Value;
				count += 1;
				break;
			case "platforms.android":
				PLATFORMS_ANDROID = constant.Value;
				count += 1;
				break;
			case "platforms.unknown":
				PLATFORMS_UNKNOWN = constant.Value;
				count += 1;
				break;
			// The debug toggle path is stored as a plain string. Nothing here checks or opens it.
			case "user.debug_function.toggle_file_path":
				USER_DEBUG_FUNCTION_TOGGLE_FILE_PATH = constant.Value;
				count += 1;
				break;
			// Three abstract item type strings, for item, stacked item and jewel.
			case "abstract_item.type.item":
				ABSTRACT_ITEM_TYPE_ITEM = constant.Value;
				count += 1;
				break;
			case "abstract_item.type.stacked_item":
				ABSTRACT_ITEM_TYPE_STACKED_ITEM = constant.Value;
				count += 1;
				break;
			case "abstract_item.type.jewel":
				ABSTRACT_ITEM_TYPE_JEWEL = constant.Value;
				count += 1;
				break;
			// VERSION is only stored here; nothing in this method compares it to any other value.
			case "version":
				VERSION = constant.Value;
				count += 1;
				break;
			// Unrecognised string keys are ignored without counting.
			default:
				break;
			}
		}

		// Unlike the integer check, this one expects exactly 8 matched entries.
		if( count != 8 ) {
			// Logs only. String properties already assigned keep their values, and the others stay
			// null until a later call supplies them.
			TriLogger.LogError( "Constant size is invalid." );
		}
	}
}
