/*
 * Loads the norm dialog panel hidden and, on Open, fills it from either a regular or an arena
 * stage info before showing it. The dialog's own close button plays sound 1001 and closes it with
 * no tween callback. OnInitialize must run before Open.
 */
using UnityEngine;
using LANRIVEX;

public class QuestNormDialogController : QuestListController.IStageSelectController
{
	private UIManager m_UIManager = null;

    private QuestNormDialogComponent normDialogComponent = null;

    public void OnInitialize()
    {
		m_UIManager = new UIManager();
		ushort panelId = m_UIManager.addPanel("UI/Common/Component/pre_Pnl_NormaDialog");
		if (panelId == 0)
		{
			TriLogger.Log("pre_Pnl_NormaDialog load error");
			return;
		}
        normDialogComponent = m_UIManager.getTransform(panelId).gameObject.AddComponent<QuestNormDialogComponent>();
        normDialogComponent.OnClose = close;
		// The panel is hidden right after loading, so it stays invisible until Open shows it.
		m_UIManager.setActive(panelId, false);
	}

    public void OnRelease()
    {
		// The null check lets OnRelease run even when OnInitialize never ran.
		if (m_UIManager != null)
		{
			m_UIManager.cleanUp();
		}
	}

    public void Open(QuestListController.StageInfo stage)
	{
        normDialogComponent.Setup(stage);
        normDialogComponent.Open(null);
    }
	public void Open(QuestListController.ArenaStageInfo stage)
	{
		normDialogComponent.Setup(stage);
		normDialogComponent.Open(null);
	}

	public void Close(System.Action onTweenEnd)
	{
        normDialogComponent.Close(onTweenEnd);
    }

    private void close()
    {
        G.audioManager.PlaySE(1001, eSOUNDPRIORITY.SYSTEM_SE);
        Close(null);
    }
}
