/*
 * Looks up a room by its code and shows the first match in a result dialog. OnInitialize builds
 * the dialog and wires its decide and cancel handlers. Start marks the search active and sends the
 * room-list request. The reply goes to OnFindRoom, which either opens the dialog or shows a
 * message that ends in OnBack. IsActive and IsOpen record whether a search is live and whether the
 * dialog is showing, and Close reads them to decide whether to animate.
 */
using System.Collections.Generic;
using LANRIVEX;
using UnityEngine;

public class QuestSearchedRoomResultController : QuestListController.IStageSelectController
{

	private UIManager m_UIManager;

	private QuestRoomSearchResultComponent searchResultComponent;

	public System.Action<LANRIVEX.Api.Room> OnRoomSelected;
	public System.Action OnBack;
	/// <summary>
	/// Called with the first room's stage id; must be assigned before a non-empty result arrives.
	/// </summary>
	public System.Func<ushort, QuestListController.StageInfo> FindStageInfo;

	public void OnInitialize()
	{
		m_UIManager = new UIManager ();
		var panel = m_UIManager.addPanel ("UI/Common/Component/pre_Pnl_RoomSearchResultDialog");
		// A panel number of 0 means the prefab failed to load; searchResultComponent then stays
		// null.
		if (panel == 0) {
			TriLogger.Log ("pre_Pnl_RoomSearchResultDialog load error");
			return;
		}
		searchResultComponent = m_UIManager.getTransform (panel).gameObject.AddComponent<QuestRoomSearchResultComponent>();
		searchResultComponent.OnDecide = roomSelected;
		searchResultComponent.OnCancel = OnCancel;
	}

	public void Start(string roomCode)
	{
		IsActive = true;
		G.audioManager.PlaySE (1000,eSOUNDPRIORITY.SYSTEM_SE);
		RequestApiBattleRoomList (roomCode);
	}

	public void Close(System.Action onTweenEnd)
	{
		// The close animation runs only if the dialog actually opened; either way IsActive is
		// cleared and onTweenEnd is called.
		if (IsOpen) {
			searchResultComponent.Close (() => {
				IsOpen = false;
				IsActive = false;
				if (onTweenEnd != null) {
					onTweenEnd();
				}
			});
		} else {
			IsActive = false;
			if (onTweenEnd != null) {
				onTweenEnd();
			}
		}
	}

	public void OnRelease()
	{
		m_UIManager.cleanUp();
	}

	public bool IsActive { get; private set; }
	public bool IsOpen { get; private set; }

	/*----------------------------------------------------------------------
	 * private
	 * ----------------------------------------------------------------------*/
	private void OnFindRoom(List<LANRIVEX.Api.Room> rooms)
	{
		// This check runs before IsActive, so the not-found message shows even if Close was called
		// while the request was in flight.
		if (rooms == null || rooms.Count == 0) {
			G.ShowCommonDialogMessage(G.stringsParamHolder.Param<string>(86549),OnRoomNotFound);
			return;
		}

		// A result that arrives after Close is dropped.
		if (!IsActive) {
			return;
		}

		// Only the first room in the list is shown.
		var stageInfo = FindStageInfo ((ushort)rooms [0].MasterStageId);
		if (stageInfo == null) {
			// A room whose stage is unknown to FindStageInfo is handled like a room that was not
			// found.
			G.ShowCommonDialogMessage(G.stringsParamHolder.Param<string>(86550),OnRoomNotFound);
			return;
		}

		searchResultComponent.Setup (rooms[0], stageInfo);
		searchResultComponent.Open (() => {
			// IsOpen is set only once the open animation completes.
			IsOpen = true;
		});
	}
	private void OnCancel()
	{
		OnBack ();
	}
	private void OnRoomNotFound()
	{
		OnCancel ();
	}
	private void roomSelected(LANRIVEX.Api.Room room)
	{
		// Closes with no callback, so IsOpen and IsActive are left as they were.
		searchResultComponent.Close (null);
		if (OnRoomSelected != null) {
			OnRoomSelected (room);
		}
	}



	/*----------------------------------------------------------------------
	 * Web API
	 * ----------------------------------------------------------------------*/
	private void RequestApiBattleRoomList(string roomCode)
	{
		LANRIVEX.Api.BattleRoomListRequest param = new LANRIVEX.Api.BattleRoomListRequest ();
		// Searches by room code alone, with no stage filter.
		param.MasterStageIdNullable = null;
		param.RoomCodeNullable = roomCode;

		LANRIVEX.Api.ApiBattleRoomList request = new LANRIVEX.Api.ApiBattleRoomList (param);
		request.Initialize (LANRIVEX.Tables.ApiErrorConfig.eSCREENID.INPUT_PARTYCODE,
			BattleRoomListRequestComplete, BattleRoomListRequestError);
		WebRequestManager.WebRequest (request);
	}
	private void BattleRoomListRequestComplete (LANRIVEX.Api.ApiBase data)
	{
		var res = data as LANRIVEX.Api.ApiBattleRoomList;

		OnFindRoom (res.ApiResponse.Value.Rooms);
	}
	/// <summary>
	/// Every error, whatever action was chosen, ends as not found and returns through OnBack.
	/// </summary>
	private void BattleRoomListRequestError (LANRIVEX.Api.ApiBase data, LANRIVEX.Tables.ApiErrorConfig.eACTION selecedAction)
	{
		OnRoomNotFound ();
	}
}
