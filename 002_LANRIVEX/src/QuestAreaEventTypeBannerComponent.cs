/*
 * Drives one quest-area banner in the quest list. Children of the prefab are matched by name
 * during setup and wrapped in small helper classes, each owning its own subtree. Setup must run
 * after that name matching: it feeds the same area data to the standard banner, the inactive
 * notice, the appeal text and the remaining-time label. It then enables or disables the tap button
 * from the user's active-area state, and a tap forwards the area from the most recent Setup to
 * whoever assigned PushBanner.
 */
using UnityEngine;
using System;
using LANRIVEX.Api;
using LANRIVEX;

public abstract class QuestAreaEventTypeBannerComponent : GameObjectListComponentBase
{
	private GameObject clearNode { get; set; }
	private GameObject newNode { get; set; }
	private GameObject navigationNode { get; set; }

	/// <summary>
	/// Invoked on a banner tap with the area stored by the last Setup call; while unassigned, taps
	/// do nothing.
	/// </summary>
	public Action<QuestListController.AreaInfo> PushBanner;
	
	private StandardBanner standardBanner { get; set; }
	private UIButton bannerButton { get; set; }
	private BoxCollider bannerCollider { get; set; }
	private InactiveInfo inactiveInfo { get; set; }
	private AppealInfo appealInfo { get; set; }
	private AppealTimeInfo appealTime { get; set; }
	private QuestListController.AreaInfo area;

	#region GameObjectListComponentBase
	protected override void Awake()
	{
		base.Awake();
	}
	
	/// <summary>
	/// Names not listed here are ignored, and a helper whose child is missing stays null, so Setup
	/// expects every listed child to be present. "button0" also registers OnPushBanner on its click
	/// list during this pass.
	/// </summary>
	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		switch(obj.name)
		{
		case "list0":	standardBanner = new StandardBanner(obj.obj, obj.obj.GetComponent<Art_GameObjectList>()); break;
		case "node0":	clearNode = obj.obj; break;
		case "node1":	newNode = obj.obj; break;
		case "button0":	
			bannerButton = obj.obj.GetComponent<UIButton>();
			bannerCollider = obj.obj.GetComponent<BoxCollider>();
			EventDelegate.Add(bannerButton.onClick, OnPushBanner);
			break;
		case "tutorial0":	navigationNode = obj.obj; break;
		case "list2":	inactiveInfo = new InactiveInfo(obj.obj, obj.obj.GetComponent<Art_GameObjectList>()); break;
		case "list3":	appealInfo = new AppealInfo(obj.obj, obj.obj.GetComponent<Art_GameObjectList>()); break;
		case "list4":	appealTime = new AppealTimeInfo(obj.obj, obj.obj.GetComponent<Art_GameObjectList>()); break;
		}
	}
	#endregion

	#region Callback
	void OnPushBanner()
	{

		if(PushBanner != null)
			PushBanner(area);

	}
	#endregion

	#region Method
	public void SetActiveButton(bool flag)
	{
		bannerButton.isEnabled = flag;
	}

	/// <summary>
	/// The area is stored first so a later tap reports it. The standard banner appears only for
	/// training areas or when area_banner_id is "0000"; otherwise its body is hidden and left
	/// unfilled. The three helper panels run their own Setup in every case.
	/// </summary>
	public virtual void Setup(QuestListController.AreaInfo info, bool isNavigation = false)
	{
		area = info;
		
		if(info.Master.area_banner_id != "0000" 
			&& !info.IsTraining
			)
		{
			standardBanner.SetActive(false);
		}
		else
		{
			standardBanner.SetActive(true);
			standardBanner.Setup(info);
		}
		
		appealInfo.Setup(info);
		inactiveInfo.Setup(info);
		appealTime.Setup(info);

		// The button is only touched when the user has an entry for this area: inactive or
		// clear-limited areas disable it, others enable it, and with no entry it keeps whatever
		// state it already had.
		if(G.UserInfo.ActiveAreaInfos.ContainsKey(info.Master.areaId))
		{
			//非公開だったら
			if(!G.UserInfo.ActiveAreaInfos[info.Master.areaId].IsActive)
			{
				SetActiveButton(false);
			}
			else
			{
				if( G.UserInfo.ActiveAreaInfos[info.Master.areaId].IsClearLimit)
				{
					SetActiveButton(false);
				}
				else
				{
					SetActiveButton(true);
				}
			}
		}

		// The guide marker shows only for a navigation banner while the ON flag is set and the OFF
		// flag is not; every other case hides it, so a reused banner does not keep an old marker.
		if(isNavigation)
		{
			if(G.RestrictionFeature.IsUnlockEventNavigationON && !G.RestrictionFeature.IsUnlockEventNavigationOFF)
			{
				navigationNode.SetActive(true);
			}
			else
			{
				navigationNode.SetActive(false);
			}
		}
		else
		{
			navigationNode.SetActive(false);
		}

	}
	#endregion

	#region Class
	private class StandardBanner
	{
		private GameObject body { get; set; }
		//通常クエなら、イベント名、ボスタイプ別のアイコン、背景
		public UILabel nameLabel { get; set; }
		public UITexture bossTexture { get; set; }
		public UI2DSprite bgSprite { get; set; }
		public UISprite categorySprite { get; set; }

		public StandardBanner(GameObject body, Art_GameObjectList objlist)
		{
			this.body = body;

			nameLabel = objlist.FindByName("text0").GetComponent<UILabel>();
			bossTexture = objlist.FindByName("texture0").GetComponent<UITexture>();
			bgSprite = objlist.FindByName("sprite0").GetComponent<UI2DSprite>();
			categorySprite = objlist.FindByName("icon0").GetComponent<UISprite>();
		}

		public void Setup(QuestListController.AreaInfo info)
		{
			// Training areas use a fixed training boss image instead of the one keyed by
			// bossModelId; the silhouette flag tints the picture black rather than white.
			if (info.IsTraining == false)
			{
				bossTexture.mainTexture = G.dataloadManager.LoadAsBossImage(info.bossModelId);
			}
			else
			{
				bossTexture.mainTexture = G.dataloadManager.LoadAsTrainingBossImage();
			}
			
			bossTexture.color = info.IsBossToSilhouette ? Color.black : Color.white;
			nameLabel.text = info.Master.name;

			var list = G.dataloadManager.LoadAsAreaImages(info.Master.area_model_id);

			// Array.Find returns null when no sprite named "img1" is among the area images, which
			// leaves the background empty.
			bgSprite.sprite2D = Array.Find(list, (Sprite sprite) => { return sprite.name.Equals("img1"); });

			// バナーのカテゴリアイコンを表示するかどうか
			var spriteName = info.BannerCategorySpriteName;
			// A null or empty sprite name hides the icon object, though the name is still
			// assigned.
			categorySprite.gameObject.SetActive(string.IsNullOrEmpty(spriteName) == false);
			categorySprite.spriteName = spriteName;
		}

		public void SetActive(bool flag)
		{
			body.SetActive(flag);
		}
	}

	
	// 非公開中
	private class InactiveInfo
	{
		private GameObject body { get; set; }
		public UILabel inactiveLabel { get; set; }
		public UILabel timeLabel { get; set; }
		
		public InactiveInfo(GameObject body, Art_GameObjectList objlist)
		{
			this.body = body;

			inactiveLabel = objlist.FindByName("text0").GetComponent<UILabel>();
			timeLabel = objlist.FindByName("text1").GetComponent<UILabel>();
		}

		/// <summary>
		/// Hidden by default and shown only for an area with an entry that is inactive or
		/// clear-limited. An inactive area shows its schedule start time and a clear-limited one
		/// shows the play-limit reset time; both are Unix seconds cast to uint and formatted as
		/// yyyy/MM/dd HH:mm.
		/// </summary>
		public void Setup(QuestListController.AreaInfo info)
		{
			SetActive(false);

			if(G.UserInfo.ActiveAreaInfos.ContainsKey(info.Master.areaId))
			{
				//非公開だったら
				if(!G.UserInfo.ActiveAreaInfos[info.Master.areaId].IsActive)
				{
					SetActive(true);
					inactiveLabel.text = LANRIVEX.Tables.String.ConvertString(86560);//"次回登場日時"
					
					timeLabel.text = ((uint)G.UserInfo.ActiveAreaInfos[info.Master.areaId].RecentlyPublishedSchedule.StartAt).UnixTimeToDateTime().ToString(
						"yyyy/MM/dd HH:mm"
					);
				}
				else if(G.UserInfo.ActiveAreaInfos[info.Master.areaId].IsClearLimit)
				{
					SetActive(true);
					inactiveLabel.text = LANRIVEX.Tables.String.ConvertString(86560);//"次回登場日時"
					
					timeLabel.text = ((uint)G.UserInfo.ActiveAreaInfos[info.Master.areaId].PlayLimit.ResetAt).UnixTimeToDateTime().ToString(
						"yyyy/MM/dd HH:mm"
					);
				}
			}
		}


		public void SetActive(bool flag)
		{
			body.SetActive(flag);
		}
	}
	
	// 遊び方
	private class AppealInfo
	{
		private GameObject body { get; set; }
		public UILabel appealLabel { get; set; }
		
		public AppealInfo(GameObject body, Art_GameObjectList objlist)
		{
			this.body = body;

			appealLabel = objlist.FindByName("text0").GetComponent<UILabel>();
		}

		/// <summary>
		/// Hidden first, and left hidden when there is neither a quest campaign nor an entry for
		/// this area. Otherwise the label is cleared and the play-limit text is written. Each quest
		/// campaign targeting this area then appends its text, so the limit text comes first and
		/// campaign texts follow, separated by spaces.
		/// </summary>
		public void Setup(QuestListController.AreaInfo info)
		{
			SetActive(false);

			if (!G.CampaignModel.IsCampaignInfoByCategory (CampaignModel.eCampaignCategory.Quest) && !G.UserInfo.ActiveAreaInfos.ContainsKey (info.Master.areaId))
			{
				return;
			}

			ClearAppeal ();

			if(G.UserInfo.ActiveAreaInfos.ContainsKey(info.Master.areaId))
			{
				//非公開だったら（非公開ー＞アピールに変更）
				if(G.UserInfo.ActiveAreaInfos[info.Master.areaId].IsUnlimited == false || G.UserInfo.ActiveAreaInfos[info.Master.areaId].IsStageLimit)
				{
					SetActive(true);

					// Without a stage limit, the message id starts at a default and is replaced by
					// the daily, weekly or monthly variant matching PlayLimit.LimitType. The
					// chosen string is formatted with the cleared times and the clear limit.
					if (!G.UserInfo.ActiveAreaInfos [info.Master.areaId].IsStageLimit)
					{
						uint stringId = 3932269;
						if (G.UserInfo.ActiveAreaInfos [info.Master.areaId].PlayLimit.LimitType == Constants.SCHEDULE_LIMIT_TYPE_DAILY)
							stringId = 3932275;	
						else if (G.UserInfo.ActiveAreaInfos [info.Master.areaId].PlayLimit.LimitType == Constants.SCHEDULE_LIMIT_TYPE_WEEKLY)
							stringId = 3932276;	
						else if (G.UserInfo.ActiveAreaInfos [info.Master.areaId].PlayLimit.LimitType == Constants.SCHEDULE_LIMIT_TYPE_MONTHLY)
							stringId = 3932277;	

						SetAppeal(LANRIVEX.Tables.String.Format(stringId, 
							G.UserInfo.ActiveAreaInfos [info.Master.areaId].PlayLimit.ClearedTimesNullable,
							G.UserInfo.ActiveAreaInfos [info.Master.areaId].PlayLimit.StageClearLimitNullable
						));
					}
					else
						SetAppeal(LANRIVEX.Tables.String.ConvertString(3932267));
				}
			}

			if(G.CampaignModel.IsCampaignInfoByCategory(CampaignModel.eCampaignCategory.Quest))
			{
				foreach (var campaignInfo in G.CampaignModel.GetCampaignInfosByCategory(CampaignModel.eCampaignCategory.Quest))
				{
					if(!campaignInfo.IsTargetArea(info.Master.areaId))
						continue;
					
					SetActive(true);
					AddAppeal(campaignInfo.GetCampaignText());
				}
			}
		}
		
		public void SetActive(bool flag)
		{
			body.SetActive(flag);
		}

		private void SetAppeal(string message)
		{
			appealLabel.text = message;
		}
		private void ClearAppeal()
		{
			appealLabel.text = string.Empty;
		}

		/// <summary>
		/// Inserts one space only when the label already has text: "" plus "A" gives "A", and
		/// adding "B" then gives "A B".
		/// </summary>
		private void AddAppeal(string message)
		{
			if (appealLabel.text.Length > 0)
				appealLabel.text += " ";
			appealLabel.text += message;
		}
	}
	
	// 終了までの残り時間
	private class AppealTimeInfo
	{
		private GameObject body { get; set; }
		public UILabel timeLabel { get; set; }
		
		public AppealTimeInfo(GameObject body, Art_GameObjectList objlist)
		{
			this.body = body;

			timeLabel = objlist.FindByName("text0").GetComponent<UILabel>();
		}

		/// <summary>
		/// Shows only for an active, non-clear-limited, schedule-limited area that has an entry.
		/// The time left until the schedule's EndAt picks the unit: 26.5 hours has TotalHours of 24
		/// or more and shows Days = 1, 45 minutes shows Minutes = 45, and 5 hours 20 minutes shows
		/// Hours = 5. More than 31 days hides the panel again. Each branch falls back to the bare
		/// number when the strings table lacks the entry it checks.
		/// </summary>
		public void Setup(QuestListController.AreaInfo info)
		{
			SetActive(false);

			if(G.UserInfo.ActiveAreaInfos.ContainsKey(info.Master.areaId))
			{
				//非公開かクリア上限だったら
				if(!G.UserInfo.ActiveAreaInfos[info.Master.areaId].IsActive || (G.UserInfo.ActiveAreaInfos[info.Master.areaId].IsActive && G.UserInfo.ActiveAreaInfos[info.Master.areaId].IsClearLimit))
				{
					return;
				}
				else if(G.UserInfo.ActiveAreaInfos[info.Master.areaId].IsScheduleLimit)
				{
					SetActive(true);
					
					var remainingTime = ((uint)G.UserInfo.ActiveAreaInfos[info.Master.areaId].RecentlyPublishedSchedule.EndAt).UnixTimeToDateTime().GetRemainingTime();

					if(remainingTime.TotalHours >= 24)
					{
						if(remainingTime.Days > 31)
						{
							SetActive(false);
							return;
						}
						if(G.stringsParamHolder.Exist(86563))
							timeLabel.text = LANRIVEX.Tables.String.Format(86563, remainingTime.Days);
						else
							timeLabel.text = remainingTime.Days.ToString();
					}
					else if(remainingTime.TotalHours < 1)
					{
						if(G.stringsParamHolder.Exist(86563))
							timeLabel.text = LANRIVEX.Tables.String.Format(86561, remainingTime.Minutes);
						else
							timeLabel.text = remainingTime.Minutes.ToString();
					}
					else
					{
						if(G.stringsParamHolder.Exist(86563))
							timeLabel.text = LANRIVEX.Tables.String.Format(86562, remainingTime.Hours);
						else
							timeLabel.text = remainingTime.Hours.ToString();
					}
					
				}
			}
		}

		public void SetActive(bool flag)
		{
			body.SetActive(flag);
		}
	}
	#endregion
}
