/*
 * Represents an owned jewel: its id, master id, level, sub option and creation time, built from an
 * API record, from raw values, or as a copy with a new level. Master table data is loaded on first
 * use and cached. Equality and hashing both combine the id with the master's socket. Extension
 * methods derive tier, bonus power, enhancement eligibility, sell price and option categories,
 * mostly through global inventory and table lookups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LANRIVEX;

public class JewelInfo : IEquatable<JewelInfo> 
{
	private LANRIVEX.Tables.Jewel master;
    /// <summary>
    /// GetJewelTier returns these as bytes, Tier1 being 0 and Tier5 being 4.
    /// </summary>
    public enum JewelTierType
    {
        Tier1,
        Tier2,
        Tier3,
        Tier4,
        Tier5,
    }

    /// <summary>
    /// Lower bounds per tier: a jewel sits in the highest tier whose bound is strictly below its
    /// level.
    /// </summary>
    public static Dictionary<JewelTierType, byte> JewelTierList = new Dictionary<JewelTierType,byte>() 
    {
       { JewelTierType.Tier1  ,  0},
       { JewelTierType.Tier2  ,  3},
       { JewelTierType.Tier3  ,  6},
       { JewelTierType.Tier4  ,  9},
       { JewelTierType.Tier5  ,  12},
    };
    
    public JewelInfo() { }
    public JewelInfo(LANRIVEX.Api.Jewel jewel) 
    {
        this.Id             = jewel.Id;
        this.MasterJewelId  = (UInt16)jewel.MasterJewelId;
        this.Level          = (Byte)jewel.Level;
        this.Sub            = (Byte)jewel.Sub;
        this.CreatedAt      = jewel.CreatedAt;
    }
    /// <summary>
    /// CreatedAt stays 0 with this constructor.
    /// </summary>
    public JewelInfo(UInt64 id, UInt16 masterJewelId, Byte level, Byte sub)
    {
        this.Id            = id;
        this.MasterJewelId = masterJewelId;
        this.Level         = level;
        this.Sub           = sub;
    }

    /// <summary>
    /// Copies every field except Level, which takes afterLevel; the cached master is not copied and
    /// is loaded again on first use.
    /// </summary>
    public JewelInfo(JewelInfo info, byte afterLevel)
    {
        this.Id            = info.Id;
        this.MasterJewelId = info.MasterJewelId;
        this.Level         = (byte)afterLevel;
        this.Sub           = info.Sub;
        this.CreatedAt     = info.CreatedAt;
    }
    
    public UInt64 Id            { get; protected set; }
    public UInt16 MasterJewelId { get; protected set; }
    public byte   Level         { get; protected set; }
    /// <summary>
    /// Rank is another name for Level, so setting it changes Level.
    /// </summary>
    public byte   Rank 
	{ 
		get
		{
			return Level;
		}

		set
		{
			Level = value;
		}
	}
    public byte   Sub           { get; protected set; }
    public Int64  CreatedAt     { get; protected set; }

    public LANRIVEX.Tables.Jewel Master 
	{
		get
		{
			if (this.master == null)
			{
				// Created on first access and reused by later calls.
				this.master = new LANRIVEX.Tables.Jewel(this.MasterJewelId);
			}

			return this.master;
		}

		private set
		{
			this.master = value;
		}
	}
    public bool IsEquip { get {return G.ItemInventory.ContainsEquipJewels(this); } }

    public override string ToString()
	{
		var builder = new StringBuilder();
		builder.Append(this.GetType().Name);
        builder.Append(",");
        builder.Append(this.Id);
        builder.Append(",");
        builder.Append(this.MasterJewelId);
        builder.Append(",");
        builder.Append(this.Level);
        builder.Append(",");
        builder.Append(this.Sub);
        builder.Append(",");
        builder.Append(this.CreatedAt);
		return builder.ToString();
	}
    /// <summary>
    /// Matches Equals by using both Id and the master's socket; either call loads the master data.
    /// </summary>
    public override int GetHashCode(){ return (int)this.Id ^ this.Master.socket;}
    public bool Equals(JewelInfo other){	
        if (other == null) return false;
		return (other.Id == this.Id && other.Master.socket == this.Master.socket);
	}

    public override bool Equals(System.Object obj)
    {
        if (obj == null) return false;
        JewelInfo jewelInfoObj = obj as JewelInfo;
        if (jewelInfoObj == null) return false;
        return Equals(jewelInfoObj);
    }
    /// <summary>
    /// Casting to object avoids calling this operator again; if either side is null, the result is
    /// true only when both are.
    /// </summary>
    public static bool operator == (JewelInfo person1, JewelInfo person2)
    {
        if(((object)person1 == null) || ((object)person2 == null))
            return System.Object.Equals(person1, person2);

        return person1.Equals(person2);
    }
    public static bool operator != (JewelInfo person1, JewelInfo person2)
    {
        // These null checks use the overloaded ==, which handles nulls without reaching Equals.
        if(person1 == null || person2 == null)
            return !System.Object.Equals(person1, person2);

        return ! (person1.Equals(person2));
    }
}

public static class JewelInfoExtensions 
{
    public static JewelInfo GetItemInfoById(this List<JewelInfo> list, UInt64 id)
    {
        if (list == null)
        {
            TriLogger.LogError("this list is null!");
            // A null list gives an empty JewelInfo with Id 0 rather than null; an id not found in
            // a non-null list gives null.
            return new JewelInfo();
        }
        
        return list.FirstOrDefault(item => item.Id == id);
    }

    public static UInt16 GetJewelBonusPower(this JewelInfo info,JewelTypeInfo.eOptionType optionType)
    {
        // Only Sub requests the sub option type; every other option type requests the master one.
        JewelTypeInfo jewelTypeInfo = G.jewelInfoList.GetJewelTypeInfo(info, optionType == JewelTypeInfo.eOptionType.Sub ? false : true);
        
        return info.GetJewelBonusPower(jewelTypeInfo);
        
    }

	public static UInt16 GetJewelBonusPower(this JewelInfo info, JewelTypeInfo jewelTypeInfo)
	{
		if (jewelTypeInfo == null)
			return 0;

		// Master options scale with Rank, which is the level; sub options scale with the rank the
		// inventory model computes for the sub effect.
		UInt16 jewelRank = jewelTypeInfo.OptionType == JewelTypeInfo.eOptionType.Master ? info.Rank : (UInt16)info.GetSubEffectRank();

		// Example: rank 4, EvolvePower 25 and BasePower 100 give 3 * 25 / 10 = 7 after integer
		// division, so the result is 107; rank 1 gives just the base power.
		UInt16 LevelDiffFromBase = (UInt16)(jewelRank - 1);
		UInt16 BonusPower = (UInt16)(LevelDiffFromBase * jewelTypeInfo.EvolvePower / 10);
		UInt16 FinalEffect = (UInt16)(BonusPower + jewelTypeInfo.BasePower);

		return FinalEffect;
	}

	public static byte GetJewelTier(this JewelInfo jewel)
    {
        if (jewel == null)
            return (byte)JewelInfo.JewelTierType.Tier1;

        byte tier = (byte)JewelInfo.JewelTierType.Tier1;

        // Every entry is visited and tier keeps the last key whose bound is below Level. Example:
        // level 7 passes bounds 0, 3 and 6, giving Tier3 (2); level 0 or 1 stays Tier1.
        JewelInfo.JewelTierList.ToList().ForEach(item =>
        {
            if (item.Value < jewel.Level)
                tier = (byte)item.Key;
        });

        return tier;
    }
	public static bool CanRemove(this JewelInfo jewel)
	{
		// Random jewels can never be removed; other jewels only while they are equipped.
		return !jewel.Master.IsRandomJewel && jewel.IsEquip;
	}

    public static bool CanLevelUp(this JewelInfo jewel) 
    {
        var item = JewelEnhancementData.GetJewelEnhancementData(jewel);
        // A success rate of 0 marks the top level, so CanLevelUp is false there and IsMaxLevel is
        // true.
        return (!jewel.Master.IsRandomJewel) && (item.SuccessRate != 0);        
    }

    public static bool IsMaxLevel(this JewelInfo jewel) 
    {
        var item = JewelEnhancementData.GetJewelEnhancementData(jewel);
        return item.SuccessRate == 0;
    }

    public static uint SellPrice(this JewelInfo jewel)
    {
        return G.JewelInventory.Util.InventoryModel.GetRarityPrice(jewel);
    }
	
	public static int GetSubEffectRank(this JewelInfo jewel)
	{
		return G.JewelInventory.Util.InventoryModel.GetSubJewelEffectRank(jewel);
	}

    public static bool HasJewelOption(this JewelInfo jewel, JewelTypeInfo.eOptionType optionType)
    {
        return jewel.GetOptionType(optionType) != JewelUtil.BonusCategory.None;
    }
    public static JewelUtil.BonusCategory GetOptionType(this JewelInfo jewel, JewelTypeInfo.eOptionType optionType)
    {
        // The master option id comes from the master's type, the sub option id from Sub.
        var optionId = (byte)((optionType == JewelTypeInfo.eOptionType.Master) ? jewel.Master.type : jewel.Sub);

        return G.JewelInventory.Util.MatchBonusCategory(optionId);
    }
}
