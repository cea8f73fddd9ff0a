using System.Collections.Generic;

/// <summary>
/// 宝石の効果量テーブル(gemtypedata)の保持; rows are keyed by a line id.
/// </summary>
public class JewelTypeListHolder
{
	List<JewelTypeInfo> jewelTypeInfos = new List<JewelTypeInfo>();

	public void LoadCSV( string fileName )
	{
		ParamHolder<ushort> paramHolder = new ParamHolder<ushort>();

		paramHolder.LoadFromCSV( fileName );

		jewelTypeInfos.Clear();
		foreach( var lineData in paramHolder.lineDict )
		{
			jewelTypeInfos.Add( new JewelTypeInfo( paramHolder.headerColumns, lineData.Value.Split( ',' ) ) );
		}
	}

	/// <summary>
	/// The row of the jewel's master type (isMaster) or of its sub option; null when the table has
	/// none.
	/// </summary>
	public JewelTypeInfo GetJewelTypeInfo( JewelInfo info, bool isMaster )
	{
		byte type = isMaster ? info.Master.type : info.Sub;
		JewelTypeInfo.eOptionType optionType = isMaster ? JewelTypeInfo.eOptionType.Master : JewelTypeInfo.eOptionType.Sub;

		return jewelTypeInfos.Find( data => data.Type == type && data.OptionType == optionType );
	}
}
