/*
 * Pairs a name with a mask color, which stays white until it is set.
 */
using System;
using UnityEngine;

namespace LANRIVEX.View
{
	/// <summary>
	/// キャラクタに掛けるマスク (状態を表す色)。ArtParamsのインスペクタで設定される
	/// </summary>
	[Serializable]
	public class CharacterMaskEffect
	{
		public string name;
		public Color color = Color.white;
	}
}
