/*
 * Keeps one code string in memory and mirrors it to a file under `persistentDataPath`.
 * `Initialize` reads the file back, so it must run before `GetConfirmationCode_` returns a stored
 * code.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// 端末に残す引き継ぎコード（確認コード）。persistentDataPath のファイルに保存する。
/// C がアカウントを登録・消去するときに SetConfirmationCode_ で書く。
/// </summary>
public static class Registry
{
	static string s_confirmationCode = string.Empty;

	static string FilePath
	{
		get { return Path.Combine(Application.persistentDataPath, "confirmation_code"); }
	}

	/// <summary>
	/// 保存してあるコードを読む（起動時）
	/// </summary>
	public static void Initialize()
	{
		// A missing file gives an empty string; surrounding whitespace is trimmed.
		s_confirmationCode = File.Exists(FilePath) ? File.ReadAllText(FilePath).Trim() : string.Empty;
	}

	/// <summary>
	/// 引き継ぎコード（無ければ空文字）
	/// </summary>
	public static string GetConfirmationCode_()
	{
		return s_confirmationCode;
	}

	public static void SetConfirmationCode_(string code)
	{
		// Null is stored as an empty string, and the whole file is rewritten on every set.
		s_confirmationCode = code ?? string.Empty;
		File.WriteAllText(FilePath, s_confirmationCode);
	}
}
