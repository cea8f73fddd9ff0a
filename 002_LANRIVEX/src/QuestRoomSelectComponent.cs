/*
 * Lists joinable rooms as reusable banners under difficulty tabs and reports the chosen room or a
 * reload request through callbacks. SetupByGameObjectData builds the tabs and buttons from named
 * children. InitializeAfterSetupGameObjectList then creates the scroll banner control that
 * SwitchList relies on. SwitchList runs a coroutine that refreshes the banner pool with the
 * current room list, and each banner reports its selection back through selectedRoom.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Tables;

public class QuestRoomSelectComponent : QuestStageListBaseComponent
{

	enum eANIMATION : byte
	{
		OPEN,
		CLOSE
	}

	private Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();

	/// <summary>
	/// 部屋を選んだ
	/// </summary>
	public Action<LANRIVEX.Api.Room> OnSelectedRoom;
    /// <summary>
    /// 再読み込み
    /// </summary>
    public Action OnReload;

    GameObject bannerPrefab;
	List<QuestRoomBannerComponent> banners = new List<QuestRoomBannerComponent>();



	/// <summary>
	/// Unwraps the room info so listeners receive only its Room.
	/// </summary>
	protected void selectedRoom(QuestRoomSelectController.QuestRoomInfo room)
	{
		if(OnSelectedRoom != null) {
			OnSelectedRoom(room.Room);
		}

	}

    void clickReload()
    {
        if( OnReload != null ){
            OnReload();
        }
    }


	/// <summary>
	/// Only button3 is wired, to reload; button0 to button2 are hidden.
	/// </summary>
	void SetupButtons(Art_GameObjectList objlist)
	{
		UIButton reload = objlist.FindByName( "button3").GetComponent<UIButton>();
		EventDelegate.Add( reload.onClick, clickReload );

		objlist.FindByName( "button0" ).SetActive( false );
		objlist.FindByName( "button1" ).SetActive( false );
		objlist.FindByName( "button2" ).SetActive( false );

	}

	void SetupTabs(Art_GameObjectList objlist)
	{
		int i = 0;
		// Enum.GetValues returns values sorted by numeric value. The counter pairs the first with
		// list0, the second with list1 and so on, so the object list needs one listN per
		// difficulty.
		foreach(eSTAGE_DIFFICULTY t in System.Enum.GetValues (typeof(eSTAGE_DIFFICULTY))) {
			var tabRootObjList = objlist.FindByName("list" + i).GetComponent<Art_GameObjectList>();
			this.AddTab(t, objlist.FindByName("list" + i), tabRootObjList.FindByName("unlock0") );
			i++;
		}
	}


	//============================================================

	protected override void SetupByGameObjectData (GameObjectData obj)
	{
		switch (obj.name) 
		{
		case "text0":
			obj.obj.GetComponent<UILabel>().text = LANRIVEX.Tables.String.ConvertString(86558);
			break;

		case "list0":
			this.SetupButtons(obj.obj.GetComponent<Art_GameObjectList>());
			break;

		case "tween0":
			anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;

		case "tween1":
			anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;

		case "list1":
			this.SetupTabs(obj.obj.GetComponent<Art_GameObjectList>());
			break;
		
		}
	}


	protected override void InitializeAfterSetupGameObjectList ()
	{
		var objlist = CurrentGameObjectList;
		this.bannerControl = new UIScrollBannerControl(objlist.FindByName("node0"), objlist.FindByName("scrollview"));

	}

	QuestRoomBannerComponent Generate()
	{
		// The prefab is loaded on the first call only and reused by later calls.
		if (bannerPrefab == null) {
			bannerPrefab = QuestRoomBannerComponent.LoadBannerPrefab();
		}
	    var banner = ((GameObject)GameObject.Instantiate(bannerPrefab)).AddComponent<QuestRoomBannerComponent>();
	    banner.OnSelectBanner = selectedRoom;
		banner.OnOpenReward = stageReward;
		banner.OnOpenNormList = openNorm;
		return banner;
	}


	public void Setup(eSTAGE_DIFFICULTY firstDifficulty)
	{
		this.SetDefaultTab(firstDifficulty);
	}

	/// <summary>
	/// Every tab except unlockDifficulty receives true.
	/// </summary>
	public void LockOtherTab(eSTAGE_DIFFICULTY unlockDifficulty)
	{
		foreach(eSTAGE_DIFFICULTY s in System.Enum.GetValues(typeof(eSTAGE_DIFFICULTY))) {
			this.LockTab(s, s != unlockDifficulty);
		}
	}


	void SetupTabs(QuestListController.AreaInfo areaInfo)
	{
		foreach(eSTAGE_DIFFICULTY s in System.Enum.GetValues(typeof(eSTAGE_DIFFICULTY))) {
			this.LockTab(s, areaInfo.State[s] == QuestListController.ePROGRESS_STATE.LOCKED);
		}

	}


	//============================================================
	public void Open(Action onTweenEnd)
	{
		anim[eANIMATION.OPEN].Play(onTweenEnd);
	}

	public void Close(Action onTweenEnd)
	{
		anim[eANIMATION.CLOSE].Play(onTweenEnd);
	}


	public void SwitchList(List<QuestRoomSelectController.QuestRoomInfo> activeRoomList)
	{
		StartCoroutine(this.bannerControl.UpdateBanner((tr) => BannerRefresh(tr, activeRoomList), 0) );
	}


	/// <summary>
	/// Grows the pool but never shrinks it. With 7 rooms and 5 banners, banners 0-4 are reused and
	/// two are generated. With 3 rooms and 5 banners, banners 0-2 are set up and 3-4 are cleared
	/// but kept for later.
	/// </summary>
	void BannerRefresh(Transform bannerRootTr, List<QuestRoomSelectController.QuestRoomInfo> activeStageList)
	{
		for (int i = 0; i < activeStageList.Count; i++) {
			QuestRoomBannerComponent c;
			if (i < banners.Count) {
				c = banners[i];
			} else {
				c = Generate();
			    c.transform.SetParentAndReset(bannerRootTr);
				banners.Add(c);

			}
			c.Setup(activeStageList[i]);

		}
		if (activeStageList.Count < banners.Count) {
			for (int i = activeStageList.Count; i < banners.Count; i++) {
				banners[i].Clear();
			}
		}

	}


	/// <summary>
	/// Returns the number of entries whose IsLock is false, e.g. 4 stages with 1 locked gives 3.
	/// </summary>
	int GetActiveBannerIndex( List<QuestListController.StageInfo> activeStageList)
	{
		int unlockStageCount = 0;
		activeStageList.ForEach((info) => { if (!info.IsLock) { unlockStageCount++; } });
		return unlockStageCount;
	}


}
