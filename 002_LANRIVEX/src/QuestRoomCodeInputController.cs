/*
 * Shows a room-code dialog. On OK, it plays a sound and starts a search controller with the
 * entered code and the FindStageInfo lookup. A room picked from the results closes the result view
 * and goes to OnRoomSelected. The search controller is created in OnInitialize and released in
 * OnRelease, together with the panel.
 */
using LANRIVEX;
using Api = LANRIVEX.Api;

public class QuestRoomCodeInputController : QuestListController.IStageSelectController
{
	private UIManager m_UIManager = null;

	private QuestRoomCodeInputComponent numberInputComponent = null;

    private QuestSearchedRoomResultController searchControl = null;

    public System.Action<Api.Room> OnRoomSelected = null;
    public System.Func<ushort, QuestListController.StageInfo> FindStageInfo = null;

    public void OnInitialize()
    {
        m_UIManager = new UIManager();
        ushort panelId = m_UIManager.addPanel("UI/Common/Component/pre_Pnl_RoomcodeDialog");
        if (panelId == 0)
        {
            TriLogger.Log("pre_Pnl_RoomcodeDialog load error");
            return;
        }

        numberInputComponent = m_UIManager.getTransform(panelId).gameObject.AddComponent<QuestRoomCodeInputComponent>();
        numberInputComponent.OnOk = OnCheckRoomCode;

        searchControl = new QuestSearchedRoomResultController();
        searchControl.OnInitialize();
        searchControl.OnRoomSelected = roomSelected;
        // Back from the results only closes the result view, leaving the code dialog open.
        searchControl.OnBack = () => { searchControl.Close(null); };
    }

	public void Open()
	{
        numberInputComponent.Setup(false);
        numberInputComponent.Open();
	}

	public void Close(System.Action onTweenEnd)
	{
        numberInputComponent.Close(onTweenEnd);
    }

    public void OnRelease()
    {
        m_UIManager.cleanUp();
        searchControl.OnRelease();
    }

    /// <summary>
    /// While the result view is active, back closes only that view and skips onMenuBack. Otherwise
    /// onMenuBack runs, so it must be non-null.
    /// </summary>
    public void OnBackToMenu(System.Action onMenuBack)
    {
        if (searchControl.IsActive)
        {
            searchControl.Close(null);
            return;
        }

        onMenuBack();
    }

    private void OnCheckRoomCode(string roomCode)
    {
        G.audioManager.PlaySE(1000, eSOUNDPRIORITY.SYSTEM_SE);
        // FindStageInfo is copied on every check, so a lookup assigned after OnInitialize still
        // reaches the search.
        searchControl.FindStageInfo = FindStageInfo;
        searchControl.Start(roomCode);
    }

    private void roomSelected(Api.Room room)
    {
        searchControl.Close(null);
        if (OnRoomSelected != null)
        {
            OnRoomSelected(room);
        }
    }
}
