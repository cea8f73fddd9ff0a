/*
 * Runs the quest-to-character tutorial as a state machine driven by three callbacks:
 * OnPlayTweenFinished for tween completions, OnPushButton for taps on the full-screen tap panel
 * and OnClipPushButton for presses on the clip panel. Each handler acts only in the states it
 * lists, so stray input is ignored. The path runs through two tapped messages, a background
 * fade-in, a clip panel with a third message, then a fade-out. At the end it messages QuestTask,
 * marks QUEST_TO_CHARACTER visited and cleans up the UI.
 */
namespace LANRIVEX.TutorialPhase
{
    public class Tutorial_4_01 : LANRIVEX.Phase.PhaseBase, TutorialPhaseBase
    {
        private enum eSTATE:byte
        {
            MESSAGE1IN = 0,
            MESSAGE1WAIT,

            MESSAGE2WAIT,

            FADEIN,
            MESSAGE3IN,
            MESSAGE3WAIT,
            MESSAGEOUT,
            FADEOUT,

            END,
        }

        /// <summary>
        /// Handles returned by uiManager.addPanel; getGameObject maps each one to its panel's
        /// GameObject.
        /// </summary>
        private ushort m_uiclip;
        private ushort m_uimessage;
        private ushort m_uialltap;
        private ushort m_uibg;

        /// <summary>
        /// Current step: every handler switches on it, and a tween started without a callback never
        /// advances it.
        /// </summary>
        private eSTATE m_state;

        TutorialBgComponent bgComponent;
        TutorialMessageComponent messageComponent;
        TutorialClipComponent clipComponent;

        private UIManager uiManager;


        public void OnPlayTweenFinished()
        {
            // Shared completion callback: the state set before a tween started tells which tween
            // has just finished.
            switch (m_state)
            {
                case eSTATE.MESSAGE1IN:
                    m_state = eSTATE.MESSAGE1WAIT;
                    break;

                case eSTATE.FADEIN:
                    // The clip panel is created only after the background has opened; its press
                    // handler and its OPEN completion both route back into this class.
                    m_uiclip = uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial-ClipModel_4_01_01");
                    clipComponent = uiManager.getGameObject(m_uiclip).AddComponent<TutorialClipComponent>();
                    clipComponent.SetAction(OnClipPushButton);
                    clipComponent.PlayTween(TutorialClipComponent.eAnimationType.OPEN, OnPlayTweenFinished);

                    // Set after PlayTween returns, so the clip's OPEN completion is expected later
                    // and is handled as MESSAGE3IN.
                    m_state = eSTATE.MESSAGE3IN;
                    break;
                case eSTATE.MESSAGE3IN:
                    messageComponent.SetMessage(524291, false);
                    // This tween has no callback, so the state moves to MESSAGE3WAIT at once and
                    // then waits for a clip press.
                    messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.CHANGE);

                    m_state = eSTATE.MESSAGE3WAIT;
                    break;

                case eSTATE.MESSAGEOUT:
                    bgComponent.PlayTween(TutorialBgComponent.eAnimationType.CLOSE, OnPlayTweenFinished);
                    m_state = eSTATE.FADEOUT;
                    break;
                case eSTATE.FADEOUT:
                    {
                        // Reached only after the background's CLOSE tween: QuestTask is sent
                        // 10005, the visit is recorded, then every panel created through uiManager
                        // is dropped.
                        G.taskScheduler.SendMessage(LANRIVEX.Task.TaskType.QuestTask, 10005, null);
                        G.TutorialFlagControl.SetVisited(G.eTUTORIALFLAG.QUEST_TO_CHARACTER);
                        uiManager.cleanUp();
                        m_state = eSTATE.END;
                    }
                    break;
            }
        }

        public void OnPushButton()
        {
            switch (m_state)
            {
                // Taps during MESSAGE1IN are ignored, so the first message must finish opening
                // before a tap moves on.
                case eSTATE.MESSAGE1WAIT:
                    messageComponent.SetMessage(524290, false);
                    messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.CHANGE);

                    m_state = eSTATE.MESSAGE2WAIT;
                    break;
                case eSTATE.MESSAGE2WAIT:
                    bgComponent.PlayTween(TutorialBgComponent.eAnimationType.OPEN, OnPlayTweenFinished);
                    m_state = eSTATE.FADEIN;
                    break;
            }
        }

        public void OnClipPushButton()
        {
            switch (m_state)
            {
                case eSTATE.MESSAGE3WAIT:
                    clipComponent.PlayTween(TutorialClipComponent.eAnimationType.CLOSE, OnPlayTweenFinished);
                    m_state = eSTATE.MESSAGEOUT;
                    break;
            }
        }

        public void Awake()
        {
            uiManager = new UIManager();
            m_uialltap = uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial_tapAll");
            TutorialTapAllComponent tapAll= uiManager.getGameObject(m_uialltap).AddComponent<TutorialTapAllComponent>();
            tapAll.SetAction(OnPushButton);

            m_uibg = uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial_Black");
            bgComponent = uiManager.getGameObject(m_uibg).AddComponent<TutorialBgComponent>();

            m_uimessage = uiManager.addPanel("UI/Tutorial/Component/pre_Pnl_Tutorial_Message");
            messageComponent = uiManager.getGameObject(m_uimessage).AddComponent<TutorialMessageComponent>();
            messageComponent.SetMessagePos(TutorialMessageComponent.eMessagePos.BOTTOM);
            messageComponent.SetMessage(524289, true);
            messageComponent.PlayTween(TutorialMessageLabelComponent.eAnimationType.OPEN, OnPlayTweenFinished);

            m_state = eSTATE.MESSAGE1IN;
        }

        public void LateUpdate() { }
        /// <summary>
        /// Returns false in every state, END included.
        /// </summary>
        public bool IsFinished() { return false; }
    }
}
