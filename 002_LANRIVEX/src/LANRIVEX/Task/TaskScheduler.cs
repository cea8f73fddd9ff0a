using System;
using System.Collections.Generic;
using UnityEngine;

namespace LANRIVEX.Task
{
    /// <summary>
    /// タスクスケジューラ
    /// Holds the running tasks in priority order (a lower value runs first; equal values keep the
    /// order they were added in), one task per TaskType as far as lookups go. GameMainObject drives
    /// it through Update and LateUpdate.
    /// </summary>
    public class TaskScheduler
    {
        /// <summary>AddTask の優先度の既定値</summary>
        public const int DEFAULT_PRIORITY = 0;

        /// <summary>
        /// サーバー時刻に合わせたゲーム内時計
        /// </summary>
        public class GameDateTime
        {
            /// <summary>Server time at the last ReflectServerTime (local time).</summary>
            private DateTime m_serverTime;

            /// <summary>Time.realtimeSinceStartup at the last ReflectServerTime.</summary>
            private float m_reflectedAt;

            private bool m_isReflected;

            /// <summary>
            /// Set while the application is paused; ReflectServerTime clears it.
            /// </summary>
            public bool IsPause { get; set; }

            /// <summary>
            /// 現在時刻。Before the first ReflectServerTime this is the device clock.
            /// </summary>
            public DateTime Now
            {
                get
                {
                    if (!m_isReflected)
                    {
                        return DateTime.Now;
                    }
                    return m_serverTime.AddSeconds(Time.realtimeSinceStartup - m_reflectedAt);
                }
            }

            /// <summary>サーバー時刻を反映する</summary>
            public void ReflectServerTime(long unixTime)
            {
                m_serverTime = FromUnixTime(unixTime);
                m_reflectedAt = Time.realtimeSinceStartup;
                m_isReflected = true;
                IsPause = false;
            }

            /// <summary>Unix時間 (秒) をローカル時刻に変換する</summary>
            public static DateTime FromUnixTime(long unixTime)
            {
                return DateTimeOffset.FromUnixTimeSeconds(unixTime).LocalDateTime;
            }
        }

        private class Entry
        {
            public TaskBase task;
            public int priority;
            public bool isInitialized;
            public bool isReleased;
        }

        private class PostedMessage
        {
            public TaskType type;
            public Message message;
        }

        private List<Entry> m_entries = new List<Entry>();

        /// <summary>Messages posted since the last Update, delivered by the next one.</summary>
        private List<PostedMessage> m_postedMessages = new List<PostedMessage>();

        /// <summary>
        /// Released tasks stay listed until the next Update has delivered the messages posted
        /// before it, so that a task can still receive what it posted to itself in OnRelease.
        /// </summary>
        private List<Entry> m_releasedEntries = new List<Entry>();

        private bool m_isDebugLog;

        /// <summary>
        /// Becomes G.taskScheduler, creates G.gameDateTime and adds the StartupTask.
        /// </summary>
        /// <param name="isDebugLog">true: log each task added and released</param>
        public TaskScheduler(bool isDebugLog)
        {
            m_isDebugLog = isDebugLog;
            G.taskScheduler = this;
            G.gameDateTime = new GameDateTime();

            AddTask(new StartupTask());
        }

        /// <summary>
        /// タスク追加。OnAddTask runs at once, before the task can be found (GetTask, SendMessage);
        /// OnInitialize runs at the next Update.
        /// </summary>
        public void AddTask(TaskBase task, int priority = DEFAULT_PRIORITY)
        {
            // A task released and added again before its removal starts over as a new entry.
            m_entries.RemoveAll(e => e.task == task);

            task.OnAddTask();

            Entry entry = new Entry();
            entry.task = task;
            entry.priority = priority;

            int index = m_entries.FindIndex(e => e.priority > priority);
            if (index < 0)
            {
                m_entries.Add(entry);
            }
            else
            {
                m_entries.Insert(index, entry);
            }

            if (m_isDebugLog)
            {
                TriLogger.LogD("TaskScheduler.AddTask : " + task + " priority:" + priority);
            }
        }

        /// <summary>
        /// タスク削除。OnRelease runs at once; the task leaves the list at the next Update.
        /// </summary>
        public void ReleaseTask(TaskBase task)
        {
            Entry entry = m_entries.Find(e => e.task == task && !e.isReleased);
            if (entry == null)
            {
                return;
            }

            entry.isReleased = true;
            m_releasedEntries.Add(entry);

            if (m_isDebugLog)
            {
                TriLogger.LogD("TaskScheduler.ReleaseTask : " + task);
            }

            task.OnRelease();
        }

        /// <summary>指定種別のタスクが存在するか</summary>
        public bool IsTask(TaskType type)
        {
            return GetTask(type) != null;
        }

        /// <summary>指定種別のタスクを取得する (なければ null)</summary>
        public TaskBase GetTask(TaskType type)
        {
            Entry entry = m_entries.Find(e => e.task.taskType == type && !e.isReleased);
            return entry == null ? null : entry.task;
        }

        /// <summary>
        /// 即時にメッセージを処理させ、その戻り値を返す (タスクがなければ null)
        /// </summary>
        public object SendMessage(TaskType type, ushort id, object param = null)
        {
            TaskBase task = GetTask(type);
            if (task == null)
            {
                return null;
            }
            return task.HandleMessage(new Message(id, param));
        }

        /// <summary>
        /// メッセージを積み、次の Update で処理させる
        /// </summary>
        public void PostMessage(TaskType type, ushort id, object param = null)
        {
            PostedMessage posted = new PostedMessage();
            posted.type = type;
            posted.message = new Message(id, param);
            m_postedMessages.Add(posted);
        }

        /// <summary>
        /// ロビーへ遷移する
        /// </summary>
        public void GotoQuestTask(TaskBase currentTask, QuestTask.EntryArgs args = null)
        {
            LoadTask.LoadSetting setting = new LoadTask.LoadSetting(currentTask, GetQuestTask(args));
            setting.isFadeOut = false;
            setting.isFadeOutForHome = true;
            LoadTaskManager.Load(setting);
        }

        /// <summary>
        /// ロビーのタスクを作る。Until the tutorial after the first battle is done this is the
        /// TutorialQuestTask.
        /// </summary>
        public TaskBase GetQuestTask(QuestTask.EntryArgs args)
        {
            if (!G.TutorialFlagControl.IsVisited(G.eTUTORIALFLAG.QUEST_TO_CHARACTER)
                || !G.TutorialFlagControl.IsVisited(G.eTUTORIALFLAG.AUTO_EQUIP)
                || !G.TutorialFlagControl.IsVisited(G.eTUTORIALFLAG.QUEST_TO_TRAINING))
            {
                return new TutorialQuestTask(args);
            }
            return new QuestTask(args);
        }

        /// <summary>
        /// Initializes the tasks added since the last Update, delivers the posted messages and
        /// removes the tasks released before this Update.
        /// </summary>
        public void Update()
        {
            List<Entry> released = m_releasedEntries;
            m_releasedEntries = new List<Entry>();

            foreach (Entry entry in m_entries.ToArray())
            {
                if (!entry.isInitialized && !entry.isReleased)
                {
                    entry.isInitialized = true;
                    entry.task.OnInitialize();
                }
            }

            List<PostedMessage> messages = m_postedMessages;
            m_postedMessages = new List<PostedMessage>();
            foreach (PostedMessage posted in messages)
            {
                TaskBase task = GetTask(posted.type);
                if (task == null)
                {
                    Entry entry = released.Find(e => e.task.taskType == posted.type);
                    task = entry == null ? null : entry.task;
                }
                if (task != null)
                {
                    task.HandleMessage(posted.message);
                }
            }

            foreach (Entry entry in released)
            {
                m_entries.Remove(entry);
            }
        }

        /// <summary>
        /// Calls OnLateUpdate of every initialized task in priority order.
        /// </summary>
        public void LateUpdate()
        {
            foreach (Entry entry in m_entries.ToArray())
            {
                if (entry.isInitialized && !entry.isReleased)
                {
                    entry.task.OnLateUpdate();
                }
            }
        }

        /// <summary>
        /// The tasks running now, in priority order, with their priorities.
        /// </summary>
        public List<KeyValuePair<TaskBase, int>> GetTasks()
        {
            List<KeyValuePair<TaskBase, int>> tasks = new List<KeyValuePair<TaskBase, int>>();
            foreach (Entry entry in m_entries)
            {
                if (!entry.isReleased)
                {
                    tasks.Add(new KeyValuePair<TaskBase, int>(entry.task, entry.priority));
                }
            }
            return tasks;
        }
    }
}
