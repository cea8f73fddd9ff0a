/*
 * Each frame copies position and rotation from an animated route object onto a separate model
 * object. When the route's x-scale changes, the model switches to the walk animation whose key
 * matches that scale, so the x-scale acts as a selector. IsRouteDone reports whether the route's
 * animation has stopped.
 */
using UnityEngine;

public class LobbyWalkNpcComponent : MonoBehaviour
{
	/// <summary>
	/// float.MinValue makes the first frame always count as a change.
	/// </summary>
	private float lastRouteScale = float.MinValue;

	private Art_LobbyWalkNpc walkSetting;

	private Transform routeT;

	private Animation routeAnim;

	private Transform modelT;

	private Animation modelAnim;

	private void Start()
	{
		this.walkSetting = base.gameObject.GetComponent<Art_LobbyWalkNpc>();
		this.routeAnim = this.walkSetting.RouteObject.GetComponent<Animation>();
		this.modelAnim = this.walkSetting.ModelObject.GetComponent<Animation>();
		this.routeT = this.walkSetting.RouteObject.transform;
		this.modelT = this.walkSetting.ModelObject.transform;
	}

	private void Update()
	{
		this.Synchronization();
	}

	private void Synchronization()
	{
		this.modelT.position = this.routeT.position;
		this.modelT.rotation = this.routeT.rotation;
		// Scale 1 to 1.05 is no change, while 1 to -1 is. The first setting whose KeyXScale lies
		// within 0.1 wins; if none match, the current animation keeps playing.
		if (Mathf.Abs(this.lastRouteScale - this.routeT.localScale.x) > 0.1f)
		{
			this.lastRouteScale = this.routeT.localScale.x;
			foreach (Art_LobbyWalkNpc.WalkMotionSetting walkMotionSetting in this.walkSetting.walkSettings)
			{
				if (Mathf.Abs(walkMotionSetting.KeyXScale - this.routeT.localScale.x) < 0.1f)
				{
					this.modelAnim.CrossFade(walkMotionSetting.AnimationName, walkMotionSetting.CrossFadeTime);
					break;
				}
			}
		}
	}

	public bool IsRouteDone()
	{
		return !this.routeAnim.isPlaying;
	}
}
