/*
 * Runs a task that shows the feature guide panel for one guide id and tears itself down when the
 * panel reports it was closed. OnInitialize uses the UIManager created in OnAddTask to load the
 * panel prefab and attach a FeatureGuideComponent, which it opens immediately. A message with
 * MessageID_Close marks the guide as visited, invokes the close callback and releases the task,
 * whose OnRelease cleans up the UI. GuideFlagControl keeps visited guides as bits of one integer
 * in terminal storage, and CheckAndOpenFeatureGuide uses it to show each guide only until it has
 * been closed once.
 */
using System;
using UnityEngine;

namespace LANRIVEX.Task
{
    public class FeatureGuideTask : TaskBase
    {
        private UIManager uiManager;

        private FeatureGuideComponent featureGuideUI;
        private FeatureGuideTask.eGUIDEID guideId;
        private Action onUIClose;

        /// <summary>
        /// The one message HandleMessage reacts to; every other message is ignored, and null is
        /// returned.
        /// </summary>
        public const ushort MessageID_Close = 10000;
        private string fieatureGuidePrefabPath { get { return "UI/Common/Component/pre_Pnl_featureGuide"; } }

        public FeatureGuideTask(FeatureGuideTask.eGUIDEID guideId, Action onUIClose)
            : base(TaskType.FeatureGuideTask)
        {
            this.guideId = guideId;
            this.onUIClose = onUIClose;
        }

        public override void OnAddTask()
        {
            base.OnAddTask();
            // OnInitialize uses this manager to add the panel.
            uiManager = new UIManager();
        }

        public override void OnInitialize()
        {
            base.OnInitialize();

            ushort featureGuideUIId = uiManager.addPanel(fieatureGuidePrefabPath);
            var featureGuideUIObject = uiManager.getTransform(featureGuideUIId);
            // The component is added at runtime to the panel's GameObject.
            featureGuideUI = featureGuideUIObject.gameObject.AddComponent<FeatureGuideComponent>();

            this.OpenFeatureGuide();
        }

        public override void OnRelease()
        {
            // Cleans up the panels added through uiManager before the base release.
            uiManager.cleanUp();

            base.OnRelease();
        }

        public override object HandleMessage(Message message)
        {
            var messageID = message.ID;
            switch (messageID)
            {
            case MessageID_Close:
                this.CloseFeatureGuide();
                break;
            }
            
            return null;
        }

        public enum eGUIDEID : byte
        {
            NONE = 0x00,
            CHAT,
            MATCHING,
            ITEM_AND_SKILL_ENHANCE,
            ITEM_EVOLVE,
            JEWEL_EQUIPMENT_AND_ENHANCE,
            BET,
            EQUIPMENT_SET,
            GUILD,
            SHUFFLE,
            ARENA, // アリーナ
            PRESETCHAT,
            ITEM_AWAKE,
            REVENGE_BOSS,
            ROULETTE_MATCHING,
            /// <summary>
            /// Ids at or above FLAG_MAX have no bit in the saved integer, so GuideFlagControl
            /// treats them as already visited and never stores them. This includes the training
            /// guides numbered from 101.
            /// </summary>
            FLAG_MAX = 32, // フラグ数を超えないこと
            KNIGHT_TRAINING_GUIDE = 101,
            HEALER_TRAINING_GUIDE = 102,
            HUNTER_TRAINING_GUIDE = 103,
            ALL_TRAINING_GUIDE = 104,
        }

        public static class GuideFlagControl
        {
            const string flagName = "feautureguide";

            public static bool IsVisited(FeatureGuideTask.eGUIDEID guideId)
            {
                // As a result, CheckAndOpenFeatureGuide never opens guides at or above FLAG_MAX,
                // while OpenFeatureGuide still does.
                if ((byte)guideId >= (byte)FeatureGuideTask.eGUIDEID.FLAG_MAX)
                {
                    return true;
                }

                var codes = LANRIVEX.Utils.TerminalStorageParamator.Load(flagName, 0);

                // Each guide id is a bit index into the saved integer: GUILD is 8, so the test
                // checks the bit with value 256.
                return (codes & (1 << (byte)guideId)) != 0;
            }

            public static void SetVisited(FeatureGuideTask.eGUIDEID guideId)
            {
                if ((byte)guideId >= (byte)FeatureGuideTask.eGUIDEID.FLAG_MAX)
                {
                    return;
                }

                // ORs the guide's bit into the saved value, so marking one guide keeps the others,
                // and repeating it changes nothing.
                var codes = LANRIVEX.Utils.TerminalStorageParamator.Load(flagName, 0) | (1 << (byte)guideId);

                LANRIVEX.Utils.TerminalStorageParamator.Save(flagName, codes);
            }
        }

        #region 持ち回り

        public static void OpenFeatureGuide(eGUIDEID id, Action onClose)
        {
            // Queues the task without checking the visited flag.
            G.taskScheduler.AddTask(new FeatureGuideTask(id, onClose), 50);
        }

        public static void CheckAndOpenFeatureGuide(eGUIDEID id, Action onClose = null)
        {
            if (GuideFlagControl.IsVisited(id) == false)
            {
                OpenFeatureGuide(id, onClose);
            }
            else
            {
                // A visited guide still gets its callback right away, so onClose runs whether or
                // not the guide is shown.
                if (onClose != null) onClose();
            }
        }

        #endregion

        #region 処理実行

        private void OpenFeatureGuide()
        {
            featureGuideUI.Open(guideId);
        }

        private void CloseFeatureGuide()
        {
            // The flag is saved before the callback and the release, so a guide closed once is
            // skipped by later CheckAndOpenFeatureGuide calls.
            GuideFlagControl.SetVisited(guideId);

            if (onUIClose != null) onUIClose();

            G.taskScheduler.ReleaseTask(this);
        }

        #endregion
    }
}
