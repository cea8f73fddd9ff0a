using System;
using UnityEngine;

public class LobbyNavigatorNpcComponent : MonoBehaviour
{
	private Animation anim;

	private bool isTouchAnimationPlaying;

	private float touchAnimationTime;

	private void Start()
	{
		base.gameObject.layer = LayerMask.NameToLayer("Player");
		this.anim = base.gameObject.GetComponent<Animation>();
		CapsuleCollider capsuleCollider = base.gameObject.AddComponent<CapsuleCollider>();
		capsuleCollider.center = new Vector3(0f, 1f, 0f);
		capsuleCollider.height = 2f;
	}

	/// <summary>
	/// Picks a random clip other than the default clip; Range with an int upper bound is exclusive,
	/// so with 4 clips index is 0 to 2.
	/// </summary>
	public void PlayRandomAnimation()
	{
		int index = UnityEngine.Random.Range(0, this.anim.GetClipCount() - 1);
		foreach (AnimationState animationState in this.anim)
		{
			// The default clip is skipped and not counted, so index counts only the other clips.
			if (!(this.anim.clip.name == animationState.name))
			{
				if (index == 0)
				{
					this.isTouchAnimationPlaying = true;
					this.touchAnimationTime = animationState.length;
					this.anim.CrossFade(animationState.name, 0.2f);
					break;
				}
				index--;
			}
		}
	}

	/// <summary>
	/// Counts down the chosen clip's length and then cross-fades back to the default clip.
	/// </summary>
	private void Update()
	{
		if (this.isTouchAnimationPlaying)
		{
			this.touchAnimationTime -= Time.deltaTime;
			if (this.touchAnimationTime < 0f)
			{
				this.anim.CrossFade(this.anim.clip.name, 0.2f);
				this.isTouchAnimationPlaying = false;
				this.touchAnimationTime = 0f;
			}
		}
	}
}
