using System.Collections.Generic;

/// <summary>
/// 宝石強化: one level of one rarity (gem_enhancement). A SuccessRate of 0 marks the last level.
/// </summary>
public class JewelEnhancementData : IMasterData
{
	public const string FileName = "gem_enhancement";

	public string Key
	{
		get { return Rarity.ToString(); }
	}

	public byte Rarity { get; private set; }
	public byte Level { get; private set; }
	/// <summary>強化の成功率(%)</summary>
	public uint SuccessRate { get; private set; }
	public uint Cost { get; private set; }

	/// <summary>
	/// Line format: rarity,level,successRate,cost; lines with fewer fields are not rows.
	/// </summary>
	public bool Parse( string line )
	{
		var textList = line.Split( ',' );
		if( textList.Length < 4 )
		{
			return false;
		}

		Rarity = byte.Parse( textList[ 0 ] );
		Level = byte.Parse( textList[ 1 ] );
		SuccessRate = uint.Parse( textList[ 2 ] );
		Cost = uint.Parse( textList[ 3 ] );
		return true;
	}

	/// <summary>
	/// The row of the jewel's rarity and level; null when there is none.
	/// </summary>
	public static JewelEnhancementData GetJewelEnhancementData( JewelInfo jewel )
	{
		List<JewelEnhancementData> list = G.jewelEnhancementDataHolder.GetListByKey( jewel.Master.rarity.ToString() );
		if( list == null )
		{
			return null;
		}
		return list.Find( data => data.Level == jewel.Level );
	}

	public override string ToString()
	{
		return string.Format( "JewelEnhancementData Key: {0}, Rarity: {1}, Level: {2}, SuccessRate: {3}, Cost: {4}", Key, Rarity, Level, SuccessRate, Cost );
	}
}
