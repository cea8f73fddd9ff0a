/*
 * Shows a popup naming one item. Open writes the name into text0 and plays tween0, and Close plays
 * tween1; all three objects are found by name during setup.
 */
using System.Collections.Generic;

public class GachaCompositionItemInfoComponent : GameObjectListComponentBase
{
	private enum eANIMATION
	{
		OPEN,
		CLOSE,
	}

	private UILabel itemNameLabel;

	private Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		switch (obj.name)
		{
			case "text0":
				itemNameLabel = obj.obj.GetComponent<UILabel>();
				break;
			case "tween0":
				anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
				break;
			case "tween1":
				anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
				break;
		}
	}

	public void Open(string itemName)
	{
		itemNameLabel.text = itemName;
		// The label is written before the open tween starts, so the popup opens with the new name
		// in place.
		anim[eANIMATION.OPEN].Play();
	}

	public void Close()
	{
		anim[eANIMATION.CLOSE].Play();
	}
}
