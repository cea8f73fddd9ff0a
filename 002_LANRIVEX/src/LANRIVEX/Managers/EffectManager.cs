/*
 * Spawns battle effects under a world root and tracks them by a nonzero ushort ID. The EffectArgs
 * constructor picks the mode: on a unit's body, at a given transform, or flying from a unit to a
 * target over a set time. AddEffect returns the ID that the caller later passes to RemoveEffect.
 * LateUpdate moves only flying effects and removes them on arrival; the rest stay until removed or
 * until CleanUp.
 */
using System.Collections.Generic;
using LANRIVEX.Units;
using UnityEngine;

namespace LANRIVEX.Managers
{
	/// <summary>
	/// エフェクトの表示要求
	/// </summary>
	public class EffectArgs
	{
		public ushort		effectId;
		public UnitModel	unit;
		public Transform	parent;
		public UnitModel	target;
		public float		time;
		public Vector3		eulerAngles;
		public EffectScale	scale;

		/// <summary>
		/// ユニットの体に出す
		/// </summary>
		public EffectArgs(ushort effectId, UnitModel unit, Vector3 eulerAngles, EffectScale scale)
		{
			this.effectId = effectId;
			this.unit = unit;
			this.eulerAngles = eulerAngles;
			this.scale = scale;
		}

		/// <summary>
		/// 指定の位置に出す
		/// </summary>
		public EffectArgs(ushort effectId, Transform parent, Vector3 eulerAngles, EffectScale scale)
		{
			this.effectId = effectId;
			this.parent = parent;
			this.eulerAngles = eulerAngles;
			this.scale = scale;
		}

		/// <summary>
		/// unitからtargetへtime秒で飛ばす
		/// </summary>
		public EffectArgs(ushort effectId, UnitModel unit, UnitModel target, float time, Vector3 eulerAngles, EffectScale scale)
		{
			this.effectId = effectId;
			this.unit = unit;
			this.target = target;
			this.time = time;
			this.eulerAngles = eulerAngles;
			this.scale = scale;
		}
	}

	/// <summary>
	/// バトル中のエフェクトを出し、飛ばし、消す。AddEffectの戻り値で消す
	/// </summary>
	public class EffectManager
	{
		class Effect
		{
			public GameObject	obj;
			public Vector3		from;
			public Transform	to;
			public float		time;
			public float		elapsed;
		}

		private Dictionary<ushort, Effect> m_effects = new Dictionary<ushort, Effect>();
		private ushort m_nextId = 1;

		/// <summary>
		/// エフェクトを置くワールドのルート
		/// </summary>
		private Transform m_root;

		public EffectManager(Transform root)
		{
			m_root = root;
		}

		/// <summary>
		/// エフェクトを出す (エフェクトIDが0なら何も出さず0を返す)
		/// </summary>
		public ushort AddEffect(EffectArgs args)
		{
			if (args.effectId == 0)
			{
				return 0;
			}

			GameObject prefab = Resources.Load("Effects/" + args.effectId) as GameObject;
			// A missing prefab still yields an empty object, so the caller gets a usable ID either
			// way.
			GameObject obj = prefab != null ? (GameObject)Object.Instantiate(prefab) : new GameObject();
			obj.name = "Effect" + args.effectId;
			obj.transform.parent = m_root;

			Effect effect = new Effect();
			effect.obj = obj;
			Transform at = args.parent;
			// A unit with a model takes precedence over parent; with neither, the object keeps its
			// spawn position.
			if (args.unit != null && args.unit.UnitObject != null)
			{
				at = args.unit.GetNodeTransform(eMODELNODES.BODY);
			}
			if (at != null)
			{
				obj.transform.position = at.position;
			}
			obj.transform.eulerAngles = args.eulerAngles;
			if (args.target != null && args.target.UnitObject != null)
			{
				effect.from = obj.transform.position;
				// The end is a transform rather than a fixed point, so the effect follows a target
				// that moves during flight.
				effect.to = args.target.GetNodeTransform(eMODELNODES.BODY);
				effect.time = args.time;
			}

			ushort id = m_nextId++;
			// Skips 0 on wrap, because 0 means nothing was shown: after ID 65535 the next ID is 1.
			if (m_nextId == 0)
			{
				m_nextId = 1;
			}
			m_effects[id] = effect;
			return id;
		}

		public void RemoveEffect(ushort id)
		{
			Effect effect;
			// Unknown or already removed IDs are ignored, so a second removal has no effect.
			if (!m_effects.TryGetValue(id, out effect))
			{
				return;
			}
			if (effect.obj != null)
			{
				Object.Destroy(effect.obj);
			}
			m_effects.Remove(id);
		}

		/// <summary>
		/// 飛んでいるエフェクトを進め、着いたものを消す
		/// </summary>
		public void LateUpdate()
		{
			List<ushort> arrived = new List<ushort>();
			foreach (KeyValuePair<ushort, Effect> pair in m_effects)
			{
				Effect effect = pair.Value;
				// Effects that are not flying, or whose target or object is gone, are neither
				// moved nor removed here.
				if (effect.to == null || effect.obj == null)
				{
					continue;
				}
				effect.elapsed += Time.deltaTime;
				// A time of zero or less arrives on the first frame. Example: time 0.5 with
				// elapsed 0.25 gives rate 0.5, halfway to the target.
				float rate = effect.time <= 0.0f ? 1.0f : Mathf.Clamp01(effect.elapsed / effect.time);
				effect.obj.transform.position = Vector3.Lerp(effect.from, effect.to.position, rate);
				if (rate >= 1.0f)
				{
					arrived.Add(pair.Key);
				}
			}
			// Removal waits until the loop ends, because changing a Dictionary while enumerating
			// it throws.
			foreach (ushort id in arrived)
			{
				RemoveEffect(id);
			}
		}

		public void CleanUp()
		{
			// Iterates a copy of the keys, since RemoveEffect removes entries from m_effects.
			foreach (ushort id in new List<ushort>(m_effects.Keys))
			{
				RemoveEffect(id);
			}
			m_nextId = 1;
		}
	}
}
