/*
 * Renders one row of the total-power ranking: name, hair and face icons, rank and power, and it
 * reports the row's friend code through OnSelect when tapped. Fields are wired by name during
 * setup, the power label is built afterwards from "text2" and "text3", and Setup fills the row
 * from one ranker entry.
 */
using LANRIVEX.Api;
using System;
using UnityEngine;

public class TotalPowerRankingBannerComponent : GameObjectListComponentBase
{
	public Action<string> OnSelect;

	private UIButton bannerButton;

	private UILabel nameLabel;

	private UISprite hairSprite;

	private UISprite faceSprite;

	private UILabel rankingLabel;

	private UITotalPowerLabel totalPowerLabel;

	private GameObject myselfTwinkleObject;

	private GameObject detailIconObject;

	private UserTotalPowerRanker userData;

	/// <summary>
	/// Loaded from Resources on every access; the as-cast gives null when the asset is missing or
	/// is not a GameObject.
	/// </summary>
	public static GameObject Prefab
	{
		get
		{
			return Resources.Load("UI/Common/Component/pre_Grp_powerRankBanner") as GameObject;
		}
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		switch (obj.name)
		{
		case "button":
			this.bannerButton = obj.obj.GetComponent<UIButton>();
			EventDelegate.Add(this.bannerButton.onClick, new EventDelegate.Callback(this.PushSelect));
			break;
		case "text0":
			this.nameLabel = obj.obj.GetComponent<UILabel>();
			break;
		case "icon0":
			this.hairSprite = obj.obj.GetComponent<UISprite>();
			break;
		case "icon1":
			this.faceSprite = obj.obj.GetComponent<UISprite>();
			break;
		case "text1":
			this.rankingLabel = obj.obj.GetComponent<UILabel>();
			break;
		case "node0":
			this.myselfTwinkleObject = obj.obj;
			break;
		case "node1":
			this.detailIconObject = obj.obj;
			break;
		// Ignored here because InitializeAfterSetupGameObjectList wraps these two labels in
		// UITotalPowerLabel.
		case "text2":
		case "text3":
			break;
		}
	}

	protected override void InitializeAfterSetupGameObjectList()
	{
		this.totalPowerLabel = new UITotalPowerLabel(base.CurrentGameObjectList, "text2", "text3");
	}

	public void Setup(UserTotalPowerRanker data)
	{
		this.userData = data;
		this.nameLabel.text = this.userData.Name;
		this.hairSprite.spriteName = FaceIconComponent.GetHairSpriteName((uint)this.userData.Leader.HairCode);
		this.faceSprite.spriteName = FaceIconComponent.GetFaceSpriteName((uint)this.userData.Leader.FaceCode);
		// "#,0" adds group separators, e.g. 12345 becomes "12,345" (the separator follows the
		// current culture).
		this.rankingLabel.text = this.userData.Ranking.ToString("#,0");
		this.totalPowerLabel.Setup((uint)this.userData.TotalPower);
		// On the user's own row the highlight shows, the button is disabled and the detail icon is
		// hidden; other rows get the opposite.
		this.myselfTwinkleObject.SetActive(this.userData.FriendCode == G.UserInfo.FriendCode);
		this.bannerButton.isEnabled = this.userData.FriendCode != G.UserInfo.FriendCode;
		this.detailIconObject.SetActive(this.userData.FriendCode != G.UserInfo.FriendCode);
	}

	private void PushSelect()
	{
		// The sound plays before the callback, even when OnSelect is null.
		G.audioManager.PlaySE(1002, eSOUNDPRIORITY.SYSTEM_SE);
		if (this.OnSelect != null)
		{
			this.OnSelect(this.userData.FriendCode);
		}
	}
}
