/*
 * Fills one main-story area banner with its boss image, name, per-difficulty episode numbers, norm
 * mission progress and campaign appeal text. SetupByGameObjectData caches the named children, then
 * Setup(info) fills them from info and the global user, table and campaign data. A click sends the
 * AreaInfo stored by the last Setup to PushBanner.
 */
using UnityEngine;
using System.Collections.Generic;
using LANRIVEX;
using LANRIVEX.Tables;

public class QuestMainBossBannerComponent : GameObjectListComponentBase
{
	public static string PrefabPath
	{
		get{ return "UI/Common/Component/pre_Grp_mainBossBanner"; }
	}

	private UITexture bossTexture;
	private UILabel episodeNameLabel;
	private UILabel episodeNoLabel;
	private GameObject clearNode;
	private GameObject newNode;

	/// <summary>
	/// Filled by list4, list5 and list6 for EASY, NORMAL and HARD. Setup indexes this for every
	/// eSTAGE_DIFFICULTY value, so each value needs an entry.
	/// </summary>
	private Dictionary<eSTAGE_DIFFICULTY, EpisodeNo> episodeNos = new Dictionary<eSTAGE_DIFFICULTY, EpisodeNo>();

	private NormaSummary normaSummary;
	private AppealMessage appeal;

	private class NormaSummary
	{
		public UILabel currentLabel;
		public UILabel maxLabel;

		public NormaSummary(Art_GameObjectList objlist)
		{
			currentLabel = objlist.FindByName("text0").GetComponent<UILabel>();
			maxLabel = objlist.FindByName("text1").GetComponent<UILabel>();
		}

		public void Setup(int current, int max)
		{
			currentLabel.text = current.ToString();
			maxLabel.text = max.ToString();
		}
	}

	private class EpisodeNo
	{
		private GameObject body;
		public UISprite difficultySprite;
		public UILabel episodeNoLabel;

		public EpisodeNo(GameObject body, Art_GameObjectList objlist)
		{
			this.body = body;
			difficultySprite = objlist.FindByName("icon0").GetComponent<UISprite>();
			episodeNoLabel = objlist.FindByName("text0").GetComponent<UILabel>();
		}

		public void Setup(eSTAGE_DIFFICULTY difficulty, ushort no)
		{
			episodeNoLabel.text = no.ToString();
		}

		public void SetActive(bool flag)
		{
			body.SetActive(flag);
		}
	}
	/// <summary>
	/// Wraps the "text0" label inside origin's list, emptied at construction so that AddAppeal
	/// starts from blank text.
	/// </summary>
	public class AppealMessage
	{
		private GameObject origin;
		private UILabel appealMessage;

		public AppealMessage(GameObject origin)
		{
			this.origin = origin;
			this.appealMessage = origin.GetComponent<Art_GameObjectList>().FindByName("text0").GetComponent<UILabel>();
			this.appealMessage.text = string.Empty;
		}

		public void SetAppeal(string message)
		{
			this.appealMessage.text = message;
		}

		public void SetActive(bool flag)
		{
			this.origin.SetActive(flag);
		}

		public void ClearAppeal()
		{
			this.appealMessage.text = string.Empty;
		}

		/// <summary>
		/// Joins messages with one space: adding "A" and then "B" gives "A B", and the first
		/// message gets no leading space.
		/// </summary>
		public void AddAppeal(string message)
		{
			if (0 < this.appealMessage.text.Length)
			{
				this.appealMessage.text += " ";
			}
			this.appealMessage.text += message;
		}
	}

	protected override void Awake()
	{
		base.Awake();
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		switch (obj.name) {
		case "texture0":
			this.bossTexture = obj.obj.GetComponent<UITexture>();
			break;
		case "text0":
			this.episodeNameLabel = obj.obj.GetComponent<UILabel>();
			break;
		case "node0":
			this.clearNode = obj.obj;
			break;
		case "node1":
			this.newNode = obj.obj;
			break;
		case "list0":
			this.normaSummary = new NormaSummary(obj.obj.GetComponent<Art_GameObjectList>());
			break;
		case "list1":
			break;
		case "list2":
			this.appeal = new AppealMessage(obj.obj);
			break;
		case "list3":
			break;
		case "button0":
			bannerButton = obj.obj.GetComponent<UIButton>();
			EventDelegate.Add(bannerButton.onClick, OnPushBanner);
			bannerCollider = obj.obj.GetComponent<BoxCollider>();
			break;
		case "pos0":
			break;
		case "list4":
			this.episodeNos.Add(
				LANRIVEX.Tables.eSTAGE_DIFFICULTY.EASY,
				new EpisodeNo(obj.obj, obj.obj.GetComponent<Art_GameObjectList>()));
			break;
		case "list5":
			this.episodeNos.Add(
				LANRIVEX.Tables.eSTAGE_DIFFICULTY.NORMAL,
				new EpisodeNo(obj.obj, obj.obj.GetComponent<Art_GameObjectList>()));
			break;
		case "list6":
			this.episodeNos.Add(
				LANRIVEX.Tables.eSTAGE_DIFFICULTY.HARD,
				new EpisodeNo(obj.obj, obj.obj.GetComponent<Art_GameObjectList>()));
			break;
		}
	}

	private UIButton bannerButton;
	private BoxCollider bannerCollider;

	public System.Action<QuestListController.AreaInfo> PushBanner;

	/// <summary>
	/// Sends the area from the most recent Setup; before any Setup this is null.
	/// </summary>
	private void OnPushBanner() {
		if (PushBanner != null) {
			PushBanner(area);
		}
	}

	private QuestListController.AreaInfo area;

	public void Setup(QuestListController.AreaInfo info, bool isNavigation)
	{
		this.area = info;
		this.gameObject.SetActive(true);

		if (!info.IsTraining)
		{
			this.bossTexture.mainTexture = G.dataloadManager.LoadAsBossImage(info.bossModelId);
		}
		else
		{
			this.bossTexture.mainTexture = G.dataloadManager.LoadAsTrainingBossImage();
		}
		// A silhouette boss is tinted black, otherwise white so the texture shows unchanged.
		this.bossTexture.color = info.IsBossToSilhouette ? Color.black : Color.white;

		this.episodeNameLabel.text = info.Master.name;

		int normTotal = 0;
		int normCleared = 0;

		// Norm counts only include open difficulties. If EASY is open with two stages of 3
		// missions each and 2 cleared, and the others are closed, the summary shows 2 and 6.
		foreach (var difficulty in System.Enum.GetValues(typeof(eSTAGE_DIFFICULTY)))
		{
			if (!G.UserInfo.IsOpenDifficulty(info.Master.areaId, (eSTAGE_DIFFICULTY)difficulty))
			{
				episodeNos[(eSTAGE_DIFFICULTY)difficulty].SetActive(false);
			}
			else
			{
				foreach (var stage in StageData.GetGroupStages(info.Master.areaId, (eSTAGE_DIFFICULTY)difficulty))
				{
					var stageInfo = new QuestListController.StageInfo(stage);
					normTotal += stageInfo.NormMissions.Count;
					normCleared += stageInfo.ClearedNormMissionCount;
				}

				var ep = EpisodeData.Get(info.Master.areaId, (eSTAGE_DIFFICULTY)difficulty);
				// An open difficulty with no EpisodeData is hidden, as a closed one is.
				if (ep != null)
				{
					episodeNos[(eSTAGE_DIFFICULTY)difficulty].SetActive(true);
					episodeNos[(eSTAGE_DIFFICULTY)difficulty].Setup((eSTAGE_DIFFICULTY)difficulty, ep.episode_id);
				}
				else
				{
					episodeNos[(eSTAGE_DIFFICULTY)difficulty].SetActive(false);
				}
			}
		}

		this.normaSummary.Setup(normCleared, normTotal);

		if (appeal != null)
		{
			// The appeal is hidden first and shown only when a quest campaign targets this area.
			// If only ActiveAreaInfos holds the area, the text is cleared but stays hidden.
			appeal.SetActive(false);

			if (G.CampaignModel.IsCampaignInfoByCategory(CampaignModel.eCampaignCategory.Quest) || G.UserInfo.ActiveAreaInfos.ContainsKey(info.Master.areaId))
			{
				appeal.ClearAppeal();
				if (G.CampaignModel.IsCampaignInfoByCategory(CampaignModel.eCampaignCategory.Quest))
				{
					var campaignInfos = G.CampaignModel.GetCampaignInfosByCategory(CampaignModel.eCampaignCategory.Quest);
					// Each matching campaign adds its text, so several campaigns stack into one
					// space-joined line.
					foreach (var campaignInfo in campaignInfos)
					{
						if (!campaignInfo.IsTargetArea(info.Master.areaId))
						{
							continue;
						}

						appeal.SetActive(true);
						appeal.AddAppeal(campaignInfo.GetCampaignText());
					}
				}
			}
		}
	}
}
