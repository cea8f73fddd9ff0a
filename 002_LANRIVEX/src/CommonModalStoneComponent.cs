/*
 * A modal dialog that also shows the user's total stone count, written into the "text5" label
 * before the base window opens.
 */
using UnityEngine;

public class CommonModalStoneComponent : CommonModalWindowComponent
{
	private UILabel		stoneCountLabel;

	protected override void SetupByGameObjectData (GameObjectData obj)
	{
		base.SetupByGameObjectData (obj);
		switch (obj.name)
		{
		case "text5":
			stoneCountLabel = obj.obj.GetComponent<UILabel>();
			break;
		}
	}

	public override void Open (LANRIVEX.Task.CommonModalWindowData data)
	{
		stoneCountLabel.text = G.UserInfo.stone.GetTotalStone().ToString();
		base.Open (data);
	}
}
