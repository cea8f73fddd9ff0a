using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Resources の Data/Tables/ のCSVを IMasterData の行として読み込み、キーごとのリストで保持する
/// The first line is the header; each later line becomes a row when its Parse accepts it, and rows
/// keep the file's order within their key.
/// </summary>
public class MasterDataHolder<T> where T : IMasterData, new()
{
	const string TABLE_DIRECTORY = "Data/Tables/";

	Dictionary<string, List<T>> dataDict = new Dictionary<string, List<T>>();

	public bool Load( string fileName )
	{
		dataDict.Clear();

		TextAsset textAsset = Resources.Load<TextAsset>( TABLE_DIRECTORY + fileName );
		if( textAsset == null )
		{
			Debug.LogError( "MasterDataHolder : table not found : " + TABLE_DIRECTORY + fileName );
			return false;
		}

		bool isHeader = true;
		foreach( string text in textAsset.text.Split( '\n' ) )
		{
			string line = text.TrimEnd( '\r' );
			if( line.Length == 0 )
				continue;
			if( isHeader )
			{
				isHeader = false;
				continue;
			}

			T data = new T();
			if( !data.Parse( line ) )
				continue;

			List<T> list;
			if( !dataDict.TryGetValue( data.Key, out list ) )
			{
				list = new List<T>();
				dataDict.Add( data.Key, list );
			}
			list.Add( data );
		}
		return true;
	}

	/// <summary>
	/// The rows under key, or null when there are none.
	/// </summary>
	public List<T> GetListByKey( string key )
	{
		List<T> list;
		if( dataDict.TryGetValue( key, out list ) )
		{
			return list;
		}
		return null;
	}
}
