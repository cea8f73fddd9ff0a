/*
 * Runs the quest-to-training tutorial as a state machine over six messages, driven by tween
 * completions, taps on the full-screen panel, presses on a clip panel and a callback passed to
 * QuestTask. After a tapped first message and a background fade-in come four rounds, MESSAGE2 to
 * MESSAGE5, each showing a clip panel and a message. Pressing the clip sends a QuestTask message
 * carrying the action delegate, and invoking that delegate swaps in the next clip panel. The sixth
 * clip press closes everything. The fade-out then sends MessageID_PushStageStartForTutorial, marks
 * QUEST_TO_TRAINING visited and cleans up.
 */
using System;
using UnityEngine;

namespace LANRIVEX.TutorialPhase
{
    public class Tutorial_4_05 : LANRIVEX.Phase.PhaseBase,TutorialPhaseBase
    {
        private enum eSTATE : byte
        {
            MESSAGE1IN = 0,
            MESSAGE1WAIT,
            FADEIN,
            MESSAGE2IN,
            MESSAGE2WAIT,
            MESSAGE2OUT,
            MESSAGE3IN,
            MESSAGE3WAIT,
            MESSAGE3OUT,
            MESSAGE4IN,
            MESSAGE4WAIT,
            MESSAGE4OUT,
            MESSAGE5IN,
            MESSAGE5WAIT,
            MESSAGE5OUT,
            MESSAGE6IN,
            MESSAGE6WAIT,

            MESSAGEOUT,
            FADEOUT,

            END,
        }

        /// <summary>
        /// Handle of the current clip panel; at each MESSAGEnOUT step the previous panel is removed
        /// through it before it is replaced.
        /// </summary>
        private ushort m_uiclip;
        private ushort m_uimessage;
        private ushort m_uialltap;
        private ushort m_uibg;

        /// <summary>
        /// Current step; OnPlayTweenFinished, OnQuestTweenFinished, OnPushButton and
        /// OnClipPushButton each act only on the states they list.
        /// </summary>
        private eSTATE m_state;

        TutorialBgComponent bgComponent;
        TutorialMessageComponent messageComponent;
        TutorialClipComponent clipComponent;

        /// <summary>
        /// Delegate around OnQuestTweenFinished, built once in Awake and passed with each of the
        /// four QuestTask messages in OnClipPushButton.
        /// </summary>
        System.Action action;

        private UIManager uiManager;

        public void OnPlayTweenFinished()
        {
            // Shared handler for tween completions, also called directly from OnQuestTweenFinished
            // once that has moved the state to a MESSAGEnOUT value.
            switch (m_state)
            {
                case eSTATE.MESSAGE1IN:
                    m_state = eSTATE.MESSAGE1WAIT;
                    break;

                // The first clip panel appears only after the background's OPEN tween, and its own
                // OPEN completion then lands in MESSAGE2IN.
                case eSTATE.FADEIN:
                    m_uiclip = uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial-ClipModel_4_05_01");
                    clipComponent = uiManager.getGameObject(m_uiclip).AddComponent<TutorialClipComponent>();
                    clipComponent.SetAction(OnClipPushButton);
                    clipComponent.PlayTween(TutorialClipComponent.eAnimationType.OPEN, OnPlayTweenFinished);

                    m_state = eSTATE.MESSAGE2IN;
                    break;
                case eSTATE.MESSAGE2IN:
                    {
                        // The CHANGE tween has no callback, so the state moves to MESSAGE2WAIT
                        // right away and waits for a clip press.
                        messageComponent.SetMessage(524304, false);
                        messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.CHANGE);
                        m_state = eSTATE.MESSAGE2WAIT;
                    }
                    break;

                case eSTATE.MESSAGE2OUT:
                    {
                        // Removing the old panel before adding its successor keeps one clip panel
                        // at a time; m_uiclip and clipComponent are both reassigned, so later
                        // presses and tweens target the new panel.
                        uiManager.remove(m_uiclip);
                        m_uiclip = uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial-ClipModel_4_05_02");
                        clipComponent = uiManager.getGameObject(m_uiclip).AddComponent<TutorialClipComponent>();
                        clipComponent.SetAction(OnClipPushButton);
                        clipComponent.PlayTween(TutorialClipComponent.eAnimationType.OPEN, OnPlayTweenFinished);

                        m_state = eSTATE.MESSAGE3IN;
                    }
                    break;
                case eSTATE.MESSAGE3IN:
                    {
                        messageComponent.SetMessage(524305, false);
                        messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.CHANGE);

                        m_state = eSTATE.MESSAGE3WAIT;
                    }
                    break;

                case eSTATE.MESSAGE3OUT:
                    {
                        uiManager.remove(m_uiclip);
                        m_uiclip = uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial-ClipModel_4_05_03");
                        clipComponent = uiManager.getGameObject(m_uiclip).AddComponent<TutorialClipComponent>();
                        clipComponent.SetAction(OnClipPushButton);
                        clipComponent.PlayTween(TutorialClipComponent.eAnimationType.OPEN, OnPlayTweenFinished);

                        m_state = eSTATE.MESSAGE4IN;
                    }
                    break;
                case eSTATE.MESSAGE4IN:
                    {
                        // The message moves to TOP for this step only; MESSAGE5IN puts it back at
                        // BOTTOM, where MESSAGE6IN leaves it.
                        messageComponent.SetMessagePos(TutorialMessageComponent.eMessagePos.TOP);
                        messageComponent.SetMessage(524306, false);
                        messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.CHANGE);

                        m_state = eSTATE.MESSAGE4WAIT;
                    }
                    break;

                case eSTATE.MESSAGE4OUT:
                    {
                        uiManager.remove(m_uiclip);
                        m_uiclip = uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial-ClipModel_4_05_04");
                        clipComponent = uiManager.getGameObject(m_uiclip).AddComponent<TutorialClipComponent>();
                        clipComponent.SetAction(OnClipPushButton);
                        clipComponent.PlayTween(TutorialClipComponent.eAnimationType.OPEN, OnPlayTweenFinished);

                        m_state = eSTATE.MESSAGE5IN;
                    }
                    break;
                case eSTATE.MESSAGE5IN:
                    {
                        messageComponent.SetMessagePos(TutorialMessageComponent.eMessagePos.BOTTOM);
                        messageComponent.SetMessage(524307, false);
                        messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.CHANGE);

                        m_state = eSTATE.MESSAGE5WAIT;
                    }
                    break;


                case eSTATE.MESSAGE5OUT:
                    {
                        uiManager.remove(m_uiclip);
                        m_uiclip = uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial-ClipModel_4_05_05");
                        clipComponent = uiManager.getGameObject(m_uiclip).AddComponent<TutorialClipComponent>();
                        clipComponent.SetAction(OnClipPushButton);
                        clipComponent.PlayTween(TutorialClipComponent.eAnimationType.OPEN, OnPlayTweenFinished);

                        m_state = eSTATE.MESSAGE6IN;
                    }
                    break;
                case eSTATE.MESSAGE6IN:
                    {
                        messageComponent.SetMessage(524308, false);
                        messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.CHANGE);

                        m_state = eSTATE.MESSAGE6WAIT;
                    }
                    break;
                case eSTATE.MESSAGEOUT:
                    bgComponent.PlayTween(TutorialBgComponent.eAnimationType.CLOSE, OnPlayTweenFinished);
                    m_state = eSTATE.FADEOUT;
                    break;
                case eSTATE.FADEOUT:
                    {
                        // Runs once, after the background's CLOSE tween:
                        // MessageID_PushStageStartForTutorial goes to QuestTask with no payload,
                        // QUEST_TO_TRAINING is recorded and all panels created through uiManager
                        // are cleaned up.
                        G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.QuestTask, LANRIVEX.Task.QuestTask.MessageID_PushStageStartForTutorial, null);
                        G.TutorialFlagControl.SetVisited(G.eTUTORIALFLAG.QUEST_TO_TRAINING);
                        uiManager.cleanUp();
                        m_state = eSTATE.END;
                    }
                    break;
            }
        }

        /// <summary>
        /// Invoked through action; it moves MESSAGEnWAIT to MESSAGEnOUT and reuses the OUT branch
        /// of OnPlayTweenFinished, which swaps the clip panel. For example, in MESSAGE3WAIT it sets
        /// MESSAGE3OUT, and the call removes the 4_05_02 clip, opens 4_05_03 and sets MESSAGE4IN;
        /// any other state, MESSAGE6WAIT included, is ignored.
        /// </summary>
        public void OnQuestTweenFinished()
        {
            switch (m_state)
            {
                case eSTATE.MESSAGE2WAIT:
                    m_state = eSTATE.MESSAGE2OUT;
                    OnPlayTweenFinished();
                    break;
                case eSTATE.MESSAGE3WAIT:
                    m_state = eSTATE.MESSAGE3OUT;
                    OnPlayTweenFinished();
                    break;
                case eSTATE.MESSAGE4WAIT:
                    m_state = eSTATE.MESSAGE4OUT;
                    OnPlayTweenFinished();
                    break;
                case eSTATE.MESSAGE5WAIT:
                    m_state = eSTATE.MESSAGE5OUT;
                    OnPlayTweenFinished();
                    break;
            }    
        }

        public void OnPushButton()
        {
            switch (m_state)
            {
                // Only the first message's wait reacts to taps; every later step advances through
                // clip presses, tween completions or action.
                case eSTATE.MESSAGE1WAIT:
                    bgComponent.PlayTween(TutorialBgComponent.eAnimationType.OPEN, OnPlayTweenFinished);
                    m_state = eSTATE.FADEIN;
                    break;
            }
        }

        public void OnClipPushButton()
        {
            switch (m_state)
            {
                // The state stays at MESSAGE2WAIT and the CLOSE tween gets no callback, so the
                // step advances only when action is invoked; a second press before then closes the
                // clip again and sends the message again.
                case eSTATE.MESSAGE2WAIT:
                    clipComponent.PlayTween(TutorialClipComponent.eAnimationType.CLOSE);
                    G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.QuestTask, LANRIVEX.Task.QuestTask.MessageID_PushQuestSelectForTutorial, action);

                    break;
                // The same pattern holds for MESSAGE3WAIT to MESSAGE5WAIT, each sending a
                // different QuestTask message ID with the same action.
                case eSTATE.MESSAGE3WAIT:
                    clipComponent.PlayTween(TutorialClipComponent.eAnimationType.CLOSE);
                    G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.QuestTask, LANRIVEX.Task.QuestTask.MessageID_PushMatchingSelectForTutorial, action);

                    break;
                case eSTATE.MESSAGE4WAIT:
                    clipComponent.PlayTween(TutorialClipComponent.eAnimationType.CLOSE);
                    G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.QuestTask, LANRIVEX.Task.QuestTask.MessageID_PushAreaSelectForTutorial, action);

                    break;
                case eSTATE.MESSAGE5WAIT:
                    clipComponent.PlayTween(TutorialClipComponent.eAnimationType.CLOSE);
                    G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.QuestTask, LANRIVEX.Task.QuestTask.MessageID_PushStageSelectForTutorial, action);

                    break;
                // Last clip: unlike the four above, CLOSE gets OnPlayTweenFinished and the state
                // moves to MESSAGEOUT, so closing the clip leads into the background fade-out.
                case eSTATE.MESSAGE6WAIT:
                    clipComponent.PlayTween(TutorialClipComponent.eAnimationType.CLOSE, OnPlayTweenFinished);
                    m_state = eSTATE.MESSAGEOUT;
                    break;
            }
        }

        public void Awake()
        {
            uiManager = new UIManager();
            m_uialltap = uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial_tapAll");
            TutorialTapAllComponent tapAll=uiManager.getGameObject(m_uialltap).AddComponent<TutorialTapAllComponent>();
            tapAll.SetAction(OnPushButton);

            m_uibg = uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial_Black");
            bgComponent = uiManager.getGameObject(m_uibg).AddComponent<TutorialBgComponent>();

            m_uimessage = uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial_Message");
            messageComponent = uiManager.getGameObject(m_uimessage).AddComponent<TutorialMessageComponent>();
            messageComponent.SetMessagePos(TutorialMessageComponent.eMessagePos.BOTTOM);
            messageComponent.SetMessage(524303, true);
            messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.OPEN, OnPlayTweenFinished);

            // Created before any clip panel exists, so action is already set when OnClipPushButton
            // first passes it.
            action = new Action(OnQuestTweenFinished);

            // Set after the message's OPEN tween is started, so its completion is expected later
            // and is handled as MESSAGE1IN.
            m_state = eSTATE.MESSAGE1IN;
        }

        public void LateUpdate() { }
        /// <summary>
        /// Returns false in every state, END included.
        /// </summary>
        public bool IsFinished() { return false; }
    }
}
