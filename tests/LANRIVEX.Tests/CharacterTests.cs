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
}
