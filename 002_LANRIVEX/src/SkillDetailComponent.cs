/*
 * Fills a skill detail panel from a Skill and its ItemInfo. SetupByGameObjectData binds the icons
 * and labels by child name. SetSkillUI writes sprite names and text, and EmptyUI blanks everything
 * when there is no item.
 */
using LANRIVEX.Tables;

public class SkillDetailComponent : GameObjectListComponentBase
{
	private UISprite elementIcon;

	private UISprite skillMarkIcon;

	private UILabel nameLabel;

	private UISprite skillLevelMarkIcon;

	private UILabel skillLevel;

	private UILabel skillDescription;

	private UILabel skillCost;

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		string name = obj.name;
		if (name != null)
		{
			switch (name)
			{
			case "icon0":
				elementIcon = obj.obj.GetComponent<UISprite>();
				break;
			case "icon1":
				skillMarkIcon = obj.obj.GetComponent<UISprite>();
				break;
			case "icon2":
				skillLevelMarkIcon = obj.obj.GetComponent<UISprite>();
				break;
			case "text0":
				nameLabel = obj.obj.GetComponent<UILabel>();
				break;
			case "text1":
				skillLevel = obj.obj.GetComponent<UILabel>();
				break;
			case "text2":
				skillDescription = obj.obj.GetComponent<UILabel>();
				break;
			case "text3":
				skillCost = obj.obj.GetComponent<UILabel>();
				break;
			}
		}
	}

	/// <summary>
	/// A null itemInfo blanks the panel instead. Sprite names use the enum's byte value; for
	/// example, sub_attribute 3 gives "ico_skills_element_3".
	/// </summary>
	public void SetSkillUI(Skill skill, ItemInfo itemInfo)
	{
		if (itemInfo == null)
		{
			EmptyUI();
			return;
		}
		elementIcon.spriteName = $"ico_skills_element_{(byte)skill.sub_attribute}";
		skillMarkIcon.spriteName = $"ico_skills_mark_{(byte)skill.mark_category}";
		nameLabel.text = skill.oneLineSkillName;
		skillDescription.text = skill.skill_simple_str_id;
		skillLevel.text = itemInfo.GetDisplaySkillLevelText();
		// The cost is left blank when mark_category is 0.
		skillCost.text = ((skill.mark_category != 0) ? skill.skill_cost.ToString() : string.Empty);
		if (skillLevelMarkIcon != null)
		{
			skillLevelMarkIcon.enabled = true;
		}
	}

	/// <summary>
	/// Checks each field for null, so it works even if some children were never bound. The level
	/// mark is disabled rather than cleared.
	/// </summary>
	public void EmptyUI()
	{
		if (elementIcon != null)
		{
			elementIcon.spriteName = string.Empty;
		}
		if (skillMarkIcon != null)
		{
			skillMarkIcon.spriteName = string.Empty;
		}
		if (nameLabel != null)
		{
			nameLabel.text = string.Empty;
		}
		if (skillDescription != null)
		{
			skillDescription.text = string.Empty;
		}
		if (skillLevel != null)
		{
			skillLevel.text = string.Empty;
		}
		if (skillLevelMarkIcon != null)
		{
			skillLevelMarkIcon.enabled = false;
		}
		if (skillCost != null)
		{
			skillCost.text = string.Empty;
		}
	}
}
