/*
 * Plays the friend-request step of the battle result sequence for the left and right lanes. At
 * setup it builds one PlayerInformation panel per lane. SetPlayer puts a clone of a player's
 * leader model and that player's details in the panel for the player's lane, and records the
 * friend codes of non-NPC players. UpdateGuildInfo sends those codes to the server, and the reply
 * fills in the guild names. The step ends only when the close button destroys the clones and sets
 * IsDone.
 */
using System.Collections.Generic;
using UniLinq;
using UnityEngine;
using LANRIVEX;
using LANRIVEX.Api;
using LANRIVEX.Controller;
using LANRIVEX.Task;
using LANRIVEX.Tables;
using LANRIVEX.Units;

/// <summary>
/// リザルト画面：フレンド申請Component. It shows the leaders of the left and right lanes, with their
/// guild and a button to send each a friend request; the close button ends the step.
/// </summary>
public class BattleResultFriendRequestComponent : BattleResultProgressComponent
{
    private enum eANIMATION
    {
        OPEN,
        CLOSE,
    }

    /// <summary>
    /// One lane's leader: a clone of the leader's model and the player's details.
    /// </summary>
    private class PlayerInformation
    {
        /// <summary>
        /// Parent of the cloned leader model; its layer is also given to the clone.
        /// </summary>
        private GameObject modelRoot;
        private UILabel nameLabel;
        private UILabel levelLabel;
        private UILabel guildLabel;
        private UILabel totalBattlePowerLabel;
        private GameObject friendIcon;
        private GameObject guildMemberIcon;
        private GameObject requestedDummyButton;
        private UIButton requestButton;
        /// <summary>
        /// Holds the target of the request, but only while a request can still be sent; null makes
        /// OnFriendRequest return without sending.
        /// </summary>
        private LANRIVEX.Controller.UserInfo userinfo;

        /// <summary>
        /// Looks up the panel's widgets by their fixed names in the given list, then registers the
        /// request click handler once.
        /// </summary>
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
            EventDelegate.Add(this.requestButton.onClick, OnFriendRequest);
            // The panel's second button is hidden and never used by this step.
            info.FindByName("button1").SetActive(false);
        }

        public void Setup(GameObject leaderModel, PlayerModel leader, LANRIVEX.Controller.UserInfo info)
        {
            // Moves the clone and its children to the panel's layer before reparenting, so the
            // clone is drawn with the panel's widgets.
            ChangeLayer.Change(leaderModel, (ChangeLayer.eLAYER)this.modelRoot.layer, true);
            leaderModel.transform.SetParentAndReset(this.modelRoot.transform);
            // The clone's Animation plays the fighting motion, copied from the leader in the
            // battle.
            PlayerModel.CloneAnimationPlay(leader, leaderModel.GetComponent<Animation>(), eUNITMOTION.FIGHTING);

            this.nameLabel.text = info.username;
            this.levelLabel.text = info.level.ToString();
            // Stays empty until the guild reply arrives, and stays empty if the reply gives no
            // name.
            this.guildLabel.text = string.Empty;
            this.guildMemberIcon.SetActive(G.GuildModel.IsMyGuildMember(info.friendcode));
            this.totalBattlePowerLabel.text = info.totalPower.ToString();

            // NPCs and players already asked get no request button.
            bool canRequest = !info.isNpc && !G.FriendModel.IsApplying(info.friendcode);
            this.friendIcon.SetActive(!info.isNpc && G.FriendModel.IsFriend(info.friendcode));
            this.requestedDummyButton.SetActive(!info.isNpc && !canRequest);
            this.requestButton.gameObject.SetActive(canRequest);
            // Stores the user info only when the button is shown, which keeps OnFriendRequest tied
            // to a visible button.
            this.userinfo = canRequest ? info : null;
        }

        private void OnFriendRequest()
        {
            if (this.userinfo == null)
            {
                return;
            }
            G.FriendModel.SendFriendRequest(this.userinfo, () =>
            {
                this.requestedDummyButton.SetActive(true);
                this.requestButton.gameObject.SetActive(false);
                CommonModalWindowData data = new CommonModalWindowData();
                data.text = this.userinfo.username + LANRIVEX.Tables.String.ConvertString(393925u); //さんにフレンド申請をしました！
                data.SetButton(new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.ok, () => CommonUITask.CloseModalDialog()));
                CommonUITask.OpenModalDialog(data);
            });

            // Disabled at once so repeated taps send no second request.
            this.requestButton.enabled = false;
            this.requestButton.SetState(UIButtonColor.State.Disabled, true);
        }

        public void UpdateGuildInfo(AffiliationGuild guild)
        {
            // A guild with no name leaves the label as Setup left it.
            if (guild.NameNullable != null)
            {
                this.guildLabel.text = guild.NameNullable;
            }
        }
    }

    /// <summary>
    /// Handle returned by LoadingUITask.Show; it is needed to hide the same overlay again.
    /// </summary>
    private byte loadingUI;
    /// <summary>
    /// Only LEFT and RIGHT get panels, so SetPlayer with a player in any other lane throws
    /// KeyNotFoundException.
    /// </summary>
    private Dictionary<eUILANE, PlayerInformation> laneLeaderRoot = new Dictionary<eUILANE, PlayerInformation>();
    private Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();
    /// <summary>
    /// Maps a lane to a non-NPC player's friend code. It is the list sent to the server and is also
    /// used in reverse to find the lane of each guild in the reply.
    /// </summary>
    private Dictionary<eUILANE, string> friendCodes = new Dictionary<eUILANE, string>();
    /// <summary>
    /// Leader clones made by SetPlayer; OnClose destroys them.
    /// </summary>
    private List<GameObject> characters = new List<GameObject>();

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        switch (obj.name)
        {
            case "button0":
                // The close button is the only way this step sets IsDone.
                EventDelegate.Add(obj.obj.GetComponent<UIButton>().onClick, OnClose);
                break;
            case "tween0":
                anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween1":
                anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
        }
    }

    protected override void InitializeAfterSetupGameObjectList()
    {
        Art_GameObjectList go = CurrentGameObjectList;
        // node0 and list0 make the left panel; node1 and list1 make the right one.
        laneLeaderRoot.Add(eUILANE.LEFT, new PlayerInformation(go.FindByName("node0"), go.FindByName("list0").GetComponent<Art_GameObjectList>()));
        laneLeaderRoot.Add(eUILANE.RIGHT, new PlayerInformation(go.FindByName("node1"), go.FindByName("list1").GetComponent<Art_GameObjectList>()));
    }

    public override void Open(UIBattleResultData resultData)
    {
        // No coroutine and no tap handling: OnTap has no effect here, because OnTapValid is never
        // called.
        anim[eANIMATION.OPEN].Play();
    }

    /// <summary>
    /// Shows the player's leader in the panel of the player's lane; null (an empty lane) is skipped.
    /// </summary>
    public void SetPlayer(PlayerController player)
    {
        if (player == null)
        {
            return;
        }
        // The displayed model is the player's character of the leader's class.
        PlayerModel leader = player.GetCharacterForClass(player.userinfo.leader);
        // A clone is shown so the battle's own model is not moved or reparented.
        GameObject character = Object.Instantiate(leader.UnitObject) as GameObject;
        characters.Add(character);
        laneLeaderRoot[player.userinfo.uilane].Setup(character, leader, player.userinfo);
        if (!player.userinfo.isNpc)
        {
            // Dictionary.Add throws if two non-NPC players share a lane.
            friendCodes.Add(player.userinfo.uilane, player.userinfo.friendcode);
        }
    }

    /// <summary>
    /// Asks the server for the players' guilds; the loading overlay stays until the reply.
    /// </summary>
    public void UpdateGuildInfo()
    {
        loadingUI = LoadingUITask.Show();
        GuildSearchByFriendCodesRequest req = new GuildSearchByFriendCodesRequest();
        // Only non-NPC players' codes are sent; with two NPCs the list is empty.
        req.FriendCodes = friendCodes.Values.ToList();
        ApiGuildSearchByFriendCodes api = new ApiGuildSearchByFriendCodes(req);
        // The error callback hides the overlay, and OnUpdateGuildInfo hides it on success, so it
        // closes either way.
        api.Initialize(ApiErrorConfig.eSCREENID.BOSS_RESULT, OnUpdateGuildInfo, (apibase, reaction) => LoadingUITask.Hide(loadingUI));
        WebRequestManager.WebRequest(api);
    }

    private void OnUpdateGuildInfo(ApiBase apibase)
    {
        foreach (var guild in ((ApiGuildSearchByFriendCodes)apibase).ApiResponse.Value.AffiliationGuilds)
        {
            // Finds the lane of a guild by matching its friend code against the stored values. The
            // ContainsKey check then limits updates to the two lanes that have panels.
            eUILANE lane = friendCodes.FirstOrDefault(tmp => tmp.Value == guild.FriendCode).Key;
            if (laneLeaderRoot.ContainsKey(lane))
            {
                laneLeaderRoot[lane].UpdateGuildInfo(guild);
            }
        }
        LoadingUITask.Hide(loadingUI);
    }

    protected override Art_UIPlayTweens CloseAnimation
    {
        get { return anim[eANIMATION.CLOSE]; }
    }

    private void OnClose()
    {
        foreach (GameObject character in characters)
        {
            // A clone already destroyed elsewhere compares equal to null in Unity and is skipped.
            if (character != null)
            {
                Object.Destroy(character);
            }
        }
        // The caller is expected to follow IsDone with Close, which plays the close tween.
        IsDone = true;
    }
}
