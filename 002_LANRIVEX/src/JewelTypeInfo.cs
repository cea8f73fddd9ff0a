using System.Collections.Generic;

/// <summary>
/// 宝石の効果量: the power an effect type gives as a jewel's master (main) option or as its sub
/// option. One row of gemtypedata.
/// </summary>
public class JewelTypeInfo
{
	/// <summary>
	/// Main is the older name of Master.
	/// </summary>
	public enum eOptionType : byte
	{
		Master = 0,
		Sub,

		Main = Master,
	}

	/// <summary>効果の種類 (Jewel.type / JewelInfo.Sub)</summary>
	public byte Type { get; private set; }
	public eOptionType OptionType { get; private set; }
	/// <summary>ランク1の効果量</summary>
	public ushort BasePower { get; private set; }
	/// <summary>ランクが1上がる毎の効果量(1/10)</summary>
	public ushort EvolvePower { get; private set; }

	public JewelTypeInfo( Dictionary<string, int> headerColumns, string[] codes )
	{
		Type		= byte.Parse( codes[ headerColumns[ "type" ] ] );
		OptionType	= (eOptionType)byte.Parse( codes[ headerColumns[ "option_type" ] ] );
		BasePower	= ushort.Parse( codes[ headerColumns[ "base_power" ] ] );
		EvolvePower	= ushort.Parse( codes[ headerColumns[ "evolve_power" ] ] );
	}
}
