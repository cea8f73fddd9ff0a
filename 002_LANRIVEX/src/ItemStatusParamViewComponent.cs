/*
 * Shows one item stat as a number, with an optional before/after comparison drawn in one of two
 * styles. SetupByGameObjectData binds the child widgets by name, and Initialize picks which stat
 * to read. After that, either ShowDiffCompare(before, after, type) draws a comparison, or SetData
 * draws a value with a jewel bonus.
 */
using LANRIVEX.Tables;
using System.Linq;
using UnityEngine;

public class ItemStatusParamViewComponent : GameObjectListComponentBase
{
	public enum ViewType
	{
		UpDown,
		Diff
	}

	[SerializeField]
	private Item.eStatus paramType;

	[SerializeField]
	private bool isTotalPower;

	[SerializeField]
	public UISprite paramIconSprite;

	[SerializeField]
	private UISprite diffTypeSprite;

	[SerializeField]
	private UILabel paramLabel;

	[SerializeField]
	private UILabel upDownLabel;

	[SerializeField]
	private UILabel diffLabel;

	/// <summary>
	/// Names not handled by the switch are ignored, so those fields keep whatever was serialized.
	/// </summary>
	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		string name = obj.name;
		if (name == null)
		{
			return;
		}
		switch (name)
		{
		case "icon0":
			paramIconSprite = obj.obj.GetComponent<UISprite>();
			break;
		case "icon1":
			diffTypeSprite = obj.obj.GetComponent<UISprite>();
			break;
		case "text0":
			paramLabel = obj.obj.GetComponent<UILabel>();
			break;
		case "text1":
			upDownLabel = obj.obj.GetComponent<UILabel>();
			break;
		case "text2":
			diffLabel = obj.obj.GetComponent<UILabel>();
			break;
		}
	}

	public void Initialize(Item.eStatus paramType)
	{
		this.paramType = paramType;
	}

	/// <summary>
	/// First shows only the widgets for the chosen style. Then it draws the values, which may hide
	/// them again when the stat did not change.
	/// </summary>
	public void ShowDiffCompare(ItemBattleStatus before, ItemBattleStatus after, ViewType type)
	{
		if (diffLabel != null)
		{
			diffLabel.gameObject.SetActive(type == ViewType.Diff);
		}
		upDownLabel.gameObject.SetActive(type == ViewType.UpDown);
		diffTypeSprite.gameObject.SetActive(type == ViewType.UpDown);
		if (type == ViewType.UpDown)
		{
			ShowUpDownCompare(paramType, before, after);
		}
		else if (type == ViewType.Diff)
		{
			ShowDiffCompare(paramType, before, after);
		}
	}

	private void ShowUpDownCompare(Item.eStatus paramType, ItemBattleStatus before, ItemBattleStatus after)
	{
		long beforeStatus = before.GetStatus(paramType);
		long afterStatus = after.GetStatus(paramType);
		// For example, before 120 and after 150 give diff 30, so the text is "150" and "30" with
		// the plus colour and the up sprite. Before 150 and after 120 give "30" with the minus
		// colour and the down sprite.
		long diff = afterStatus - beforeStatus;
		paramLabel.text = afterStatus.ToString();
		upDownLabel.text = Mathf.Abs(diff).ToString();
		// Zero counts as a drop for colour and sprite, but both are hidden when the difference
		// is zero.
		string colorName = (diff <= 0) ? "STATUS_MINUS" : "STATUS_PLUS";
		Color color = G.ArtParams.OtherColor.FirstOrDefault((ColorData item) => item.name == colorName).color;
		diffTypeSprite.spriteName = ((diff <= 0) ? "ico_status_down" : "ico_status_up");
		upDownLabel.gameObject.SetActive(diff != 0);
		upDownLabel.color = color;
		diffTypeSprite.gameObject.SetActive(diff != 0);
		diffTypeSprite.color = color;
	}

	private void ShowDiffCompare(Item.eStatus paramType, ItemBattleStatus before, ItemBattleStatus after)
	{
		long beforeStatus = before.GetStatus(paramType);
		long afterStatus = after.GetStatus(paramType);
		long diff = afterStatus - beforeStatus;
		paramLabel.text = afterStatus.ToString();
		// With before 150 and after 120 the label reads "(-30)". A zero diff gets "-" but the
		// label is then hidden.
		string sign = (diff <= 0) ? "-" : "+";
		if (diffLabel != null)
		{
			diffLabel.text = $"({sign}{Mathf.Abs(diff)})";
			diffLabel.gameObject.SetActive(diff != 0);
		}
	}

	/// <summary>
	/// The bonus is the jewel-effect status minus the base status. For example, base 100 and jewel
	/// total 130 show "130" and "(+    30)".
	/// </summary>
	public void SetData(ItemInfo itemInfo)
	{
		if (itemInfo == null)
		{
			Debug.LogError("itemInfo is null");
		}
		ItemBattleStatus baseStatus = itemInfo.CurrentLevelStatus();
		ItemBattleStatus currentLevelStatusWithJewelEffect = itemInfo.CurrentLevelStatusWithJewelEffect();
		ItemBattleStatus diffStatus = currentLevelStatusWithJewelEffect - baseStatus;
		SetData(currentLevelStatusWithJewelEffect, diffStatus);
	}

	public void SetData(ItemBattleStatus baseStatus, ItemBattleStatus diffStatus)
	{
		if (diffLabel != null)
		{
			diffLabel.gameObject.SetActive(value: false);
		}
		// With isTotalPower set, the overall battle power is shown instead of the single stat.
		paramLabel.text = ((!isTotalPower) ? baseStatus.GetStatus(paramType).ToString() : baseStatus.TotalBattlePower.ToString());
		paramLabel.UpdateNGUIText();
		if (upDownLabel != null)
		{
			uint status = diffStatus.GetStatus(paramType);
			// The {1,6} part right-aligns the number in six characters, so 30 becomes "    30". A
			// zero bonus leaves the label empty.
			string format = "({0}{1,6})";
			upDownLabel.text = ((status != 0) ? string.Format(format, "+", status) : string.Empty);
			upDownLabel.UpdateNGUIText();
		}
	}
}
