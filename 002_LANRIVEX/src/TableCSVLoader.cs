using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// テーブルCSVの行単位の読み込み
/// Reads a table line by line: the first line names the columns, and the To* methods read a
/// column of the current line by its header name.
/// </summary>
public class TableCSVLoader
{
	Dictionary<string, int> headerColumns = new Dictionary<string, int>();
	List<string[]> lines = new List<string[]>();
	int currentLine;

	/// <summary>
	/// 行数(ヘッダーを除く)
	/// </summary>
	public int Count { get { return lines.Count; } }

	/// <summary>
	/// Loads the table at path in Resources (for example "Data/Tables/skilleffect_player") and moves to its first
	/// line. Returns false when there is no such table.
	/// </summary>
	public bool LoadTable( string path )
	{
		headerColumns.Clear();
		lines.Clear();
		currentLine = 0;

		TextAsset textAsset = Resources.Load<TextAsset>( path );
		if( textAsset == null )
		{
			Debug.LogError( "TableCSVLoader : table not found : " + path );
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
				for( int i = 0; i < cells.Length; i++ )
				{
					if( !headerColumns.ContainsKey( cells[ i ].Trim() ) )
						headerColumns.Add( cells[ i ].Trim(), i );
				}
				continue;
			}
			lines.Add( cells );
		}
		return true;
	}

	public bool IsDone()
	{
		return currentLine >= lines.Count;
	}

	/// <summary>
	/// Returns false once the last line has been passed.
	/// </summary>
	public bool MoveNextLine()
	{
		currentLine++;
		return !IsDone();
	}

	public byte ToByte( string column )
	{
		return byte.Parse( Cell( column ), CultureInfo.InvariantCulture );
	}

	public ushort ToUShort( string column )
	{
		return ushort.Parse( Cell( column ), CultureInfo.InvariantCulture );
	}

	public uint ToUint( string column )
	{
		return uint.Parse( Cell( column ), CultureInfo.InvariantCulture );
	}

	public int ToInt( string column )
	{
		return int.Parse( Cell( column ), CultureInfo.InvariantCulture );
	}

	/// <summary>
	/// A column name missing from the header throws KeyNotFoundException.
	/// </summary>
	string Cell( string column )
	{
		return lines[ currentLine ][ headerColumns[ column ] ].Trim();
	}
}
