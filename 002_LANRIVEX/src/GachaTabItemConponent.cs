/*
 * Wraps one gacha tab button: Setup binds it to a gacha view entry and shows the entry's texture
 * and alert icon, and a tap or SetSelectAndPush passes the entry to its SwitchTab callback.
 */
using LANRIVEX.Controller;
using UnityEngine;

public class GachaTabItemConponent : GameObjectListComponentBase
{
	private UITexture tabTexture;
	private UIButton tabButton;
	private UIToggle tabToggle;
	private GameObject alertObject;

	private IGachaViewData info;

	private void pushButton()
	{
		if(info != null && info.SwitchTab != null)
		{
			info.SwitchTab(info);
		}
	}

	public int GachaType
	{
		get {
			// Needs Setup to have run first; before that, info is null and this throws.
			return info.GachaType;
		}
	}

	public bool IsSelected
	{
		get {
			// A tab counts as active once Setup has given it data, and as selected when it is
			// active and its toggle is on.
			return IsActiveTab && tabToggle.value;
		}
	}

	public bool IsActiveTab
	{
		get {
			return info != null;
		}
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData (obj);
		switch(obj.name)
		{
		case "tex0":
			tabTexture = obj.obj.GetComponent<UITexture>();
			break;
		case "button0":
			tabButton = obj.obj.GetComponent<UIButton>();
			tabToggle = obj.obj.GetComponent<UIToggle>();
			EventDelegate.Add(tabButton.onClick, pushButton);
			break;
		case "icon0":
			alertObject = obj.obj;
			break;
		}
	}

	public void Setup(LANRIVEX.Controller.IGachaViewData info)
	{
		this.info = info;
		tabTexture.mainTexture = info.TabTexture;
		alertObject.SetActive(info.IsActiveAlert);
	}

	public void SetSelect(bool isSelect)
	{
		tabToggle.value = isSelect;
	}

	public void SetSelectAndPush(bool isSelect)
	{
		SetSelect(isSelect);
		if (isSelect) {
			pushButton();
		}
	}
}
