/*
 * Runs the "match found" panel, which shows the boss background, how many players are in the queue
 * against the limit, and the owner's profile. SetupByGameObjectData stores the decide and cancel
 * buttons, the title group, the tweens and the collision object. Setup then passes the QueueInfo
 * and ArenaData down through GrpTitle to GrpPlayer, which writes the labels and sprites. The
 * decide and cancel presses reach PushDecide and PushCancel only when those actions are set.
 * PlayTween works as in the other arena panels: the collision object is on from the start of the
 * open tween until the close tween ends.
 */
using LANRIVEX.Api;
using LANRIVEX.Tables;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ArenaMatchingFoundComponent:GameObjectListComponentBase
{
    //==================================================
    //
    // definition
    //
    //==================================================
    public enum eAnimationType : byte
    {
        /// <summary>
        /// Each value is a key in Tweens: "tween0" is stored under OPEN and "tween1" under CLOSE.
        /// </summary>
        OPEN = 0,
        CLOSE,
    }
    
    //==================================================
    //
    // values
    //
    //==================================================
    // button
    public Action PushDecide;
    UIButton decideButton;
    BoxCollider decideCollider;

    public Action PushCancel;
    UIButton cancelButton;
    BoxCollider cancelCollider;

    // title
    GrpTitle title;

    // collision
    BoxCollider collision;

    // tween
    Dictionary<eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<eAnimationType, Art_UIPlayTweens>();

    //==================================================
    //
    // MonoBehaviour functions
    //
    //==================================================
    protected override void Awake()
    {
        base.Awake();
    }

    //==================================================
    //
    // Base class overrider functions
    //
    //==================================================
    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);

        // Names with no case here are ignored, and a repeated tween name makes Dictionary.Add
        // throw.
        switch( obj.name )
        {
            case "button0":
                decideButton = obj.obj.GetComponent<UIButton>();
                decideCollider = obj.obj.GetComponent<BoxCollider>();
                EventDelegate.Add(decideButton.onClick, OnPushDecide);
                break;
                
            case "button1":
                cancelButton = obj.obj.GetComponent<UIButton>();
                cancelCollider = obj.obj.GetComponent<BoxCollider>();
                EventDelegate.Add(cancelButton.onClick, OnPushCancel);
                break;

            case "list0":
                title = new GrpTitle(obj.obj.GetComponent<Art_GameObjectList>());
                break;

            case "tween0":
                Tweens.Add(eAnimationType.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;

            case "tween1":
                Tweens.Add(eAnimationType.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;

            case "collision":
                collision = obj.obj.GetComponent<BoxCollider>();
                break;
        }
    }

    //==================================================
    //
    // EventDelegate
    //
    //==================================================

    //===================================================
    public void Setup( QueueInfo info, ArenaData data )
    {
        // Shows the current member count against Constants.ARENA_QUEUE_MEMBER_LIMIT. For example,
        // 2 members with a limit of 3 displays "2" and "3".
        SetArenaTitle(data, info.Members.Count,Constants.ARENA_QUEUE_MEMBER_LIMIT);
        // The owner is the member whose FriendCode matches info.OwnerFriendCode. List.Find returns
        // null when none matches, so the owner must be in info.Members before SetPlayerInfo reads
        // its fields.
        var owner = info.Members.Find(item=>(item.FriendCode == info.OwnerFriendCode));
        SetPlayerInfo(
            owner.Name,
            (UInt16)owner.Level,
            (UInt32)owner.TotalPower,
            owner.GuildId == G.UserInfo.GuildID,
            G.FriendModel.IsFriend(owner.FriendCode),
            (UInt32)owner.Leader.HairCode,
            (UInt32)owner.Leader.FaceCode,
            owner.ArenaRank,
            (UInt32)owner.ArenaRate
            );
    }

    private void OnPushDecide()
    {
        if(PushDecide!=null)
        {
            PushDecide();
        }
    }

    private void OnPushCancel()
    {
        if(PushCancel!=null)
        {
            PushCancel();
        }
    }

    //===================================================
    /// <summary>
    /// set arena title
    /// </summary>
    public void SetArenaTitle( ArenaData data, Int32 now, Int32 max )
    {
        title.SetMapImages(data.boss_model_id);
        title.SetMemberNum(now, max);
    }

    /// <summary>
    /// set user data
    /// </summary>
    public void SetPlayerInfo( string username, UInt16 level, UInt32 totalpower, Boolean isGuild, Boolean isFriend, UInt32 hairid, UInt32 faceid, Int32 rank, UInt32 rate )
    {
        title.SetPlayerInfo(username, level, totalpower, isGuild, isFriend, hairid, faceid, rank, rate);
    }

    //===================================================
    /// <summary>
    /// Play tween
    /// </summary>
    public void PlayTween( eAnimationType type, Action action = null )
    {
        // A type with no bound tween returns at once, and action is never called in that case.
        if( !Tweens.ContainsKey(type) )
        {
            return;
        }

        if( type == eAnimationType.OPEN )
        {
            // The collision object is switched on before the open tween plays. The close branch
            // switches it off only from inside the completion callback, after the animation has
            // finished.
            collision.gameObject.SetActive(true);
        }

        Tweens[type].Play(() => {
            if( type == eAnimationType.CLOSE )
            {
                collision.gameObject.SetActive(false);
            }
            if( action != null )
            {
                action();
            }
        });
    }

    // sub class
    class GrpTitle
    {
        GrpPlayer player;
        UILabel nowMemberNum;
        UILabel maxMemberNum;
        UILabel foundMessage;
        UI2DSprite bg1;

        public GrpTitle( Art_GameObjectList objlist )
        {
            // The player block is a nested Art_GameObjectList, so its children are looked up by
            // name inside that list only.
            player = new GrpPlayer(objlist.FindByName("list0").GetComponent<Art_GameObjectList>());
            nowMemberNum = objlist.FindByName("text0").GetComponent<UILabel>();
            maxMemberNum = objlist.FindByName("text1").GetComponent<UILabel>();
            foundMessage = objlist.FindByName("text2").GetComponent<UILabel>();
            bg1 = objlist.FindByName("sprite0").GetComponent<UI2DSprite>();
        }

        public void SetMemberNum( Int32 now, Int32 max )
        {
            nowMemberNum.text = now.ToString();
            maxMemberNum.text = max.ToString();
        }

        public void SetFoundMessage( string message )
        {
            foundMessage.text = message;
        }

        public void SetMapImages( UInt16 modelid )
        {
            // Uses the first parsed element of the model id to choose the area images, then takes
            // the sprite named "img1", or null if that set has none.
            var elements = NyIDParser.MapElementsFromID( modelid );
            var areaImages = G.dataloadManager.LoadAsAreaImages((Byte)elements[0]);
            this.bg1.sprite2D = Array.Find(areaImages, sprite=>sprite.name.Equals("img1"));
        }

        public void SetPlayerInfo( string username, UInt16 level, UInt32 totalpower, Boolean isGuild, Boolean isFriend, UInt32 hairid, UInt32 faceid, Int32 rank, UInt32 rate )
        {
            player.SetUserName(username);
            player.SetLevel(level);
            player.SetTotalPower(totalpower);
            player.SetArenaRate(rate);
            player.SetActiveGuild(isGuild);
            player.SetActiveFriend(isFriend);
            player.SetCharacterFace(hairid, faceid);
            // ico_arena_rank_XX
            player.SetRankIcon(rank);
        }
    }

    class GrpPlayer
    {
        UILabel username;
        UILabel level;
        UILabel totalPower;
        UILabel arenaRate;
        UISprite guildIcon;
        UISprite friendIcon;
        UISprite hair;
        UISprite face;
        UISprite arenaRank;

        public GrpPlayer( Art_GameObjectList objlist )
        {
            username = objlist.FindByName("text0").GetComponent<UILabel>();
            level = objlist.FindByName("text1").GetComponent<UILabel>();
            totalPower = objlist.FindByName("text2").GetComponent<UILabel>();
            arenaRate = objlist.FindByName("text3").GetComponent<UILabel>();
            guildIcon = objlist.FindByName("icon0").GetComponent<UISprite>();
            friendIcon = objlist.FindByName("icon1").GetComponent<UISprite>();
            hair = objlist.FindByName("icon2").GetComponent<UISprite>();
            face = objlist.FindByName("icon3").GetComponent<UISprite>();
            arenaRank = objlist.FindByName("icon4").GetComponent<UISprite>();
        }
        
        public void SetUserName( string value )
        {
            username.text = value;
        }

        public void SetLevel( UInt16 value )
        {
            level.text = value.ToString();
        }

        public void SetTotalPower( UInt32 value )
        {
            // "#,0" adds group separators and no decimals: 1234567 becomes "1,234,567" in a
            // culture that uses commas.
            totalPower.text = value.ToString("#,0");
        }

        public void SetArenaRate( UInt32 value )
        {
            arenaRate.text = value.ToString();
        }

        public void SetActiveGuild( Boolean flag )
        {
            guildIcon.gameObject.SetActive(flag);
        }

        public void SetActiveFriend( Boolean flag )
        {
            friendIcon.gameObject.SetActive(flag);
        }

        public void SetCharacterFace( UInt32 hairid, UInt32 faceid )
        {
            var hairarr = NyIDParser.PcNpcBytesFromID(hairid);
            // The first three parsed parts are zero-padded to 2, 3 and 3 digits. Parts 1, 2 and 30
            // give "pc_01_002_030". The face sprite name is built the same way.
            this.hair.spriteName = "pc_" + hairarr[0].ToString("D2") + "_" + hairarr[1].ToString("D3") + "_" + hairarr[2].ToString("D3");
            var facearr = NyIDParser.PcNpcBytesFromID(faceid);
            this.face.spriteName = "pc_" + facearr[0].ToString("D2") + "_" + facearr[1].ToString("D3") + "_" + facearr[2].ToString("D3");
        }

        public void SetRankIcon( Int32 rank )
        {
            // The rank is padded to two digits, so 5 gives "ico_arena_rank_05" and 12 gives
            // "ico_arena_rank_12".
            arenaRank.spriteName = string.Format("ico_arena_rank_{0}", rank.ToString("D2"));
        }
    }
}
