/*
 * Builds one banner per equipment set under "node0" and feeds them data, forwarding each banner's
 * edit request to the public OnEditEquipSet callback. Grid repositioning is deferred to the next
 * Update after the banners are created.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterEquipSetEquipTabComponent : GameObjectListComponentBase
{
	List<CharacterSetEquipBannerComponent>	banners = new List<CharacterSetEquipBannerComponent>();
	private UIGrid uiGrid;
	private bool requestRepoistion;
	public System.Action<CharacterEquipSetController.EditEquipmentSet> OnEditEquipSet;

	private void onEditEquipSet(CharacterEquipSetController.EditEquipmentSet editItem)
	{
		if(this.OnEditEquipSet != null)
		{
			this.OnEditEquipSet(editItem);
		}
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		switch (obj.name)
		{
		case "node0":
			AttachBannerComponents(obj.obj);
			break;
		}
	}
	private GameObject LoadBannerPrefab()
	{
		return Resources.Load("UI/Common/Component/pre_Grp_equipSetBanner") as GameObject;
	}

	private void AttachBannerComponents(GameObject bannersRoot)
	{
		// Clears any existing children first, so only the generated Constants.EQUIPMENT_SET_SIZE
		// banners remain.
		bannersRoot.DestroyAllChildren();

		for (byte i = 0; i < Constants.EQUIPMENT_SET_SIZE; i++)
		{
			// OpenBannerPrefab
			var obj = NGUITools.AddChild(bannersRoot, LoadBannerPrefab());
			var component = obj.gameObject.AddComponent<CharacterSetEquipBannerComponent>();
			component.OnEditEquipSet = onEditEquipSet;

			// AddBanner
			banners.Add(component);
		}

		uiGrid = bannersRoot.GetComponent<UIGrid>();
		// The grid is repositioned in Update, not immediately here.
		requestRepoistion = true;
	}

	public void Setup(LANRIVEX.Tables.ItemBattleStatus characterStatus, List<CharacterEquipSetController.EditEquipmentSet> setItems)
	{
		//バナーのデータはsetItemsに合わせて設定する
		for (int i = 0; i < setItems.Count; i++)
		{
			// Pairs banners with setItems by index. Extra set items are skipped, and unmatched
			// banners keep their previous data.
			if (i < banners.Count)
			{
				banners[i].Setup(characterStatus, setItems[i]);
			}
		}
	}

	private void Update()
	{
		if (requestRepoistion)
		{
			this.uiGrid.repositionNow = true;
			// Also snaps the scroll view back to its start once, after which the flag is cleared.
			transform.GetComponentInChildren<UIScrollView>().ResetPosition();
			requestRepoistion = false;
		}
	}
}
