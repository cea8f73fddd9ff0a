/*
 * Builds and maintains the scrolling list of chat and feed entries for one chat type under an NGUI
 * grid. Initialize stores the type and fetches the UIGrid. AddMessage and AddFeedMessage render an
 * entry at once. While the object is inactive in the hierarchy, they instead park the data in
 * m_ReceivedMessaged, and OnEnable replays it later without the pop tween. Each rendered entry
 * comes from a prefab chosen by message or feed type and is appended to m_Messages. The oldest
 * entries are trimmed past ChatLogLimit, and every entry is renamed from its timestamp before the
 * grid repositions, which sets the order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// チャットのメッセージリスト用
/// </summary>
public class ChatGridComponent : MonoBehaviour
{
    /// <summary>
    /// The chat type this grid shows. Chat messages of other types are dropped unless they are
    /// GLOBAL or SYSTEM_NOTICE. Only Initialize sets it.
    /// </summary>
    public LANRIVEX.Task.eCHAT_MESSAGE_TYPE m_ChatLogType { get; private set; }

    // Messageのプレハブ
    private GameObject m_MineSerifPrefab;   // 自分のメッセージ

    private GameObject m_NormalSerifPrefab; // その他メッセージ

    private GameObject WarningSerifPrefab;  // 全体メッセージ

    private GameObject InviteFeedPrefab; // 誰でも参加OKの募集メッセージ

    private GameObject InviteFriendFeedPrefab; // フレンドてだけ参加OKの募集メッセージ

    private GameObject InviteGuildFeedPrefab; // ギルド用の参加OKの募集メッセージ

    private GameObject PowerFeedPrefab; // アクション用メッセージ

    private GameObject LightFeedPrefab; // アクション用メッセージ(青)

    private GameObject NoticePrefab; // ゲームのお知らせメッセージ（黒）

    // Gridの参照
    private UIGrid m_Grid = null;

    // AddMessageされたメッセージ
    private Queue<ChatMessageComponent> m_Messages = new Queue<ChatMessageComponent>();

    // AddMessageされる際すでにActiveな状態じゃなかったメッセージ
    private Queue<LANRIVEX.Task.ChatMessageData> m_ReceivedMessaged = new Queue<LANRIVEX.Task.ChatMessageData>();

    /// <summary>
    /// This is the shared cap for both queues. The displayed queue is trimmed after each add, so it
    /// holds at most 40. The pending queue is trimmed before each enqueue and only when it holds
    /// more than 40, so it settles at 41.
    /// </summary>
    private int ChatLogLimit
    {
        get
        {
            return 40;
        }
    }

    // ------------------------------------------------------------
    // Private Methods
    // ------------------------------------------------------------

    public void Initialize(LANRIVEX.Task.eCHAT_MESSAGE_TYPE type)
    {
        m_ChatLogType = type;
        // OnEnable and every render path use m_Grid as the parent and for Reposition. Until this
        // runs, OnEnable returns early and pending messages stay queued.
        m_Grid = gameObject.GetComponent<UIGrid>();
    }

    private void Awake()
    {
        // Prefabs are loaded once in Awake, before any add call can instantiate them. A path that
        // fails to load leaves its field null.
        m_MineSerifPrefab   = Resources.Load("UI/Chat/Component/pre_Grp_serif-mine") as GameObject;
        m_NormalSerifPrefab = Resources.Load("UI/Chat/Component/pre_Grp_serif-other") as GameObject;

        WarningSerifPrefab = Resources.Load("UI/Chat/Component/pre_Grp_serif-warning") as GameObject;

        InviteFeedPrefab = Resources.Load("UI/Chat/Component/pre_Grp_serif-recruit-normal") as GameObject;      // 一般用
        InviteFriendFeedPrefab = Resources.Load("UI/Chat/Component/pre_Grp_serif-recruit-friend") as GameObject; // フレンド用
        InviteGuildFeedPrefab = Resources.Load("UI/Chat/Component/pre_Grp_serif-recruit-guild") as GameObject;  // ギルド用

        PowerFeedPrefab = Resources.Load("UI/Chat/Component/pre_Grp_serif-power") as GameObject;      // アクション用
        LightFeedPrefab = Resources.Load("UI/Chat/Component/pre_Grp_serif-light") as GameObject;      // アクション用(青)
        NoticePrefab = Resources.Load("UI/Chat/Component/pre_Grp_serif-lower") as GameObject;      // ゲームのお知らせメッセージ（黒）
    }

    private void OnEnable()
    {
        // Activeになると受信したけど表示されなかったメッセージを処理する
        if (m_Grid == null)
        {
            // Without a grid there is nothing to attach entries to, so pending messages remain
            // buffered for a later enable.
            return;
        }

        // Drains the pending queue in arrival order and renders each entry without the pop tween.
        // Each add may trim the displayed list, and a single MessageSort at the end orders
        // everything.
        while (m_ReceivedMessaged.Count > 0)
        {
            LANRIVEX.Task.ChatMessageData message = m_ReceivedMessaged.Dequeue();
            
            // フィードデータ
            if (message.IsFeed == true)
            {
                // Feed entries bypass the chat-type filter. The cast expects IsFeed to be true
                // only on FeedMessageData instances.
                this.AddChildFeedMessageComponent(m_Grid.gameObject, message as LANRIVEX.Task.FeedMessageData, false);
                continue;
            }
            
            // グローバル（エラー通知）、ゲーム通知は除外
            if ((message.Type != m_ChatLogType) &&
                 message.Type != LANRIVEX.Task.eCHAT_MESSAGE_TYPE.GLOBAL &&
                 message.Type != LANRIVEX.Task.eCHAT_MESSAGE_TYPE.SYSTEM_NOTICE)
            {
                // This is the same filter as in CreateChatMessageComponent. It is repeated here
                // because replay calls AddChildChatMessageComponent directly.
                continue;
            }

            this.AddChildChatMessageComponent(m_Grid.gameObject, message, false);
        }

        this.MessageSort();
    }

    // ------------------------------------------------------------
    // Publics Methods
    // ------------------------------------------------------------

    // MessageでComponentに変更
    public void AddMessage(LANRIVEX.Task.ChatMessageData message)
    {
        // Logs the grid name, its hierarchy-active state, and its parent's name and own active
        // flag. The code dereferences transform.parent, so the grid is expected to have a parent.
        TriLogger.Log(name + "," + gameObject.activeInHierarchy + "," + transform.parent.name + "," + transform.parent.gameObject.activeSelf); 

        // activeInHierarchy is false when this object or any ancestor is inactive, for example a
        // hidden tab. In that case the message is buffered rather than instantiated.
        if (gameObject.activeInHierarchy == false)
        {
            // Activeになると表示できるようにする
            if (m_ReceivedMessaged.Count > ChatLogLimit)
            {
                // Drops the oldest pending item first, so the buffer keeps the newest arrivals.
                m_ReceivedMessaged.Dequeue();
            }
            m_ReceivedMessaged.Enqueue(message);
            return;
        }

        // 表示系の処理
        this.CreateChatMessageComponent(message, true);
    }

    public void AddFeedMessage(LANRIVEX.Task.FeedMessageData message)
    {
        // Feed messages share the pending buffer and its cap with chat messages, so a burst of one
        // kind can push out the other.
        if (gameObject.activeInHierarchy == false)
        {
            // Activeになると表示できるようにする
            if (m_ReceivedMessaged.Count > ChatLogLimit)
            {
                m_ReceivedMessaged.Dequeue();
            }
            m_ReceivedMessaged.Enqueue(message);
            return;
        }

        // 表示系の処理
        this.CreateFeedMessageComponent(message, true);
    }

    // ------------------------------------------------------------

    private void MessageSort()
    {
        // 最新のメッセージから高速に表示する必要があるため
        // 一時的なコンポーネントを用いてソートする
        for (int i = 0; i < m_Messages.Count; ++i)
        {
            // Names each entry "chatlog_" plus uint.MaxValue minus its Time, so newer entries get
            // smaller numbers. For example, Time 1000000100 gives "chatlog_3294967195" and Time
            // 1000000000 gives "chatlog_3294967295". While the numbers have equal digit counts,
            // name order is newest first.
            m_Messages.ElementAt(i).name = "chatlog_" + (uint.MaxValue - m_Messages.ElementAt(i).MessageData.Time).ToString();
        }

        // Reposition lays out the grid's children again using the new names.
        m_Grid.Reposition();
    }

    private void CreateChatMessageComponent(LANRIVEX.Task.ChatMessageData message, bool playPopTween)
    {
        // グローバルは除外
        if (message.Type != m_ChatLogType &&
            message.Type != LANRIVEX.Task.eCHAT_MESSAGE_TYPE.GLOBAL &&
            message.Type != LANRIVEX.Task.eCHAT_MESSAGE_TYPE.SYSTEM_NOTICE)
        {
            // Besides this grid's own type, GLOBAL and SYSTEM_NOTICE pass in any grid regardless
            // of m_ChatLogType.
            return;
        }

        this.AddChildChatMessageComponent(m_Grid.gameObject, message, playPopTween);
        // Sorting after every add places the new entry by its Time even if it arrived out of
        // order.
        this.MessageSort();
    }

    private void CreateFeedMessageComponent(LANRIVEX.Task.FeedMessageData message, bool playPopTween)
    {
        // Data typed as FeedMessageData but not flagged as a feed is ignored.
        if (message.IsFeed == false)
        {
            return;
        }

        this.AddChildFeedMessageComponent(m_Grid.gameObject, message, playPopTween);
        this.MessageSort();
    }

    // ------------------------------------------------------------

    private void RemoveLastMessage()
    {
        // 表示最大数を超えてたら一つ消す
        if (m_Messages.Count > ChatLogLimit)
        {
            // Dequeue removes the first entry added, which is not necessarily the one with the
            // oldest Time.
            ChatMessageComponent message = m_Messages.Dequeue();
            // Destroy only takes effect later in the frame. Detaching first keeps the following
            // Reposition from laying out the dying entry.
            message.gameObject.transform.parent = null;
            Destroy(message.gameObject);
            this.MessageSort();
        }
    }

    private void AddChildFeedMessageComponent(GameObject parent, LANRIVEX.Task.FeedMessageData message, bool playPopTween)
    {
        GameObject go = null;
        ChatMessageComponent component = null;

        // The prefab is chosen by feed type. Unlisted feed types return before enqueueing, so
        // nothing is shown and no trimming happens.
        switch (message.param.FeedType)
        {
            case LANRIVEX.Task.eFEED_TYPE.INVITE:
                {
                    // The guild check comes first, so a guild-feed invite from a friend still uses
                    // the guild prefab.
                    if (message.Type == LANRIVEX.Task.eCHAT_MESSAGE_TYPE.GUILD_FEED)
                    {
                        go = NGUITools.AddChild(parent, this.InviteGuildFeedPrefab);
                    }
                    else if (G.FriendModel.IsFriend(message.FriendCode) == true)
                    {
                        go = NGUITools.AddChild(parent, this.InviteFriendFeedPrefab);
                    }
                    else
                    {
                        go = NGUITools.AddChild(parent, this.InviteFeedPrefab);
                    }

                    component = go.AddComponent<InviteFeedMessageComponent>();
                }
                break;

            // These four feed types share the power-style prefab.
            case LANRIVEX.Task.eFEED_TYPE.GACHA:
            case LANRIVEX.Task.eFEED_TYPE.EVOLVE:
            case LANRIVEX.Task.eFEED_TYPE.JEWEL:
            case LANRIVEX.Task.eFEED_TYPE.STORY_CLEAR:
                {
                    go = NGUITools.AddChild(parent, this.PowerFeedPrefab);
                    component = go.AddComponent<ActionFeedMessageComponent>();
                }
                break;

            case LANRIVEX.Task.eFEED_TYPE.ARENA:
                {
                    //青メッセージに変更
                    go = NGUITools.AddChild(parent, this.LightFeedPrefab);
                    component = go.AddComponent<ActionFeedMessageComponent>();
                }
                break;

            default:
                return;
        }

        // The entry is enqueued before trimming, so it counts toward the limit. With 40 shown,
        // this makes 41 and RemoveLastMessage drops the oldest.
        m_Messages.Enqueue(component);

        // メッセージ登録
        component.SetMessage(message);

        // Only live arrivals animate; replayed entries from OnEnable appear without the tween.
        if (playPopTween == true)
        {
            component.AllTweenPlay();
        }

        // メッセージの表示制限を超えたら削除
        this.RemoveLastMessage();
    }

    private void AddChildChatMessageComponent(GameObject parent, LANRIVEX.Task.ChatMessageData message, bool playPopTween)
    {
        GameObject go = null;

        switch (message.Type)
        {
            case LANRIVEX.Task.eCHAT_MESSAGE_TYPE.GLOBAL:
                {
                    go = NGUITools.AddChild(parent, this.WarningSerifPrefab);
                    break;
                }
            case LANRIVEX.Task.eCHAT_MESSAGE_TYPE.SYSTEM_NOTICE:
                {
                    go = NGUITools.AddChild(parent, this.NoticePrefab);
                    break;
                }
            default:
                // Own messages are recognised by comparing the sender's friend code with the local
                // user's, which selects the "mine" bubble.
                go = NGUITools.AddChild(parent, (message.FriendCode == G.UserInfo.FriendCode) ? m_MineSerifPrefab : m_NormalSerifPrefab);
                break;
        }

       
        ChatMessageComponent component = go.AddComponent<ChatMessageComponent>();
        m_Messages.Enqueue(component);

        // メッセージ登録
        ColorData backgroundColor = this.GetMessageColor(message);
        // The background color comes from ChatUIUtils. SetMessage stores it and fills the bubble
        // immediately.
        component.SetMessage(message, backgroundColor);

        // 自分以外のメッセージなら押したらプロフィールを表示する
        if (message.Type != LANRIVEX.Task.eCHAT_MESSAGE_TYPE.GLOBAL &&
            message.Type != LANRIVEX.Task.eCHAT_MESSAGE_TYPE.SYSTEM_NOTICE &&
            message.FriendCode != G.UserInfo.FriendCode)
        {
            // The handler captures this message's friend code. It acts only while the scheduler
            // has a QuestTask: it plays a sound effect, then requests the profile. With no
            // QuestTask, a tap does nothing.
            component.PushName = () =>
            {
                LANRIVEX.Task.QuestTask task = G.taskScheduler.GetTask(LANRIVEX.Task.TaskType.QuestTask) as LANRIVEX.Task.QuestTask;
                if (task != null)
                {
                    G.audioManager.PlaySE(1002, eSOUNDPRIORITY.SYSTEM_SE);
                    task.RequestAndOpenOtherProfile(message.FriendCode);
                }
            };
        }

        if (playPopTween == true)
        {
            component.AllTweenPlay();
        }

        // メッセージの表示制限を超えたら削除
        this.RemoveLastMessage();
    }

    private ColorData GetMessageColor(LANRIVEX.Task.ChatMessageData message)
    {
        return LANRIVEX.Task.ChatUIUtils.GetMessageColor(message);
    }

    public void CleanMessages()
    {
        // Destroys every displayed entry and empties both queues, including messages still waiting
        // for activation. The grid is not repositioned here.
        foreach (ChatMessageComponent component in m_Messages)
        {
            UnityEngine.GameObject.Destroy(component.gameObject);
        }
        m_ReceivedMessaged.Clear();
        m_Messages.Clear();
    }
}
