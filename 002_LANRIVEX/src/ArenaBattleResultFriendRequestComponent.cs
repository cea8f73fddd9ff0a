using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LANRIVEX;
using LANRIVEX.Task;
using LANRIVEX.Controller;
using LANRIVEX.Units;
using LANRIVEX.Api;
using LANRIVEX.Tables;

/// <summary>
/// Result step that shows both solo-lane leaders with friend request controls and guild names.
/// </summary>
public class ArenaBattleResultFriendRequestComponent : ArenaBattleResultProgressComponent
{
    private enum eANIMATION
    {
        OPEN,
        CLOSE,
    }
    
    /// <summary>
    /// One lane's leader panel; the shown model is a clone parented under modelRoot.
    /// </summary>
    private class PlayerInformation
    {
        private GameObject modelRoot;
        private UILabel nameLabel;
        private UILabel levelLabel;
        private UILabel guildLabel;
        private UILabel totalBattlePowerLabel;
        private GameObject friendIcon;
        private GameObject guildMemberIcon;
        private GameObject requestedDummyButton;
        private UIButton requestButton;
        private UIButton detailButton;
        
        private LANRIVEX.Controller.UserInfo userinfo;


        public PlayerInformation(GameObject modelRoot, Art_GameObjectList info)
        {
            this.modelRoot = modelRoot;
            
            this.nameLabel = info.FindByName("text0").GetComponent<UILabel>();
            this.levelLabel = info.FindByName("text1").GetComponent<UILabel>();
            this.guildLabel = info.FindByName("text2").GetComponent<UILabel>();
            this.totalBattlePowerLabel = info.FindByName("text3").GetComponent<UILabel>();

            this.friendIcon = info.FindByName("icon0");
            this.guildMemberIcon = info.FindByName("icon1");

            this.requestedDummyButton = info.FindByName("node0");
            this.requestButton = info.FindByName("button0").GetComponent<UIButton>();
            EventDelegate.Add(this.requestButton.onClick, onFriendRequest);

            this.detailButton = info.FindByName("button1").GetComponent<UIButton>();
            
        }
        

        /// <summary>
        /// The clone takes modelRoot's layer and is reset under it so the lane camera renders it.
        /// </summary>
        public void Setup(GameObject leaderModel, LANRIVEX.Units.PlayerModel leader, LANRIVEX.Controller.UserInfo info)
        {
            ChangeLayer.Change(leaderModel, (ChangeLayer.eLAYER)this.modelRoot.layer, true);
            leaderModel.transform.SetParentAndReset(this.modelRoot.transform);
            
            var animation = leaderModel.GetComponent<Animation>();
            PlayerModel.CloneAnimationPlay(leader, animation, eUNITMOTION.FIGHTING);
            

            this.nameLabel.text = info.username;
            this.levelLabel.text = info.level.ToString();
            // Guild name stays empty until UpdateGuildInfo gets a reply; a guild with no name
            // leaves it empty.
            this.guildLabel.text = string.Empty;
            this.guildMemberIcon.SetActive(G.GuildModel.IsMyGuildMember(info.friendcode));
            this.totalBattlePowerLabel.text = info.totalPower.ToString();
            
            this.friendIcon.SetActive(false);
            
            if(info.isNpc == true) {
                // NPCはオブジェクト非表示.
                this.friendIcon.SetActive(false);
                this.requestedDummyButton.SetActive(false);
                this.requestButton.gameObject.SetActive(false);
            } else {
                // フレンドかチェック.
                this.friendIcon.SetActive(G.FriendModel.IsFriend(info.friendcode));
                
                if(G.FriendModel.IsApplying(info.friendcode) == true) {
                    // フレンド申請中.
                    this.requestedDummyButton.SetActive(true);
                    this.requestButton.gameObject.SetActive(false);
                } else {
                    this.requestedDummyButton.SetActive(false);
                    this.requestButton.gameObject.SetActive(true);
                    // userinfo is stored only when a request can be sent; for NPCs and pending
                    // requests it stays null and the click handler does nothing.
                    userinfo = info;
                }
            }
            
            this.detailButton.gameObject.SetActive(false);
        }


        /// <summary>
        /// The button is disabled at once after sending, before the reply arrives, so repeat taps
        /// send no second request.
        /// </summary>
        private void onFriendRequest()
        {
            if(this.userinfo == null)
            {
                return;
            }
            G.FriendModel.SendFriendRequest
            (
                this.userinfo,
                () =>
                {
                    // On success the panel switches to the already-requested state and a dialog
                    // confirms the request.
                    this.requestedDummyButton.SetActive(true);
                    this.requestButton.gameObject.SetActive(false);
                    CommonModalWindowData data = new CommonModalWindowData();
                    var btn = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.OK,
                        () =>
                        {
                            CommonUITask.CloseModalDialog();
                        });
                    data.text = this.userinfo.username + LANRIVEX.Tables.String.ConvertString(393925u); //さんにフレンド申請をしました！
                    data.SetButton(btn);
                    CommonUITask.OpenModalDialog(data);
                }
            );
            
            this.requestButton.enabled = false;
            this.requestButton.SetState(UIButtonColor.State.Disabled, true);
        }



        public void UpdateGuildInfo(AffiliationGuild guild)
        {
            if(guild.NameNullable == null)
            {
                return;
            }
            
            guildLabel.text = guild.NameNullable;
        }
    }


    private byte loadingUI;
    private Dictionary<eUILANE, PlayerInformation> laneLeaderRoot = new Dictionary<eUILANE, PlayerInformation>();
    private Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();


    Dictionary<eUILANE, string> friendCodes = new Dictionary<eUILANE, string>();
    List<GameObject> characters = new List<GameObject>();


    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        switch(obj.name) {
        case "button0":
            var button0 = obj.obj.GetComponent<UIButton>();
            EventDelegate.Add(button0.onClick, this.onClose);
            break;
        case "tween0":
            this.anim.Add(eANIMATION.OPEN,obj.obj.GetComponent<Art_UIPlayTweens>());
            break;
        case "tween1":
            this.anim.Add(eANIMATION.CLOSE,obj.obj.GetComponent<Art_UIPlayTweens>());
            break;
        default:
            break;
        }
    }
    
    protected override void InitializeAfterSetupGameObjectList()
    {
        var go = this.CurrentGameObjectList;
        
        // Only the two solo lanes get panels; SetPlayer with any other lane throws on the
        // dictionary lookup.
        this.laneLeaderRoot.Add(eUILANE.FRIEND_SOLO, new PlayerInformation(go.FindByName("node0"), go.FindByName("list0").GetComponent<Art_GameObjectList>()));
        this.laneLeaderRoot.Add(eUILANE.ENEMY_SOLO, new PlayerInformation(go.FindByName("node1"), go.FindByName("list1").GetComponent<Art_GameObjectList>()));
    }
    
    public override void Open(UIArenaBattleResultData resultData)
    {
        this.anim[eANIMATION.OPEN].Play();
    }
    
    
    /// <summary>
    /// Every clone is tracked so onClose can destroy it; a lane may be set only once since
    /// friendCodes.Add throws on a duplicate.
    /// </summary>
    public void SetPlayer(PlayerController player)
    {
        var character = GameObject.Instantiate(player.GetCharacterForClass(player.userinfo.leader).UnitObject) as GameObject;
        if(character == null) { return; }
        characters.Add(character);
        
        this.laneLeaderRoot[player.userinfo.uilane].Setup(character, player.GetCharacterForClass(player.userinfo.leader), player.userinfo);


        // NPCs have no friend code, so they are left out of the guild search.
        if(!player.userinfo.isNpc)
        {
            this.friendCodes.Add(player.userinfo.uilane, player.userinfo.friendcode);
        }
    }
    
    /// <summary>
    /// Loading UI stays up until the success or error callback hides it, and both must hide it.
    /// </summary>
    public void UpdateGuildInfo()
    {
        this.loadingUI = LoadingUITask.Show();


        //参加パーティのギルド情報を取得
        GuildSearchByFriendCodesRequest req = new GuildSearchByFriendCodesRequest();
        req.FriendCodes = this.friendCodes.Values.ToList();
        ApiGuildSearchByFriendCodes api = new ApiGuildSearchByFriendCodes(req);
        api.Initialize(ApiErrorConfig.eSCREENID.BOSS_RESULT, this.OnUpdateGuildInfo, this.OnErrorGuildInfo);
        WebRequestManager.WebRequest(api);
    }
    
    private void OnUpdateGuildInfo(ApiBase apibase)
    {
        ApiGuildSearchByFriendCodes api = (ApiGuildSearchByFriendCodes)apibase;
        var data = api.ApiResponse.Value;

        foreach(var guild in data.AffiliationGuilds)
        {
            // A code with no lane yields the enum default, taken as NONE here, and is skipped.
            eUILANE lane = friendCodes.FirstOrDefault(tmp => tmp.Value == guild.FriendCode).Key;
            if(lane == eUILANE.NONE) { continue; }
            
            this.laneLeaderRoot[lane].UpdateGuildInfo(guild);
        }

        LoadingUITask.Hide(this.loadingUI);
    }


    private void OnErrorGuildInfo(ApiBase apibase,ApiErrorConfig.eACTION reaction)
    {
        LoadingUITask.Hide(this.loadingUI);
    }


    
    protected override Art_UIPlayTweens CloseAnimation
    {
        get
        {
            return this.anim[eANIMATION.CLOSE];
        }
    }

    /// <summary>
    /// Destroys the leader clones made by SetPlayer before the step ends; already destroyed ones
    /// are skipped.
    /// </summary>
    private void onClose()
    {
        foreach(GameObject character in this.characters)
        {
            if(character == null) { continue; }
            GameObject.Destroy(character);
        }
        this.IsDone = true;
    }
}
