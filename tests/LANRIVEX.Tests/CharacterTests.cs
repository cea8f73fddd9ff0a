using System.Collections.Generic;
using System.Linq;
using GameServer;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using UniRx;
using Xunit;

/// <summary>The character screens (menu, equipment, sets, looks) against the server stand-in.</summary>
[Collection("Engine")]
public class CharacterTests
{
    const string MENU = "pre_Pnl_Chatacter-Top/";

    static CharacterState Server(GameFixture game, eCLASS job)
    {
        return game.Server.State.Player.Characters[(int)job];
    }

    static ulong ItemNamed(GameFixture game, string name)
    {
        int master = PlayerState.Number(game.Server.State.Rows("itemdata").First(row => row["name"] == name), "id");
        return game.Server.State.Player.Items.Values.First(item => item.MasterId == master).Id;
    }

    /// <summary>The character menu as the footer opens it, once its chained loads are done.</summary>
    static GameFixture.Dialogs OpenMenu(GameFixture game)
    {
        GameFixture.Dialogs dialogs = game.AddDialogs();
        // The header and footer, as the title adds them.
        G.taskScheduler.AddTask(new HeaderFooterTask(), 50);
        int lists = 0;
        using (G.rpCharactersEquipmentInfo.Subscribe(characters => lists++))
        {
            G.taskScheduler.AddTask(new CharacterMenuTask(G.UserInfo.leaderJobCode));
            GameFixture.Pump(() => lists > 1);
        }
        // The models are in the swipe view once their parts are loaded.
        ChangeSwipeCharacterView swipe = UnityEngine.GameObject.Find(UIManager.UI_ROOT_NAME + "/" + MENU + "Grp_characters").GetComponent<ChangeSwipeCharacterView>();
        GameFixture.Pump(() => swipe.IsModelLinkEnd && !swipe.IsMoving);
        return dialogs;
    }

    [Fact]
    public void CharacterMenu_ChangesTheLeaderAndAutoEquips()
    {
        using (GameFixture game = new GameFixture())
        {
            GameFixture.Dialogs dialogs = OpenMenu(game);

            // The healer stands right of the knight: one step brings it to the centre, with the leader button.
            GameFixture.Tap(MENU + "Grp_characters/Btn_right");
            GameFixture.Frames(2);
            GameFixture.Tap(MENU + "Grp_job/Btn_leader");
            // The leader is the player's own only once the server has taken it.
            Assert.Equal(eCLASS.KNIGHT, G.UserInfo.leaderJobCode);
            GameFixture.Pump(() => G.UserInfo.leaderJobCode == eCLASS.HEALER);
            Assert.Equal((int)eCLASS.HEALER, game.Server.State.Player.LeaderJob);

            // Auto-equip puts the knight's helm and ring on; the power-up dialog follows the tween.
            uint before = G.UserInfo.CalculateTotalBattlePower();
            GameFixture.Tap(MENU + "Btn_recommend");
            dialogs.Tap(CommonModalWindowData.eBUTTONCAPTION.ok);
            GameFixture.Pump(() => dialogs.Shown.Count == 2);
            Assert.Contains(ItemNamed(game, "Leather Helm"), Server(game, eCLASS.KNIGHT).Equipment.Values);
            Assert.Contains(ItemNamed(game, "Copper Ring"), Server(game, eCLASS.KNIGHT).Equipment.Values);
            uint after = G.UserInfo.CalculateTotalBattlePower();
            Assert.True(after > before);
            Assert.StartsWith(before + " ", dialogs.Shown[1].text);
            Assert.EndsWith("]" + after, dialogs.Shown[1].text);
            Assert.Empty(game.Exceptions);
        }
    }

    const string EQUIP = "pre_Pnl_Chatacter-Equip/";
    const string CHANGE = "pre_Pnl_EquipChange/";
    const string DETAIL = "pre_Pnl_EquipChangeDetail/";

    /// <summary>The equipment screen, as the menu's equip button opens it, once it has loaded.</summary>
    static GameFixture.Dialogs OpenEquipment(GameFixture game)
    {
        // A player past the tutorial: the area info (read as the lobby reads it) opens the menu's basic buttons.
        game.Server.State.Player.StageClears[game.Server.State.Int("tutorial.master_stage_id")] = 1;
        bool read = false;
        new RequestAreaInfo(ApiErrorConfig.eSCREENID.UNSUPPORTED, () => read = true);
        GameFixture.Pump(() => read);
        GameFixture.Dialogs dialogs = OpenMenu(game);
        GameFixture.Tap(MENU + "Btn_equip");
        GameFixture.Pump(() => G.taskScheduler.IsTask(TaskType.CharacterEquipTask) && !LoadTaskManager.IsLoading());
        return dialogs;
    }

    static UnityEngine.GameObject Find(string path)
    {
        UnityEngine.Transform found = UnityEngine.GameObject.Find(UIManager.UI_ROOT_NAME).transform.Find(path);
        return found != null ? found.gameObject : null;
    }

    [Fact]
    public void Equipment_PutsAnItemOnBySlotListAndDetail()
    {
        using (GameFixture game = new GameFixture())
        {
            OpenEquipment(game);
            ulong helm = ItemNamed(game, "Leather Helm");

            // The knight's empty head slot lists the helm; its detail's OK puts it on.
            GameFixture.Tap(EQUIP + "Tab_main/Slot_armor1/pre_Btn_ItemIcon_EquipSkill(Clone)");
            GameFixture.Frames(10);
            Assert.True(Find(CHANGE + "ScrollView/Grid_items").transform.childCount == 1);
            GameFixture.Tap(CHANGE + "ScrollView/Grid_items/pre_Btn_equipBanner(Clone)/Btn_banner");
            GameFixture.Frames(10);
            GameFixture.Tap(DETAIL + "Btn_ok");
            GameFixture.Pump(() => Server(game, eCLASS.KNIGHT).Equipment.ContainsValue(helm));
            GameFixture.Pump(() => !Find(DETAIL.TrimEnd('/')).activeSelf && !Find(CHANGE.TrimEnd('/')).activeSelf);

            // The slot shows it, read back from the server's character.
            Assert.Equal(helm, G.charactersEquipmentInfo.First(c => c.ClassCode == (byte)eCLASS.KNIGHT).Equipment.Get(CharacterInfoForEquipment.eEQUIPMENT.HEAD));
            Assert.Equal(helm, Find(EQUIP + "Tab_main/Slot_armor1/pre_Btn_ItemIcon_EquipSkill(Clone)").GetComponent<EquipItemIconComponent>().currentItemInfo.Id);
            Assert.Empty(game.Exceptions);
        }
    }

    const string SETS = EQUIP + "Tab_set/ScrollView/Grid_sets";

    /// <summary>The equipment screen's set tab (past its feature guide, the first time).</summary>
    static void OpenSets()
    {
        GameFixture.Tap(EQUIP + "Grp_tabs/Tgl_tab3");
        GameFixture.Frames(2);
        if (G.taskScheduler.IsTask(TaskType.FeatureGuideTask))
        {
            GameFixture.Tap("pre_Pnl_featureGuide/Btn_close");
            GameFixture.Pump(() => !G.taskScheduler.IsTask(TaskType.FeatureGuideTask));
        }
    }

    /// <summary>The set tab's banner of the group (1 to the set size).</summary>
    static UnityEngine.Transform SetBanner(int groupNumber)
    {
        return Find(SETS).transform.GetChild(groupNumber - 1);
    }

    /// <summary>A set the player registered before: the knight's weapon and body, and the helm.</summary>
    static void GivePlayerASet(GameFixture game, int groupNumber, string name)
    {
        EquipmentSetState set = new EquipmentSetState { Name = name, Equipment = new Dictionary<(int Region, int Slot), ulong>(Server(game, eCLASS.KNIGHT).Equipment) };
        set.Equipment[(game.Server.State.Int("region.head"), 1)] = ItemNamed(game, "Leather Helm");
        game.Server.State.Player.EquipmentSets[((int)eCLASS.KNIGHT, groupNumber)] = set;
    }

    [Fact]
    public void EquipmentSets_RegisterNameAndEquip()
    {
        using (GameFixture game = new GameFixture())
        {
            GivePlayerASet(game, 2, "Old");
            // A completion of the set list already finds the sets' items among the set items.
            G.charactersEquipmentSetItemIds.Clear();
            bool inSet = false;
            RequestEquipmentSet.Request(ApiErrorConfig.eSCREENID.EQUIP_TOP, sets => inSet = G.charactersEquipmentSetItemIds.Contains(ItemNamed(game, "Leather Helm")), null);
            GameFixture.Pump(() => inSet);
            OpenEquipment(game);
            OpenSets();
            Player player = game.Server.State.Player;

            // A blank set takes what the knight wears, on the confirm panel's yes.
            GameFixture.Tap(SetBanner(1).Find("Btn_edit").gameObject);
            GameFixture.Frames(10);
            GameFixture.Tap("pre_Pnl_EquipSetConfirm/Btn_yes");
            GameFixture.Pump(() => player.EquipmentSets.ContainsKey(((int)eCLASS.KNIGHT, 1)) && !Find("pre_Pnl_EquipSetConfirm").activeSelf);
            Assert.Equal(Server(game, eCLASS.KNIGHT).Equipment, player.EquipmentSets[((int)eCLASS.KNIGHT, 1)].Equipment);

            // The set registered before opens its edit panel, takes a name, and is put on from there.
            GameFixture.Tap(SetBanner(2).Find("Btn_edit").gameObject);
            GameFixture.Frames(10);
            GameFixture.Type("pre_Pnl_EquipSetDetail/Inp_name", "Raid");
            GameFixture.Pump(() => player.EquipmentSets[((int)eCLASS.KNIGHT, 2)].Name == "Raid" && SetBanner(2).Find("Lbl_name").GetComponent<UILabel>().text == "Raid");
            GameFixture.Tap("pre_Pnl_EquipSetDetail/Btn_setToCharacter");
            GameFixture.Frames(10);
            GameFixture.Tap("pre_Pnl_EquipSetConfirm/Btn_yes");
            ulong helm = ItemNamed(game, "Leather Helm");
            GameFixture.Pump(() => G.charactersEquipmentInfo.First(c => c.ClassCode == (byte)eCLASS.KNIGHT).Equipment.Get(CharacterInfoForEquipment.eEQUIPMENT.HEAD) == helm);
            Assert.Equal(player.EquipmentSets[((int)eCLASS.KNIGHT, 2)].Equipment, Server(game, eCLASS.KNIGHT).Equipment);
            Assert.Empty(game.Exceptions);
        }
    }

    /// <summary>
    /// A second change asked for while one is out is dropped; once the first is done, the next goes
    /// through.
    /// </summary>
    [Fact]
    public void Equipment_OneChangeAtATime()
    {
        using (GameFixture game = new GameFixture())
        {
            OpenEquipment(game);
            ulong helm = ItemNamed(game, "Leather Helm");
            GameFixture.Tap(EQUIP + "Tab_main/Slot_armor1/pre_Btn_ItemIcon_EquipSkill(Clone)");
            GameFixture.Frames(10);
            GameFixture.Tap(CHANGE + "ScrollView/Grid_items/pre_Btn_equipBanner(Clone)/Btn_banner");
            GameFixture.Frames(10);

            // OK, and at once the list's remove (as its button posts it): only the helm goes on.
            GameFixture.Tap(DETAIL + "Btn_ok");
            G.taskScheduler.PostMessage(TaskType.CharacterEquipTask, CharacterEquipTask.MessageID_RemoveEquip);
            GameFixture.Pump(() => G.charactersEquipmentInfo.First(c => c.ClassCode == (byte)eCLASS.KNIGHT).Equipment.Get(CharacterInfoForEquipment.eEQUIPMENT.HEAD) == helm);
            GameFixture.Frames(30);
            Assert.True(Server(game, eCLASS.KNIGHT).Equipment.ContainsValue(helm));

            // The helm's slot again: now its removal is sent.
            GameFixture.Tap(EQUIP + "Tab_main/Slot_armor1/pre_Btn_ItemIcon_EquipSkill(Clone)");
            GameFixture.Frames(10);
            GameFixture.Tap(CHANGE + "ScrollView/Btn_remove");
            GameFixture.Pump(() => !Server(game, eCLASS.KNIGHT).Equipment.ContainsValue(helm));
        }
    }

    /// <summary>
    /// A name with a word of the chat NG list is refused at once (dialog 65546) and the old name comes
    /// back; one the server refuses (112, REFRESH) comes back too; an empty one the server refuses (124) with
    /// the same text on the screen. None reaches the set.
    /// </summary>
    [Fact]
    public void EquipmentSetName_RefusedNamesRestoreTheOldOne()
    {
        using (GameFixture game = new GameFixture())
        {
            GivePlayerASet(game, 1, "Old");
            GameFixture.Dialogs dialogs = OpenEquipment(game);
            OpenSets();
            GameFixture.Tap(SetBanner(1).Find("Btn_edit").gameObject);
            GameFixture.Frames(10);
            UIInput input = Find("pre_Pnl_EquipSetDetail/Inp_name").GetComponent<UIInput>();

            GameFixture.Type("pre_Pnl_EquipSetDetail/Inp_name", "my badword set");
            Assert.Equal(String.ConvertString(65546u), dialogs.Shown.Last().text);
            Assert.Equal("my badword set", input.value);
            dialogs.Tap(CommonModalWindowData.eBUTTONCAPTION.back);
            Assert.Equal("Old", input.value);

            // "admin" is only on the naming list, which the server checks.
            GameFixture.Type("pre_Pnl_EquipSetDetail/Inp_name", "admin set");
            GameFixture.Pump(() => input.value == "Old");
            Assert.Equal("Old", game.Server.State.Player.EquipmentSets[((int)eCLASS.KNIGHT, 1)].Name);
            Assert.Equal("Old", SetBanner(1).Find("Lbl_name").GetComponent<UILabel>().text);
            Assert.True(Find("pre_Pnl_EquipSetDetail").activeSelf);

            // An empty name the server refuses (124) is refused on the screen with its text.
            GameFixture.Type("pre_Pnl_EquipSetDetail/Inp_name", "");
            GameFixture.Pump(() => dialogs.Shown.Count == 2);
            Assert.Equal(String.ConvertString(65546u), dialogs.Shown.Last().text);
            dialogs.Tap(CommonModalWindowData.eBUTTONCAPTION.close);
            GameFixture.Frames(10);
            Assert.Equal("Old", game.Server.State.Player.EquipmentSets[((int)eCLASS.KNIGHT, 1)].Name);
            Assert.True(Find("pre_Pnl_EquipSetDetail").activeSelf && !WebRequestManager.IsEmergenceFatalApiError);
        }
    }

    /// <summary>
    /// The slot's list: newest first, and among equals the worn item, then the rarer, then the lower
    /// id; sorted by level (all level 1) the same tie-breaks decide.
    /// </summary>
    [Fact]
    public void EquipmentList_SortsWithTheTieBreaks()
    {
        using (GameFixture game = new GameFixture())
        {
            PlayerState state = game.Server.State;
            int bronze = PlayerState.Number(state.Rows("itemdata").First(row => row["name"] == "Bronze Sword"), "id");
            int iron = PlayerState.Number(state.Rows("itemdata").First(row => row["name"] == "Iron Sword"), "id");
            ItemState worn = state.Player.Items[Server(game, eCLASS.KNIGHT).Equipment[(state.Int("region.weapon"), 1)]];
            ItemState rare = state.NewItem(iron), second = state.NewItem(bronze), third = state.NewItem(bronze), newest = state.NewItem(bronze);
            foreach (ItemState item in new[] { rare, second, third })
                item.CreatedAt = worn.CreatedAt;
            newest.CreatedAt = worn.CreatedAt + 100;
            // New items mark the inventory to be read again, as a gacha does.
            G.ItemInventory.IsUpdate = true;
            OpenEquipment(game);

            GameFixture.Tap(EQUIP + "Tab_main/Slot_weapon0/pre_Btn_ItemIcon_EquipSkill(Clone)");
            GameFixture.Frames(10);
            UIGrid grid = Find(CHANGE + "ScrollView/Grid_items").GetComponent<UIGrid>();
            // The order of these five, as the grid lays them out, among whatever else the knight may wear in that slot.
            ulong[] mine = { worn.Id, rare.Id, second.Id, third.Id, newest.Id };
            List<ulong> Shown() { return grid.transform.Cast<UnityEngine.Transform>().OrderBy(t => -t.localPosition.y).ThenBy(t => t.localPosition.x).Select(t => t.GetComponent<ItemOutlineBannerComponent>().currentItemInfo.Id).Where(id => mine.Contains(id)).ToList(); }
            Assert.Equal(new[] { newest.Id, worn.Id, rare.Id, second.Id, third.Id }, Shown());

            GameFixture.Tap(CHANGE + "Pop_sort");
            GameFixture.Tap(CHANGE + "Pop_sort/Drop-down List/" + String.ConvertString(85549u));
            GameFixture.Frames(2);
            Assert.Equal(new[] { worn.Id, rare.Id, second.Id, third.Id, newest.Id }, Shown());
        }
    }

    const string EDIT = "pre_Pnl_CharacterEdit/";

    /// <summary>The looks: a hair style, a face, the head hidden and a voice, each sent and read back; the voice panel shows the hair and face.</summary>
    [Fact]
    public void CharacterEdit_ChangesHairFaceHeadAndVoice()
    {
        using (GameFixture game = new GameFixture())
        {
            OpenEquipment(game);
            GameFixture.Tap(EQUIP + "Tab_main/Btn_edit");
            GameFixture.Pump(() => G.taskScheduler.IsTask(TaskType.CharacterEditTask) && !LoadTaskManager.IsLoading());
            ChangeSwipeCharacterView swipe = Find(EDIT + "Grp_characters").GetComponent<ChangeSwipeCharacterView>();
            GameFixture.Pump(() => swipe.IsModelLinkEnd);
            CharacterState knight = Server(game, eCLASS.KNIGHT);
            List<int> hairs = game.Server.State.Rows("avatar_hair").Where(row => PlayerState.Number(row, "exclusive_flag") == 0).Select(row => PlayerState.Number(row, "id")).ToList();
            List<int> faces = game.Server.State.Rows("avatar_face").Where(row => PlayerState.Number(row, "exclusive_flag") == 0).Select(row => PlayerState.Number(row, "id")).ToList();

            // The hair tab opens first: the worn style's second colour, then the second style in that colour.
            GameFixture.Tap(Find(EDIT + "ScrollView_sub/Grid_icons").transform.GetChild(1).Find("Btn_select").gameObject);
            GameFixture.Pump(() => knight.HairCode == hairs[1]);
            GameFixture.Frames(30);
            int style = hairs.Last(hair => (hair & 0xFFFF0000) != (knight.HairCode & 0xFFFF0000));
            GameFixture.Tap(Find(EDIT + "ScrollView_main/Grid_icons").transform.GetChild(1).Find("Btn_select").gameObject);
            GameFixture.Pump(() => knight.HairCode == style);
            GameFixture.Frames(30);
            // The head can be hidden from the hair tab (not from the face tab).
            GameFixture.Tap(EDIT + "Tgl_hideHead");
            GameFixture.Pump(() => !knight.VisibleHeadEquipment);
            GameFixture.Frames(30);

            GameFixture.Tap(EDIT + "Grp_tabs/Tgl_face");
            GameFixture.Frames(10);
            GameFixture.Tap(Find(EDIT + "ScrollView_main/Grid_icons").transform.GetChild(1).Find("Btn_select").gameObject);
            GameFixture.Pump(() => knight.FaceCode == faces[1]);
            GameFixture.Frames(30);

            GameFixture.Tap(EDIT + "Btn_voice");
            GameFixture.Frames(10);
            // The voice panel's icon: the hair in icon0, the face in icon1.
            Assert.Equal(FaceIconComponent.GetHairSpriteName((uint)knight.HairCode), Find("pre_Pnl_CharacterVoice/Grp_face/Spr_hair").GetComponent<UISprite>().spriteName);
            Assert.Equal(FaceIconComponent.GetFaceSpriteName((uint)knight.FaceCode), Find("pre_Pnl_CharacterVoice/Grp_face/Spr_face").GetComponent<UISprite>().spriteName);
            GameFixture.Tap("pre_Pnl_CharacterVoice/Grp_voice/Pop_voice");
            GameFixture.Tap("pre_Pnl_CharacterVoice/Grp_voice/Pop_voice/Drop-down List/" + String.ConvertString(G.voiceDataHolder[2].file_id));
            GameFixture.Tap("pre_Pnl_CharacterVoice/Btn_ok");
            GameFixture.Pump(() => knight.VoiceCode == G.voiceDataHolder[2].id);
            GameFixture.Pump(() => Find("pre_Pnl_CharacterVoice").GetComponent<UIPanel>().alpha == 0f);
            Assert.Empty(game.Exceptions);
        }
    }
}
