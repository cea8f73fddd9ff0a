/*
 * Shows one gacha's banner art on three textures plus an optional time-limit badge, and turns taps
 * and swipes on its button into callbacks. MakeBanner instantiates the prefab under a parent.
 * Setup binds button0, the three textures and list0, and Setup then copies the view data's detail
 * texture and schedule into them. Taps call OnOpenConfirmation and swipes call OnSwipeNext or
 * OnSwipePrevious, each only when assigned.
 */
using UnityEngine;
using LANRIVEX.Tables;

public class GachaBannerComponent : GameObjectListComponentBase
{
	/// <summary>
	/// Drives the time-limit badge: the whole group shows only when the gacha has a schedule, and
	/// the ending-soon balloon shows only when less than a day remains.
	/// </summary>
	private class UILimitedTime
	{
		private GameObject root;
		private UILabel timeLimitLabel;
		private GameObject endSoonBalloon;

		public UILimitedTime(Art_GameObjectList objList)
		{
			root = objList.gameObject;
			timeLimitLabel = objList.FindByName("text0").GetComponent<UILabel>();
			endSoonBalloon = objList.FindByName("node0");
		}

		public void Setup(LANRIVEX.Controller.IGachaViewData info)
		{
			root.SetActive(info.ScheduleHasValue);
			if (info.ScheduleHasValue)
			{
				timeLimitLabel.gameObject.SetActive(info.ScheduleHasValue);
				System.DateTime endTime = info.ScheduleEndAt.UnixTimeToDateTime();
				// The end time is formatted with a format string taken from the string table.
				timeLimitLabel.text = endTime.ToString(String.ConvertString(393845u));
				System.TimeSpan remainingTime = endTime.GetRemainingTime();
				// A TotalHours value below 24 counts as ending soon; e.g. 23.5 hours left shows
				// the balloon, while 24.0 does not.
				endSoonBalloon.SetActive(remainingTime.TotalHours < 24);
			}
			else
			{
				endSoonBalloon.SetActive(false);
			}
		}
	}

	private UITexture bannerCenterTexture;
	private UITexture bannerLeftTexture;
	private UITexture bannerRightTexture;
	private UILimitedTime limited;


	public System.Action OnOpenConfirmation;

	public System.Action OnSwipeNext;

	public System.Action OnSwipePrevious;

	private LANRIVEX.Controller.IGachaViewData info;

	public static GachaBannerComponent MakeBanner(Transform bannerParent)
	{
		GameObject prefab = Resources.Load("UI/Common/Component/pre_Grp_gachaImage") as GameObject;
		GameObject btnObj = GameObject.Instantiate(prefab);
		btnObj.transform.SetParentAndReset(bannerParent);
		return btnObj.AddComponent<GachaBannerComponent>();
	}

	private void pushSingle()
	{
		if (info != null) info.DrawingSingle();
	}

	private void pushMultiple()
	{
		if (info != null) info.DrawingMultiple();
	}

	private void pushBanner()
	{
		if (OnOpenConfirmation != null) OnOpenConfirmation();
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		switch (obj.name)
		{
			case "button0":
				{
					UIButton btn = obj.obj.GetComponent<UIButton>();
					EventDelegate.Add(btn.onClick, new EventDelegate.Callback(pushBanner));
					UISwipeComponent swipe = obj.obj.AddComponent<UISwipeComponent>();
					swipe.OnSwipePrevious = SwipePrevious;
					swipe.OnSwipeNext = SwipeNext;
					break;
				}
			case "icon0":
				bannerCenterTexture = obj.obj.GetComponent<UITexture>();
				break;
			case "icon1":
				bannerLeftTexture = obj.obj.GetComponent<UITexture>();
				break;
			case "icon2":
				bannerRightTexture = obj.obj.GetComponent<UITexture>();
				break;
			case "list0":
				limited = new UILimitedTime(obj.obj.GetComponent<Art_GameObjectList>());
				break;
		}
	}

	public void Setup(LANRIVEX.Controller.IGachaViewData viewData)
	{
		info = viewData;
		// All three textures get the same detail texture. This needs icon0 to icon2 and list0 to
		// have been found during setup.
		bannerCenterTexture.mainTexture = info.DetailTexture;
		bannerLeftTexture.mainTexture = info.DetailTexture;
		bannerRightTexture.mainTexture = info.DetailTexture;
		limited.Setup(info);
	}

	void SwipeNext()
	{
		if (OnSwipeNext != null) OnSwipeNext();
	}

	void SwipePrevious()
	{
		if (OnSwipePrevious != null) OnSwipePrevious();
	}
}
