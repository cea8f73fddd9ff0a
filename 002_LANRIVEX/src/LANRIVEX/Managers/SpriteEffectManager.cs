/*
 * Loads a UI effect prefab from Resources and places it under an optional parent. It sets sprite
 * names on named children and keeps the effect until its lifetime runs out. If no prefab loads, an
 * empty GameObject with the same name takes its place. SpriteEffectArgs carries one request into
 * AddEffect. LateUpdate must be called every frame to count lifetimes down and destroy expired
 * effects, and CleanUp destroys every tracked object at once.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LANRIVEX.Managers
{
	/// <summary>
	/// UIのスプライト演出の表示要求
	/// </summary>
	public class SpriteEffectArgs
	{
		public string						path;
		public Transform					parent;
		public Vector3						position;
		public bool							isWorld;
		public Dictionary<string, string>	sprites;
		public string						tween;
		public bool							autoDestroy		= true;
		/// <summary>
		/// Seconds until LateUpdate destroys the effect; LateUpdate only removes the effect when
		/// autoDestroy is true.
		/// </summary>
		public float						lifeTime		= DEFAULT_LIFE_TIME;

		/// <summary>
		/// 寿命を指定しない演出の表示時間 (秒)
		/// </summary>
		public const float DEFAULT_LIFE_TIME = 2.0f;

		/// <summary>
		/// Short form: position stays at zero and is applied as a local position because isWorld is
		/// false. No sprites are changed, and autoDestroy and lifeTime keep their field defaults.
		/// </summary>
		public SpriteEffectArgs(string path, Transform parent)
		{
			this.path = path;
			this.parent = parent;
		}

		/// <param name="sprites">子の名前とスプライト名</param>
		public SpriteEffectArgs(string path, Transform parent, Vector3 position, bool isWorld, Dictionary<string, string> sprites, string tween, bool autoDestroy, float lifeTime)
		{
			this.path = path;
			this.parent = parent;
			this.position = position;
			this.isWorld = isWorld;
			this.sprites = sprites;
			this.tween = tween;
			this.autoDestroy = autoDestroy;
			this.lifeTime = lifeTime;
		}
	}

	/// <summary>
	/// UIのスプライト演出を出し、寿命が来たら消す
	/// </summary>
	public class SpriteEffectManager
	{
		/// <summary>
		/// Tracking record for one spawned effect. It keeps its own lifetime value, so counting
		/// down never changes the args object.
		/// </summary>
		class SpriteEffect
		{
			public GameObject	obj;
			public bool			autoDestroy;
			public float		lifeTime;
		}

		private List<SpriteEffect> m_effects = new List<SpriteEffect>();

		public void AddEffect(SpriteEffectArgs args)
		{
			GameObject prefab = Resources.Load(args.path) as GameObject;
			// A missing resource does not stop the method; the empty object built here goes
			// through the same parenting and tracking steps.
			GameObject obj = prefab != null ? (GameObject)Object.Instantiate(prefab) : new GameObject(args.path);
			if (args.parent != null)
			{
				// The parent is set before the position so that the localPosition set below is
				// relative to this parent.
				obj.transform.parent = args.parent;
			}
			if (args.isWorld)
			{
				obj.transform.position = args.position;
			}
			else
			{
				obj.transform.localPosition = args.position;
			}
			if (args.sprites != null)
			{
				foreach (KeyValuePair<string, string> pair in args.sprites)
				{
					// Keys are child names looked up with Transform.Find. A key with no matching
					// child, or a child without a UISprite, is skipped silently.
					Transform child = obj.transform.Find(pair.Key);
					UISprite sprite = child != null ? child.GetComponent<UISprite>() : null;
					if (sprite != null)
					{
						sprite.spriteName = pair.Value;
					}
				}
			}

			SpriteEffect effect = new SpriteEffect();
			effect.obj = obj;
			effect.autoDestroy = args.autoDestroy;
			effect.lifeTime = args.lifeTime;
			m_effects.Add(effect);
		}

		public void LateUpdate()
		{
			foreach (SpriteEffect effect in m_effects)
			{
				// Every effect ages here, including ones with autoDestroy off, but only
				// autoDestroy ones are removed below.
				effect.lifeTime -= Time.deltaTime;
			}
			// FindAll builds a separate list, so removing from m_effects inside this loop does not
			// break the enumeration. Example: with lifeTime 2.0 and frames of about 0.0167 s, the
			// effect is removed after roughly 120 frames.
			foreach (SpriteEffect effect in m_effects.FindAll(e => e.autoDestroy && e.lifeTime <= 0.0f))
			{
				// The object may already be destroyed elsewhere, which Unity reports as null; the
				// tracking entry is removed either way.
				if (effect.obj != null)
				{
					Object.Destroy(effect.obj);
				}
				m_effects.Remove(effect);
			}
		}

		public void CleanUp()
		{
			foreach (SpriteEffect effect in m_effects)
			{
				if (effect.obj != null)
				{
					Object.Destroy(effect.obj);
				}
			}
			m_effects.Clear();
		}
	}
}
