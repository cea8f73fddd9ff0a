/*
 * Holds one owned item instance: server id, master item id, level, exp, skill levels, evolution,
 * jewel sockets and guard flag. An instance is built empty, from a master id, from an API item, or
 * as a copy, and it resolves its master Item lazily. Equality and hashing use Id alone, while
 * ToJsonObject and ToString export the fields.
 */
using System;
using System.Text;
using System.Collections.Generic;
using LANRIVEX.Tables;

public class ItemInfo
{
	/// <summary>
	/// Backing field for Master; it stays null until first read unless the itemid constructor fills
	/// it.
	/// </summary>
	Item master;

	public ItemInfo()
    {
		JewelIds = new List<ulong>();
		MasterJewelIds = new List<ushort>();
    }
	
	public ItemInfo( uint itemid )
    {
		MasterItemId = itemid;
		master = new LANRIVEX.Tables.Item( MasterItemId );
		JewelIds = new List<ulong>();
		MasterJewelIds = new List<ushort>();
    }
	
	public ItemInfo( LANRIVEX.Api.Item item )
	{
		Id = item.Id;
		MasterItemId = (uint)item.MasterItemId;
		Level = (byte)item.Level;
		Exp = (ushort)item.Exp;
		Skill1Lv = (byte)item.SkillLevel;
		// The API supplies one skill level; the second is set to 0 here.
		Skill2Lv = 0;
		Evolution = (byte)item.Evolution;

		// Four normal socket slots start at 0, and API Slot values are 1-based, so slot 1 lands at
		// index 0 and a slot outside 1 to 4 throws.
		JewelIds = new List<ulong>() { 0 , 0 , 0 , 0};
		if ( item.NormalSockets != null )
		{
			foreach ( var jewel in item.NormalSockets )
				JewelIds[jewel.Slot - 1] = jewel.JewelId;
		}

		// Random sockets work the same way with two 1-based slots.
		MasterJewelIds = new List<ushort>() { 0 , 0 };
		if ( item.RandomSockets != null )
		{
			foreach ( var jewel in item.RandomSockets )
				MasterJewelIds[jewel.Slot - 1] = (ushort)jewel.MasterJewelId;
		}
		CreatedAt = item.CreatedAt;
        IsItemGuarded = item.Guard;
    }

	public ItemInfo( ItemInfo info )
	{		
		// Master is not copied; the copy rebuilds it from MasterItemId on first access.
		Id = info.Id;
		MasterItemId = info.MasterItemId;
		Level = info.Level;
		Exp = info.Exp;
		Skill1Lv = info.Skill1Lv;
		Skill2Lv = info.Skill2Lv;
		Evolution = info.Evolution;
        //万一エフェクトつけたら嫌なので新しく作る
		JewelIds = new List<ulong>( info.JewelIds );
        MasterJewelIds = new List<ushort>(info.MasterJewelIds);
		CreatedAt = info.CreatedAt;
	}
	
	public ulong Id { get; set; }
	public uint MasterItemId { get; set; }
	public byte Level { get; set; }
	public ushort Exp { get; set; }
	public byte Skill1Lv { get; set; }
	public byte Skill2Lv { get; set; }	
	public byte Evolution { get; set; }
	public List<ulong> JewelIds { get; set; }
	public List<ushort> MasterJewelIds { get; set; }
	public long CreatedAt { get; set; }
    public Item Master
    {
        get
        {
            // The master Item is built once and cached, so changing MasterItemId afterwards does
            // not refresh it.
            if ( master == null )
            {                
                master = new Item( MasterItemId );
            }
            return master;
        }
        private set { master = value; }
    }

    public bool IsItemGuarded { get; set; }

    #region 自動生成
	public override string ToString()
	{
		StringBuilder sb = new StringBuilder();
		sb.Append( GetType().Name );
        sb.Append( "," );
        sb.Append( Id );
        sb.Append( "," );
        sb.Append( MasterItemId );
        sb.Append( "," );
        sb.Append( Level );
        sb.Append( "," );
        sb.Append( Exp );
        sb.Append( "," );
        sb.Append( Skill1Lv );
        sb.Append( "," );
        sb.Append( Skill2Lv );
        sb.Append( "," );
        sb.Append( Evolution );
        sb.Append( "," );
		// The two lists are bracketed with no separator between them, e.g.
		// ...,3,[10,0,0,0][5,0],0.
		sb.Append( "[" );
		var length = JewelIds.Count;
		for ( var i = 0 ; i < length ; i++ )
		{
			sb.Append( JewelIds[i] );
			if ( i != length - 1 )
				sb.Append( "," );
		}
		sb.Append( "]" );

		sb.Append( "[" );
		var length2 = MasterJewelIds.Count;
		for ( var i = 0 ; i < length2 ; i++ )
		{
			sb.Append( MasterJewelIds[i] );
			if ( i != length2 - 1 )
				sb.Append( "," );
		}
		sb.Append( "]" );
        sb.Append(",");
        sb.Append(CreatedAt);
        return sb.ToString();
	}
	
	public Dictionary<string, object> ToJsonObject()
	{
		var dictionary = new Dictionary<string, object>();
		dictionary.Add( "id", Id );
		dictionary.Add( "master_item_id", MasterItemId );
		dictionary.Add( "level", Level );
		dictionary.Add( "exp", Exp );
		dictionary.Add( "skill1_lv", Skill1Lv );
		dictionary.Add( "skill2_lv", Skill2Lv );
		dictionary.Add( "evolution", Evolution );
        dictionary.Add("guard", IsItemGuarded);
		// The lists are stored by reference, so later edits show in the dictionary.
		dictionary.Add( "jewel_ids", JewelIds );
		dictionary.Add( "master_jewel_ids", MasterJewelIds );
		dictionary.Add( "created_at", CreatedAt );
		return dictionary;
	}
	
	public override int GetHashCode()
	{
		// Casting the 64-bit Id to int keeps its low 32 bits, so ids differing only above that
		// share a hash but stay unequal.
		return (int)Id;
	}
	
	public bool Equals( ItemInfo other )
	{
		if ( other == null )
			return false;
		// Two infos with the same Id are equal even if level, exp or sockets differ.
		return other.Id == Id;
	}
	
	private static bool ListEquals<Type>( List<Type> a, List<Type> b ) where Type : IComparable
	{
		for ( int i=0; i<a.Count; i++ )
		{
			if ( a[i].CompareTo(b[i]) != 0 )
				return false;
		}
		return true;
	}
	
	public override bool Equals( object obj )
	{
		if ( obj == null )
			return false;
		ItemInfo other = obj as ItemInfo;
		if ( other == null )
			return false;

		return Equals( other );
	}
	
	public static bool operator==( ItemInfo person1, ItemInfo person2 )
	{
		// Casting to object avoids recursing into this operator; Object.Equals returns true only
		// when both sides are null.
		if ( (object)person1 == null || (object)person2 == null )
			return Object.Equals( person1, person2 );
		
		return person1.Equals( person2 );
	}
	
	public static bool operator!=( ItemInfo person1, ItemInfo person2 )
	{
		// person1 == null goes through operator==, which does the null checks without recursion.
		if ( person1 == null || person2 == null )
			return !Object.Equals( person1, person2 );
		
		return !person1.Equals(person2);
	}
    #endregion 自動生成
}
