using System;
using UnityEngine;
using LANRIVEX.Task;

namespace LANRIVEX.Units
{
	/// <summary>
	/// モデルのモーション再生 (Animationコンポーネントのクリップを名前で再生する)。
	/// 待機モーションはループし、それ以外のモーションは終わると待機モーションに戻る
	/// </summary>
	public abstract class UnitMotion
	{
		// モーションのイベントで呼ばれる
		public Action m_atkhit;
		public Action<ushort, EffectScale> m_effect;
		public Action<eCAMERASHAKE> m_shake;
		public Action<float> m_shot;
		public Action m_shotimpact;

		protected GameObject m_unitObject;
		protected Animation m_animation;
		private eUNITMOTION m_now = eUNITMOTION.IDLE;
		private eUNITMOTION m_idle = eUNITMOTION.IDLE;

		protected UnitMotion(GameObject unitObject)
		{
			m_unitObject = unitObject;
			m_animation = unitObject.GetComponentInChildren<Animation>();
			if (m_animation != null)
			{
				MotionEventReceiver receiver = m_animation.gameObject.AddComponent<MotionEventReceiver>();
				receiver.m_motion = this;
			}
		}

		/// <summary>
		/// モーションのクリップ名
		/// </summary>
		protected abstract string ClipName(eUNITMOTION motion);

		public void Play(eUNITMOTION motion, float fadeTime)
		{
			m_now = motion;
			CrossFade(motion, fadeTime);
		}

		/// <summary>
		/// 待機モーションを変える。再生中のモーションがなければすぐ切り替える
		/// </summary>
		public void SetIdleMotion(eUNITMOTION motion)
		{
			bool playing = IsPlaying();
			m_idle = motion;
			if (!playing)
			{
				Idle();
			}
		}

		public void Idle()
		{
			m_now = m_idle;
			CrossFade(m_idle, 0.25f);
		}

		public void InstantPlayIdle()
		{
			m_now = m_idle;
			CrossFade(m_idle, 0.0f);
		}

		/// <summary>
		/// 待機以外のモーションを再生中ならtrue
		/// </summary>
		public bool IsPlaying()
		{
			return m_now != m_idle && m_animation != null && m_animation.IsPlaying(ClipName(m_now));
		}

		public bool IsIdleMotion(eUNITMOTION motion)
		{
			return m_idle == motion;
		}

		public eUNITMOTION GetIdleMotion()
		{
			return m_idle;
		}

		/// <summary>
		/// 最後に再生したモーション (終わっていても次を再生するまで変わらない)
		/// </summary>
		public eUNITMOTION GetNowMotion()
		{
			return m_now;
		}

		public float GetAnimationTime(eUNITMOTION motion)
		{
			if (m_animation == null)
			{
				return 0.0f;
			}
			AnimationClip clip = m_animation.GetClip(ClipName(motion));
			return clip == null ? 0.0f : clip.length;
		}

		/// <summary>
		/// モーションが終わったら待機モーションのアニメーションに戻す
		/// </summary>
		public void LateUpdate()
		{
			if (m_animation == null || m_now == m_idle || IsPlaying())
			{
				return;
			}
			string idle = ClipName(m_idle);
			if (!m_animation.IsPlaying(idle))
			{
				m_animation.CrossFade(idle, 0.25f);
			}
		}

		private void CrossFade(eUNITMOTION motion, float fadeTime)
		{
			if (m_animation == null)
			{
				return;
			}
			string name = ClipName(motion);
			if (m_animation[name] == null)
			{
				return;
			}
			if (motion == m_idle)
			{
				m_animation[name].wrapMode = WrapMode.Loop;
			}
			m_animation.CrossFade(name, fadeTime);
		}

		/// <summary>
		/// アニメーションのイベントを受けてモーションに渡す
		/// </summary>
		public class MotionEventReceiver : MonoBehaviour
		{
			public UnitMotion m_motion;

			void AtkHit()
			{
				if (m_motion.m_atkhit != null) m_motion.m_atkhit();
			}

			void Effect(int effectid)
			{
				if (m_motion.m_effect != null) m_motion.m_effect((ushort)effectid, EffectScale.BATTLE);
			}

			void Shake(int shakeid)
			{
				if (m_motion.m_shake != null) m_motion.m_shake((eCAMERASHAKE)shakeid);
			}

			void Shot(float time)
			{
				if (m_motion.m_shot != null) m_motion.m_shot(time);
			}

			void ShotImpact()
			{
				if (m_motion.m_shotimpact != null) m_motion.m_shotimpact();
			}
		}
	}
}
