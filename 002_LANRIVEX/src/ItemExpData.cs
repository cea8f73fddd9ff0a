/*
 * Parses one comma-separated master-data row into a rarity, level, exp threshold and optional
 * cost, keyed by rarity alone.
 */
using System;
using LANRIVEX.Tables;

public class ItemExpData : IMasterData
{
	public const string FileName = "itemexpdata";

	public string Key
	{
		get { return Rarity.ToString(); }
	}

	public byte Rarity { get; private set; }
	public byte Level { get; private set; }
	public uint NextExp { get; private set; }
	public uint Cost { get; private set; }

	public bool Parse( string line )
	{
		// コメントアウト文だったら無視
		if ( line.StartsWith( "//" ) == true ) return false;

		var textList = line.Split( ',' );
		// Rows need at least rarity, level and exp; byte.Parse and uint.Parse throw on non-numeric
		// columns.
		if ( textList.Length < 3 )
		{
			return false;
		}

		Rarity = byte.Parse( textList[0] );		
		Level = byte.Parse( textList[1] );
		NextExp = uint.Parse( textList[2] );
		// Cost is read only when a fourth column exists, so "3,10,500" leaves it unset.
		if ( textList.Length > 3 )
			Cost = uint.Parse( textList[3] );
	
		return true;
	}

	public override string ToString()
	{
		return string.Format( "ItemExpData Key: {0}, Rarity: {1}, Level: {2}, Exp: {3}, Cost: {4}", Key, Rarity, Level, NextExp, Cost );
	}
}
