/*
 * Reads the current git commit from the HEAD file in ../.git, relative to the working directory,
 * following a symbolic ref to its branch file. Stores the first seven characters, upper-cased, in
 * a Resources text file that GameMainObject.Start loads.
 */
using UnityEngine;
using System;
using System.IO;

/// <summary>
/// git hash value 書き込み
/// </summary>
/// <remarks>
/// 実行環境に git が必須
/// GameMainObject.cs で読込まれている
/// </remarks>
public static class GitHashToFile
{
	public static string hash_filename = "Assets/Resources/System/GitHash.txt";
	public static string write()
	{
		string hash = string.Empty;
		try
		{
			// ハッシュ値取得
			string gitDir = "../.git/";
			var f = new StreamReader(gitDir+"HEAD");
			var hsh = f.ReadToEnd();
			f.Close();
			// A HEAD line such as "ref: refs/heads/x" is read as a path after its five-character
			// prefix, with newlines removed.
			if (hsh.CompareTo("ref: ") > 0)
			{
				f = new StreamReader(gitDir+hsh.Substring(5).Replace("\n", string.Empty));
				hsh = f.ReadToEnd();
				f.Close();
			}
			hash = hsh.Substring(0, 7).ToUpper();
		}
		catch (System.Exception)
		{
			// Any read failure, such as a missing git directory, leaves the hash empty, and the
			// method still proceeds to the comparison and write.
			hash = string.Empty;
		}

		// Load した GitHash と比較し変更があったときのみ書き込み
		TextAsset ta = Resources.Load("System/GitHash") as TextAsset;
		// The file is rewritten only when the stored text differs, so an unchanged hash leaves the
		// asset untouched.
		if (ta != null && ta.text.Trim() == hash)
		{
			return hash;
		}

		File.WriteAllText(hash_filename, hash);
		TriLogger.Log("GitHash update! -> "+hash);
		return hash;
	}
}
