using System.Collections.Generic;

/// <summary>
/// 宝石のセット効果: the effect that jewels of one series give once needCount of them are set in
/// one item, with its power per jewel tier. One row of gem_combo, keyed by series.
/// </summary>
public class JewelComboEffectData
{
	/// <summary>効果名の先頭ID: the name of effect type t is the row EFFECT_TYPE_NAME_ID + t.</summary>
	const uint EFFECT_TYPE_NAME_ID = 2032128;
	/// <summary>発動条件の書式 ({0} is the count)</summary>
	const uint NEED_COUNT_TEXT_ID = 2031680;

	public byte series { get; private set; }
	/// <summary>効果の種類 (the same types as gemtypedata)</summary>
	public byte effectType { get; private set; }
	public byte needCount { get; private set; }
	/// <summary>ティア毎の効果量(%) indexed by JewelInfo.JewelTierType</summary>
	public ushort[] effectPower { get; private set; }

	public JewelComboEffectData( Dictionary<string, int> headerColumns, string[] codes )
	{
		series		= byte.Parse( codes[ headerColumns[ string.Empty ] ] );
		effectType	= byte.Parse( codes[ headerColumns[ "effect_type" ] ] );
		needCount	= byte.Parse( codes[ headerColumns[ "need_count" ] ] );

		effectPower = new ushort[ System.Enum.GetValues( typeof( JewelInfo.JewelTierType ) ).Length ];
		for( int i = 0; i < effectPower.Length; i++ )
		{
			effectPower[ i ] = ushort.Parse( codes[ headerColumns[ "power" + ( i + 1 ) ] ] );
		}
	}

	public static Dictionary<byte, JewelComboEffectData> LoadFromCsv()
	{
		ParamHolder<byte> paramHolder = new ParamHolder<byte>();

		paramHolder.LoadFromCSV( "gem_combo" );

		Dictionary<byte, JewelComboEffectData> dataDict = new Dictionary<byte, JewelComboEffectData>();

		foreach( var lineData in paramHolder.lineDict )
		{
			dataDict.Add( lineData.Key, new JewelComboEffectData( paramHolder.headerColumns, lineData.Value.Split( ',' ) ) );
		}

		return dataDict;
	}

	public string EffectTypeText()
	{
		return LANRIVEX.Tables.String.ConvertString( EFFECT_TYPE_NAME_ID + effectType );
	}

	public string NeedCountText()
	{
		return LANRIVEX.Tables.String.Format( NEED_COUNT_TEXT_ID, needCount );
	}
}
