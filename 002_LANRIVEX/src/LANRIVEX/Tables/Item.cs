/*
 * Describes one item master row and fills it from the itemdata table through G.itemParamHolder,
 * reading one column index after another. Because the constructor reads by position, the order of
 * its assignments is the column layout. The resulting properties feed the category checks against
 * Constants and GetHighestElement. eStatus names the statuses that ItemBattleStatus.GetStatus maps
 * onto its fields.
 */
using System.Collections.Generic;

namespace LANRIVEX.Tables
{
	/// <summary>
	/// One equipment/material master row, filled from G.itemParamHolder (itemdata) column by column
	/// in the constructor; an id that the table lacks gives a row of zeros.
	/// </summary>
	public class Item
	{
		/// <summary>
		/// ステータスの種類. The upper-case names are older names of the same values.
		/// </summary>
		public enum eStatus
		{
			/// <summary>
			/// Members take values from 0 upward in this order; Fire through Dark are five
			/// consecutive values.
			/// </summary>
			HP,
			Attack,
			Defense,
			Accuracy,
			Evasion,
			Critical,
			Technique,
			Fire,
			Water,
			Tree,
			Light,
			Dark,
			Blood,
			Poison,
			Sleep,
			Stun,
			Vaporize,
			StatusDown,
			ElementDown,
			BlockHeal,

			/// <summary>
			/// Each alias shares its value, so a switch may list only one name of each pair, as
			/// ItemBattleStatus.GetStatus does.
			/// </summary>
			ATTACK = Attack,
			DEFENSE = Defense,
			ACCURACY = Accuracy,
			EVASION = Evasion,
		}

		/// <summary>
		/// メインカテゴリ (the keys of ItemExtensions' main categories)
		/// </summary>
		public enum eMainCategory : byte
		{
			/// <summary>
			/// Numbering starts at 1, so 0 matches no member.
			/// </summary>
			Weapon = 1,
			Armor = 2,
			Accessory = 3,
		}

		/// <summary>
		/// サブカテゴリ (the order of Constants.ITEM_TYPE_*): weapons 0-11 (four per class), armor
		/// 12-17, accessories 18-20; materials have higher values.
		/// </summary>
		public enum eSubCategory : byte
		{
			Sword = 0,
			GreatSword,
			GreatShield,
			TwinShield,
			Staff,
			Pole,
			Book,
			Lute,
			Bow,
			Lance,
			Axe,
			TwinSword,
			HeavyHead,
			HeavyBody,
			ClothHead,
			ClothBody,
			LightHead,
			LightBody,
			Necklace,
			Pierce,
			Ring,
		}

		/// <summary>
		/// The columns are read by position in this order, so it must match itemdata's columns.
		/// </summary>
		public Item( uint itemId )
		{
			// Reading starts at column 1; item_id comes from the argument rather than the table.
			int column = 1;

			item_id				= itemId;
			// Each read advances column, so inserting or removing one read shifts every later
			// field onto the wrong column.
			name_str_id			= G.itemParamHolder.Param<string>( itemId, column++ );
			rarity				= G.itemParamHolder.Param<byte>( itemId, column++ );
			DisplayRarity		= G.itemParamHolder.Param<byte>( itemId, column++ );
			item_type			= G.itemParamHolder.Param<byte>( itemId, column++ );
			subCategory			= G.itemParamHolder.Param<byte>( itemId, column++ );
			FakeItemType		= G.itemParamHolder.Param<byte>( itemId, column++ );
			model_id			= G.itemParamHolder.Param<byte>( itemId, column++ );
			variation			= G.itemParamHolder.Param<byte>( itemId, column++ );
			// Read as int, unlike the unsigned fields around it.
			cost				= G.itemParamHolder.Param<int>( itemId, column++ );
			skill1				= G.itemParamHolder.Param<ushort>( itemId, column++ );
			parameter_up_id		= G.itemParamHolder.Param<byte>( itemId, column++ );
			hp					= G.itemParamHolder.Param<uint>( itemId, column++ );
			atk					= G.itemParamHolder.Param<uint>( itemId, column++ );
			def					= G.itemParamHolder.Param<uint>( itemId, column++ );
			accuracy			= G.itemParamHolder.Param<ushort>( itemId, column++ );
			evasion				= G.itemParamHolder.Param<ushort>( itemId, column++ );
			critical			= G.itemParamHolder.Param<ushort>( itemId, column++ );
			technique			= G.itemParamHolder.Param<ushort>( itemId, column++ );
			fire				= G.itemParamHolder.Param<ushort>( itemId, column++ );
			water				= G.itemParamHolder.Param<ushort>( itemId, column++ );
			tree				= G.itemParamHolder.Param<ushort>( itemId, column++ );
			light				= G.itemParamHolder.Param<ushort>( itemId, column++ );
			dark				= G.itemParamHolder.Param<ushort>( itemId, column++ );
			bleed				= G.itemParamHolder.Param<ushort>( itemId, column++ );
			poison				= G.itemParamHolder.Param<ushort>( itemId, column++ );
			sleep				= G.itemParamHolder.Param<ushort>( itemId, column++ );
			stun				= G.itemParamHolder.Param<ushort>( itemId, column++ );
			vaporize			= G.itemParamHolder.Param<ushort>( itemId, column++ );
			status_down			= G.itemParamHolder.Param<ushort>( itemId, column++ );
			element_down		= G.itemParamHolder.Param<ushort>( itemId, column++ );
			block_heal			= G.itemParamHolder.Param<ushort>( itemId, column++ );
			// The three evolve patterns land on columns 32, 33 and 34, the last ones read.
			evolve_pattern_id_1	= G.itemParamHolder.Param<uint>( itemId, column++ );
			evolve_pattern_id_2	= G.itemParamHolder.Param<uint>( itemId, column++ );
			evolve_pattern_id_3	= G.itemParamHolder.Param<uint>( itemId, column++ );
		}

		/// <summary>
		/// Set from the constructor argument, so it holds the requested id even when the table has
		/// no such row.
		/// </summary>
		public uint item_id { get; protected set; }
		public string name_str_id { get; protected set; }
		public byte rarity { get; protected set; }
		/// <summary>表示用のレア度</summary>
		public byte DisplayRarity { get; protected set; }
		/// <summary>Constants.ITEM_MAIN_CATEGORY_*</summary>
		public byte item_type { get; protected set; }
		public byte subCategory { get; protected set; }
		/// <summary>見た目上のサブカテゴリ</summary>
		public byte FakeItemType { get; protected set; }
		public byte model_id { get; protected set; }
		public byte variation { get; protected set; }
		/// <summary>売却価格</summary>
		public int cost { get; protected set; }
		public ushort skill1 { get; protected set; }
		public byte parameter_up_id { get; protected set; }

		public uint hp { get; protected set; }
		public uint atk { get; protected set; }
		public uint def { get; protected set; }
		public ushort accuracy { get; protected set; }
		public ushort evasion { get; protected set; }
		public ushort critical { get; protected set; }
		public ushort technique { get; protected set; }
		public ushort fire { get; protected set; }
		public ushort water { get; protected set; }
		public ushort tree { get; protected set; }
		public ushort light { get; protected set; }
		public ushort dark { get; protected set; }
		public ushort bleed { get; protected set; }
		public ushort poison { get; protected set; }
		public ushort sleep { get; protected set; }
		public ushort stun { get; protected set; }
		public ushort vaporize { get; protected set; }
		public ushort status_down { get; protected set; }
		public ushort element_down { get; protected set; }
		public ushort block_heal { get; protected set; }

		public uint evolve_pattern_id_1 { get; protected set; }
		public uint evolve_pattern_id_2 { get; protected set; }
		public uint evolve_pattern_id_3 { get; protected set; }

		/// <summary>
		/// True for any type but equipment, so enhancement, skill and sale-only materials all count
		/// as materials here.
		/// </summary>
		public bool IsMaterial { get { return item_type != Constants.ITEM_MAIN_CATEGORY_EQUIPMENT; } }
		/// <summary>
		/// These three each match one type exactly, so an item of another non-equipment type passes
		/// IsMaterial yet fails all three.
		/// </summary>
		public bool IsEnhanceMaterial { get { return item_type == Constants.ITEM_MAIN_CATEGORY_ENHANCEMENT_MATERIAL; } }
		public bool IsSkillMaterial { get { return item_type == Constants.ITEM_MAIN_CATEGORY_SKILL_LEVEL_UP_MATERIAL; } }
		public bool IsSaleOnlyMaterial { get { return item_type == Constants.ITEM_MAIN_CATEGORY_SALE_MATERIAL; } }

		/// <summary>
		/// The element with the largest value, the first of equal ones in fire, water, tree, light,
		/// dark order; NONE when all are 0.
		/// </summary>
		public eSUBATTRIBUTE GetHighestElement()
		{
			// Array order fixes both the tie-breaking order and which element each index maps to.
			ushort[] values = { fire, water, tree, light, dark };
			// Stays NONE when every element is 0, since no value beats the starting 0.
			eSUBATTRIBUTE highest = eSUBATTRIBUTE.NONE;
			ushort highestValue = 0;
			for( int i = 0; i < values.Length; i++ )
			{
				// Strict greater-than keeps the first of equal values. Example: fire 0, water 30,
				// tree 30 gives index 1, which maps to FIRE + 1.
				if( values[ i ] > highestValue )
				{
					highestValue = values[ i ];
					// Relies on FIRE through DARK being consecutive in eSUBATTRIBUTE, in this same
					// order.
					highest = (eSUBATTRIBUTE)( (int)eSUBATTRIBUTE.FIRE + i );
				}
			}
			return highest;
		}
	}
}
