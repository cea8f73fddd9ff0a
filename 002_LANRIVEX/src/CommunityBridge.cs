/*
 * Handles requests to open the official community by writing one log line per call; no plugin is
 * called.
 */
using UnityEngine;

/// <summary>
/// 公式コミュニティ（掲示板）のプラグインへの入口。この実行環境にプラグインは無く、要求を記録する。
/// </summary>
public static class CommunityBridge
{
	public static void officialCommunityHandler()
	{
		Debug.Log("CommunityBridge: the official community was requested");
	}
}
