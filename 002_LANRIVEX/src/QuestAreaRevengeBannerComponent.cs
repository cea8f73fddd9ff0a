/*
 * Extends the event banner with an element badge. After the base class matches its children,
 * "list0" also yields the badge texture, and after the base Setup the badge is shown only when the
 * area has a revenge badge texture.
 */
using UnityEngine;

public class QuestAreaRevengeBannerComponent : QuestAreaEventTypeBannerComponent 
{
	private UITexture elementIconTexture { get; set; }

	public static string PrefabPath { get { return "UI/Common/Component/pre_Grp_revengeBanner"; }}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);

		switch(obj.name)
		{
		case "list0":	
			var objlist = obj.GetComponent<Art_GameObjectList>();

			elementIconTexture = objlist.FindByName("texture1").GetComponent<UITexture>();

			break;
		}
	}

	public override void Setup (QuestListController.AreaInfo info, bool isNavigation = false)
	{
		base.Setup (info, isNavigation);

		var icon = info.RevengeBadgeTexture;

		elementIconTexture.gameObject.SetActive(icon != null);

		elementIconTexture.mainTexture = info.RevengeBadgeTexture;
	}
}
