/*
 * Loads the room search menu panel and maps its three choices (all rooms, by stage, and roulette
 * matching) to three public callbacks, each after sound 1000. Handlers are wired before the
 * component's Setup runs, once, in OnInitialize. Open and Close pass the tween-end callback
 * through to the component.
 */
using UnityEngine;
using LANRIVEX;

public class QuestRoomSearchMenuController : QuestListController.IStageSelectController
{
    private UIManager m_UIManager = null;

    private QuestRoomSearchMenuComponent menuComponent = null;

    public System.Action OnSearchFromAllRoom = null;
    public System.Action OnSearchFromStageId = null;
    public System.Action OnSearchRouletteMatching = null;

    private void selectedAllRoom()
    {
        // The sound plays whether or not a listener is assigned.
        PlaySE(1000);
        if (OnSearchFromAllRoom != null)
        {
            OnSearchFromAllRoom();
        }
    }

    private void selectedStageId()
    {
        PlaySE(1000);
        if (OnSearchFromStageId != null)
        {
            OnSearchFromStageId();
        }
    }

    private void selectedRouletteMatching()
    {
        PlaySE(1000);
        if (OnSearchRouletteMatching != null)
        {
            OnSearchRouletteMatching();
        }
    }

    public void OnInitialize()
    {
        m_UIManager = new UIManager();

        ushort panelId = m_UIManager.addPanel("UI/Common/Component/pre_Pnl_RoomSearch");
        if (panelId == 0)
        {
            TriLogger.Log("pre_Pnl_RoomList load error");
            return;
        }
        menuComponent = m_UIManager.getTransform(panelId).gameObject.AddComponent<QuestRoomSearchMenuComponent>();
        menuComponent.OnSelectedAllRoom = selectedAllRoom;
        menuComponent.OnSelectedStageId = selectedStageId;
        menuComponent.OnSelectedRouletteMatching = selectedRouletteMatching;
        // Setup runs after all three click handlers are bound.
        menuComponent.Setup();
    }

    public void OnRelease()
    {
        m_UIManager.cleanUp();
    }

    public void Open(System.Action onTweenEnd)
    {
        menuComponent.Open(onTweenEnd);
    }

    public void Close(System.Action onTweenEnd)
    {
        menuComponent.Close(onTweenEnd);
    }

    private void PlaySE(ushort id)
    {
        G.audioManager.PlaySE(id, eSOUNDPRIORITY.SYSTEM_SE);
    }
}
