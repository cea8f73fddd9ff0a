/*
 * Loads a field prefab asynchronously, places it at the origin of the given parent and optionally
 * shows a single "sub" child. It then tints every renderer toward a target color taken from the
 * stage task's background color table. Create must finish before the fade does anything. The owner
 * drives LateUpdate each frame, and Delete destroys the instance.
 */
using System.Collections;
using UnityEngine;
using LANRIVEX.Fields;

namespace LANRIVEX.Task
{
	/// <summary>
	/// バトルの背景 (フィールド)。背景色はステージのArtParamsの色へ少しずつ変わる
	/// </summary>
	public class FieldModel
	{
		/// <summary>
		/// 色が変わりきるまでの秒数
		/// </summary>
		private const float COLOR_FADE_TIME = 0.5f;

		private GameObject m_field;
		private Color m_color = Color.white;
		private Color m_targetColor = Color.white;

		/// <summary>
		/// フィールドを読み込んでparentの下に置く。subidが0以上なら "sub" + subid の子だけを出す
		/// </summary>
		public IEnumerator Create(ushort fieldid, Transform parent, int subid)
		{
			GameObject prefab = null;
			// The callback assigns the loaded prefab, so if the load fails prefab stays null and
			// the check below stops the coroutine.
			yield return G.dataloadManager.StartCoroutine(G.dataloadManager.LoadAsGameObjectAsync(NyIDParser.MapPathFromID(fieldid), loaded => prefab = loaded));
			if (prefab == null)
			{
				TriLogger.LogError("FieldModel : field not found : " + fieldid);
				yield break;
			}
			m_field = Object.Instantiate(prefab) as GameObject;
			m_field.transform.parent = parent;
			m_field.transform.localPosition = Vector3.zero;
			m_field.transform.localRotation = Quaternion.identity;
			// A negative subid leaves children as the prefab has them. For subid 2, "sub2" is
			// shown and "sub0" or "sub12" are hidden, while children not starting with "sub" are
			// untouched.
			if (subid >= 0)
			{
				foreach (Transform child in m_field.transform)
				{
					if (child.name.StartsWith("sub"))
					{
						child.gameObject.SetActive(child.name == "sub" + subid);
					}
				}
			}
			// Starts at the reset color with nothing to fade, so the tint applies at once.
			m_color = m_targetColor = BgColor(eBGCOLOR.RESET);
			ApplyColor();
		}

		public void Delete()
		{
			if (m_field != null)
			{
				Object.Destroy(m_field);
				m_field = null;
			}
		}

		public void SetTargetColor(eBGCOLOR color)
		{
			m_targetColor = BgColor(color);
		}

		public void ResetColor()
		{
			SetTargetColor(eBGCOLOR.RESET);
		}

		public void LateUpdate()
		{
			// Skips the work when the field is not created yet or the fade has finished.
			if (m_field == null || m_color == m_targetColor)
			{
				return;
			}
			// The factor is deltaTime over the fade time. At 0.016 s a frame this is 0.032, so
			// each frame closes 3.2% of the remaining gap and never lands exactly on the target.
			m_color = Color.Lerp(m_color, m_targetColor, Mathf.Clamp01(Time.deltaTime / COLOR_FADE_TIME));
			// Snaps to the target once the summed RGB difference drops below 0.01, so the early
			// return above can end the fade.
			if (Mathf.Abs(m_color.r - m_targetColor.r) + Mathf.Abs(m_color.g - m_targetColor.g) + Mathf.Abs(m_color.b - m_targetColor.b) < 0.01f)
			{
				m_color = m_targetColor;
			}
			ApplyColor();
		}

		/// <summary>
		/// Indexes the stage task's table by the enum value. A null table or an out-of-range value
		/// gives white; for example, value 3 with a three-entry table falls back to white.
		/// </summary>
		private static Color BgColor(eBGCOLOR color)
		{
			ColorData[] colors = G.g_stageTask.m_backGroundColorData;
			if (colors == null || (int)color >= colors.Length)
			{
				return Color.white;
			}
			return colors[(int)color].color;
		}

		private void ApplyColor()
		{
			// Includes inactive children, so hidden "sub" objects already carry the tint if they
			// are shown later.
			foreach (Renderer renderer in m_field.GetComponentsInChildren<Renderer>(true))
			{
				renderer.material.color = m_color;
			}
		}
	}
}
