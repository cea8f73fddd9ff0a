/*
 * Shows one quest stage as a list banner and turns clicks on it into callbacks that carry the
 * stage. SetupByGameObjectData gets each named child and caches it by name, and
 * InitializeAfterSetupGameObjectList hooks the banner's own button. Setup then fills the cached
 * parts from a StageInfo and the player's active stage state, so those children must be cached
 * before it runs. The click handlers pass the StageInfo stored by Setup to the public Action
 * fields, and Clear hides the banner and drops that StageInfo.
 */
using System;
using UnityEngine;
using LANRIVEX;
using LANRIVEX.Api;
using LANRIVEX.Tables;

public class QuestStageBannerComponent : GameObjectListComponentBase {
	/// <summary>
	/// Resources path with no extension; the as-cast in LoadBannerPrefab gives null when nothing
	/// loads there or the asset is not a GameObject.
	/// </summary>
	public static readonly string bannerPrefabName = "UI/Common/Component/pre_Grp_stageBanner";

	public static GameObject LoadBannerPrefab() { return Resources.Load(bannerPrefabName) as GameObject; }


	private UIButton bannerButton;
	private UILabel titleLabel;
	private GameObject newIcon;
	private GameObject clearIcon;
	private UILabel staminaLabel;


	private UIQuestNormaButton normaButton;
	private UISprite playModeSprite;
	private GameObject lockIcon;

	private GameObject navigationObject;

	/// <summary>
	/// Stays null when the prefab has no "list0" child, so Setup checks it before use.
	/// </summary>
	private AppealMessage appeal;

	public class AppealMessage {
		private GameObject origin;
		private UILabel appealMessage;

		public AppealMessage(GameObject origin)
		{
			this.origin = origin;
			// Expects a child named "text0" with a UILabel under the given object; without it this
			// line throws.
			this.appealMessage = origin.GetComponent<Art_GameObjectList> ().FindByName ("text0").GetComponent<UILabel> ();
		}

		public void SetAppeal(string message)
		{
			appealMessage.text = message;
		}

		public void SetActive(bool flag)
		{
			this.origin.SetActive (flag);
		}

	}

	private QuestListController.StageInfo stageInfo;


	/// <summary>
	/// Callbacks left null make the matching click do nothing.
	/// </summary>
	public Action<QuestListController.StageInfo> OnOpenNormList;
	public Action<LANRIVEX.Tables.StageData> OnOpenReward;
	public Action<QuestListController.StageInfo> OnSelectBanner;
	private UISprite difficultySprite;
	private UITotalPowerLabel totalPowerLabel;
	private UITotalPowerLabel syncPowerLabel;
	private UIWantedTicket wantedTicket;

	/// <summary>
	/// Only fires when the stage has at least one norm mission, so an empty list makes the norm
	/// button inert.
	/// </summary>
	private void openNorm()
	{
		if(stageInfo.NormMissions.Count > 0 && OnOpenNormList != null)
		{
			OnOpenNormList(stageInfo);
		}
	}

	private void openReward()
	{
		if(OnOpenReward != null)
		{
			OnOpenReward(stageInfo.Master);
		}
	}

	private void onClickBanner()
	{
		if(OnSelectBanner != null)
		{
			OnSelectBanner(stageInfo);
		}
	}

	/// <summary>
	/// Unknown names are ignored. Parts cached here are used in Setup without null checks, except
	/// the ones from list0 to list4 and tutorial0, which Setup checks for null.
	/// </summary>
	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		switch (obj.name)
		{
			case "text0":
				titleLabel = obj.obj.GetComponent<UILabel>();
				break;
			case "icon0":
				newIcon = obj.obj;
				break;
			case "icon1":
				clearIcon = obj.obj;
				break;
			case "icon2":
				difficultySprite = obj.obj.GetComponent<UISprite>();
				break;
			case "text1":
				staminaLabel = obj.obj.GetComponent<UILabel>();
				break;
			case "button0":
				UIButton button1 = obj.obj.GetComponent<UIButton>();
				EventDelegate.Add(button1.onClick, new EventDelegate.Callback(openReward));
				break;
			case "button1":
				normaButton = new UIQuestNormaButton(obj.obj);
				normaButton.OnButtonClick = new Action(openNorm);
				break;
			case "icon6":
				playModeSprite = obj.obj.GetComponent<UISprite>();
				break;
			case "tutorial0":
				navigationObject = obj.obj;
				break;
			case "list0":
				appeal = new AppealMessage (obj.obj);
				break;
			case "list1":
				totalPowerLabel = new UITotalPowerLabel(obj.obj.GetComponent<Art_GameObjectList>(), obj.obj, "text0", "text1");
				break;
			case "list2":
				lockIcon = obj.obj;
				break;
			case "list3":
				wantedTicket = new UIWantedTicket(obj.GetComponent<Art_GameObjectList>());
				break;
			case "list4":
				syncPowerLabel = new UITotalPowerLabel(obj.obj.GetComponent<Art_GameObjectList>(), obj.obj, "text0", "text1");
				break;
			default:
				break;
		}
	}

	protected override void InitializeAfterSetupGameObjectList()
	{
		// The whole-banner button sits on this GameObject itself, not on a child, and may be
		// missing.
		bannerButton = this.GetComponent<UIButton>();
		if(bannerButton != null)
		{
			EventDelegate.Add(bannerButton.onClick, new EventDelegate.Callback(onClickBanner));
		}
	}

	/// <summary>
	/// roomMember hides the stamina cost. isNavigation only allows the guide marker, which the area
	/// and restriction checks below then decide on.
	/// </summary>
	public void Setup(QuestListController.StageInfo info, bool roomMember, bool isNavigation)
	{
		this.gameObject.SetActive(true);
		stageInfo = info;

		titleLabel.text = info.Master.name;
		newIcon.SetActive(info.status == eSTAGE_USERSTATUS.NEW);
		clearIcon.SetActive(info.status == eSTAGE_USERSTATUS.CLEARED);

		// A difficulty outside these three values leaves the sprite name as it was.
		switch (info.Master.stage_difficulty)
		{
			case LANRIVEX.Tables.eSTAGE_DIFFICULTY.EASY:
				difficultySprite.spriteName = "txt_stageDifficulty_0";
				break;
			case LANRIVEX.Tables.eSTAGE_DIFFICULTY.NORMAL:
				difficultySprite.spriteName = "txt_stageDifficulty_1";
				break;
			case LANRIVEX.Tables.eSTAGE_DIFFICULTY.HARD:
				difficultySprite.spriteName = "txt_stageDifficulty_2";
				break;
		}
		staminaLabel.gameObject.SetActive(!roomMember);
		staminaLabel.text = info.Master.ConsumeStaminaToString();

		normaButton.Setup(stageInfo);

		playModeSprite.spriteName = !info.Master.IsBossStage ? "txt_multi_single" : "txt_multi_Multi";

		// Total power and sync power exclude each other: a FORCE sync stage shows its party sync
		// power, and any other stage shows its recommended total power.
		if(totalPowerLabel != null)
		{
			if (stageInfo.Master.battle_sync_flag != eBATTLESYNCTYPE.FORCE)
			{
				totalPowerLabel.Setup(info.Master.recommend_totalpower);
			}
			else
			{
				totalPowerLabel.Hide();
			}

		}

		if (syncPowerLabel != null)
		{
			if (stageInfo.Master.battle_sync_flag == eBATTLESYNCTYPE.FORCE)
			{
				syncPowerLabel.Setup(info.Master.PartySyncTotalPower());
			}
			else
			{
				syncPowerLabel.Hide();
			}
		}

		if (wantedTicket != null)
		{
			wantedTicket.SetActive(info.IsItemConsumeStage);
			wantedTicket.Setup(info.ConsumeItemCount);
		}

		//セットアップ時点でロック状態かどうかの確認
		if(bannerButton != null)
		{
			bannerButton.isEnabled = !info.IsLock;
		}

		if(lockIcon != null)
		{
			lockIcon.SetActive(info.IsLock);

			// The active stage entry, found by boss stage id, can only add a lock, when its clear
			// limit is reached or it is inactive. It never clears the IsLock result.
			if(G.UserInfo.ActiveStageInfos.ContainsKey (stageInfo.Master.boss_stage_id))
			{
				var activeStageInfo = G.UserInfo.ActiveStageInfos [stageInfo.Master.boss_stage_id];
				if (activeStageInfo.IsClearLimit)
				{
					lockIcon.SetActive (true);
					bannerButton.isEnabled = false;
				}
				if (!activeStageInfo.IsActive)
				{
					lockIcon.SetActive (true);
					bannerButton.isEnabled = false;
				}
			}
		}

		//案内ボタン
		if(isNavigation && navigationObject != null)
		{
			// If the area is not found, the guide marker keeps its earlier state.
			AreaData area = AreaData.Get( info.Master.area_id );
			if( null != area )
			{
				if ( area.areaCategory != AreaData.eCATEGORY.EVENT)
				{
					if(info.IsNext && G.RestrictionFeature.IsUnlockNavigationDisableId == false)
					{
						navigationObject.SetActive(true);
					}
					else
					{
						navigationObject.SetActive(false);
					}
				}
				else
				{
					// Event areas show the guide only for this one boss stage id, and only while
					// the ON flag is set and the OFF flag is not.
					if(G.RestrictionFeature.IsUnlockEventNavigationON && !G.RestrictionFeature.IsUnlockEventNavigationOFF && info.Master.boss_stage_id == 15873)
					{
						navigationObject.SetActive(true);
					}
					else
					{
						navigationObject.SetActive(false);
					}
				}
			}
		}

		// Hidden first, so a reused banner does not keep an old message when the new stage has no
		// play limit.
		if (appeal != null)
		{
			appeal.SetActive (false);
			if (G.UserInfo.ActiveStageInfos.ContainsKey (info.Master.boss_stage_id)
				&& !G.UserInfo.ActiveStageInfos [info.Master.boss_stage_id].IsUnlimited)
			{
				appeal.SetActive (true);
				// This default text id stays in use when the limit type is none of daily, weekly
				// or monthly.
				uint id = 3932268u;
				if (G.UserInfo.ActiveStageInfos [info.Master.boss_stage_id].PlayLimit.LimitType == Constants.SCHEDULE_LIMIT_TYPE_DAILY)
				{
					id = 3932272u;
				}
				else if (G.UserInfo.ActiveStageInfos [info.Master.boss_stage_id].PlayLimit.LimitType == Constants.SCHEDULE_LIMIT_TYPE_WEEKLY)
				{
					id = 3932273u;
				}
				else if (G.UserInfo.ActiveStageInfos [info.Master.boss_stage_id].PlayLimit.LimitType == Constants.SCHEDULE_LIMIT_TYPE_MONTHLY)
				{
					id = 3932274u;
				}

				// Formats the chosen text with the cleared count and the clear limit, both
				// nullable.
				appeal.SetAppeal (LANRIVEX.Tables.String.Format (id, G.UserInfo.ActiveStageInfos [info.Master.boss_stage_id].PlayLimit.ClearedTimesNullable, G.UserInfo.ActiveStageInfos [info.Master.boss_stage_id].PlayLimit.StageClearLimitNullable));
			}
		}
	}

	/// <summary>
	/// Only the title and stage are reset. The other parts keep their values until the next Setup
	/// overwrites them.
	/// </summary>
	public void Clear()
	{
		this.gameObject.SetActive(false);

		//ステージ情報のクリア
		stageInfo = null;
		titleLabel.text = string.Empty;
	}

	private class UIWantedTicket
	{
		private GameObject root;
		private UILabel countLabel;

		public UIWantedTicket(Art_GameObjectList objList)
		{
			root = objList.gameObject;
			countLabel = objList.FindByName("text0").GetComponent<UILabel>();
		}

		public void SetActive(bool isActive)
		{
			root.SetActive(isActive);
		}

		public void Setup(int count)
		{
			// The "#,0" format groups thousands and always shows at least one digit: 1234 becomes
			// "1,234" and 0 becomes "0".
			countLabel.text = count.ToString("#,0");
		}
	}

}
