using System;

/// <summary>
/// 実行時パーミッションの確認と要求。Android 以外（この実行環境）には実行時パーミッションが無く、
/// どれも許可されている。
/// </summary>
public static class PermissionController
{
	public enum ePermissions
	{
		WRITE_EXTERNAL_STORAGE,
		GET_ACCOUNTS,
	}

	public static bool IsPermission(ePermissions permission)
	{
		return true;
	}

	/// <summary>
	/// 要求の結果を onResult に渡す
	/// </summary>
	public static void RequestPermission(ePermissions permission, Action<bool> onResult)
	{
		onResult(IsPermission(permission));
	}
}
