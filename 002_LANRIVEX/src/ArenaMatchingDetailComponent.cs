/*
 * Runs the arena room detail panel, the screen that shows a room's boss title, the boss's weak
 * element and species, the room code and up to three member rows. SetupByGameObjectData receives
 * named child objects one at a time and stores buttons, icons, labels, member rows and tweens in
 * fields. Button presses go through private handlers to the public Action fields, which do nothing
 * while unset. SetupForOwner or SetupForMember fill the panel, and UpdateMyTeamMembers then
 * refreshes the rows. Every named child these methods use must be bound first, because none of
 * them check their fields for null.
 */
using LANRIVEX.Api;
using LANRIVEX.Controller;
using LANRIVEX.Tables;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ArenaMatchingDetailComponent:GameObjectListComponentBase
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
    const string profilePrefabName = "UI/Common/Component/pre_Grp_partyOneLine";

    // button
    public Action PushLeft;
    UIButton leftButton;
    BoxCollider leftCollider;
    UISprite leftIcon;

    public Action PushRight;
    UIButton rightButton;
    BoxCollider rightCollider;
    UISprite rightIcon;

    public Action PushEquip;
    UIButton equipButton;
    BoxCollider equipCollider;

    public Action PushNorma;
    GrpTitle title;

    // weak
    GrpWeak weak;

    /// <summary>
    /// Maps a slot index to its row. SetupByGameObjectData fills keys 0 to 2 from "node0" to
    /// "node2". Setup and UpdateMyTeamMembers loop from 0 to Count - 1, so they expect the keys to
    /// run from 0 with no gaps.
    /// </summary>
    Dictionary<Int32,PartyOneLineComponent> members = new Dictionary<Int32, PartyOneLineComponent>();
    /// <summary>
    /// Receives the slot index of the row that was pressed, not an index into the server's member
    /// list.
    /// </summary>
    public Action<Int32> PushMember;

    // room code
    UILabel roomCode;

    // collision
    BoxCollider collision;

    GameObject readyIcon;

    /// <summary>
    /// Filled on the first call to Generate and reused for every later member row.
    /// </summary>
    GameObject profilePrefab;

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

    private void OnPushMember(Int32 index)
    {
        if(PushMember!=null)
        {
            PushMember(index);
        }
    }

    //==================================================
    //
    // Base class overrider functions
    //
    //==================================================
    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);

        // Names with no case here are ignored. Dictionary.Add throws ArgumentException if the same
        // node or tween name arrives twice.
        switch (obj.name)
        {
            case "button0":
                leftButton = obj.obj.GetComponent<UIButton>();
                leftCollider = obj.obj.GetComponent<BoxCollider>();
                EventDelegate.Add(leftButton.onClick, OnPushLeft);
                leftButton.gameObject.AddComponent<UIBackKeyEventComponent>();
                break;

            case "icon0":
                leftIcon = obj.obj.GetComponent<UISprite>();
                break;
                
            case "button1":
                rightButton = obj.obj.GetComponent<UIButton>();
                rightCollider = obj.obj.GetComponent<BoxCollider>();
                EventDelegate.Add(rightButton.onClick, OnPushRight);
                break;

            case "icon1":
                rightIcon = obj.obj.GetComponent<UISprite>();
                break;

            case "button2":
                equipButton = obj.obj.GetComponent<UIButton>();
                equipCollider = obj.obj.GetComponent<BoxCollider>();
                // The equip button is hidden as soon as it is bound. Setup and SwitchReady still
                // change its isEnabled flag.
                obj.obj.SetActive(false);
                break;

            case "list0":
                title = new GrpTitle(obj.obj.GetComponent<Art_GameObjectList>());
                title.PushNorma = OnPushNorma;
                break;

            case "list1":
                weak = new GrpWeak(obj.obj.GetComponent<Art_GameObjectList>());
                break;

            case "node0":
                // The lambda captures the constant 0, so this row always reports slot 0 whatever
                // its position in the dictionary.
                members.Add(0, Generate(obj.obj, () => OnPushMember(0)));
                break;

            case "node1":
                members.Add(1, Generate(obj.obj, () => OnPushMember(1)));
                break;

            case "node2":
                members.Add(2, Generate(obj.obj, () => OnPushMember(2)));
                break;

            case "tween0":
                Tweens.Add(eAnimationType.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;

            case "tween1":
                Tweens.Add(eAnimationType.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;

            case "text0":
                roomCode = obj.obj.GetComponent<UILabel>();
                break;

            case "collision":
                collision = obj.obj.GetComponent<BoxCollider>();
                break;
                
            case "node3":
                readyIcon = obj.obj;
                break;
        }
    }

    /// <summary>
    /// Instantiates the row prefab under the given node, adds a PartyOneLineComponent to the copy,
    /// and sets the copy's PushTrigger to triggerAction.
    /// </summary>
    PartyOneLineComponent Generate(GameObject parent, Action triggerAction)
    {
        if(profilePrefab == null)
        {
            // Resources.Load returns null when no asset exists at that path, and the "as" cast
            // gives null for an asset that is not a GameObject. Either way the prefab stays null
            // and the load is tried again on the next call.
            profilePrefab = Resources.Load(profilePrefabName) as GameObject;
        }

        var obj = GameObject.Instantiate(profilePrefab) as GameObject;
        obj.transform.SetParentAndReset(parent.transform);

        var download = obj.AddComponent<PartyOneLineComponent>();
        download.PushTrigger = triggerAction;

        return download;
    }

    void OnPushLeft()
    {
        if(PushLeft!=null)
        {
            PushLeft();
        }
    }

    void OnPushRight()
    {
        if(PushRight!=null)
        {
            PushRight();
        }
    }

    void OnPushEquip()
    {
        if(PushEquip!=null)
        {
            PushEquip();
        }
    }

    void OnPushNorma()
    {
        if(PushNorma!=null)
        {
            PushNorma();
        }
    }

    //==================================================
    //
    // public functions
    //
    //==================================================
    public void PlayTween( eAnimationType type, Action action = null )
    {
        // When no tween was bound for this type, the method returns without calling action, so the
        // caller's callback never runs.
        if( !Tweens.ContainsKey(type) )
        {
            return;
        }

        if( type == eAnimationType.OPEN )
        {
            // The collision object is switched on before the open tween starts and off only after
            // the close tween ends. It stays active for both animations and for the whole time in
            // between.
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

    public void SetupForOwner( QueueInfo info, ArenaData data, bool isMockMode )
    {
        // Setup must run first because it clears every row. The icon names set afterwards are the
        // only difference between the owner view and the member view.
        Setup(info, data, isMockMode);
        leftIcon.spriteName = "txt_normal_roomDissolution";
        rightIcon.spriteName = "txt_normal_start";
        readyIcon.SetActive(false);
    }

    public void SetupForMember( QueueInfo info, ArenaData data, bool isMockMode )
    {
        Setup(info, data, isMockMode);
        leftIcon.spriteName = "txt_normal_resignRoom";
        rightIcon.spriteName = "txt_normal_ready";
        readyIcon.SetActive(false);
    }

    void Setup( QueueInfo info, ArenaData data, bool isMockMode )
    {
        SetArenaTitle(data, isMockMode);
        // Empties every slot before the caller fills them again with UpdateMyTeamMembers.
        for( int i=0; i<GetMemberCount; ++i )
        {
            ClearMember(i);
        }
        if( !G.RestrictionFeature.IsUnlockCharacterBasicFeature )
        {
            TriLogger.LogW("ArenaMenu SetEquipment lock filter non supported!");
        }
        // This flag is set again here on every setup. SwitchReady changes it later only while the
        // feature is unlocked.
        equipButton.isEnabled = G.RestrictionFeature.IsUnlockCharacterBasicFeature;
        SetRoomCode(info.Code);
    }

    //===================================================    
    void SetArenaTitle( ArenaData data, bool isMockMode )
    {
        title.SetArenaName(data.boss_name_str_id);
        title.SetMapImages(data.boss_model_id);
        title.SetClearedNorma(isMockMode);
        weak.SetElement(data.sub_attribute);
        weak.SetBoost(data.species);
    }

    //===================================================    
    public void SetRoomCode( string number )
    {
        roomCode.text = number;
    }


    //===================================================
    public void UpdateMyTeamMembers( List<ArenaMember> memberList, string ownerCode )
    {
        // The flag is true when ownerCode differs from the local user's friend code.
        var ownerIsMe = !(ownerCode == G.UserInfo.FriendCode);
        // The loop walks the slots, not the list. With 2 members and 3 slots, slots 0 and 1 are
        // filled and slot 2 is cleared. List entries past the last slot are ignored.
        for( int i=0; i<members.Count; ++i )
        {
            if( i < memberList.Count )
            {
                var member = memberList[i];
                SetupMember(i, member, ownerCode == member.FriendCode);
                // The panel-wide ready state follows the local user's own entry, and only while
                // the flag above is true.
                if( ownerIsMe && member.FriendCode == G.UserInfo.FriendCode )
                {
                    SwitchReady(member.Ready);
                }
            }
            else
            {
                ClearMember(i);
            }
        }
    }

    //===================================================
    private void SwitchReady( bool isReady )
    {
        readyIcon.SetActive(isReady);
        leftButton.isEnabled = !isReady;
        if( G.RestrictionFeature.IsUnlockCharacterBasicFeature )
        {
            equipButton.isEnabled = !isReady;
        }
    }

    //===================================================
    public void SetupMember( int index, ArenaMember member, bool isOwner )
    {
        // Casts the member's hair, face and power values to UInt32, and marks the row as myself
        // when its friend code matches the local user's.
        SetupMember(
            index,
            member.Name,
            member.Ready,
            isOwner,
            (UInt32)member.Leader.HairCode,
            (UInt32)member.Leader.FaceCode,
            (UInt32)member.TotalPower,
            member.FriendCode == G.UserInfo.FriendCode
            );
    }

    public void SetupMember(
        int index,
        string name,
        bool isReady,
        bool isOwner,
        UInt32 hairId,
        UInt32 faceId,
        UInt32 totalPower,
        bool isMyself
        )
    {
        // An index with no slot is ignored without error, the same as in SwitchReady(int, bool)
        // and ClearMember.
        if(!members.ContainsKey(index))
        {
            return;
        }

        members[index].Setup(
            name,
            isReady,
            isOwner,
            hairId,
            faceId,
            totalPower,
            isMyself,
            false
            );
    }

    public void SwitchReady( int index, bool isReady )
    {
        if(!members.ContainsKey(index))
        {
            return;
        }
        members[index].SwitchReady(isReady);
    }

    public void ClearMember( int index)
    {
        if(!members.ContainsKey(index))
        {
            return;
        }
        members[index].Clear();
    }

    public int GetMemberCount
    {
        get
        {
            return members.Count;
        }
    }


    // subclass
    class GrpTitle
    {
        public Action PushNorma;
        UIQuestNormaButton normaButton;
        UILabel arenaName;
        UI2DSprite bg1;

        public GrpTitle( Art_GameObjectList objlist )
        {
            normaButton = new UIQuestNormaButton(objlist.FindByName("button0"));
            normaButton.OnButtonClick=OnPushNorma;
            arenaName = objlist.FindByName("text0").GetComponent<UILabel>();
            bg1 = objlist.FindByName("sprite0").GetComponent<UI2DSprite>();
        }

        private void OnPushNorma()
        {
            if(PushNorma!=null)
            {
                PushNorma.Invoke();
            }
        }

        public void SetArenaName( string name )
        {
            arenaName.text = name;
        }

        public void SetMapImages( ushort modelid )
        {
            // The first element parsed from the model id, cast to a byte, picks the set of area
            // images to load. The background is the sprite named "img1" in that set, and
            // Array.Find returns null when none matches.
            var elements = NyIDParser.MapElementsFromID( modelid );
            var areaImages = G.dataloadManager.LoadAsAreaImages((Byte)elements[0]);
            this.bg1.sprite2D = Array.Find(areaImages, sprite=>sprite.name.Equals("img1"));
        }

        public void SetClearedNorma( bool isMockMode )
        {
            // The norma button gets the opposite of isMockMode, together with the cleared count
            // read from the static ArenaSelectController.arenaStageInfo.
            normaButton.Setup( !isMockMode, ArenaSelectController.arenaStageInfo.ClearedNormMissionCount );
        }
    }

    class GrpWeak
    {
        UISprite elementIcon;
        UILabel elementLabel;

        UISprite boostIcon;
        UILabel boostLabel;

        public GrpWeak( Art_GameObjectList objlist )
        {
            elementIcon = objlist.FindByName("icon0").GetComponent<UISprite>();
            elementLabel = objlist.FindByName("text0").GetComponent<UILabel>();

            boostIcon = objlist.FindByName("icon1").GetComponent<UISprite>();
            boostLabel = objlist.FindByName("text1").GetComponent<UILabel>();
        }

        public void SetElement( eSUBATTRIBUTE element )
        {
            // The sprite name ends with the byte value of the weak element: a value of 3 gives
            // "ico_small_element_3".
            elementIcon.spriteName = "ico_small_element_" + (Byte)Skill.GetWeakElement(element);
            elementLabel.text = LANRIVEX.Tables.String.GetWeakElementString(element);
        }

        public void SetBoost( eSPECIES species )
        {
            // The species' byte value is appended in the same way: a value of 2 gives
            // "ico_small_tribe_2".
            boostIcon.spriteName = "ico_small_tribe_" + (Byte)species;
            boostLabel.text = LANRIVEX.Tables.String.GetSpeciesString(species);
        }
    }
}
