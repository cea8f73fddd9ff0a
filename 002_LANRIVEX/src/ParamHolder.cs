using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// マスターデータ(CSV)の保持
/// Tables are read from Resources (Data/Tables/{name} and the stage tables below Data/). The
/// first line of a table names its columns; every other line is kept whole under the key read
/// from its key column, and Param reads one cell of it by column number (the key column is 0).
/// </summary>
public class ParamHolder<T>
{
	const string DATA_DIRECTORY = "Data/";
	const string TABLE_DIRECTORY = "Tables/";

	/// <summary>
	/// Key to the raw line, key column included.
	/// </summary>
	public Dictionary<T, string> lineDict = new Dictionary<T, string>();

	/// <summary>
	/// Header name to column number. The key column usually has an empty header.
	/// </summary>
	public Dictionary<string, int> headerColumns = new Dictionary<string, int>();

	Dictionary<T, string[]> cellDict = new Dictionary<T, string[]>();

	/// <summary>
	/// Data/Tables/{fileName} を読み込む
	/// </summary>
	public bool LoadFromCSV( string fileName )
	{
		return LoadFromCSV( DATA_DIRECTORY, TABLE_DIRECTORY + fileName, 0 );
	}

	/// <summary>
	/// Loads several tables into this one holder; a key found again replaces the earlier line.
	/// </summary>
	public bool LoadFromCSV( List<string> fileNames )
	{
		bool result = true;
		foreach( string fileName in fileNames )
		{
			result &= LoadFromCSV( fileName );
		}
		return result;
	}

	/// <summary>
	/// Reads Resources/{directory}{fileName}; false when there is no such table.
	/// </summary>
	public bool LoadFromCSV( string directory, string fileName, int keyColumn )
	{
		TextAsset textAsset = Resources.Load<TextAsset>( directory + fileName );
		if( textAsset == null )
		{
			Debug.LogError( "ParamHolder : table not found : " + directory + fileName );
			return false;
		}

		bool isHeader = true;
		foreach( string text in textAsset.text.Split( '\n' ) )
		{
			string line = text.TrimEnd( '\r' );
			if( line.Length == 0 )
				continue;

			string[] cells = line.Split( ',' );
			if( isHeader )
			{
				isHeader = false;
				headerColumns.Clear();
				for( int i = 0; i < cells.Length; i++ )
				{
					if( !headerColumns.ContainsKey( cells[ i ].Trim() ) )
						headerColumns.Add( cells[ i ].Trim(), i );
				}
				continue;
			}

			T key = ConvertCell<T>( cells[ keyColumn ] );
			lineDict[ key ] = line;
			cellDict[ key ] = cells;
		}
		return true;
	}

	public bool Exist( T id )
	{
		return lineDict.ContainsKey( id );
	}

	/// <summary>
	/// The cell at column of the line with this id, converted to V. An unknown id or a column
	/// past the end of the line gives default(V).
	/// </summary>
	public V Param<V>( T stringdId, int column = 1 )
	{
		string[] cells;
		if( !cellDict.TryGetValue( stringdId, out cells ) || column >= cells.Length )
		{
			return default( V );
		}
		return ConvertCell<V>( cells[ column ] );
	}

	/// <summary>
	/// Text keeps its spaces and turns a written "\n" into a line break; numbers and enums are read
	/// from their decimal text, and an empty cell gives default(V).
	/// </summary>
	static V ConvertCell<V>( string cell )
	{
		Type type = typeof( V );
		if( type == typeof( string ) )
		{
			return (V)(object)cell.Replace( "\\n", "\n" );
		}

		cell = cell.Trim();
		if( cell.Length == 0 )
		{
			return default( V );
		}
		if( type.IsEnum )
		{
			return (V)Enum.ToObject( type, long.Parse( cell, CultureInfo.InvariantCulture ) );
		}
		return (V)Convert.ChangeType( cell, type, CultureInfo.InvariantCulture );
	}
}
