/*
 * Drives the game's NGUI components through the host's text commands "tap" and "type" on objects
 * built under a root named by the host. A tab control is built from three tab objects, each with a
 * collider, button and toggle. The test then checks which tab indices reach the callback and which
 * toggles end up on. A room code dialog is wired from named parts in an Art_GameObjectList, and
 * its typed or confirmed codes are checked for zero-padding. Each test resets the engine loop
 * first and steps it once before the host is made.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

namespace LANRIVEX.Tests
{
    /// <summary>The game's NGUI components driven through Host's touch commands.</summary>
    [Collection("Engine")]
    public class UiInputTests
    {
        /// <summary>
        /// The BoxCollider lets a tap hit the tab, and the UIButton and UIToggle give it the click
        /// and on/off state that the tab control works with.
        /// </summary>
        static GameObject Tab(Transform root, string name)
        {
            GameObject tab = new GameObject(name);
            tab.transform.parent = root;
            tab.AddComponent<BoxCollider>();
            tab.AddComponent<UIButton>();
            tab.AddComponent<UIToggle>();
            return tab;
        }

        [Fact]
        public void TabControlSwitchesToTappedTabAndKeepsActiveTabOn()
        {
            EngineLoop.Reset();
            // The root takes the host's UI root name, and the tap paths below, such as "tab2", are
            // given relative to it.
            Transform root = new GameObject(Host.Program.UIRootName).transform;
            List<int> switched = new List<int>();
            UITabControl tabs = new UITabControl();
            GameObject[] objects = { Tab(root, "tab0"), Tab(root, "tab1"), Tab(root, "tab2") };
            foreach (GameObject tab in objects)
                tabs.AddTab(tab, switched.Add);
            tabs.SetDefaultTab(0);
            // One step runs before the host is made and before any tap.
            EngineLoop.Step();
            // TextWriter.Null discards whatever the host writes.
            Host.Program host = new Host.Program(TextWriter.Null, 0);

            host.Execute("tap tab2");
            Assert.Equal(new[] { 2 }, switched);
            // Only the tapped tab's toggle is on: tab0, the default, was turned off by the switch.
            Assert.Equal(new[] { false, false, true }, System.Array.ConvertAll(objects, o => o.GetComponent<UIToggle>().value));

            // A tap on the active tab leaves it on and switches nothing.
            host.Execute("tap tab2");
            Assert.True(objects[2].GetComponent<UIToggle>().value);
            Assert.Equal(new[] { 2 }, switched);

            // A disabled tab's collider is off: a tap does not reach it.
            tabs.SetEnable(1, false);
            host.Execute("tap tab1");
            Assert.False(objects[1].GetComponent<UIToggle>().value);
            Assert.Equal(new[] { 2 }, switched);
        }

        /// <summary>
        /// Builds a named child with the given component types, adding nothing when none are
        /// passed.
        /// </summary>
        static GameObject Part(Transform parent, string name, params System.Type[] components)
        {
            GameObject part = new GameObject(name);
            part.transform.parent = parent;
            foreach (System.Type type in components)
                part.AddComponent(type);
            return part;
        }

        /// <summary>The room code dialog set up from its named parts: a code shorter than five digits,
        /// typed and submitted or confirmed with OK, is zero-padded to five digits before it is used.</summary>
        [Fact]
        public void RoomCodeInput_PadsShortCodesToFiveDigits()
        {
            EngineLoop.Reset();
            Transform root = new GameObject(Host.Program.UIRootName).transform;
            // The component reads its parts through the list names "text0", "input0", "button0"
            // and "collision" set below, so a part missing from the list would not be found by
            // that name.
            GameObject dialog = Part(root, "pre_Pnl_RoomcodeDialog", typeof(Art_GameObjectList));
            GameObject input = Part(dialog.transform, "Inp_code", typeof(UIInput));
            input.GetComponent<UIInput>().label = Part(input.transform, "Lbl_code", typeof(UILabel)).GetComponent<UILabel>();
            GameObject ok = Part(dialog.transform, "Btn_ok", typeof(BoxCollider), typeof(UIButton));
            dialog.GetComponent<Art_GameObjectList>().GameObjectList = new List<GameObjectData>
            {
                new GameObjectData { name = "text0", obj = Part(dialog.transform, "Lbl_message", typeof(UILabel)) },
                new GameObjectData { name = "input0", obj = input },
                new GameObjectData { name = "button0", obj = ok },
                new GameObjectData { name = "collision", obj = Part(dialog.transform, "Col_block") },
            };
            // Added after the list is filled so that setup finds every named part.
            QuestRoomCodeInputComponent component = dialog.AddComponent<QuestRoomCodeInputComponent>();
            List<string> confirmed = new List<string>();
            component.OnOk = confirmed.Add;
            EngineLoop.Step();
            Host.Program host = new Host.Program(TextWriter.Null, 0);
            UIInput code = input.GetComponent<UIInput>();

            // A typed entry is submitted, so "7" becomes "00007". Codes of five digits stay as
            // typed, and an empty entry becomes "00000".
            host.Execute("type pre_Pnl_RoomcodeDialog/Inp_code 7");
            Assert.Equal("00007", code.value);
            host.Execute("type pre_Pnl_RoomcodeDialog/Inp_code 123");
            Assert.Equal("00123", code.value);
            host.Execute("type pre_Pnl_RoomcodeDialog/Inp_code 12345");
            Assert.Equal("12345", code.value);
            host.Execute("type pre_Pnl_RoomcodeDialog/Inp_code");
            Assert.Equal("00000", code.value);

            // OK pads what was typed without a submit before handing it on.
            code.value = "42";
            host.Execute("tap pre_Pnl_RoomcodeDialog/Btn_ok");
            Assert.Equal(new[] { "00042" }, confirmed);
            // Leaves the engine loop empty for the next test in the collection.
            EngineLoop.Reset();
        }
    }
}
