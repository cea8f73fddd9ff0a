/// <summary>
/// Shows one skill's details: each child handed to SetupByGameObjectData binds one of two icon
/// sprites or three labels by its name, and SetSkillUI then writes a skill's element icon, mark
/// icon, name, short description and cost into them, so binding of all five must come first.
/// </summary>
public class StoreItemSkillDetailComponent : GameObjectListComponentBase
{
    UISprite elementIconSprite;
    UISprite markIconSprite;
    UILabel nameLabel;
    UILabel skillDescription;
    UILabel skillCost;

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);
        switch (obj.name)
        {
            case "icon0": elementIconSprite = obj.obj.GetComponent<UISprite>(); break;
            case "icon1": markIconSprite = obj.obj.GetComponent<UISprite>(); break;
            case "text0": nameLabel = obj.obj.GetComponent<UILabel>(); break;
            case "text1": skillDescription = obj.obj.GetComponent<UILabel>(); break;
            case "text2": skillCost = obj.obj.GetComponent<UILabel>(); break;
        }
    }

    public void SetSkillUI(LANRIVEX.Tables.Skill skill)
    {
        elementIconSprite.spriteName = string.Format("ico_skills_element_{0}", (byte)skill.sub_attribute);
        markIconSprite.spriteName = string.Format("ico_skills_mark_{0}", (byte)skill.mark_category);

        nameLabel.text = skill.oneLineSkillName;
        skillDescription.text = skill.skill_simple_str_id;

        // A mark category of 0 leaves the cost blank; any other category shows the cost number.
        skillCost.text = (byte)skill.mark_category == 0 ? string.Empty : skill.skill_cost.ToString();
    }
}
