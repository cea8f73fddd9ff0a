/*
 * Drives one banner in the main quest route list. Setup receives an area entry, which is null when
 * the episode is locked, and its episode row. It moves the boss icon to the left or right anchor
 * and may build a sweets carrot badge. It then either shows the locked state or loads the boss
 * image, marks the current episode and totals cleared norm missions across the episode's stage
 * group. Tapping the banner stores the episode's difficulty as the default selection and passes
 * the area to the PushBanner callback. Once the caller sets IsInitialize, LateUpdate reports each
 * frame through IsListShowCarrot whether the carrot badge is out of view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX;
using LANRIVEX.Tables;
using LANRIVEX.Task;

public class QuestMainRouteBannerComponent : GameObjectListComponentBase
{
    /**************************************************/
    /** フィールド変数
    /**************************************************/
    private UIManager uiManager = new UIManager();
    private UITexture bossTexture;
    private UILabel episodeNameLabel;
    private UILabel episodeNoLabel;
    private GameObject clearNode;
    private GameObject newNode;
    private GameObject currentNode;
    private GameObject bossIconNode;
    private GameObject navigationNode;
    private GameObject lockNode;
    /// <summary>
    /// Filled from pos0 and pos1; Dictionary.Add throws if the same anchor name is reported twice.
    /// </summary>
    private Dictionary<eIconPos, Transform> iconPos = new Dictionary<eIconPos, Transform>();
    /// <summary>
    /// Invoked with the stored area when the banner is tapped; while it is unset, taps do nothing.
    /// </summary>
    public Action<QuestListController.AreaInfo> PushBanner;
    private UIButton bannerButton;
    private BoxCollider bannerCollider;
    private GameObject carrotNode;
    private QuestSweetsCarrotComponent carrotComponent;
    private UIWidget widget = null;
    
    private NormaSummary normaSummary;
    private QuestListController.AreaInfo area;
    private EpisodeData episodeData;

    /// <summary>
    /// Updated only while a carrot badge exists; otherwise it keeps its last value, which starts as
    /// false.
    /// </summary>
    public bool IsListShowCarrot;
    /// <summary>
    /// LateUpdate checks this gate; nothing in this class sets it, so the caller must set it true
    /// before IsListShowCarrot updates.
    /// </summary>
    public bool IsInitialize = false;
    
    public enum eIconPos : byte
    {
        Left,
        Right,
    }


    /**************************************************/
    /** メソッド
    /**************************************************/
    protected override void Awake()
    {
        base.Awake();
        widget = gameObject.GetComponent<UIWidget>();
    }

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        switch (obj.name)
        {
            case "texture0":
                bossTexture = obj.obj.GetComponent<UITexture>();
                break;
            case "text0":
                episodeNameLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "text1":
                episodeNoLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "node0":
                clearNode = obj.obj;
                // Status overlays start hidden, so a banner that is never set up shows none of
                // them.
                clearNode.SetActive(false);
                break;
            case "node1":
                newNode = obj.obj;
                newNode.SetActive(false);
                break;
            case "node2":
                currentNode = obj.obj;
                currentNode.SetActive(false);
                break;
            case "list0":
                normaSummary = new NormaSummary(obj.obj, obj.obj.GetComponent<Art_GameObjectList>());
                break;
            case "button0":
                bannerButton = obj.obj.GetComponent<UIButton>();
                // Taps on button0 are routed to OnPushBanner.
                EventDelegate.Add(bannerButton.onClick, OnPushBanner);
                bannerCollider = obj.obj.GetComponent<BoxCollider>();
                break;
            case "pos0":
                iconPos.Add(eIconPos.Left, obj.obj.transform);
                break;
            case "pos1":
                iconPos.Add(eIconPos.Right, obj.obj.transform);
                break;
            case "node3":
                bossIconNode = obj.obj;
                break;
            case "tutorial0":
                navigationNode = obj.obj;
                navigationNode.SetActive(false);
                break;
            case "node4":
                lockNode = obj.obj;
                lockNode.SetActive(false);
                break;
            case "pos2":
                carrotNode = obj.obj;
                break;
        }
    }
    
    void LateUpdate()
    {
        if (!IsInitialize)
            return;
            
        if(carrotComponent != null)
        {
            if(!carrotComponent.widget.isVisible)
            {
                IsListShowCarrot = true;
            }
            else
            {
                IsListShowCarrot = false;
            }
        }
    }
    
    private void OnPushBanner()
    {
        // Locked banners have a null area, so their taps are ignored.
        if (PushBanner != null && area != null)
        {
            if(episodeData != null)
            {
                // The default difficulty is written before PushBanner is called, so it is already
                // in place when the callback runs.
                QuestTask.SetDefaultSelectedDifficulty(episodeData.area_id, episodeData.stage_difficulty);
            }
            PushBanner(area);
        }
    }
    
    public void Setup(QuestListController.AreaInfo info, EpisodeData episode, eIconPos pos, EpisodeData carrot)
    {
        area = info;
        episodeData = episode;

        // Moves the boss icon under the chosen anchor; any value other than Left goes to the Right
        // anchor.
        if (pos == eIconPos.Left)
            bossIconNode.transform.SetParentAndReset(iconPos[eIconPos.Left].transform);
        else
            bossIconNode.transform.SetParentAndReset(iconPos[eIconPos.Right].transform);
            
        if(carrot != null)
        {
            // The badge is built only on the banner whose episode id matches the carrot episode
            // and whose episode passes IsBalloonCheck; a non-null carrot that does not match
            // leaves carrotNode as it was.
            if(carrot.episode_id == episode.episode_id && episode.IsBalloonCheck)
            {
                carrotNode.SetActive(true);
                // Creates the badge group under carrotNode through uiManager and adds the
                // component that LateUpdate later polls.
                ushort uiGrpId = uiManager.addGroup( "UI/Common/Component/pre_Grp_sweetsCarrot", carrotNode.transform, string.Empty );
                carrotComponent = uiManager.getGameObject(uiGrpId).AddComponent<QuestSweetsCarrotComponent>();
                carrotComponent.Setup(episode);
                carrotComponent.SetBottomNode();
            }
        }
        else
        {
            carrotNode.SetActive(false);
        }

        // A null area means the episode is locked: the name and number still show, but there is no
        // boss image, the lock overlay is on and the norm summary is hidden.
        if (area == null)
        {
            episodeNameLabel.text = episode.name;
            episodeNoLabel.text = episode.episode_id.ToString();
            bossTexture.mainTexture = null;
            lockNode.SetActive(true);
            normaSummary.SetActive(false);
        }
        else
        {
            if (!info.IsTraining)
            {
                // Regular areas load the boss by the episode's model_npc_id, while training areas
                // share one fixed training image.
                bossTexture.mainTexture = G.dataloadManager.LoadAsBossImage(episode.model_npc_id);
            }
            else
            { 
                bossTexture.mainTexture = G.dataloadManager.LoadAsTrainingBossImage();
            }
            bossTexture.color = info.IsBossToSilhouette ? Color.black : Color.white;
            episodeNameLabel.text = episode.name;
            episodeNoLabel.text = episode.episode_id.ToString();

            // Only the user's current episode gets the current marker, and its navigation hint
            // shows unless the restriction flag disables it.
            if (G.UserInfo.CurrentEpisodeID == episode.episode_id)
            {
                currentNode.SetActive(true);

                // ゲームナビゲーション無効
                if (G.RestrictionFeature.IsUnlockNavigationDisableId)
                {
                    navigationNode.SetActive(false);
                }
                else
                {
                    navigationNode.SetActive(true);
                }
            }
            else
            {
                currentNode.SetActive(false);
            }

            // Sums norm missions over every stage with the same area and difficulty. The episode
            // counts as cleared only if each stage is CLEARED, so an empty group counts as cleared
            // and shows 0 of 0.
            var stages = StageData.GetGroupStages(episode.area_id, episode.stage_difficulty);
            bool isCleared = true;

            var normaTotal = 0;
            var normaClear = 0;

            foreach (var stage in stages)
            {
                // For example, three stages with 3 missions each, of which 2, 3 and 0 are cleared,
                // give 5 of 9.
                var st = new QuestListController.StageInfo(stage);
                normaTotal += st.NormMissions.Count;
                normaClear += st.ClearedNormMissionCount;

                if (st.status != eSTAGE_USERSTATUS.CLEARED)
                {
                    isCleared = false;
                }
            }

            if (isCleared)
            {
                clearNode.SetActive(true);
            }
            else
            {
                clearNode.SetActive(false);
            }

            normaSummary.SetActive(true);
            normaSummary.Setup(normaClear, normaTotal);
        }
    }

    /**************************************************/
    /** クラス
    /**************************************************/
    private class NormaSummary
    {
        private GameObject body;
        public UILabel currentLabel;
        public UILabel maxLabel;

        /// <summary>
        /// Shows the cleared count in the text0 label and the total in the text1 label of list0.
        /// </summary>
        public NormaSummary(GameObject body, Art_GameObjectList objlist)
        {
            this.body = body;
            currentLabel = objlist.FindByName("text0").GetComponent<UILabel>();
            maxLabel = objlist.FindByName("text1").GetComponent<UILabel>();
        }

        public void Setup(int current, int max)
        {
            currentLabel.text = current.ToString();
            maxLabel.text = max.ToString();
        }

        public void SetActive(bool flag)
        {
            body.SetActive(flag);
        }
    }

}
