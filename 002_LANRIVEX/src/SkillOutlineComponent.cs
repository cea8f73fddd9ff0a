/*
 * Fills a compact skill row. The widgets come either from named children in SetupByGameObjectData
 * or from SelfSetupObjectData. SetSkill writes the labels and icons and remembers the skill and
 * level, which OnDetailButton passes on to open the skill detail window.
 */
using LANRIVEX;
using LANRIVEX.Task;

public class SkillOutlineComponent : GameObjectListComponentBase
{
	private UISprite markIcon;

	private UISprite elementIcon;

	public UILabel nameLabel;

	private UILabel levelLabel;

	public UILabel detailLabel;

	public UILabel costLabel;

	private UIButton detailButton;

	private LANRIVEX.Tables.Skill currentSkill;

	private byte skillLevel;

	private string SmallSkillIconNameFormat = "ico_skills_small_{0}_{1}";

	private string SmallSkillMarkIconNameFormat = "ico_skills_mark_{0}";

	private string SmallSkillElementIconNameFormat = "ico_skills_element_{0}";

	public void SetSkill(LANRIVEX.Tables.Skill skill, byte level)
	{
		// A skill_id of 0 hides the row and keeps the previously stored skill and level.
		bool hasSkill = skill.skill_id != 0;
		base.gameObject.SetActive(hasSkill);
		if (hasSkill)
		{
			currentSkill = skill;
			skillLevel = level;
			// SelfSetupObjectData does not assign costLabel, so it has to come from the "text2"
			// child or be set directly.
			costLabel.text = currentSkill.skill_cost.ToString();
			nameLabel.text = skill.oneLineSkillName;
			detailLabel.text = skill.skill_simple_str_id;
			if (levelLabel != null)
			{
				levelLabel.text = level.ToString();
			}
			else if (level > 1)
			{
				nameLabel.text += "+" + (level - 1);
			}
			// Without a separate element icon, one combined sprite is used. For example,
			// sub_attribute 2 and mark 1 give "ico_skills_small_2_1".
			if (elementIcon == null)
			{
				markIcon.spriteName = string.Format(SmallSkillIconNameFormat, (byte)skill.sub_attribute, (byte)skill.mark_category);
				return;
			}
			markIcon.spriteName = string.Format(SmallSkillMarkIconNameFormat, (byte)skill.mark_category);
			elementIcon.spriteName = string.Format(SmallSkillElementIconNameFormat, (byte)skill.sub_attribute);
		}
	}

	public override void SetupByGameObjectList(Art_GameObjectList objList)
	{
		base.SetupByGameObjectList(objList);
	}

	public void OnDetailButton()
	{
		CommonUITask.OpenSkillDetail(new SkillDetailWindowData
		{
			skill = currentSkill,
			level = skillLevel
		});
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		string name = obj.name;
		if (name != null)
		{
			switch (name)
			{
			case "icon1":
				markIcon = obj.obj.GetComponent<UISprite>();
				break;
			// Two child names are accepted for each of these labels.
			case "name":
			case "text0":
				nameLabel = obj.obj.GetComponent<UILabel>();
				break;
			case "level":
				levelLabel = obj.obj.GetComponent<UILabel>();
				break;
			case "detail":
			case "text1":
				detailLabel = obj.obj.GetComponent<UILabel>();
				break;
			case "text2":
				costLabel = obj.obj.GetComponent<UILabel>();
				break;
			case "button":
				detailButton = obj.obj.GetComponent<UIButton>();
				EventDelegate.Add(detailButton.onClick, OnDetailButton);
				break;
			}
		}
	}

	/// <summary>
	/// Clears levelLabel, so SetSkill writes the level into the name instead. The click handler is
	/// registered only when no button is bound yet, so a second call does not add it twice.
	/// </summary>
	public void SelfSetupObjectData(UISprite skill, UISprite element, UILabel name, UILabel detail, UIButton button)
	{
		markIcon = skill;
		elementIcon = element;
		nameLabel = name;
		levelLabel = null;
		detailLabel = detail;
		if (detailButton == null)
		{
			detailButton = button;
			EventDelegate.Add(detailButton.onClick, OnDetailButton);
		}
	}
}
