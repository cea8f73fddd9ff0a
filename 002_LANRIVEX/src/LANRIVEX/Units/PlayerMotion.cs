/*
 * Chooses player clips by the weapon category of NowWeaponId, so ChangeWeapon changes which clips
 * every later play uses. The class also collects face meshes, walks the unit for the length of a
 * motion, and plays the same clip on another Animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LANRIVEX.Units
{
	/// <summary>
	/// プレイヤーのモーション (クリップ名は持っている武器のカテゴリから pm_CC_MMM)
	/// </summary>
	public class PlayerMotion : UnitMotion
	{
		/// <summary>
		/// 歩いて移動させるノード (モデルのroot)
		/// </summary>
		public GameObject PathObject;

		/// <summary>
		/// 表情を付ける顔のメッシュ
		/// </summary>
		private List<MeshFilter> m_faceMeshFilters = new List<MeshFilter>();

		public uint NowWeaponId { get; private set; }

		public PlayerMotion(GameObject unitObject) : base(unitObject)
		{
		}

		protected override string ClipName(eUNITMOTION motion)
		{
			return DataPathManager.PlayerMotionName(PlayerModel.GetWeaponCategory(NowWeaponId), motion);
		}

		public void ChangeWeapon(uint weaponId)
		{
			// The current clip is not replayed; the new category takes effect from the next Play
			// or Idle.
			NowWeaponId = weaponId;
		}

		/// <summary>
		/// 顔(Face)の下のメッシュを表情の切り替え先として覚える
		/// </summary>
		public IEnumerator AttachFaceMeshFilters(uint faceId)
		{
			m_faceMeshFilters.Clear();
			// Passing true includes inactive children, and each Transform named Face adds every
			// mesh filter below it, nested ones included.
			foreach (Transform trans in m_unitObject.GetComponentsInChildren<Transform>(true))
			{
				if (trans.name != "Face")
				{
					continue;
				}
				m_faceMeshFilters.AddRange(trans.GetComponentsInChildren<MeshFilter>(true));
			}
			yield break;
		}

		/// <summary>
		/// モーションの間にユニットを目的の位置まで歩かせる
		/// </summary>
		public void PlayPath(Vector3 position, eUNITMOTION motion, bool isLocal)
		{
			// Moves the unit object, not PathObject, linearly over the clip's length, so the unit
			// arrives when the motion ends.
			iTween.MoveTo(m_unitObject, iTween.Hash("position", position, "time", GetAnimationTime(motion), "islocal", isLocal, "easetype", iTween.EaseType.linear));
		}

		/// <summary>
		/// 同じクリップをクローンのアニメーションで再生する
		/// </summary>
		public void CloneAnimationPlay(Animation cloneAnim, eUNITMOTION motion)
		{
			string name = ClipName(motion);
			// The clip is copied into the clone only when the clone lacks it and this model has
			// it.
			if (cloneAnim[name] == null && m_animation != null && m_animation.GetClip(name) != null)
			{
				cloneAnim.AddClip(m_animation.GetClip(name), name);
			}
			cloneAnim.Play(name);
		}
	}
}
