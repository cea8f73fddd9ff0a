/*
 * Fills a quest boss panel whose child widgets are picked out by name as the base class reports
 * each one, then updates it in two steps. Setup takes an area entry, loads the boss picture or the
 * training picture, tints it black for a silhouette and builds the campaign appeal text. It also
 * stores the training and forced-list flags that Reflesh reads later, so Setup must run first.
 * Reflesh shows the episode name, difficulty and number and, outside training and forced-list
 * mode, a stage progress bar. Clear blanks the texture and label and hides the episode, clear, new
 * and progress nodes.
 */
using UnityEngine;
using LANRIVEX;
using Tables = LANRIVEX.Tables;
using System.Collections.Generic;
using System;

public class QuestMainBossComponent : GameObjectListComponentBase
{
	public static string PrefabPath { get { return "UI/Common/Component/pre_Grp_mainBoss"; } }

	private UITexture bossTex;
	private UILabel areaNameLabel;
	private EpisodeLabel episodeLabel;
	private GameObject clearNode;
	private GameObject newNode;
	private AppealMessage appeal;
	private GameObject progressNode;
	private StageProgressComponent.UIProgressItems progress;

	private bool isTraining;
	private bool isForceList;

    protected override void SetupByGameObjectData( GameObjectData obj )
    {
        switch( obj.name )
        {
        case "texture0":
            bossTex = obj.obj.GetComponent<UITexture>();
            break;
        case "text0":
            areaNameLabel = obj.obj.GetComponent<UILabel>();
            break;
		case "node0":
			clearNode = obj.obj;
			break;
		case "node1":
			newNode = obj.obj;
			break;
		case "list2":
			// list2 is only hidden here and not kept, so nothing in this class can show it again.
			obj.obj.SetActive(false);
			break;
		case "list3":
			episodeLabel = new EpisodeLabel(obj.obj, obj.obj.GetComponent<Art_GameObjectList>());
			break;
		case "list0":
			progressNode = obj.obj;
            progress = new StageProgressComponent.UIProgressItems(obj.obj.GetComponent<Art_GameObjectList>());
			break;
		case "list1":
			appeal = new AppealMessage(obj.obj);
			break;
        }
    }

	public void Setup(QuestListController.AreaInfo info, bool isForceList) {
		isTraining = info.IsTraining;
		this.isForceList = isForceList;
		if (!info.IsTraining)
			bossTex.mainTexture = G.dataloadManager.LoadAsBossImage(info.bossModelId);
		else
			bossTex.mainTexture = G.dataloadManager.LoadAsTrainingBossImage();
		// Silhouette areas draw the boss texture in solid black, and white draws it with its own
		// colors.
		bossTex.color = info.IsBossToSilhouette ? Color.black : Color.white;
        areaNameLabel.text = info.Master.name;

		// The appeal block is optional: when list1 was never reported, appeal stays null and this
		// whole block is skipped. It starts hidden and is shown only once a Quest campaign targets
		// this area.
		if (appeal != null) {
			appeal.SetActive(false);
			if (G.CampaignModel.IsCampaignInfoByCategory(CampaignModel.eCampaignCategory.Quest) ||
					G.UserInfo.ActiveAreaInfos.ContainsKey(info.Master.areaId)) {
				// The text is wiped whenever a Quest campaign exists or the area is among the
				// user's active areas, but only the campaign loop below adds text or shows the
				// block.
				appeal.ClearAppeal();
				if (G.CampaignModel.IsCampaignInfoByCategory(CampaignModel.eCampaignCategory.Quest)){
					foreach(var campaignInfo in G.CampaignModel.GetCampaignInfosByCategory(CampaignModel.eCampaignCategory.Quest)){
						if(!campaignInfo.IsTargetArea(info.Master.areaId)){
							continue;
						}
						appeal.SetActive(true);
						// Each matching campaign appends its text, so two matching campaigns show
						// both texts joined by one space.
						appeal.AddAppeal( campaignInfo.GetCampaignText());
					}
				}
			}
		}
	}

    public void Reflesh(Tables.EpisodeData episode, List<QuestListController.StageInfo> activeStageList)
    {
        // Training areas only update the difficulty and number and always hide the progress bar;
        // the area name set in Setup is kept.
        if (isTraining)
        {
            episodeLabel.Setup(episode.stage_difficulty, episode.episode_id);

            progressNode.SetActive(false);
        }
        else
        {
			areaNameLabel.text = episode.name;

			episodeLabel.SetActive(true);
			episodeLabel.Setup(episode.stage_difficulty, episode.episode_id);

            if (!isForceList)
            {
                // Collects every active stage's master row in list order and takes the stage
                // flagged IsNext as current; if several are flagged, the last one wins.
                var stages = new List<Tables.StageData>();
                Tables.StageData currentStage = null;

                foreach (var stage in activeStageList)
                {
                    if (stage.IsNext)
                    {
                        currentStage = stage.Master;
                    }
                    stages.Add(stage.Master);
                }

                if (stages.Count > 0)
                {
                    // With no IsNext stage the last stage counts as current, e.g. stages A, B, C
                    // with none flagged put the marker on C.
                    if (currentStage == null)
                    {
                        currentStage = stages[stages.Count - 1];
                    }

                    progressNode.SetActive(true);
                    progress.Setup(stages, currentStage);
                }
                else
                {
                    // An empty active stage list leaves nothing to show, so the bar is hidden.
                    progressNode.SetActive(false);
                }
            }
            else
            {
                progressNode.SetActive(false);
            }
        }
    }

	public void Clear() {
		bossTex.mainTexture = null;
        areaNameLabel.text = string.Empty;
		episodeLabel.SetActive(false);
		clearNode.SetActive(false);
		newNode.SetActive(false);
		progressNode.SetActive(false);
	}

	/// <summary>
	/// Wraps the appeal block: origin toggles its visibility, and the text0 label inside it holds
	/// the message, emptied on construction.
	/// </summary>
	public class AppealMessage
	{
		GameObject origin;
		UILabel appealMessage;

		public AppealMessage(GameObject origin)
		{
			this.origin = origin;
			this.appealMessage = origin.GetComponent<Art_GameObjectList>().FindByName("text0").GetComponent<UILabel>();
			this.appealMessage.text = string.Empty;
		}

		public void SetAppeal(string message)
		{
			appealMessage.text = message;
		}

		public void SetActive(bool flag)
		{
			origin.SetActive(flag);
		}

		public void ClearAppeal()
		{
			appealMessage.text = string.Empty;
		}

		public void AddAppeal(string message)
		{
			// Adds a single space separator only when text already exists, so adding "A" then "B"
			// to an empty label gives "A B".
			if(appealMessage.text.Length != 0){
				appealMessage.text+=" ";
			}
			appealMessage.text+=message;
		}
	}

	/// <summary>
	/// Holds the difficulty icon and episode number found inside list3; SetActive toggles the whole
	/// group.
	/// </summary>
	private class EpisodeLabel
	{
		private GameObject body;
		public UISprite difficultySprite;
		public UILabel episodeNoLabel;

		public EpisodeLabel(GameObject body, Art_GameObjectList objlist)
		{
			this.body = body;
            difficultySprite = objlist.FindByName("icon0").GetComponent<UISprite>();
			episodeNoLabel = objlist.FindByName("text0").GetComponent<UILabel>();
		}

		public void Setup(Tables.eSTAGE_DIFFICULTY difficulty, UInt16 episodeid)
		{
			// The sprite name is the difficulty's numeric value appended to a fixed prefix, e.g.
			// value 2 gives txt_stageDifficulty_2.
			difficultySprite.spriteName = "txt_stageDifficulty_" + (byte) difficulty;
			episodeNoLabel.text = episodeid.ToString();
		}

		public void SetActive(bool flag)
		{
			body.SetActive(flag);
		}
	}
}
