/*
 * Extension helpers that sort items into main categories, classes and armour slots, work out the
 * enhancement category bonus, build icon paths and test stackability. Category and class
 * membership come from static tables of subCategory codes. GetCategoryBonus chains
 * MatchSubCategory, GetClassCode/GetMaterialClass and MatchMainCategory to pick a bonus tier, then
 * reads that tier's value from the config holder.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LANRIVEX;
using LANRIVEX.Tables;

public static class ItemExtensions
{
	public enum eCategoryBonusType : byte
	{
		None,
		AssortMainCategory,
		AssortSubCategory,
		AssortClass,
	}

	/// <summary>
	/// Maps a main-category code to the subCategory codes it contains; a code listed in no entry
	/// belongs to no main category.
	/// </summary>
	private static Dictionary<byte, List<byte>> ItemMainCategories = new Dictionary<byte, List<byte>>()
	{
		{ 1, new List<byte>() { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 } }, //PC武器
		{ 2, new List<byte>() { 12, 13, 14, 15, 16, 17 } }, //PC頭/身体/両方
		{ 3, new List<byte>() { 18, 19, 20 } }, //PCジュエル
		{ 4, new List<byte>() { 23, 25, 24 } }, //スキル強化素材
	};

	/// <summary>
	/// Each class owns four weapon codes, two armour codes and one jewel code, drawn from the
	/// ranges in ItemMainCategories.
	/// </summary>
	private static Dictionary<eCLASS, List<byte>> ItemClassCategories = new Dictionary<eCLASS, List<byte>>()
	{
		{ eCLASS.KNIGHT, new List<byte>() { 0, 1, 2, 3, 12, 13, 18 } },
		{ eCLASS.HEALER, new List<byte>() { 4, 5, 6, 7, 14, 15, 19 } },	
		{ eCLASS.HUNTER, new List<byte>() { 8, 9, 10, 11, 16, 17, 20 } },	
	};

	/// <summary>
	/// Keyed by eCategoryBonusType value; each entry is a config id read by GetCategoryBonus, and
	/// AssortSubCategory and AssortClass share one id.
	/// </summary>
	private static Dictionary<byte, uint> ItemCategoryBonus = new Dictionary<byte, uint>()
	{
		{ 0, 61616 },
		{ 1, 61617 },
		{ 2, 61618 },
		{ 3, 61618 },
	};

	///<summary>
	/// カテゴリボーナスを取得する(digでは0.1になるよ！(0～2.0))
	///</summary>
	public static double GetCategoryBonus( this Item main , Item sub )
	{
		// Tests run from strongest to weakest match, so an item meeting several conditions gets
		// only the first, and no match leaves None (0).
		byte categoryBonusType = 0;

		if ( main.MatchSubCategory( sub ) )
			categoryBonusType = (byte)eCategoryBonusType.AssortSubCategory;
		else if ( sub.IsEnhanceMaterial && main.GetClassCode() == sub.GetMaterialClass() )
			categoryBonusType = (byte)eCategoryBonusType.AssortClass;
		else if ( main.MatchMainCategory( sub ) )
			categoryBonusType = (byte)eCategoryBonusType.AssortMainCategory;

		// The config value is an integer in tenths, so a stored 15 yields 1.5.
		uint str = G.configParamHolder.Param<uint>( ItemCategoryBonus[ categoryBonusType ] , 1 );

		return ( str / 10.0 );
	}

	///<summary>
	/// 装備のカテゴリを取得する(マスターから来た装備の場合)
	///</summary>
	public static byte GetMainCategory( this Item current )
	{
		// Returns the key of the first list containing current.subCategory; with no match
		// FirstOrDefault yields a default pair, so the result is 0.
		return ItemMainCategories.FirstOrDefault( category => 
		   category.Value.Any( subCategory => subCategory == current.subCategory ) ).Key;
	}

	///<summary>
	/// メインカテゴリが一緒ならtrue
	///</summary>
	public static bool MatchMainCategory( this Item main , Item material )
	{
		// Two items found in no list both give 0 and so compare equal.
		return ( main.GetMainCategory() == material.GetMainCategory() ) ;
	}

	///<summary>
	/// サブカテゴリが一緒ならtrue
	///</summary>
	public static bool MatchSubCategory( this Item main , Item material )
	{
		// Sub-category match compares FakeItemType, not subCategory.
		return ( main.FakeItemType == material.FakeItemType );
	}

	///<summary>
	/// スキルが強化できるならtrue
	///</summary>
	public static bool CanLevelUpSkillMaterial( this Item current , Item material )
	{
		// Any skill material qualifies; otherwise the material must count as the same item under
		// IsSameItem.
		return ( material.IsSkillMaterial || current.IsSameItem( material ) );
	}

	public static ItemBattleStatus GetDefaultItemStatus( this Item current )
	{
		// Arguments are positional: twelve stat and element values are cast to uint and eight
		// ailment values to ushort, so reordering these lines changes which stat each value lands
		// in.
		return new ItemBattleStatus(	(uint)current.hp, 
		                             	(uint)current.atk, 
		                             	(uint)current.def, 
		                             	(uint)current.accuracy, 
		                             	(uint)current.evasion, 
		                             	(uint)current.critical, 
		                             	(uint)current.technique, 
		                             	(uint)current.fire, 
		                             	(uint)current.water, 
		                             	(uint)current.tree, 
		                             	(uint)current.light, 
		                             	(uint)current.dark,
		                             	(ushort)current.bleed, 
		                             	(ushort)current.poison,
		                             	(ushort)current.sleep,
		                             	(ushort)current.stun,
		                             	(ushort)current.vaporize,
		                             	(ushort)current.status_down,
		                             	(ushort)current.element_down,
		                             	(ushort)current.block_heal);
	}

	///<summary>
	/// サーバーの職業コードをクラスにする
	///</summary>
	public static eCLASS GetClassCode( this byte classCode )
	{
		// Plain enum cast: a code with no eCLASS member still converts, to an unnamed value.
		return (eCLASS)classCode;
	}

	public static eCLASS GetClassCode( this Item current )
	{
		// Materials take their class from GetMaterialClass; other items look up subCategory in
		// ItemClassCategories.
		if ( current.IsMaterial )
            return current.GetMaterialClass();
		
		var item = ItemClassCategories.FirstOrDefault( pair => pair.Value.Any( id => id == current.subCategory ) );
		// A missed lookup returns a default pair whose Value is null, which is how the absence of
		// a class is detected.
		if ( item.Value == null )
			return eCLASS.NONE;
		return item.Key;
    }

    public static eCLASS GetMaterialClass( this Item current )
    {
        bool result = current.IsMaterial;
        if ( !result )
            return eCLASS.NONE;

        // model_id 21 to 23 name a class directly; any other material falls back to matching
        // FakeItemType against the class lists.
        switch ( current.model_id )
        {
            case 21:        return eCLASS.KNIGHT;
            case 22:        return eCLASS.HEALER;
            case 23:        return eCLASS.HUNTER;
            default:
                var item = ItemClassCategories.FirstOrDefault( pair => pair.Value.Any( id => id == current.FakeItemType ) );
                if ( item.Value == null )
                    return eCLASS.NONE;
                return item.Key;
        }
    }
	/// <summary>
	/// The folder and the file prefix both use the first id byte as two digits, then two bytes as
	/// three digits, e.g. bytes 3,12,5 give ItemIcons/03/ic_03_012_005.
	/// </summary>
	const string TexturePathFormat 		= "ItemIcons/{0:D2}/ic_{1:D2}_{2:D3}_{3:D3}";

	public static Texture GetItemTexture( this Item current )
	{
		return GetItemTexture( current.item_id );
	}

	public static Texture GetItemTexture( this uint id )
	{
		return G.dataloadManager.LoadAsTexture( GetItemTexturePath( id ) );
	}

	public static string GetItemTexturePath( this uint item_id )
	{
		// Only the first three bytes returned by PcNpcBytesFromID are used in the path.
		byte[] npcID = NyIDParser.PcNpcBytesFromID( item_id );
		return string.Format( TexturePathFormat , npcID[0] , npcID[0] , npcID[1] , npcID[2] );	
	}

	public static string GetItemTexturePath( string first , string second , string third )
	{
		// Strings are inserted as given, because D2/D3 padding applies only to numbers, so callers
		// must pass text that is already padded.
		return string.Format( TexturePathFormat , first , first , second , third );	
	}

	public static bool IsStackedItem( this uint item_id )
	{
		byte[] id = NyIDParser.PcNpcBytesFromID( item_id );
		// Stacked items are recognised by the type byte alone, whatever the other id bytes hold.
		if ( id[0] == Constants.ITEM_TYPE_EVOLUTION_MATERIAL ||	//スキル強化素材
		     id[0] == Constants.ITEM_TYPE_FREE_CONSUMABLE )		//消耗品
			return true;
		return false;
	}
	
	public static bool IsHeadArmor( this Item current )
	{
		// These are the first armour code of each class in ItemClassCategories; IsBodyArmor checks
		// the second.
		return ( current.FakeItemType == 12 ||
		        current.FakeItemType == 14 ||
		        current.FakeItemType == 16 );
	}
	
	public static bool IsBodyArmor( this Item current )
	{
		return ( current.FakeItemType == 13 ||
		        current.FakeItemType == 15 ||
		        current.FakeItemType == 17 );
	}
	
	public static bool IsSameItem( this Item current, Item there )
    {
        // Only subCategory, model_id and variation are compared, so any other field may differ.
        return current.subCategory == there.subCategory
               &&
               current.model_id == there.model_id
               &&
               current.variation == there.variation;
	}
}
