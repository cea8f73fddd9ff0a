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
            Transform root = new GameObject(Host.Program.UIRootName).transform;
            List<int> switched = new List<int>();
            UITabControl tabs = new UITabControl();
            GameObject[] objects = { Tab(root, "tab0"), Tab(root, "tab1"), Tab(root, "tab2") };
            foreach (GameObject tab in objects)
                tabs.AddTab(tab, switched.Add);
            tabs.SetDefaultTab(0);
            EngineLoop.Step();
            Host.Program host = new Host.Program(TextWriter.Null, 0);

            host.Execute("tap tab2");
            Assert.Equal(new[] { 2 }, switched);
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
    }
}
