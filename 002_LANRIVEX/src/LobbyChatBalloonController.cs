/*
 * Draws chat balloons over lobby members under a root object attached to the UI camera. It keeps
 * one pool of large and one of small balloon components, each created from its prefab on demand.
 * PopBalloon picks a pool by the member's position and reuses that member's open balloon or a
 * blank one before creating another. It then reorders both pools so newer balloons draw in front.
 * CloseAllBalloon closes open balloons but keeps them pooled, DeleteAllBalloon destroys every
 * pooled balloon, and OnRelease also destroys the root.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LobbyChatBalloonController
{
    public class BalloonMessage : LANRIVEX.Task.ChatMessageData
    {
        public BalloonMessage(LANRIVEX.Task.LobbyVisibleChatMessageData message) :
            base(message.Type, message.FriendCode, message.Name, message.HairCode, message.FaceCode, message.Message, message.Time)
        {
            this.IconSpriteName = message.IconSpriteName;
        }

        public bool IsEmpty()
        {
            // Uses the same 30-second rule as LobbyVisibleChatMessageData.IsEmpty, applied to the
            // copied message time.
            return (string.IsNullOrEmpty(this.FriendCode) || (G.gameDateTime.Now - this.Time.UnixTimeToDateTime()).TotalSeconds > 30.0);
        }
    }

    public interface IChatBalloonComponent
    {
        string FriendCode { get; }
        long PopTime { get; }
        void Open(BalloonMessage data, Transform modelTransform);
        void UpdateDepth(int depth);
        void ForceClose();
        void Close();
        bool IsBlank { get; }
    }

    private List<LobbyChatBalloonComponent> balloons;
    private List<LobbyChatSmallBalloonComponent> smallBalloons;
    private GameObject balloonPrefab;
    private GameObject smallBalloonPrefab;
    private GameObject balloonRoot;

    public LobbyChatBalloonController()
    {
        this.balloons = new List<LobbyChatBalloonComponent>();
        this.smallBalloons = new List<LobbyChatSmallBalloonComponent>();

        this.balloonRoot = new GameObject("ChatBalloonRoot");
        this.balloonRoot.transform.SetParentAndReset(G.g_uiCamera.transform);
        this.balloonRoot.Change(G.g_uiCamera.layer);

        this.balloonPrefab = Resources.Load<GameObject>("UI/Common/Component/pre_Grp_huki-lobby");
        this.smallBalloonPrefab = Resources.Load<GameObject>("UI/Common/Component/pre_Grp_huki-far");
    }

    public void PopBalloon(LANRIVEX.Task.QuestTask.RoomMemberInfo roomModel, LANRIVEX.Task.LobbyVisibleChatMessageData message)
    {
        var balloonMessage = new BalloonMessage(message);
        IChatBalloonComponent popBalloon = null;
        if (roomModel.IsSmallBalloonPosition)
        {
            popBalloon = this.GetBalloon(roomModel.FriendCode, this.smallBalloons, this.smallBalloonPrefab);
        }
        else
        {
            popBalloon = this.GetBalloon(roomModel.FriendCode, this.balloons, this.balloonPrefab);
        }

        popBalloon.Open(balloonMessage, roomModel.BalloonPopTransform);

        DepthUpdateByTime(this.balloons, 30);
        DepthUpdateByTime(this.smallBalloons, 0);
    }

    /// <summary>
    /// The lookup order is the balloon already showing this friend code, then any blank balloon,
    /// then a new instance. Pools only grow until DeleteAllBalloon clears them.
    /// </summary>
    private T GetBalloon<T>(string friendCode, List<T> balloons, GameObject balloonPrefab) where T : LobbyChatSmallBalloonComponent
    {
        // 既に開いてるものがあれば最初に表示したものに
        var usingObj = balloons.Find(item => item.FriendCode == friendCode);
        if (usingObj != null)
        {
            return usingObj;
        }

        // 閉じてるものがあれば使用する
        var blank = balloons.Find(item => item.IsBlank);
        if (blank == null)
        {
            var newGameObj = GameObject.Instantiate(balloonPrefab);
            newGameObj.transform.SetParentAndReset(this.balloonRoot.transform);
            // 吹き出しをつける
            blank = newGameObj.AddComponent<T>();
            balloons.Add(blank);
        }

        return blank;
    }

    /// <summary>
    /// 期限時間が大きいほど手前に表示する
    /// </summary>
    private static void DepthUpdateByTime<T>(List<T> components, int depthOffset) where T : LobbyChatSmallBalloonComponent
    {
        // The comparer returns -1, 0 or 1, which sorts the list in ascending order of PopTime, so
        // later pops come last and get higher depths.
        components.Sort((x, y) => x.PopTime <= y.PopTime ? x.PopTime >= y.PopTime ? 0 : -1 : 1);

        // Open balloons get consecutive depths starting at the offset. With offset 30 and open
        // PopTimes 100, 200 and 300, they get depths 30, 31 and 32; blank ones are set to 30.
        // Large balloons start at 30 and small ones at 0.
        var depth = depthOffset;
        for (int i = 0; i < components.Count; i++)
        {
            if (!components[i].IsBlank)
            {
                components[i].UpdateDepth(depth);
                depth++;
            }
            else
            {
                components[i].UpdateDepth(depthOffset);
            }
        }
    }

    public void CloseAllBalloon()
    {
        foreach (var balloon in this.balloons)
        {
            if (!balloon.IsBlank)
            {
                balloon.ForceClose();
            }
        }
        foreach (var balloon in this.smallBalloons)
        {
            if (!balloon.IsBlank)
            {
                balloon.ForceClose();
            }
        }
    }

    public void DeleteAllBalloon()
    {
        foreach (var balloon in this.balloons)
        {
            // The game objects are destroyed before the lists are cleared, so no pooled component
            // is left pointing to a destroyed object.
            Component.Destroy(balloon.gameObject);
        }
        foreach (var balloon in this.smallBalloons)
        {
            Component.Destroy(balloon.gameObject);
        }

        this.balloons.Clear();
        this.smallBalloons.Clear();
    }

    public void OnRelease()
    {
        DeleteAllBalloon();
        // balloonRoot is null after this, and new balloons are parented under it.
        GameObject.Destroy(this.balloonRoot);
        this.balloonRoot = null;
    }
}
