/*
 * Starts the post-battle tutorial phases when the player enters the quest room. If either
 * QUEST_TO_CHARACTER or AUTO_EQUIP is unvisited, it runs the base initialization and starts the
 * character tutorial phase right away. If both are visited but QUEST_TO_TRAINING is not, a
 * coroutine first plays a scenario, then initializes and starts the training phase. In any other
 * case the base OnInitialize is not called here. OnLateUpdate drives whichever phase exists until
 * it finishes, and message 10005 opens the tutorial character menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LANRIVEX.Task
{
	public class TutorialQuestTask : QuestTask
	{
        public const ushort MessageID_PushFooterCharacterForTutorial = 10005;

        private PhaseController phaseController;

        public TutorialQuestTask(EntryArgs args = null) : base(args)
        {
        }


		public override void OnInitialize()
		{
            if (!G.TutorialFlagControl.IsVisited(G.eTUTORIALFLAG.QUEST_TO_CHARACTER) || !G.TutorialFlagControl.IsVisited(G.eTUTORIALFLAG.AUTO_EQUIP))
            {
                base.OnInitialize();

                //  戦闘後にクエスト部屋に移動した時にチュートリアルをスタートする.
                phaseController = new PhaseController(ePHASETYPE.TUTORIAL_QUEST_TO_CHARACTER);
                phaseController.Start();
            }
            else if (G.TutorialFlagControl.IsVisited(G.eTUTORIALFLAG.QUEST_TO_CHARACTER) && G.TutorialFlagControl.IsVisited(G.eTUTORIALFLAG.AUTO_EQUIP) && !G.TutorialFlagControl.IsVisited(G.eTUTORIALFLAG.QUEST_TO_TRAINING))
            {
                // This runs on G.dataloadManager's coroutine runner, so the base initialization
                // and the training phase only happen once the scenario coroutine completes.
                G.dataloadManager.StartCoroutine(TutorialScenario());
            }
        }

        IEnumerator TutorialScenario()
        {
            // The scenario must finish playing before the quest task initializes, which keeps the
            // training tutorial from starting under it.
            yield return G.dataloadManager.StartCoroutine(PlayFirstWinScenarioToTaskStart(0, 2));

            base.OnInitialize();

            //  戦闘後にクエスト部屋に移動した時にチュートリアルをスタートする.
            phaseController = new PhaseController(ePHASETYPE.TUTORIAL_QUEST_TO_TRAINING);
            phaseController.Start();
        }

        public override void OnLateUpdate()
        {
            base.OnLateUpdate();

            // phaseController is still null when neither branch of OnInitialize ran, or while
            // TutorialScenario is waiting, so the null check is needed every frame.
            if (phaseController != null && !phaseController.IsFinished())
            {
                phaseController.LateUpdate();
            }
        }

        public override object HandleMessage(Message message)
        {
            base.HandleMessage(message);

            switch (message.ID)
            {
                case MessageID_PushFooterCharacterForTutorial:
                    // Loads the tutorial character menu for the player's leader job code, passing
                    // this task into the load setting.
                    LoadTaskManager.Load(new LoadTask.LoadSetting(this, new TutorialCharacterMenuTask(G.UserInfo.leaderJobCode)));
                    break;
            }
            return null;
        }
    }
}
