/*
 * Fetches the battle room list from the server, groups the rooms into one list of QuestRoomInfo
 * per difficulty, and shows the active difficulty's list in a tabbed panel. Open sets the starting
 * tab and the stage filter from the given stage info. Open and reload both re-request, and a
 * loading-UI handle blocks overlapping requests. Row actions open the reward and norm dialogs this
 * class owns. Choosing a room plays a sound and passes it to OnSeletedRoom.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX;
using Api = LANRIVEX.Api;
using Tables = LANRIVEX.Tables;
using Task = LANRIVEX.Task;

public class QuestRoomSelectController : QuestListController.IStageSelectController
{
    /// <summary>
    /// Pairs a server room with the stage info resolved for its stage id.
    /// </summary>
    public class QuestRoomInfo
    {
        public Api.Room Room = null;
        public QuestRoomInfo(QuestListController.StageInfo stageInfo, Api.Room room)
        {
            StageInfo = stageInfo;
            Room = room;
        }

        public QuestListController.StageInfo StageInfo { get; private set; }

        public string OwnerName
        {
            get
            {
                // The owner is the member whose FriendCode equals the room's OwnerFriendCode; with
                // no match the name is empty.
                Api.RoomMember member = Room.Members.Find((Api.RoomMember _member) => { return _member.FriendCode == Room.OwnerFriendCode; });
                if (member != null)
                {
                    return member.Name;
                }
                return string.Empty;
            }
        }

    }

	private UIManager m_UIManager = null;

	private ushort m_PnlQuestStageSelect = 0;

	private QuestRoomSelectComponent roomListComponent = null;

    /// <summary>
    /// 0 means no stage filter, and the request then sends a null stage id.
    /// </summary>
    private ushort targetStageId = 0;

    private Tables.eSTAGE_DIFFICULTY activeDifficulty;

	private QuestRewardDialogController rewardDialogControl = new QuestRewardDialogController();
	private QuestNormDialogController normDialogControl = new QuestNormDialogController();

	/// <summary>
	/// Nonzero while a room list request is pending; it holds the handle returned by
	/// LoadingUITask.Show and is needed to hide it.
	/// </summary>
	private byte loadingUIFlag = 0;
	/// <summary>
	/// Holds one list per difficulty; ClearRoomDatas creates every key and empties them before each
	/// refill.
	/// </summary>
	private Dictionary<Tables.eSTAGE_DIFFICULTY, List<QuestRoomInfo>> roomDatas = new Dictionary<Tables.eSTAGE_DIFFICULTY, List<QuestRoomInfo>>();

	/// <summary>
	/// Called for every room in a response, so it must be set before the first list arrives.
	/// </summary>
	public System.Func<ushort, QuestListController.StageInfo> GetStageInfo = null;

	public System.Action<Api.Room> OnSeletedRoom = null;

    private void selectedRoom(Api.Room room)
    {
        PlaySE(1000);
        if (OnSeletedRoom != null)
        {
            OnSeletedRoom(room);
        }
    }

    public void OnInitialize()
    {
		m_UIManager = new UIManager();

        m_PnlQuestStageSelect = m_UIManager.addPanel("UI/Common/Component/pre_Pnl_RoomList");
        if (m_PnlQuestStageSelect == 0)
        {
            TriLogger.Log("pre_Pnl_RoomList load error");
            return;
        }
        roomListComponent = m_UIManager.getTransform(m_PnlQuestStageSelect).gameObject.AddComponent<QuestRoomSelectComponent>();
		roomListComponent.OnSelectTab = switchTab;
		roomListComponent.OnSelectedRoom = selectedRoom;
		roomListComponent.OnOpenStageReward = openStageReward;
		roomListComponent.OnOpenNorm = openStageNorm;
        roomListComponent.OnReload = reload;

		rewardDialogControl.OnInitialize();
		normDialogControl.OnInitialize();
	}

    public void OnRelease()
    {
		rewardDialogControl.OnRelease();
		normDialogControl.OnRelease();
        m_UIManager.cleanUp();
    }

	public void Open(QuestListController.StageInfo info, System.Action onTweenEnd)
	{
        // With a stage, the list opens on that stage's difficulty, other tabs are locked, and the
        // request filters by its boss_stage_id. Without one, it opens on EASY with no filter.
        if (info != null)
        {
            activeDifficulty = info.Master.stage_difficulty;
            targetStageId = info.Master.boss_stage_id;
            roomListComponent.Setup(activeDifficulty);
            roomListComponent.LockOtherTab(activeDifficulty);
        }
        else
        {
            activeDifficulty = Tables.eSTAGE_DIFFICULTY.EASY;
            targetStageId = 0;
            roomListComponent.Setup(activeDifficulty);
        }
        roomListComponent.Open(onTweenEnd);

		// The panel opens first and is filled when the response arrives.
		UpdateRoomList();
    }

    public void Close(System.Action onTweenEnd)
    {
        roomListComponent.Close(onTweenEnd);
    }

    #region  mapData

	private void switchTab(Tables.eSTAGE_DIFFICULTY difficulty) 
	{
        PlaySE(1002);
        activeDifficulty = difficulty;
		// roomDatas is filled only after the first response; before then every tab shows an
		// empty list.
		if (!roomDatas.ContainsKey(activeDifficulty))
		{
			ClearRoomDatas();
		}
		// Every difficulty key exists at this point, so the indexer finds a list.
		roomListComponent.SwitchList(roomDatas[activeDifficulty]);
	}

	private void openStageReward(Tables.StageData stage)
	{
        PlaySE(1000);
        rewardDialogControl.Open(stage);
	}

	private void openStageNorm(QuestListController.StageInfo stage)
	{
        PlaySE(1000);
        normDialogControl.Open(stage);
	}
	#endregion
	
    private void reload()
    {
        PlaySE(1000);
        UpdateRoomList();
    }

	private void PlaySE(ushort id)
	{
		G.audioManager.PlaySE(id, eSOUNDPRIORITY.SYSTEM_SE);
	}

	#region サーバーリクエスト系

    private void UpdateRoomList()
    {
        RequestApiBattleRoomList();
    }

    private void OnUpdateRoomList(List<Api.Room> rooms) 
	{
		// All lists are rebuilt from scratch, so rooms from an earlier response never linger.
		ClearRoomDatas ();
		foreach (var room in rooms)
		{
            ushort stageId = (ushort)room.MasterStageId;
            Tables.StageData stage = Tables.StageData.Get(stageId);
            QuestListController.StageInfo stageInfo = GetStageInfo(stageId);
            // Rooms whose stage has no stage info are dropped.
            if (stageInfo == null) 
			{
				continue;
			}
			// The cap applies in server order before sorting. With 12 EASY rooms, the first 10
			// received are kept and then sorted.
			if (roomDatas [stage.stage_difficulty].Count < 10) 
			{
				roomDatas [stage.stage_difficulty].Add (new QuestRoomInfo (GetStageInfo (stageId), room));
			}
		}
		// Sorts every difficulty's list, not only the active one.
		foreach (Tables.eSTAGE_DIFFICULTY key in Enum.GetValues(typeof(Tables.eSTAGE_DIFFICULTY)))
		{
			roomDatas [key].Sort (SortByRoomMakeTime);
		}

        // Only the active tab is redrawn; other tabs show their new lists when switchTab selects
        // them.
        roomListComponent.SwitchList(roomDatas[activeDifficulty]);
	}

	private void ClearRoomDatas()
	{
		foreach (Tables.eSTAGE_DIFFICULTY key in Enum.GetValues(typeof(Tables.eSTAGE_DIFFICULTY)))
		{
			if (roomDatas.ContainsKey (key)) 
			{
				roomDatas [key].Clear ();
			}
			else 
			{
				roomDatas.Add (key, new List<QuestRoomInfo> ());
			}
		}
	}

    /// <summary>
    /// Sorts by descending ExpiresAt. With x at 100 and y at 200 the result is 100, so y comes
    /// first.
    /// </summary>
    private int SortByRoomMakeTime(QuestRoomInfo x, QuestRoomInfo y)
    {
		return y.Room.ExpiresAt - x.Room.ExpiresAt;
	}

    private void RequestApiBattleRoomList()
    {
        // While a request is pending, new ones are dropped, so reload taps during loading do
        // nothing.
        if (loadingUIFlag != 0)
        {
            return;
        }

        loadingUIFlag = Task.LoadingUITask.Show();
        Api.BattleRoomListRequest request = new Api.BattleRoomListRequest();
        if (targetStageId != 0)
        {
            // The ushort id is widened to int? to match the request field.
            request.MasterStageIdNullable = (int?)targetStageId;
        }
        else
        {
            request.MasterStageIdNullable = null;
        }
        // No room-code filter is applied; only the stage filter can narrow the list.
        request.RoomCodeNullable = null;
        Api.ApiBattleRoomList api = new Api.ApiBattleRoomList(request);
        api.Initialize(Tables.ApiErrorConfig.eSCREENID.PARTYFIND_LISTDISPLAY, ApiBattleRoomListComplete, ApiBattleRoomListError);
        WebRequestManager.WebRequest(api);
    }

    private void ApiBattleRoomListComplete(Api.ApiBase data)
    {
        Api.ApiBattleRoomList apiData = data as Api.ApiBattleRoomList;
        OnUpdateRoomList(apiData.ApiResponse.Value.Rooms);

        // The loading UI is hidden after the lists are updated, and resetting the flag lets the
        // next request through.
        Task.LoadingUITask.Hide(loadingUIFlag);
        loadingUIFlag = 0;
    }

    private void ApiBattleRoomListError(Api.ApiBase data, Tables.ApiErrorConfig.eACTION selecedAction)
    {
        // Errors also clear the flag, so reload works again after a failed request.
        Task.LoadingUITask.Hide(loadingUIFlag);
        loadingUIFlag = 0;
    }
	#endregion サーバーリクエスト系
}
