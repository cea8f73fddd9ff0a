using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// NGワードの判定と伏字化
/// The words are column 1 of an NG-word table; a word matches anywhere in a text, regardless of
/// letter case.
/// </summary>
public class DirtyWordManager
{
	const char MASK_CHARACTER = '*';

	List<string> dirtyWords = new List<string>();

	public void Initialize( ParamHolder<uint> paramHolder )
	{
		dirtyWords.Clear();
		foreach( uint id in paramHolder.lineDict.Keys )
		{
			string word = paramHolder.Param<string>( id, 1 );
			if( !string.IsNullOrEmpty( word ) )
			{
				dirtyWords.Add( word );
			}
		}
	}

	/// <summary>
	/// NGワードが含まれているか
	/// </summary>
	public bool Contains( string text )
	{
		if( string.IsNullOrEmpty( text ) )
			return false;

		foreach( string word in dirtyWords )
		{
			if( text.IndexOf( word, StringComparison.OrdinalIgnoreCase ) >= 0 )
				return true;
		}
		return false;
	}

	/// <summary>
	/// NGワードを伏字にした文字列を返す
	/// Every character of each match becomes '*', so the length of the text does not change.
	/// </summary>
	public string Convert( string text )
	{
		if( string.IsNullOrEmpty( text ) )
			return text;

		StringBuilder builder = new StringBuilder( text );
		foreach( string word in dirtyWords )
		{
			int index = text.IndexOf( word, StringComparison.OrdinalIgnoreCase );
			while( index >= 0 )
			{
				for( int i = 0; i < word.Length; i++ )
				{
					builder[ index + i ] = MASK_CHARACTER;
				}
				index = text.IndexOf( word, index + word.Length, StringComparison.OrdinalIgnoreCase );
			}
		}
		return builder.ToString();
	}
}
