/*
 * Serializable position data for battle stages: side-lane position IDs, one lane's position and
 * angle, the centre, left and right lanes of a group, character line-up points, and arena team
 * offsets with an arc height. A lane group's lanes are looked up by name.
 */
using System;
using UnityEngine;

/// <summary>
/// 雑魚の配置位置 (TargetPosの値)
/// </summary>
public static class PosID
{
	public enum SideLane : byte
	{
		/// <summary>
		/// Values count up from zero, so CENTER_RIGHT is 12.
		/// </summary>
		LEFT_NEAR = 0,
		LEFT_CENTER,
		LEFT_FAR,
		FRONT_NEAR,
		FRONT_CENTER,
		FRONT_FAR,
		RIGHT_NEAR,
		RIGHT_CENTER,
		RIGHT_FAR,
		LEFT_SIDE,
		RIGHT_SIDE,
		CENTER_LEFT,
		CENTER_RIGHT,
	}
}

/// <summary>
/// レーンの位置と向き
/// </summary>
[Serializable]
public class LanePosInfo
{
	public Vector3 pos;
	public Vector3 angle;
}

/// <summary>
/// 中央・左・右のレーンの位置と向き
/// </summary>
[Serializable]
public class LaneGroupPosInfo
{
	public LanePosInfo center = new LanePosInfo();
	public LanePosInfo left = new LanePosInfo();
	public LanePosInfo right = new LanePosInfo();

	/// <param name="name">"center"・"left"・"right"</param>
	public LanePosInfo getLanePosInfo(string name)
	{
		// Matching is exact and case-sensitive, and any other name, including null, falls back to
		// center.
		switch (name)
		{
			case "left":
				return left;
			case "right":
				return right;
		}
		return center;
	}
}

/// <summary>
/// キャラクタの並び位置 (手前・中央・奥)
/// </summary>
[Serializable]
public class CharacterInterval
{
	public Vector3[] pos = new Vector3[3];
}

/// <summary>
/// アリーナのチーム名の位置 (レーン毎) とアーチの高さ
/// </summary>
[Serializable]
public class ArenaOffsetPos
{
	public Vector3 center;
	public Vector3 left;
	public Vector3 right;
	public float arcHeight;
}

/// <summary>
/// カメラの揺れの設定 (揺れ方はArt_CameraShakerが持つ)
/// </summary>
[Serializable]
public class ShakeData
{
}
