/*
 * Builds and drives the friend screen: the main friend list plus two extra panels created through
 * a UIManager. One panel searches users by name or friend code, and the other manages received and
 * sent requests. Initialize must run before Open, because it attaches the view components and
 * subscribes them to three reactive lists held by G.FriendModel: current friends, requests
 * awaiting approval and requests sent. After that, any change to those lists redraws the views.
 * Open fetches the three lists one after another and then shows the node, while button handlers
 * forward requests, accepts, rejects and cancellations to G.FriendModel and show a result dialog
 * in its callback.
 */
using LANRIVEX;
using LANRIVEX.Api;
using LANRIVEX.Model;
using LANRIVEX.Task;
using System;
using System.Collections.Generic;
using UniLinq;
using UniRx;
using UnityEngine;

using Random = UnityEngine.Random;

public class FriendListController : ICompanyUIController
{
    /// <summary>
    /// Root object passed to Initialize; the list component is attached to it and Open/Close toggle
    /// its active state.
    /// </summary>
    private GameObject nodeObject;
    /// <summary>
    /// Owns the search and request-management panels; OnClean releases them through cleanUp.
    /// </summary>
    private UIManager uimanager;
    public FriendListComponent FriendListView;
    private SearchFriendPanelComponent searchFriendPanel;
    private SearchFriendCodeTabViewComponent searchFriendCodePanel;
    private ManageFriendRequestPanelComponent manageFriendRequestPanel;

    /// <summary>
    /// Shortcut to the model's shared reactive list; assigning Value here notifies every subscriber
    /// set up in Initialize.
    /// </summary>
    private ReactiveProperty<List<Friend>> currentFriendList
    {
        get { return G.FriendModel.CurrentFriends; }
    }
    
    private ReactiveProperty<List<Friend>> approvalFriendList
    {
        get { return G.FriendModel.ApprovalFriends; }
    }
        
    private ReactiveProperty<List<Friend>> applyingFriendList
    {
        get { return G.FriendModel.ApplyingFriends; }
    }

    public FriendListController()
    {
        uimanager = new UIManager();
    }

    /// <summary>
    /// The order matters: both panels must exist before the current-list subscription, because
    /// Subscribe on a ReactiveProperty delivers the current value at once and that handler writes
    /// into both panels.
    /// </summary>
    public void Initialize(GameObject node)
    {
        nodeObject = node;

        // UIパーツを初期化
        FriendListView = nodeObject.AddComponent<FriendListComponent>();

        // 検索画面を初期化
        ushort panel_id = uimanager.addPanel(SearchFriendPanelComponent.PrefabPath);
        // The panel is created from its prefab, looked up by the returned id, and gets its
        // component added at runtime.
        searchFriendPanel = uimanager.getTransform(panel_id).gameObject.AddComponent<SearchFriendPanelComponent>();
        InitializeSearchNameTabView();
        InitializeSearchFriendCodeTabView();

        // 申請管理画面を初期化
        InitializeManageFriendRequestUI();

        // 一覧の更新
        currentFriendList
            .Subscribe(list =>
            {
                // A null list, meaning nothing loaded yet, leaves the views and counts as they
                // are.
                if (list != null)
                {
                    FriendListView.UpdateFriendList(list);
                }

                if (list != null)
                {
                    // Both panels show the same friend count, next to the limit text set at the
                    // end of Initialize.
                    manageFriendRequestPanel.CurrentFriendCount.text = list.Count.ToString();
                    searchFriendPanel.CurrentFriendCount.text = list.Count.ToString();
                }

            })
            .AddTo(FriendListView);

        // フレンドコードの検索画面でフレンドコード表示とコピーボタン設定
        searchFriendPanel.SearchFriendCodeView.CoppyMyFriendCodeButton.ClickAsObservable()
            .Subscribe(_ =>
            {
                // Copies the player's own friend code so it can be pasted elsewhere.
                UniClipboard.SetText(G.UserInfo.FriendCode);
            })
            .AddTo(searchFriendPanel);

        // 既存のフレンドの申請管理で持てる最大数
        searchFriendPanel.LimitFriendCount.text = Constants.FRIENDSHIP_MAXIMUM.ToString();
        // Both panels show FRIENDSHIP_MAXIMUM as the limit, which is the same bound used when
        // accepting requests.
        manageFriendRequestPanel.LimitFriendCount.text = Constants.FRIENDSHIP_MAXIMUM.ToString();
    }

    /// <summary>
    /// Wires the name-search tab: an empty input shows a dialog instead of calling the search API,
    /// and otherwise the results go through UpdateSearchResult.
    /// </summary>
    private void InitializeSearchNameTabView()
    {
        // 検索ボタン設定
        searchFriendPanel.SearchNameTabView.SearchButton
            .ClickAsObservable()
            .Subscribe(_ =>
            {
                if(string.IsNullOrEmpty(searchFriendPanel.SearchNameTabView.SearchNameInput.value))
                {
                    CommonUITask.ShowOkDialog(G.stringsParamHolder.Param<string>(66248, 1));
                }
                else
                {
                    // 検索API発行
                    G.FriendModel.SearchFriendsByName(searchFriendPanel.SearchNameTabView.SearchNameInput.value, friends =>
                    {
                        // バナー生成と更新
                        UpdateSearchResult(searchFriendPanel.SearchNameTabView, friends);
                    });
                }
            })
            .AddTo(searchFriendPanel.SearchNameTabView);
        // Send-request taps on a name-search result go to OnSendFriendRequestButton, which passes
        // no completion callback.
        searchFriendPanel.SearchNameTabView.OnFriendRequest = OnSendFriendRequestButton;

        // 申請済み未承認のリスト更新
        applyingFriendList
             .Subscribe(list =>
             {
                 // Redraws the already shown search results whenever the sent-request list
                 // changes; nothing happens until a search has filled SearchedFriendList.
                 if (list != null && searchFriendPanel.SearchNameTabView.SearchedFriendList != null)
                 {
                     searchFriendPanel.SearchNameTabView.UpdateUI(searchFriendPanel.SearchNameTabView.SearchedFriendList, list);
                 }
             })
             .AddTo(searchFriendPanel.SearchNameTabView);
    }

    /// <summary>
    /// Same flow as the name tab, but searching by friend code with its own empty-input message.
    /// </summary>
    private void InitializeSearchFriendCodeTabView()
    {
        // 検索ボタン設定
        searchFriendPanel.SearchFriendCodeView.SearchButton
            .ClickAsObservable()
            .Subscribe(_ =>
            {
                if (string.IsNullOrEmpty(searchFriendPanel.SearchFriendCodeView.SearchNameInput.value))
                {
                    CommonUITask.ShowOkDialog(G.stringsParamHolder.Param<string>(66249, 1));
                }
                else
                {
                    // 検索API発行
                    G.FriendModel.SearchFriendsByFriendCode(searchFriendPanel.SearchFriendCodeView.SearchNameInput.value, friends =>
                    {
                        // バナー生成と更新
                        UpdateSearchResult(searchFriendPanel.SearchFriendCodeView, friends);
                    });
                }
            })
            .AddTo(searchFriendPanel.SearchFriendCodeView);
        // Sends the request with no completion callback, in the same way as the name tab.
        searchFriendPanel.SearchFriendCodeView.OnFriendRequest = (friend =>
       {
           this.SendFriendRequest(friend, null);
       });

        // 申請済み未承認のリスト更新
        applyingFriendList
            .Subscribe(list =>
            {
                if (list != null && searchFriendPanel.SearchFriendCodeView.SearchedFriendList != null)
                {
                    searchFriendPanel.SearchFriendCodeView.UpdateUI(searchFriendPanel.SearchFriendCodeView.SearchedFriendList, list);
                }
            })
            .AddTo(searchFriendPanel.SearchNameTabView);
    }

    /// <summary>
    /// Creates the request-management panel and connects its two tabs, approval and applying, to
    /// the model's lists and to the handlers below.
    /// </summary>
    private void InitializeManageFriendRequestUI()
    {
        // 画面を初期化
        ushort panel_id = uimanager.addPanel(ManageFriendRequestPanelComponent.PrefabPath);
        manageFriendRequestPanel = uimanager.getTransform(panel_id).gameObject.AddComponent<ManageFriendRequestPanelComponent>();

        // フレンド一覧表示バナーのボタン設定
        manageFriendRequestPanel.ApprovalTabView.FriendBannerList.OnBannerButton = OnApprovalBannerButton;
        manageFriendRequestPanel.ApplyingTabView.FriendBannerList.OnBannerButton = OnApplyingBannerButton;

        // 一括申請取消し
        manageFriendRequestPanel.ApplyingTabView.AllWithdrawButton.ClickAsObservable()
            .Subscribe(_ => OnAllWithdrawButton())
            .AddTo(manageFriendRequestPanel.ApplyingTabView);

        // フレンド検索表示ボタン
        FriendListView.OpenSearchFriendButton.ClickAsObservable()
            .Where(x => !manageFriendRequestPanel.IsOpened && !searchFriendPanel.IsOpened)
            .Subscribe(_ => searchFriendPanel.Open())
            .AddTo(FriendListView);

        // フレンド申請管理表示ボタン
        FriendListView.OpenManageFriendRequestButton.ClickAsObservable()
            .Where(x => !manageFriendRequestPanel.IsOpened && !searchFriendPanel.IsOpened)
            .Subscribe(_ => manageFriendRequestPanel.Open())
            .AddTo(FriendListView);

        // 承認待ちリスト更新
        approvalFriendList
            .Subscribe(list =>
            {
                // The alert icon is hidden with alpha 0 when the list is null or empty, and shown
                // fully once at least one request waits.
                FriendListView.ApprovalAlertIcon.alpha = list == null || list.Count <= 0 ? 0.0f : 1.0f;

                if (list != null)
                {
                    manageFriendRequestPanel.ApprovalTabView.Show(list);
                }
            })
            .AddTo(FriendListView);

        // 申請済みリスト更新
        applyingFriendList
            .Subscribe(list =>
            {
                // Skips null lists, which occur before the first fetch completes.
                if (list != null && manageFriendRequestPanel.ApplyingTabView != null)
                {
                    manageFriendRequestPanel.ApplyingTabView.Show(list);
                }
            })
            .AddTo(FriendListView);

        // 承認ボタン
        manageFriendRequestPanel.ApprovalTabView.AllApprovalButton.ClickAsObservable()
           .Subscribe(_ => ApprovalAll())
           .AddTo(manageFriendRequestPanel.ApprovalTabView);
    }

    /// <summary>
    /// 自分以外をフィルターして5件より多いなら制限のUIを出す
    /// </summary>
    private void UpdateSearchResult(SearchFriendBannerListComponent searchFriendList, List<Friend> friends)
    {
        // 自分がいたらフィルターしていく
        var others = friends.Where(friend => friend.FriendCode != G.UserInfo.FriendCode).ToList();
        // フレンド0の場合は
        if (others.Count == 0)
        {
            // Your own entry is removed by friend code first, so a search that finds only you
            // counts as zero results. Zero shows a not-found message, and more than five shows a
            // limit message; for example, seven others gives the dialog and all seven are still
            // passed to UpdateUI.
            CommonUITask.ShowOkDialog(G.stringsParamHolder.Param<string>(393927, 1));
        }
        else if (others.Count > 5)
        {
            CommonUITask.ShowOkDialog(G.stringsParamHolder.Param<string>(393926, 1));
        }
        // Passes the model's current sent-request list alongside the results.
        searchFriendList.UpdateUI(others, G.FriendModel.ApplyingFriends.Value);
    }

    /// <summary>
    /// The requests run strictly in sequence, each started in the previous one's callback: approval
    /// list, then applying list, then current friends. The loading indicator shown first is hidden
    /// only after the last reply, under the same nodeObject check that activates the screen.
    /// </summary>
    public void Open()
    {
        byte loadingUI = LoadingUITask.Show();
        G.FriendModel.UpdateApprovalFriends(approval =>
        {
            // manageFriendRequestPanel is null until Initialize has run.
            if (manageFriendRequestPanel != null)
            {
                manageFriendRequestPanel.ApprovalTabView.SetData(approval);
            }

            G.FriendModel.UpdateApplyingFriends(applying =>
            {
                if (manageFriendRequestPanel != null)
                {
                    manageFriendRequestPanel.ApplyingTabView.SetData(applying);
                }

                G.FriendModel.UpdateCurrentFriends(friends =>
                {
                    OnCompleteFriendList(friends);

                    if (nodeObject != null)
                    {
                        nodeObject.SetActive(true);
                        LoadingUITask.Hide(loadingUI);
                    }
                });
            });
        });
    }

    public void Close()
    {
        // Only deactivates the node; subscriptions and panels stay alive until OnClean.
        nodeObject.SetActive(false);
    }

    public void UpdateUI()
    {
    }

    public void OnCompleteFriendList(List<Friend> friends)
    {
        // Setting Value notifies the subscription from Initialize, which also updates the counts.
        // ReactiveProperty skips notification when the same value is assigned again, so the direct
        // call after it makes sure the list redraws anyway.
        currentFriendList.Value = friends;
        FriendListView.UpdateFriendList(friends);
    }

    public void OnClean()
    {
        // Releases every panel added through uimanager.
        uimanager.cleanUp();
    }

    private void OnSendFriendRequestButton(Friend friend)
    {
        this.SendFriendRequest(friend, null);
    }

    /// <summary>
    /// Only the withdraw button is handled; other button types are ignored.
    /// </summary>
    public void OnApplyingBannerButton(OperationFriendBannerListUIComponent.ButtonType type, Friend friend)
    {
        if (type == OperationFriendBannerListUIComponent.ButtonType.WithdrawButton)
        {
            G.FriendModel.CancelFriendRequest(friend.FriendCode, () =>
            {
                CommonModalWindowData modalData = new CommonModalWindowData();
                modalData.text = G.stringsParamHolder.Param<string>(393920, 1);
                CommonUITask.OpenModalDialog(modalData);

            });
        }
    }

    public void OnApprovalBannerButton(OperationFriendBannerListUIComponent.ButtonType type, Friend friend)
    {
        if (type == OperationFriendBannerListUIComponent.ButtonType.ApprovalButton)
        {
            // 承認時はフレンド上限チェック
            if(currentFriendList.Value.Count < Constants.FRIENDSHIP_MAXIMUM)
            {
                this.SendFriendAccept(friend, () => {
                    CommonModalWindowData modalData = new CommonModalWindowData();
                    modalData.text = G.stringsParamHolder.Param<string>(393917, 1);
                    CommonUITask.OpenModalDialog(modalData);
                });
            }
            else
            {
                CommonModalWindowData modalData = new CommonModalWindowData();
                modalData.text = G.stringsParamHolder.Param<string>(393918, 1);
                CommonUITask.OpenModalDialog(modalData);
            }
        }
        else if (type == OperationFriendBannerListUIComponent.ButtonType.RejectButton)
        {
            // Rejects by friend code and shows the result message only after the model's callback.
            G.FriendModel.RejectFriendRequest(friend.FriendCode, () =>
            {
                CommonModalWindowData modalData = new CommonModalWindowData();
                modalData.text = G.stringsParamHolder.Param<string>(393919, 1);
                CommonUITask.OpenModalDialog(modalData);
            });
        }
    }

    // 承認ボタン
    private void ApprovalAll()
    {
        // An empty approval list shows the same message as a full friend list, and nothing is
        // sent.
        if (G.FriendModel.ApprovalFriends.Value.Count == 0 || G.FriendModel.HasFreeSpaceFriendList() == false)
        {
            CommonModalWindowData modalData = new CommonModalWindowData();
            modalData.text = G.stringsParamHolder.Param<string>(393918, 1);
            CommonUITask.OpenModalDialog(modalData);
            return;
        }

        // フレンドリストに空きがあるか計算して、フレンドリストに空きぶんの承認を送る。
        var freeMax = Constants.FRIENDSHIP_MAXIMUM - currentFriendList.Value.Count;
        // Only as many requests as fit are accepted. With a limit of 50, 47 friends and 5 waiting,
        // freeMax is 3 and approvalCount is 3; with only 2 waiting, approvalCount is 2.
        var approvalCount = G.FriendModel.ApprovalFriends.Value.Count >= freeMax ? freeMax : G.FriendModel.ApprovalFriends.Value.Count;
        // Takes the first approvalCount entries in the approval list's order as a new list.
        var approvalFriends = G.FriendModel.ApprovalFriends.Value.GetRange(0, approvalCount);

        // 承認できるフレンドが0なら。
        if (approvalCount > 0)
        {
            SendFriendsAccept(approvalFriends, () =>
                {
                    CommonModalWindowData modalData = new CommonModalWindowData();
                    modalData.text = G.stringsParamHolder.Param<string>(393917, 1);
                    CommonUITask.OpenModalDialog(modalData);
                });
        }
        else
        {
            CommonUITask.ShowOkDialog(G.stringsParamHolder.Param<string>(393937, 1));
        }
    }

    // 申請中の取り消しボタン
    private void OnAllWithdrawButton()
    {
        // Asks for confirmation before withdrawing every sent request.
        var modalData = new CommonModalWindowData();
        modalData.text = G.stringsParamHolder.Param<string>(393921, 1);
        var buttonSettingDecide = new CommonModalWindowData.ButtonSetting(
            CommonModalWindowData.eBUTTONCAPTION.ok,
            () =>
            {
                // The codes of all sent requests are collected when OK is pressed, not when the
                // dialog opens, and are cancelled in one call; the dialog closes once the model
                // reports completion.
                G.FriendModel.CancelFriendRequest(applyingFriendList.Value.Select(friend => friend.FriendCode).ToList(),
                    () =>
                    {                        
                        CommonUITask.CloseModalDialog();
                    });
            });
        var buttonSettingCancel = new CommonModalWindowData.ButtonSetting(
            CommonModalWindowData.eBUTTONCAPTION.cancel,
            () =>
            {
                CommonUITask.CloseModalDialog();
            });
        // Cancel is passed first and OK second.
        modalData.SetButton(buttonSettingCancel, buttonSettingDecide);
        CommonUITask.OpenModalDialog(modalData);
    }

    private void SendFriendRequest(Friend friend,Action onComplete)
    {
        // Thin wrapper so both search tabs share one send path.
        G.FriendModel.SendFriendRequest(friend, onComplete);
    }

    private void SendFriendAccept(Friend friend, Action onComplete)
    {
        // Wraps the single friend in a one-element list to reuse the batch accept call.
        G.FriendModel.SendFriendAccept(new List<Friend>() {friend}, onComplete);
    }

    private void SendFriendsAccept(List<Friend> friends,Action onComplete)
    {
        G.FriendModel.SendFriendAccept(friends, onComplete);
    }
}
