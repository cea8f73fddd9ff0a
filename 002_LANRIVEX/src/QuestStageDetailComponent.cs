/*
 * Builds the quest stage detail panel from its named child objects and fills it for either a solo
 * stage or a multiplayer room. SetupByGameObjectData wires each named child into helper objects:
 * the banner, stage detail, team roster, the free-play and team-play button groups, and the open
 * and close tweens. It must therefore run before any property setter, Setup, Open or Close call.
 * SetupForMulti is the main fill routine, and SetupForSingle reuses it with an empty room code.
 * Afterwards UpdateRoomMember and SwitchReady refresh the three roster slots as room state
 * changes, while user actions leave through the public callbacks only when they are assigned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class QuestStageDetailComponent : GameObjectListComponentBase {
    private QuestStageBannerComponent stageBanner;
    private UIButton bossTabButton;
    private UIButton teamTabButton;
    private FreePlayButtons freeButtons;
    private TeamPlayButtons teamButtons;
    private UIButton equipmentSetButton;
    private UILabel roomCodeLabel;
    private GameObject roomCodeRoot;
    private UIStageDetail stageDetail;
    private UITeamDetai teamDetail;
    private GameObject lockEquipmentSet;

    private GameObject backGroundCollision;

    public System.Action<LANRIVEX.Tables.StageData> OnOpenStageReward;
    public System.Action<QuestListController.StageInfo> OnOpenNorm;
    public System.Action OnOpenEquipmentSet;
    public System.Action<int> OnOpenOtherProfile;

    public static string PrefabPath{
        get { return "UI/Common/Component/pre_Pnl_Quest_StageDetail"; }
    }

    /// <summary>
    /// Write-only pass-through to the team button group; teamButtons is created in
    /// SetupByGameObjectData, so assigning before that throws NullReferenceException.
    /// </summary>
    public Action<UIButton> OnSwitchStandby {
        set { teamButtons.OnSwitchStandby = value; }
    }
    /// <summary>
    /// The same handler goes to both button groups, so starting works whichever group SetupForMulti
    /// made visible.
    /// </summary>
    public Action OnStageStart {
        set {
            freeButtons.OnStageStart = value;
            teamButtons.OnStageStart = value;
        }
    }
    public Action OnRoomDissolution {
        set { teamButtons.OnRoomDissolution = value; }
    }
    public Action OnRoomExit {
        set { teamButtons.OnRoomExit = value; }
    }

    /// <summary>
    /// These wrappers are what the child widgets call; each forwards only when the matching public
    /// callback is assigned, so an unassigned callback makes the click a no-op.
    /// </summary>
    private void stageReward(LANRIVEX.Tables.StageData stage) {
        if (OnOpenStageReward != null)
            OnOpenStageReward(stage);
    }
    private void openNorm(QuestListController.StageInfo stage) {
        if (OnOpenNorm != null)
            OnOpenNorm(stage);
    }
    private void equipmentSet() {
        if (OnOpenEquipmentSet != null)
            OnOpenEquipmentSet();
    }
    private void openOtherProfile(int index) {
        if (OnOpenOtherProfile != null)
            OnOpenOtherProfile(index);
    }

    /// <summary>
    /// Stores the "list7" root as origin, which SetupForMulti shows only in room mode. The same
    /// "button0" object serves as the room-code root that is toggled by mode and as the invite feed
    /// button; "button1" and "button2" are the boss and team tabs.
    /// </summary>
    private void SetupPartyButton(GameObject origin, Art_GameObjectList objlist) {
        this.origin = origin;
        this.roomCodeRoot = objlist.FindByName("button0");
        this.roomCodeFeedButton = objlist.FindByName("button0").GetComponent<UIButton>();
        EventDelegate.Add(this.roomCodeFeedButton.onClick, OnPushRoomCodeFeed);
        this.roomCodeLabel = objlist.FindByName("text0").GetComponent<UILabel>();
        this.bossTabButton = objlist.FindByName("button1").GetComponent<UIButton>();
        this.teamTabButton = objlist.FindByName("button2").GetComponent<UIButton>();
    }

    /// <summary>
    /// Called once per named child; names not listed are ignored, and every reference used later by
    /// the Setup methods is assigned here.
    /// </summary>
    protected override void SetupByGameObjectData(GameObjectData obj) {
        switch(obj.name) {
        case "list3":
            stageBanner = obj.obj.AddComponent<QuestStageBannerComponent>();
            stageBanner.OnOpenNormList = openNorm;
            stageBanner.OnOpenReward = stageReward;
            break;
        case "button3":
            equipmentSetButton = obj.obj.GetComponent<UIButton>();
            EventDelegate.Add(equipmentSetButton.onClick, equipmentSet);
            break;
        case "list0":
             stageDetail = new UIStageDetail(obj.obj.GetComponent<Art_GameObjectList>());
            break;
        case "list1":
            // The roster reports clicks by slot index 0 to 2, which openOtherProfile forwards
            // unchanged.
            teamDetail = new UITeamDetai(obj.obj.GetComponent<Art_GameObjectList>(), openOtherProfile);
            break;
        case "tween0":
            // Open and Close index this dictionary directly, so a panel without "tween0" or
            // "tween1" throws KeyNotFoundException, and a repeated name throws from
            // Dictionary.Add.
            anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
            break;
        case "tween1":
            anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
            break;
        case "unlock0":
            lockEquipmentSet = obj.obj;
            break;
        case "list4":
            freeButtons = new FreePlayButtons(obj.obj);
            break;
        case "list2":
            teamButtons = new TeamPlayButtons(obj.obj);
            break;
        case "collision":
            backGroundCollision = obj.obj;
            break;
        case "tutorial0":
            navigationObject = obj.obj;
            break;
        case "sprite0":
            bgSprite = obj.obj.GetComponent<UI2DSprite>();
            break;
        // These two children are hidden once at setup and nothing here shows them again.
        case "button7":
            obj.obj.SetActive(false);
            break;
        case "list6":
            obj.obj.SetActive(false);
            break;
        case "list7":
            Art_GameObjectList objlist = obj.obj.GetComponent<Art_GameObjectList>();
            SetupPartyButton(obj.obj, objlist);
            break;
        }
    }

    private UnityEngine.GameObject navigationObject;
    private UI2DSprite bgSprite;

    private Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();

    UIButton roomCodeFeedButton;

    /// <summary>
    /// Instead of sending, the button disables itself when there is no battle info (solo setup
    /// passes none) or no room code. Otherwise a confirmation dialog opens whose first callback
    /// does nothing and whose second sends the invite feed.
    /// </summary>
    void OnPushRoomCodeFeed()
    {
        if (this.battleInfo == null)
        {
            roomCodeFeedButton.isEnabled = false;
            return;
        }

        if(this.battleInfo.RoomCode == string.Empty)
        {
            roomCodeFeedButton.isEnabled = false;
            return;
        }

        LANRIVEX.Task.CommonUITask.ShowBackOkDialog(LANRIVEX.Tables.String.ConvertString(398324u), ()=>{}, () => {

            // The feed parameters take the room id as uint and the master stage id as ushort, so
            // both values are cast down to those widths.
            LANRIVEX.Task.InviteFeedParameters parameters = new LANRIVEX.Task.InviteFeedParameters((uint)this.battleInfo.RoomId, this.battleInfo.RoomCode, (ushort)this.battleInfo.MasterStageId);
            LANRIVEX.Task.FeedArgument arg = new LANRIVEX.Task.FeedArgument(G.UserInfo.username, (LANRIVEX.Task.FeedParameters)parameters);
            G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.ChatTask, LANRIVEX.Task.ChatTask.MessageID_SendFeed, arg);
            // After one send the button stays disabled until SetupForMulti re-enables it for an
            // owner.
            roomCodeFeedButton.isEnabled = false;
        });
    }

    GameObject origin;
    /// <summary>
    /// info is kept so UpdateRoomMember can compute the stage's party sync power, and battleInfo is
    /// kept for the invite feed.
    /// </summary>
    QuestListController.StageInfo info;
    LANRIVEX.Api.BattleStartInfo battleInfo;

    /// <summary>
    /// Reuses the multi setup as owner with an empty room code, so the free-play buttons show and
    /// all room widgets hide. It then sets the navigation guide and the campaign appeal on the
    /// free-play group.
    /// </summary>
    public void SetupForSingle(QuestListController.StageInfo stageInfo) {
        SetupForMulti(stageInfo, true, string.Empty);

        LANRIVEX.Tables.AreaData areaData = LANRIVEX.Tables.AreaData.Get(stageInfo.Master.area_id);
        if (areaData != null) {
            bgSprite.sprite2D = G.dataloadManager.LoadAsAreaImage(areaData.area_model_id);
        }
        // In a non-event area the guide shows only for the next stage and only while
        // IsUnlockNavigationDisableId is false. In an event area it needs the event-on flag, the
        // event-off flag clear, and the listed boss stage id. With no area data the guide keeps
        // its previous state.
        if (navigationObject != null) {
            LANRIVEX.Tables.AreaData data = LANRIVEX.Tables.AreaData.Get(stageInfo.Master.area_id);
            if (data != null) {
                if (data.areaCategory != LANRIVEX.Tables.AreaData.eCATEGORY.EVENT) {
                    if (stageInfo.IsNext) {
                        if (G.RestrictionFeature.IsUnlockNavigationDisableId) {
                            navigationObject.SetActive(false);
                        } else {
                            navigationObject.SetActive(true);
                        }
                    } else {
                        navigationObject.SetActive(false);
                    }
                } else {
                    if (G.RestrictionFeature.IsUnlockEventNavigationON && !G.RestrictionFeature.IsUnlockEventNavigationOFF && stageInfo.Master.boss_stage_id == 15873) {
                        navigationObject.SetActive(true);
                    } else {
                        navigationObject.SetActive(false);
                    }
                }
            }
        }
        // The appeal is hidden first and the label cleared only when a quest campaign exists, so
        // with none the old text stays but hidden. Each campaign targeting this area shows the
        // appeal and appends its text; two matches "A" and "B" give "A B".
        if(freeButtons != null)
        {
            freeButtons.SetAppealActive(false);
            {
                if(G.CampaignModel.IsCampaignInfoByCategory(CampaignModel.eCampaignCategory.Quest))
                {
                    freeButtons.ClearAppeal();
                    var campaignList = G.CampaignModel.GetCampaignInfosByCategory(CampaignModel.eCampaignCategory.Quest);
                    foreach(var campaignInfo in campaignList)
                    {
                        if(!campaignInfo.IsTargetArea(stageInfo.Master.area_id))
                        {
                            continue;
                        }

                        freeButtons.SetAppealActive(true);
                        freeButtons.AddAppealMessage(campaignInfo.GetCampaignText());
                    }
                }
            }
        }
    }

    /// <summary>
    /// Solo and room modes are told apart only by roomCode; battleInfo may be null, which makes the
    /// feed button disable itself when pushed. The banner receives the inverse of ownership.
    /// </summary>
    public void SetupForMulti(QuestListController.StageInfo stageInfo, bool isMyselfOwner, string roomCode, LANRIVEX.Api.BattleStartInfo multiInfo = null){
        info = stageInfo;
        battleInfo = multiInfo;
        stageBanner.Setup(stageInfo, !isMyselfOwner, false);
        stageDetail.Setup(stageInfo.Master);

        LANRIVEX.Tables.AreaData areaData = LANRIVEX.Tables.AreaData.Get(stageInfo.Master.area_id);
        if (areaData != null) {
            bgSprite.sprite2D = G.dataloadManager.LoadAsAreaImage(areaData.area_model_id);
        }

        // SetupForSingle passes string.Empty, so isMulti is false: free-play buttons on, team
        // button root off, origin and room code hidden.
        bool isMulti = !string.IsNullOrEmpty(roomCode);
        freeButtons.SetActive(!isMulti);
        teamButtons.SetActive(isMulti, isMyselfOwner);
        
        origin.SetActive(isMulti);
        
        // Same appeal rule as in SetupForSingle, applied to the team button group.
        teamButtons.SetAppealActive(false);
        {
            if(G.CampaignModel.IsCampaignInfoByCategory(CampaignModel.eCampaignCategory.Quest))
            {
                teamButtons.ClearAppeal();
                var campaignList = G.CampaignModel.GetCampaignInfosByCategory(CampaignModel.eCampaignCategory.Quest);
                foreach(var campaignInfo in campaignList)
                {
                    if(!campaignInfo.IsTargetArea(stageInfo.Master.area_id))
                    {
                        continue;
                    }

                    teamButtons.SetAppealActive(true);
                    teamButtons.AddAppealMessage(campaignInfo.GetCampaignText());
                }
            }
        }

        // The lock overlay and the equipment button are kept opposite, both driven by the
        // character feature unlock flag.
        this.lockEquipmentSet.SetActive(!G.RestrictionFeature.IsUnlockCharacterBasicFeature);
        equipmentSetButton.isEnabled = G.RestrictionFeature.IsUnlockCharacterBasicFeature;

        // In room mode the team tab is selected and the code shown, and only the owner may send
        // the invite feed. In solo mode the boss toggle is selected and both tabs are hidden.
        this.roomCodeRoot.SetActive(isMulti);
        if (isMulti)
        {
            teamTabButton.isEnabled = true;
            teamTabButton.GetComponent<UIToggle>().value = true;
            this.roomCodeLabel.text = roomCode;

            if (isMyselfOwner)
            {
                roomCodeFeedButton.isEnabled = true;
            }
            else
            {
                roomCodeFeedButton.isEnabled = false;
            }
        }
        else
        {
            teamTabButton.isEnabled = false;
            bossTabButton.GetComponent<UIToggle>().value = true;
            teamTabButton.gameObject.SetActive(false);
            bossTabButton.gameObject.SetActive(false);
        }
        // Every roster slot is emptied here; UpdateRoomMember fills them once member data arrives.
        for (int i = 0; i < teamDetail.Count; ++i) {
            teamDetail.ClearProfile(i);
        }
    }

    /// <summary>
    /// The background collision object is switched on before the open tween and off only after the
    /// close tween finishes, so it stays active for the whole time the panel is shown.
    /// </summary>
    public void Open(Action onTweenEnd) {
        backGroundCollision.SetActive(true);
        anim[eANIMATION.OPEN].Play( onTweenEnd );
    }
    /// <summary>
    /// onTweenEnd is null-checked here, whereas Open hands it straight to Play.
    /// </summary>
    public void Close(Action onTweenEnd) {
        anim[eANIMATION.CLOSE].Play( () => {
            backGroundCollision.SetActive(false);
            if (onTweenEnd != null) onTweenEnd();
        });
    }

    /// <summary>
    /// Slot i gets members[i] while i is below members.Count, and the rest are cleared; with 2
    /// members and 3 slots, slots 0 and 1 are filled and slot 2 is cleared. Members beyond the slot
    /// count are ignored. The owner is found by matching friend code, and the sync power uses info,
    /// so a setup call must have run first.
    /// </summary>
    public void UpdateRoomMember(string ownerFriendCode, List<LANRIVEX.Api.RoomMember> members) {
        for (int i = 0; i < teamDetail.Count;++i ) {
            if (i < members.Count) {
                LANRIVEX.Api.RoomMember member = members[i];
                teamDetail.SetupProfile(
                    i,
                    member,
                    member.FriendCode == ownerFriendCode,
                    LANRIVEX.Tables.StageDataExtentions.PartySyncTotalPower(info.Master)
                );
            } else {
                teamDetail.ClearProfile(i);
            }
        }
    }

    /// <summary>
    /// An index outside the roster is ignored. Otherwise the slot's ready mark is set, the exit
    /// button is disabled while ready, and the equipment button is disabled while ready or restored
    /// to the feature flag when not.
    /// </summary>
    public void SwitchReady(int index, bool isReady) {
         if (0 <= index && index < teamDetail.Count) {
            teamDetail.SwitchReady(index, isReady);
            teamButtons.SwitchReadyMySelf(isReady);
            if(isReady){
                equipmentSetButton.isEnabled = false;
            } else {
                equipmentSetButton.isEnabled = G.RestrictionFeature.IsUnlockCharacterBasicFeature;
            }
         }
    }

    /// <summary>
    /// Fills the boss panel: boss image, required power, the player's current power, the element
    /// the boss is weak to, its tribe and the turn limit.
    /// </summary>
    private class UIStageDetail {
        private GameObject root;

        private UITexture bossTex;
        private UILabel nowBattlePowerLabel;
        private UISprite elementIconSprite;
        private UISprite elementTextSprite;
        private UISprite tribeIconSprite;
        private UILabel limitTurnLabel;

        private GameObject recommendNode;
        private UITotalPowerLabel recommendBattlePowerLabel;

        private GameObject syncNode;
        private UITotalPowerLabel syncBattlePowerLabel;

        public UIStageDetail(Art_GameObjectList objList) {
            this.root = objList.gameObject;
            this.bossTex = objList.FindByName("icon0").GetComponent<UITexture>();
            this.nowBattlePowerLabel = objList.FindByName("text3").GetComponent<UILabel>();

            this.elementIconSprite = objList.FindByName("icon5").GetComponent<UISprite>();
            this.elementTextSprite = objList.FindByName("icon6").GetComponent<UISprite>();
            this.tribeIconSprite = objList.FindByName("icon8").GetComponent<UISprite>();
            this.limitTurnLabel = objList.FindByName("text4").GetComponent<UILabel>();

            // Both power nodes live inside the inner "list0" list: its "list0" holds the
            // recommended power and its "list1" holds the sync power.
            this.recommendNode = objList.FindByName("list0").GetComponent<Art_GameObjectList>().FindByName("list0");
            this.syncNode = objList.FindByName("list0").GetComponent<Art_GameObjectList>().FindByName("list1");

            this.recommendBattlePowerLabel = new UITotalPowerLabel(this.recommendNode.GetComponent<Art_GameObjectList>(), this.recommendNode, "text0", "text1");
            this.syncBattlePowerLabel = new UITotalPowerLabel(this.syncNode.GetComponent<Art_GameObjectList>(), this.syncNode, "text0", "text1");
        }

        public void Setup(LANRIVEX.Tables.StageData stage) {
            this.bossTex.mainTexture = G.dataloadManager.LoadAsBossImage(stage.model_npc_id);

            this.recommendNode.SetActive(true);
            this.syncNode.SetActive(false);

            // A forced battle sync shows the party sync total power; any other flag shows the
            // stage's recommended total power.
            if(stage.battle_sync_flag == LANRIVEX.Tables.eBATTLESYNCTYPE.FORCE)
            {
                this.recommendBattlePowerLabel.Hide();
                this.syncBattlePowerLabel.Setup(LANRIVEX.Tables.StageDataExtentions.PartySyncTotalPower(stage));
            }
            else
            {
                this.recommendBattlePowerLabel.Setup(stage.recommend_totalpower);
                this.syncBattlePowerLabel.Hide();
            }

            // "#,0" adds group separators and drops decimals, so 12345 prints as "12,345" with the
            // current culture's separator.
            this.nowBattlePowerLabel.text = G.UserInfo.CalculateTotalBattlePower().ToString("#,0");

            // If no NPC matches, the element and tribe sprites keep whatever they showed before.
            LANRIVEX.Tables.Npc bossNpc = this.GetBossData(stage);
            if (bossNpc != null) {
                this.elementIconSprite.spriteName = GetElementIconSpriteName(bossNpc.element);
                this.elementTextSprite.spriteName = GetElementTextSpriteName(bossNpc.element);
                this.tribeIconSprite.spriteName = GetTribeSpriteName(bossNpc.species);
            }
            this.limitTurnLabel.text = stage.limit_turn.ToString();
        }

        public void SetActive(bool isActive){
            root.SetActive(isActive);
        }

        /// <summary>
        /// The icon is for the element the boss is weak to, not its own element; the suffix is the
        /// numeric enum value, so value 2 gives "ico_small_element_2".
        /// </summary>
        string GetElementIconSpriteName(LANRIVEX.Tables.eSUBATTRIBUTE attribute) {
            LANRIVEX.Tables.eSUBATTRIBUTE element = LANRIVEX.Tables.Skill.GetWeakElement(attribute);
            return "ico_small_element_" + (byte)element;
        }

        /// <summary>
        /// NONE or any element not listed leaves only the prefix; TREE maps to the "wood" sprite.
        /// </summary>
        string GetElementTextSpriteName(LANRIVEX.Tables.eSUBATTRIBUTE attribute) {

            string elementText = string.Empty;
            LANRIVEX.Tables.eSUBATTRIBUTE element = LANRIVEX.Tables.Skill.GetWeakElement(attribute);


            switch (element) {
                case LANRIVEX.Tables.eSUBATTRIBUTE.NONE: elementText = string.Empty; break;
                case LANRIVEX.Tables.eSUBATTRIBUTE.FIRE: elementText = "fire"; break;
                case LANRIVEX.Tables.eSUBATTRIBUTE.WATER: elementText = "water"; break;
                case LANRIVEX.Tables.eSUBATTRIBUTE.TREE: elementText = "wood"; break;
                case LANRIVEX.Tables.eSUBATTRIBUTE.LIGHT: elementText = "light"; break;
                case LANRIVEX.Tables.eSUBATTRIBUTE.DARK: elementText = "dark"; break;
            }


            return "txt_paramLabel_small_" + elementText;
        }

        string GetTribeSpriteName(LANRIVEX.Tables.eSPECIES species) {
            return "ico_small_tribe_" + (byte)species;
        }

        /// <summary>
        /// The NPC table path is built from the stage category of the last stage id as
        /// "Stages/&lt;cat&gt;/nt&lt;cat&gt;", and the table is loaded on every call. It returns
        /// the first NPC in the dictionary's value order whose modelid equals the stage's
        /// model_npc_id, or null.
        /// </summary>
        LANRIVEX.Tables.Npc GetBossData(LANRIVEX.Tables.StageData stage) {
            string stageCategory = NyIDParser.StageStringFromID(stage.GetLastStageId());
            string stageKey = "Stages/" + stageCategory + "/nt" + stageCategory;
            Dictionary<byte, LANRIVEX.Tables.Npc> npcCsv = LANRIVEX.Tables.Npc.LoadFromCsv(stageKey);
            foreach (LANRIVEX.Tables.Npc npcData in npcCsv.Values) {
                if (npcData.modelid == stage.model_npc_id) {
                    return npcData;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Holds exactly three profile slots, created under "node0" to "node2" in that order, so Count
    /// is 3 and slot indices are 0 to 2.
    /// </summary>
    private class UITeamDetai {

        const string profilePrefabName = "UI/Common/Component/pre_Grp_partyOneLine"; 

        private GameObject root;
        private GameObject profilePrefab;
        private List<PartyOneLineComponent> profiles = new List<PartyOneLineComponent>();

        public UITeamDetai(Art_GameObjectList objList, Action<int> openOtherProfile) {
            this.root = objList.gameObject;
            // Each lambda captures its own fixed index, so a click reports which slot was pushed.
            this.profiles.Add(Generate(objList.FindByName("node0"), () => { openOtherProfile(0); }));
            this.profiles.Add(Generate(objList.FindByName("node1"), () => { openOtherProfile(1); }));
            this.profiles.Add(Generate(objList.FindByName("node2"), () => { openOtherProfile(2); }));
        }

        /// <summary>
        /// The prefab is loaded on the first call and cached for later slots. Each instance is
        /// parented under its node with its transform reset, then given a PartyOneLineComponent
        /// wired to the trigger.
        /// </summary>
        private PartyOneLineComponent Generate(GameObject parent, Action triggerAction) {
            if (this.profilePrefab == null) {
                this.profilePrefab = Resources.Load(profilePrefabName) as GameObject;
            }

            GameObject profile = MonoBehaviour.Instantiate(this.profilePrefab) as GameObject;
            profile.transform.SetParentAndReset(parent.transform);
            PartyOneLineComponent component = profile.AddComponent<PartyOneLineComponent>();
            component.PushTrigger = triggerAction;
            return component;
        }

        /// <summary>
        /// Neither overload checks the index; a value outside 0 to 2 throws
        /// ArgumentOutOfRangeException from the list.
        /// </summary>
        public void SetupProfile(int index, string name, bool isReady, bool isOwner, uint hairId, uint faceId, uint totalPower,bool isMyself,bool isSyncTotalPower){
            profiles[index].Setup(name, isReady, isOwner, hairId, faceId, totalPower,isMyself,isSyncTotalPower);
        }

        public void SetupProfile(int index, LANRIVEX.Api.RoomMember member, bool isRoomOwner, uint stageSyncTotalPower) {
            profiles[index].Setup(member, isRoomOwner, stageSyncTotalPower);
        }

        public void SwitchReady(int index, bool isReady) {
            profiles[index].SwitchReady(isReady);
        }

        public void ClearProfile(int index) {
            profiles[index].Clear();
        }

        public void SetActive(bool isActive){
            root.SetActive(isActive);
        }

        public int Count {
            get { return profiles.Count; }
        }
    }

    /// <summary>
    /// Start button and campaign appeal shown in solo mode.
    /// </summary>
    private class FreePlayButtons {

        private GameObject root;
        private UIButton startButton;

        private GameObject appealObject;
        private UILabel appealLabel;

        public Action OnStageStart;

        public FreePlayButtons(GameObject _root) {
            Art_GameObjectList list = _root.GetComponent<Art_GameObjectList>();
            this.root = _root;
            this.startButton = list.FindByName("button0").GetComponent<UIButton>();
            EventDelegate.Add(startButton.onClick, stageStart);
            this.appealObject = list.FindByName( "list0" );
            this.appealLabel = this.appealObject.GetComponent<Art_GameObjectList>().FindByName( "text0" ).GetComponent<UILabel>();
            // The label starts empty so the first AddAppealMessage call adds no leading space.
            this.appealLabel.text = string.Empty;
        }

        private void stageStart() {
            if (OnStageStart != null)
                OnStageStart();
        }

        public void SetActive(bool isActive) {
            root.SetActive(isActive);
        }
        
        public void SetAppealActive( bool isActive)
        {
            this.appealObject.SetActive( isActive );
        }
        
        /// <summary>
        /// Adds a single space separator only when text is already present: "" plus "A" gives "A",
        /// then plus "B" gives "A B".
        /// </summary>
        public void AddAppealMessage( string text)
        {
            if( this.appealLabel.text.Length != 0)
            {
                this.appealLabel.text += " ";
            }
            this.appealLabel.text += text;
        }
        
        public void ClearAppeal()
        {
            this.appealLabel.text = string.Empty;
        }
    }

    /// <summary>
    /// Button group for room mode; SetActive decides which buttons show by ownership.
    /// </summary>
    private class TeamPlayButtons {
        private GameObject root;
        private UIButton startButton;
        private UIButton standbyButton;

        private UIButton roomDissolutionButton;
        private UIButton roomExitButton;

        public Action OnStageStart;
        public Action<UIButton> OnSwitchStandby;
        public Action OnRoomDissolution;
        public Action OnRoomExit;

        private GameObject appealObject;
        private UILabel appealLabel;

        public TeamPlayButtons(GameObject _root) {
            Art_GameObjectList list = _root.GetComponent<Art_GameObjectList>();
            this.root = _root;
            this.startButton = list.FindByName("button0").GetComponent<UIButton>();
            this.standbyButton = list.FindByName("button1").GetComponent<UIButton>();
            this.roomDissolutionButton = list.FindByName("button2").GetComponent<UIButton>();
            this.roomExitButton = list.FindByName("button3").GetComponent<UIButton>();
            this.roomDissolutionButton.gameObject.AddComponent<UIBackKeyEventComponent>();
            this.roomExitButton.gameObject.AddComponent<UIBackKeyEventComponent>();

            EventDelegate.Add(startButton.onClick, stageStart);
            EventDelegate.Add(standbyButton.onClick, switchStandby);
            EventDelegate.Add(roomDissolutionButton.onClick, roomDissolution);
            EventDelegate.Add(roomExitButton.onClick, roomExit);
            this.appealObject = list.FindByName( "list0" );
            this.appealLabel = this.appealObject.GetComponent<Art_GameObjectList>().FindByName( "text0" ).GetComponent<UILabel>();
            this.appealLabel.text = string.Empty;
        }

        private void stageStart() {
            if (OnStageStart != null)
                OnStageStart();
        }

        private void switchStandby() {
            if (OnSwitchStandby != null)
                OnSwitchStandby(standbyButton);
        }
        private void roomDissolution() {
            if (OnRoomDissolution != null)
                OnRoomDissolution();
        }
        private void roomExit() {
            if (OnRoomExit != null)
                OnRoomExit();
        }

        /// <summary>
        /// The owner sees start and dissolve; a guest sees standby and exit. The two pairs are
        /// always shown opposite to each other.
        /// </summary>
        public void SetActive(bool isActive, bool isMyselfOwner) {
            root.SetActive(isActive);
            this.startButton.gameObject.SetActive(isMyselfOwner);
            this.roomDissolutionButton.gameObject.SetActive(isMyselfOwner);
            this.standbyButton.gameObject.SetActive(!isMyselfOwner);
            this.roomExitButton.gameObject.SetActive(!isMyselfOwner);
        }

        /// <summary>
        /// A guest who is ready cannot leave the room until ready is cleared.
        /// </summary>
        public void SwitchReadyMySelf(bool isReady){
            roomExitButton.isEnabled = !isReady;
        }

        public void SetAppealActive( bool isActive)
        {
            this.appealObject.SetActive( isActive );
        }
        
        public void AddAppealMessage( string text)
        {
            if( this.appealLabel.text.Length != 0)
            {
                this.appealLabel.text += " ";
            }
            this.appealLabel.text += text;
        }
        
        public void ClearAppeal()
        {
            this.appealLabel.text = string.Empty;
        }

    }

    private enum eANIMATION {
        OPEN,
        CLOSE,
    }
}
