/*
 * Displays one room entry in a quest room list. The setup pass caches labels, sprites, the boss
 * texture, the norma button, the appeal area, party slots, two power labels and the consume-item
 * display. InitializeAfterSetupGameObjectList hooks the banner's own button to OnSelectBanner.
 * Setup(info) stores roomInfo, which all three click handlers read, and fills every widget from
 * the stage info plus user and campaign state. Clear hides the banner and drops roomInfo.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX;
using LANRIVEX.Api;
using LANRIVEX.Tables;

public class QuestRoomBannerComponent : GameObjectListComponentBase
{
	private UIButton				bannerButton;
	private UILabel					titleLabel;
	private UILabel					memberCountLabel;
	private UILabel					ownerNameLabel;
	private UISprite				difficultySprite;
	private UIButton				normButton;
	private UIQuestNormaButton		normaButton;
	private UITexture				bossTex;

	private QuestRoomSelectController.QuestRoomInfo	roomInfo;

	public System.Action<QuestListController.StageInfo>		OnOpenNormList;
	public System.Action<StageData>							OnOpenReward;
	public System.Action<QuestRoomSelectController.QuestRoomInfo>	OnSelectBanner;

	public static readonly string bannerPrefabName = "UI/Common/Component/pre_Grp_roomBanner";

	public static GameObject LoadBannerPrefab()
	{
		// The "as" cast yields null when the resource is missing or is not a GameObject.
		return Resources.Load(bannerPrefabName) as GameObject;
	}

	private void			openNorm()
	{
		// Clicks are ignored when the stage has no norm missions. Like the other handlers, this
		// reads the roomInfo stored by Setup.
		if(roomInfo.StageInfo.NormMissions.Count == 0)
			return;

		if(OnOpenNormList != null)
			OnOpenNormList(roomInfo.StageInfo);
	}

	private void			openReward()
	{
		if(OnOpenReward != null)
			OnOpenReward(roomInfo.StageInfo.Master);
	}

	private void			onClickBanner()
	{
		if(OnSelectBanner != null)
			OnSelectBanner(roomInfo);
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		switch (obj.name)
		{
		case "text0":
			titleLabel = obj.obj.GetComponent<UILabel>();
			break;
		case "icon2":
			difficultySprite = obj.obj.GetComponent<UISprite>();
			break;
		case "text2":
			ownerNameLabel = obj.obj.GetComponent<UILabel>();
			break;
		case "button0":
			{
				UIButton	button = obj.obj.GetComponent<UIButton>();
				
				EventDelegate.Add(button.onClick, new EventDelegate.Callback(openReward));
			}
			break;
		case "button1":
			normaButton = new UIQuestNormaButton(obj.obj);
			normaButton.OnButtonClick = openNorm;
			break;
		case "tex0":
			bossTex = obj.obj.GetComponent<UITexture>();
			break;
		case "list0":
			appealObject = obj.obj;
			// The appeal text is the "text0" child inside the "list0" object list.
			appealLabel = obj.obj.GetComponent<Art_GameObjectList>().FindByName("text0").GetComponent<UILabel>();
			break;
		case "list1":
			partyNode = new PartyNode(obj.obj.GetComponent<Art_GameObjectList>());
			break;
		case "list2":
			totalPower = new UITotalPowerLabel(obj.obj.GetComponent<Art_GameObjectList>(), obj.obj, "text0", "text1");
			break;
		case "text4":
			levelLabel = obj.obj.GetComponent<UILabel>();
			break;
		case "text3":
			// This label is hidden at setup and is not referenced anywhere else.
			obj.obj.SetActive(false);
			break;
		case "list3":
			totalPowerSync = new UITotalPowerLabel(obj.obj.GetComponent<Art_GameObjectList>(), obj.obj, "text0", "text1");
			break;
		case "list4":
			consumeItem = new UIQuestConsumeItem(obj.GetComponent<Art_GameObjectList>());
			break;
		}
	}

	protected override void InitializeAfterSetupGameObjectList()
	{
		// The banner button is taken from this component's own GameObject and is optional. When it
		// is absent, the banner is never clickable and Setup skips enabling it.
		bannerButton = base.GetComponent<UIButton>();

		if (bannerButton != null)
		{
			EventDelegate.Add(bannerButton.onClick, new EventDelegate.Callback(onClickBanner));
		}
	}

	private GameObject	appealObject;
	private UILabel		appealLabel;
	private UILabel		levelLabel;

	private UITotalPowerLabel	totalPower;
	
	private UITotalPowerLabel	totalPowerSync;

	private void ClearAppeal()
	{
		this.appealLabel.text = string.Empty;
	}

	/// <summary>
	/// Joins messages with one space and adds no leading space, so adding "A" then "B" gives "A B".
	/// </summary>
	private void AddAppeal(string message)
	{
		if (this.appealLabel.text.Length != 0)
			this.appealLabel.text = this.appealLabel.text + " ";
		this.appealLabel.text = this.appealLabel.text + message;
	}

	private class PartyNode
	{
		public List<GameObject> members = new List<GameObject>();

		public PartyNode(Art_GameObjectList objlist)
		{
			members.Add(objlist.FindByName("node0"));
			members.Add(objlist.FindByName("node1"));
			members.Add(objlist.FindByName("node2"));

			// Every slot starts hidden; Setup shows the first membernum slots and hides the rest.
			for(int i = 0 ; i < members.Count ; i++)
			{
				members[i].SetActive(false);
			}
		}

		/// <summary>
		/// membernum above 3 throws; slots beyond membernum are hidden, so a reused banner shows
		/// only its current members.
		/// </summary>
		public void Setup(int membernum)
		{
			for(int i = 0 ; i < membernum ; i++)
			{
				members[i].SetActive(true);
			}
			for(int i = membernum ; i < members.Count ; i++)
			{
				members[i].SetActive(false);
			}
		}
	}

	private PartyNode partyNode;

	private class UIQuestConsumeItem
	{
		private GameObject root;
		private UILabel countLabel;
		public UIQuestConsumeItem(Art_GameObjectList objList)
		{
			// The root is the list's own GameObject, so SetActive shows or hides the whole
			// consume-item display.
			root = objList.gameObject;
			countLabel = objList.FindByName("text0").GetComponent<UILabel>();
		}

		public void Setup(int count)
		{
			// Uses group separators, so 1234 shows as "1,234" under a culture that uses commas.
			countLabel.text = count.ToString("#,0");
		}

		public void SetActive(bool isActve)
		{
			root.SetActive(isActve);
		}
	}

	private UIQuestConsumeItem consumeItem;

	public void Setup(QuestRoomSelectController.QuestRoomInfo info)
	{
		gameObject.SetActive(true);
		roomInfo = info;

		QuestListController.StageInfo	si = roomInfo.StageInfo;

		titleLabel.text = si.Master.name;
		ownerNameLabel.text = info.OwnerName;

		// Any difficulty other than these three leaves the sprite name from an earlier Setup
		// unchanged.
		switch (si.Master.stage_difficulty)
		{
		case eSTAGE_DIFFICULTY.EASY:
			difficultySprite.spriteName = "txt_stageDifficulty_0";
			break;
		case eSTAGE_DIFFICULTY.NORMAL:
			difficultySprite.spriteName = "txt_stageDifficulty_1";
			break;
		case eSTAGE_DIFFICULTY.HARD:
			difficultySprite.spriteName = "txt_stageDifficulty_2";
			break;
		}

		// A forced battle sync shows the synced party power and hides the recommended power.
		// Otherwise the reverse holds, so exactly one power label is visible.
		if (si.Master.battle_sync_flag == eBATTLESYNCTYPE.FORCE) 
		{
			totalPower.Hide();
			totalPowerSync.Setup(si.Master.PartySyncTotalPower());
		}
		else 
		{
			// 通常戦力
			totalPower.Setup(si.Master.recommend_totalpower);
			totalPowerSync.Hide();
		}

		consumeItem.SetActive(info.StageInfo.IsItemConsumeStage);
		consumeItem.Setup(info.StageInfo.ConsumeItemCount);

		// The owner is looked up among the members by friend code. If the owner is not in Members,
		// Find returns null and reading Level throws.
		this.levelLabel.text = info.Room.Members.Find(tmp=>{return tmp.FriendCode == info.Room.OwnerFriendCode;}).Level.ToString();

		partyNode.Setup(info.Room.Members.Count);

		normaButton.Setup(si);

		if(bannerButton != null)
		{
			// A locked stage disables the banner so it cannot be selected.
			bannerButton.isEnabled = !si.IsLock;
		}

		if(info.StageInfo.Master.IsBossStage)
		{
			// Boss stages load the image for their model NPC id; all other stages load the
			// training boss image.
			this.bossTex.mainTexture = G.dataloadManager.LoadAsBossImage(info.StageInfo.Master.model_npc_id);
		}
		else
		{
			this.bossTex.mainTexture = G.dataloadManager.LoadAsTrainingBossImage();
		}

		if (appealObject != null)
		{
			// The appeal area starts hidden and is shown only if a limit message or a matching
			// campaign text is added below.
			appealObject.SetActive(false);

			if (G.CampaignModel.IsCampaignInfoByCategory(CampaignModel.eCampaignCategory.Quest) ||
			    G.UserInfo.ActiveAreaInfos.ContainsKey(si.Master.area_id))
			{
				// The text is reset only when one of the two sources applies. Otherwise the old
				// text stays but its object is hidden.
				this.ClearAppeal();
				if (G.UserInfo.ActiveAreaInfos.ContainsKey(si.Master.area_id))
				{
					// A message is shown when the area's play is limited or its stage is limited.
					// An unlimited area without a stage limit adds nothing here.
					if (!G.UserInfo.ActiveAreaInfos[si.Master.area_id].IsUnlimited || G.UserInfo.ActiveAreaInfos[si.Master.area_id].IsStageLimit)
					{
						appealObject.SetActive(true);
						if (!G.UserInfo.ActiveAreaInfos[si.Master.area_id].IsStageLimit)
						{
							// This default id is kept when LimitType is none of daily, weekly or
							// monthly. The chosen message is then formatted with the cleared count
							// and the clear limit.
							uint messageId = 3932269u;
							
							if (G.UserInfo.ActiveAreaInfos[si.Master.area_id].PlayLimit.LimitType == Constants.SCHEDULE_LIMIT_TYPE_DAILY)
							{
								messageId = 3932275u;
							}
							else if (G.UserInfo.ActiveAreaInfos[si.Master.area_id].PlayLimit.LimitType == Constants.SCHEDULE_LIMIT_TYPE_WEEKLY)
							{
								messageId = 3932276u;
							}
							else if (G.UserInfo.ActiveAreaInfos[si.Master.area_id].PlayLimit.LimitType == Constants.SCHEDULE_LIMIT_TYPE_MONTHLY)
							{
								messageId = 3932277u;
							}
							
							this.AddAppeal(LANRIVEX.Tables.String.Format(messageId, G.UserInfo.ActiveAreaInfos[si.Master.area_id].PlayLimit.ClearedTimesNullable, G.UserInfo.ActiveAreaInfos[si.Master.area_id].PlayLimit.StageClearLimitNullable));
						}
						else
						{
							this.AddAppeal(LANRIVEX.Tables.String.ConvertString(3932267u));
						}
					}
				}
				
				if (G.CampaignModel.IsCampaignInfoByCategory(CampaignModel.eCampaignCategory.Quest))
				{
					// Each Quest campaign that targets this area shows the area and appends its
					// text, so several campaigns follow any limit message, separated by spaces.
					foreach (CampaignInfo ci in G.CampaignModel.GetCampaignInfosByCategory(CampaignModel.eCampaignCategory.Quest))
					{
						if (!ci.IsTargetArea(si.Master.area_id))
							continue;
						appealObject.SetActive(true);
						this.AddAppeal(ci.GetCampaignText());
					}
				}
			}
		}
	}

	public void Clear()
	{
		gameObject.SetActive(false);
		// Clearing roomInfo means the click handlers must not fire again until the next Setup.
		roomInfo = null;
		titleLabel.text = string.Empty;
	}
}
