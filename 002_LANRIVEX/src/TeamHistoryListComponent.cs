/*
 * Lists friend banners in a scrolling grid with an information message. The banner rows are
 * handled by a FriendBannerListComponent created in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class TeamHistoryListComponent : GameObjectListComponentBase
{
	private UIGrid uigrid;
	private UIScrollView scrollView;
	private UILabel infomationMessage;
	private FriendBannerListComponent bannerList;

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		switch (obj.name)
		{
		case "grid":
			uigrid = obj.GetComponent<UIGrid>();
			break;
		case "text0":
			infomationMessage = obj.GetComponent<UILabel>();
			break;
		case "scrollview":
			scrollView = obj.GetComponent<UIScrollView>();
			break;
		}
	}

	protected override void Awake()
	{
		base.Awake();

		// Initialize gets the grid and scroll view found by name during setup, so both have to be
		// assigned before this line runs.
		bannerList = this.gameObject.AddComponent<FriendBannerListComponent>();
		bannerList.Initialize(uigrid, scrollView);

		this.infomationMessage.text = G.stringsParamHolder.Param<string>(394217u, 1);
	}

	public void UpdateList(List<LANRIVEX.Api.Friend> friends)
	{
		this.bannerList.UpdateObjectList(friends);
	}
}
