/*
 * Holds the altar's five tween players, keyed by animation stage from tween0 to tween4 in order.
 * It plays one on request, with an optional callback for when it ends.
 */
using UnityEngine;
using System.Collections.Generic;

public class GachaAltarComponent : GameObjectListComponentBase
{
	public enum eANIMATION : byte
	{
		Standby,
		ToReady,
		ToGoddess,
		ToGotItem,
		ToStandby,
	}

	private Dictionary<eANIMATION, Art_UIPlayTweens> animations = new Dictionary<eANIMATION, Art_UIPlayTweens>();

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		switch (obj.name)
		{
			case "tween0":
				animations.Add(eANIMATION.Standby, obj.obj.GetComponent<Art_UIPlayTweens>());
				break;
			case "tween1":
				animations.Add(eANIMATION.ToReady, obj.obj.GetComponent<Art_UIPlayTweens>());
				break;
			case "tween2":
				animations.Add(eANIMATION.ToGoddess, obj.obj.GetComponent<Art_UIPlayTweens>());
				break;
			case "tween3":
				animations.Add(eANIMATION.ToGotItem, obj.obj.GetComponent<Art_UIPlayTweens>());
				break;
			case "tween4":
				animations.Add(eANIMATION.ToStandby, obj.obj.GetComponent<Art_UIPlayTweens>());
				break;
		}
	}

	public void PlayAnimation(eANIMATION type, System.Action onTweenEnd = null)
	{
		// The dictionary indexer throws KeyNotFoundException if the matching tweenN object was not
		// registered during setup.
		animations[type].Play(onTweenEnd);
	}
}
