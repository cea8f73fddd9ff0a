/*
 * Tutorial version of the character menu. It keeps the base behaviour and starts an auto-equip
 * tutorial phase controller after base initialization, advancing it each late update until it
 * reports finished. It handles two extra messages: one marks the auto-equip tutorial as visited
 * and goes to the quest task, the other opens an OK/cancel dialog with the equipment dialog text.
 */
using UnityEngine;

namespace LANRIVEX.Task
{
    public class TutorialCharacterMenuTask : CharacterMenuTask
    {
        public const ushort MessageID_GotoHome = 101;
        public const ushort MessageID_TutorialConfirmRecommendEquip = 102;

        private PhaseController phaseController;

        public TutorialCharacterMenuTask(LANRIVEX.Tables.eCLASS currentClass) : base(currentClass) { }

        public override void OnInitialize()
        {
            base.OnInitialize();

            phaseController = new PhaseController(ePHASETYPE.TUTORIAL_AUTOEQUIP);
            phaseController.Start();
        }

        public override void OnLateUpdate()
        {
            base.OnLateUpdate();

            // The phase controller is advanced only until it reports finished.
            if (!phaseController.IsFinished()) phaseController.LateUpdate();
        }

        public override object HandleMessage(Message message)
        {
            // Base handling runs first. These two IDs match none of the base IDs, so each message
            // is handled in one place only.
            base.HandleMessage(message);

            switch (message.ID)
            {
                case MessageID_GotoHome:
                    // The tutorial is recorded as visited before the task moves to the quest task.
                    G.TutorialFlagControl.SetVisited(G.eTUTORIALFLAG.AUTO_EQUIP);
                    G.taskScheduler.GotoQuestTask(this, null);
                    break;

                case MessageID_TutorialConfirmRecommendEquip:
                    CommonModalWindowData data = new CommonModalWindowData();
                    data.text = G.stringsParamHolder.Param<string>((uint)LANRIVEX.Tables.String.eID.CHARACTER_EQUIP_DIALOG, 1);

                    CommonModalWindowData.ButtonSetting yesButton = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.ok, () =>
                    {
                    });

                    CommonModalWindowData.ButtonSetting noButton = new CommonModalWindowData.ButtonSetting(CommonModalWindowData.eBUTTONCAPTION.cancel, () =>
                    {
                    });

                    // Cancel is passed first and OK second.
                    data.SetButton(noButton, yesButton);
                    CommonUITask.OpenModalDialog(data);
                    break;
            }
            return null;

        }

    }
}
