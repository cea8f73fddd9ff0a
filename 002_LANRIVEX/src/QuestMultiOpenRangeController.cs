/*
 * Loads the open-range panel, attaches a component to it, and turns its public and invite-only
 * clicks into a matching type passed to OnSelectOrder after sound 1000. OnInitialize must run
 * before Open or Close, because both call the component it creates.
 */
using UnityEngine;
using LANRIVEX;

public class QuestMultiOpenRangeController : QuestListController.IStageSelectController
{
	private UIManager m_UIManager = null;

    private QuestMultiOpenRangeComponent openRangeComponent = null;

	public System.Action OnCancel = null;
    public System.Action<QuestListController.eMATCHINGTYPE> OnSelectOrder = null;

    /// <summary>
    /// The choice is forwarded only when a listener is set; with none, the click only plays its
    /// sound.
    /// </summary>
    private void selectOrder(QuestListController.eMATCHINGTYPE matchingType)
    {
        if (OnSelectOrder != null)
        {
            OnSelectOrder(matchingType);
        }
    }

    public void OnInitialize()
    {
		m_UIManager = new UIManager();
		ushort panelId = m_UIManager.addPanel("UI/Common/Component/pre_Pnl_Quest_OpenRange");
		// A zero panel id is treated as a load failure, and the early return leaves
		// openRangeComponent null, so Open and Close have no component to call.
		if (panelId == 0)
		{
			TriLogger.Log("pre_Pnl_Quest_AreaSelect load error");
			return;
		}

        openRangeComponent = m_UIManager.getTransform (panelId).gameObject.AddComponent<QuestMultiOpenRangeComponent> ();
        openRangeComponent.OnClickPublic = ClickPublic;
        openRangeComponent.OnClickInvite = ClickInvite;
    }

	public void Open()
    {
        openRangeComponent.Open(null);
    }

    public void Close(System.Action onTweenEnd)
	{
        openRangeComponent.Close(onTweenEnd);
    }

    public void OnRelease()
    {
        m_UIManager.cleanUp();
    }

    private void ClickBack() 
	{
        G.audioManager.PlaySE(1001, eSOUNDPRIORITY.SYSTEM_SE);
		if (OnCancel != null)
		{
			OnCancel();
		}
    }

    private void ClickPublic()
    {
        G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);
        selectOrder(QuestListController.eMATCHINGTYPE.PUBLIC);
    }
    private void ClickInvite()
    {
        G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);
        selectOrder(QuestListController.eMATCHINGTYPE.INVITE_ONLY);
    }

}
