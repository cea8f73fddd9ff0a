/*
 * Holds one full set of battle statuses in public fields and combines sets with +, - and
 * multiplication by a float. Each operation builds a new instance through the twenty-argument
 * constructor. Element values are stored as ushort but passed in as uint, so every operator casts
 * element results to uint and the constructor narrows them back. GetStatus maps an Item.eStatus
 * onto a field, and TotalBattlePower sums HP with the six core statuses.
 */
namespace LANRIVEX.Tables
{
	/// <summary>
	/// 装備やキャラクターの戦闘ステータス一式. Statuses add up field by field.
	/// </summary>
	public class ItemBattleStatus
	{
		/// <summary>
		/// hp through technique are uint, while the elements, ailments and the last three statuses
		/// are ushort.
		/// </summary>
		public uint hp;
		public uint atk;
		public uint def;
		/// <summary>
		/// accuracy through technique are uint here although Item reads them as ushort, so a sum of
		/// several items can pass 65535.
		/// </summary>
		public uint accuracy;
		public uint evasion;
		public uint critical;
		public uint technique;
		public ushort element_fire;
		public ushort element_water;
		public ushort element_tree;
		public ushort element_light;
		public ushort element_dark;
		/// <summary>
		/// These ailment and down statuses wrap at 65535 in every operator below.
		/// </summary>
		public ushort bleed;
		public ushort poison;
		public ushort sleep;
		public ushort stun;
		public ushort vaporize;
		public ushort status_down;
		public ushort element_down;
		public ushort block_heal;

		/// <summary>
		/// Leaves every field 0, a neutral starting point for summing with +.
		/// </summary>
		public ItemBattleStatus()
		{
		}

		/// <summary>
		/// fire to dark arrive as uint and are narrowed to ushort, so 70000 is stored as 4464.
		/// </summary>
		public ItemBattleStatus( uint hp, uint atk, uint def, uint accuracy, uint evasion, uint critical, uint technique,
		                         uint fire, uint water, uint tree, uint light, uint dark,
		                         ushort bleed, ushort poison, ushort sleep, ushort stun, ushort vaporize,
		                         ushort status_down, ushort element_down, ushort block_heal )
		{
			this.hp = hp;
			this.atk = atk;
			this.def = def;
			this.accuracy = accuracy;
			this.evasion = evasion;
			this.critical = critical;
			this.technique = technique;
			this.element_fire = (ushort)fire;
			this.element_water = (ushort)water;
			this.element_tree = (ushort)tree;
			this.element_light = (ushort)light;
			this.element_dark = (ushort)dark;
			this.bleed = bleed;
			this.poison = poison;
			this.sleep = sleep;
			this.stun = stun;
			this.vaporize = vaporize;
			this.status_down = status_down;
			this.element_down = element_down;
			this.block_heal = block_heal;
		}

		/// <summary>
		/// 総合戦闘力: the sum of HP and the six battle statuses.
		/// </summary>
		public uint TotalBattlePower
		{
			// Elements and the other ushort statuses are left out. Example: 1000 + 200 + 150 + 10
			// + 5 + 3 + 2 = 1370. In an unchecked context, a sum past uint's maximum wraps.
			get { return hp + atk + def + accuracy + evasion + critical + technique; }
		}

		/// <summary>
		/// Returns uint for every status, widening the ushort fields.
		/// </summary>
		public uint GetStatus( Item.eStatus status )
		{
			// The uppercase aliases hit the same cases as their values; any value without a case
			// gives 0.
			switch( status )
			{
			case Item.eStatus.HP:			return hp;
			case Item.eStatus.Attack:		return atk;
			case Item.eStatus.Defense:		return def;
			case Item.eStatus.Accuracy:		return accuracy;
			case Item.eStatus.Evasion:		return evasion;
			case Item.eStatus.Critical:		return critical;
			case Item.eStatus.Technique:	return technique;
			case Item.eStatus.Fire:			return element_fire;
			case Item.eStatus.Water:		return element_water;
			case Item.eStatus.Tree:			return element_tree;
			case Item.eStatus.Light:		return element_light;
			case Item.eStatus.Dark:			return element_dark;
			case Item.eStatus.Blood:		return bleed;
			case Item.eStatus.Poison:		return poison;
			case Item.eStatus.Sleep:		return sleep;
			case Item.eStatus.Stun:			return stun;
			case Item.eStatus.Vaporize:		return vaporize;
			case Item.eStatus.StatusDown:	return status_down;
			case Item.eStatus.ElementDown:	return element_down;
			case Item.eStatus.BlockHeal:	return block_heal;
			default:						return 0;
			}
		}

		/// <summary>
		/// Neither operand is changed; the result is a new instance.
		/// </summary>
		public static ItemBattleStatus operator +( ItemBattleStatus a, ItemBattleStatus b )
		{
			// ushort pairs are added as int and cast back, so 60000 + 10000 = 70000 becomes 4464;
			// uint fields wrap past their maximum the same way.
			return new ItemBattleStatus( a.hp + b.hp, a.atk + b.atk, a.def + b.def, a.accuracy + b.accuracy,
			                             a.evasion + b.evasion, a.critical + b.critical, a.technique + b.technique,
			                             (uint)( a.element_fire + b.element_fire ), (uint)( a.element_water + b.element_water ), (uint)( a.element_tree + b.element_tree ),
			                             (uint)( a.element_light + b.element_light ), (uint)( a.element_dark + b.element_dark ),
			                             (ushort)( a.bleed + b.bleed ), (ushort)( a.poison + b.poison ), (ushort)( a.sleep + b.sleep ),
			                             (ushort)( a.stun + b.stun ), (ushort)( a.vaporize + b.vaporize ),
			                             (ushort)( a.status_down + b.status_down ), (ushort)( a.element_down + b.element_down ),
			                             (ushort)( a.block_heal + b.block_heal ) );
		}

		/// <summary>
		/// The difference field by field, as the status the jewels or equipment add; a field that
		/// would go below 0 wraps around, so a is expected to be the larger status.
		/// </summary>
		public static ItemBattleStatus operator -( ItemBattleStatus a, ItemBattleStatus b )
		{
			// Example of the wrap: element_fire 10 - 20 = -10 becomes 65526, and hp 10 - 20
			// becomes 4294967286.
			return new ItemBattleStatus( a.hp - b.hp, a.atk - b.atk, a.def - b.def, a.accuracy - b.accuracy,
			                             a.evasion - b.evasion, a.critical - b.critical, a.technique - b.technique,
			                             (uint)(ushort)( a.element_fire - b.element_fire ), (uint)(ushort)( a.element_water - b.element_water ),
			                             (uint)(ushort)( a.element_tree - b.element_tree ), (uint)(ushort)( a.element_light - b.element_light ),
			                             (uint)(ushort)( a.element_dark - b.element_dark ),
			                             (ushort)( a.bleed - b.bleed ), (ushort)( a.poison - b.poison ), (ushort)( a.sleep - b.sleep ),
			                             (ushort)( a.stun - b.stun ), (ushort)( a.vaporize - b.vaporize ),
			                             (ushort)( a.status_down - b.status_down ), (ushort)( a.element_down - b.element_down ),
			                             (ushort)( a.block_heal - b.block_heal ) );
		}

		/// <summary>
		/// Every status scaled by ratio, rounded down.
		/// </summary>
		public static ItemBattleStatus operator *( ItemBattleStatus a, float ratio )
		{
			// Each product is a float cast down, which drops the fraction: atk 155 * 0.5 = 77.5
			// gives 77. Values above 16777216 may lose precision in the float before the cast.
			return new ItemBattleStatus( (uint)( a.hp * ratio ), (uint)( a.atk * ratio ), (uint)( a.def * ratio ), (uint)( a.accuracy * ratio ),
			                             (uint)( a.evasion * ratio ), (uint)( a.critical * ratio ), (uint)( a.technique * ratio ),
			                             (uint)( a.element_fire * ratio ), (uint)( a.element_water * ratio ), (uint)( a.element_tree * ratio ),
			                             (uint)( a.element_light * ratio ), (uint)( a.element_dark * ratio ),
			                             (ushort)( a.bleed * ratio ), (ushort)( a.poison * ratio ), (ushort)( a.sleep * ratio ),
			                             (ushort)( a.stun * ratio ), (ushort)( a.vaporize * ratio ), (ushort)( a.status_down * ratio ),
			                             (ushort)( a.element_down * ratio ), (ushort)( a.block_heal * ratio ) );
		}
	}
}
