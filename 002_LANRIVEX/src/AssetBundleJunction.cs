using UnityEngine;

class AssetBundleJunction
{
	public AssetBundleJunction() {}
	/// <summary>
	/// A URL form for loading files from persistent storage.
	/// </summary>
	public static string ReadBase
	{
		get{ return "file://" + Application.persistentDataPath + "/"; }
	}
	/// <summary>
	/// A plain filesystem path for writing. It is the same folder as ReadBase without the scheme.
	/// </summary>
	public static string WriteBase
	{
		get{ return Application.persistentDataPath + "/"; }
	}
}
