/*
 * Loads the quest top panel and maps its four buttons to four public callbacks, each of which
 * plays sound 1000 first. Open and Close pass the tween-end callback through to the component.
 * OnInitialize must run before Open or Close, since it creates the component they use.
 */
using UnityEngine;
using LANRIVEX;

public class QuestPlayStyleController : QuestListController.IStageSelectController
{
	public System.Action OnCreateForFreePlay = null;
    public System.Action OnFindRoom = null;
    public System.Action OnCreateForMultiRoom = null;
    public System.Action OnInputRoomCode = null;

    private UIManager m_UIManager = null;

    private QuestPlayStyleSelectConponent playStyleComponent = null;


    /// <summary>
    /// The sound plays even when no listener is set; the callback runs only if one is assigned.
    /// </summary>
    private void createForFreePlay()
    {
        PlayOKSE();
        if (OnCreateForFreePlay != null)
        {
            OnCreateForFreePlay();
        }
    }

    private void findRoom()
    {
        PlayOKSE();
        if (OnFindRoom != null)
        {
            OnFindRoom();
        }
    }

    private void createForMultiRoom()
    {
        PlayOKSE();
        if (OnCreateForMultiRoom != null)
        {
            OnCreateForMultiRoom();
        }
    }

    private void inputRoomCode()
    {
        PlayOKSE();
        if (OnInputRoomCode != null)
        {
            OnInputRoomCode();
        }
    }

    public void OnInitialize()
    {
		m_UIManager = new UIManager();
		ushort panelId = m_UIManager.addPanel("UI/Common/Component/pre_Pnl_Quest_Top");
		if (panelId == 0)
		{
			TriLogger.Log("pre_Pnl_Quest_Top load error");
			return;
		}

        // The component is added to the loaded panel's game object, and each of its four click
        // hooks is bound to the matching private handler above.
        playStyleComponent = m_UIManager.getTransform(panelId).gameObject.AddComponent<QuestPlayStyleSelectConponent>();
        playStyleComponent.OnClickCreateFreePlay = createForFreePlay;
        playStyleComponent.OnClickFindRoom = findRoom;
        playStyleComponent.OnClickCreateMultiRoom = createForMultiRoom;
        playStyleComponent.OnClickInputRoomCode = inputRoomCode;
    }

    public void OnRelease()
    {
        m_UIManager.cleanUp();
    }

	public void Open(System.Action onTweenEnd)
	{
        playStyleComponent.Open(onTweenEnd);
    }

    public void Close(System.Action onTweenEnd)
	{
        playStyleComponent.Close(onTweenEnd);
    }

	/// <summary>
	/// Uses the same sound id, 1000, that the other controllers play on selection clicks.
	/// </summary>
	private void PlayOKSE()
	{
		G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);
	}
}
