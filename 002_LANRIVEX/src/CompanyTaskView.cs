/*
 * Builds and drives the company screen's UI. One controller per tab state is created up front.
 * InitializeUI loads the top panel and gives each controller its subtree. After that, the panel's
 * TabState stream opens the selected controller and closes the rest. OnRelease clears the panels
 * and lets each controller clean up.
 */
using UnityEngine;
using System.Collections.Generic;
using LANRIVEX;
using LANRIVEX.Task;
using UniRx;
using LANRIVEX.Api;
using System;

// UI 制御に使用する
public class CompanyTaskView
{
	//gameobject
	private CompanyTopPanelComponent	topPanel;

	/// <summary>
	/// Tracks panels by the id that addPanel returns; remove frees one panel, and cleanUp runs on
	/// release.
	/// </summary>
	private UIManager uimanager = new UIManager();

	// 引き数は管理用対象キー 一旦知り合い機能無効中なのでこんな形
	private Dictionary<CompanyTaskModel.UIStateType, ICompanyUIController> uiControllers = new Dictionary<CompanyTaskModel.UIStateType, ICompanyUIController>();

	public CompanyTaskView()
	{
		// Dictionary.Add throws on a repeated key, so each state maps to exactly one controller.
		this.uiControllers.Add(CompanyTaskModel.UIStateType.Friend, new FriendListController());
		this.uiControllers.Add(CompanyTaskModel.UIStateType.Guild, new GuildUIController());
		this.uiControllers.Add(CompanyTaskModel.UIStateType.TeamHistory, new TeamHistoryUIController());
		this.uiControllers.Add(CompanyTaskModel.UIStateType.BlockList, new BlockListController());

	}

	public void InitializeUI()
	{
		var top = this.uimanager.addPanel(CompanyTopPanelComponent.TopPrefabPath);
		var topTransform = this.uimanager.getTransform(top);
		this.topPanel = topTransform.gameObject.AddComponent<CompanyTopPanelComponent>();
		G.taskScheduler.SendMessage(TaskType.FriendMessage, CompanyTask.MessageId_OpenFriendProfileUI, 2);

		// A controller is initialized only if its state was registered, so removing an entry from
		// the constructor skips its setup without error.
		if (this.uiControllers.ContainsKey(CompanyTaskModel.UIStateType.Friend))
		{
			this.uiControllers[CompanyTaskModel.UIStateType.Friend].Initialize(this.topPanel.FriendListGameObjectList.gameObject);
		}

		//チーム履歴
		if (this.uiControllers.ContainsKey(CompanyTaskModel.UIStateType.TeamHistory))
		{
			this.uiControllers[CompanyTaskModel.UIStateType.TeamHistory].Initialize(this.topPanel.TeamHistoryGameObjectList.gameObject);
		}

		//ブロックリスト
		if (this.uiControllers.ContainsKey(CompanyTaskModel.UIStateType.BlockList))
		{
			this.uiControllers[CompanyTaskModel.UIStateType.BlockList].Initialize(this.topPanel.BlockListGameObjectList.gameObject);
		}

		//Guild関連を一旦抜き出し
		if (this.uiControllers.ContainsKey(CompanyTaskModel.UIStateType.Guild))
		{
			this.uiControllers[CompanyTaskModel.UIStateType.Guild].Initialize(this.topPanel.GuildGameObjectList.gameObject);
		}

		// Each emitted state opens the controller with the same key and closes every other one.
		// For example, BlockList opens the block list, which starts its server refresh, while
		// Friend, Guild and TeamHistory close. AddTo ties the subscription's lifetime to the top
		// panel's GameObject.
		this.topPanel.TabState
              .Subscribe(state =>
              {
                  foreach (var c in this.uiControllers)
                  {
                      if (c.Key == state)
                      {
                          c.Value.Open();
                      }
                      else
                      {
                          c.Value.Close();
                      }
                  }
              }).AddTo(topPanel);
	}

	public void OpenUI()
	{
		this.topPanel.Open();
	}

	public void OnRelease()
	{
		this.uimanager.cleanUp();
		foreach (var controller in this.uiControllers)
		{
			controller.Value.OnClean();
		}
	}

	/// <summary>
	/// 他者のプロフィールを開く
	/// </summary>
	/// <param name="profile"></param>
	public void OpenOtherProfile(UserProfile profile)
	{
		var id = this.uimanager.addPanel("UI/Common/Component/pre_Pnl_OtherProfileDialog");
		var component = uimanager.getTransform(id).gameObject.AddComponent<OtherCharacterProfileComponent>();

		// The close callback removes the dialog panel by the id captured above.
		component.Open(profile, () => {
			this.uimanager.remove(id);
		});
	}
}
