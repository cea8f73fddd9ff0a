/*
 * Shows the users the player has blocked: how many there are, the fixed maximum, and a banner list
 * for unblocking them. SetupByGameObjectData binds the three labels from named children; Awake
 * then builds the banner list, routes its button taps to OnBannerButton and writes the limit.
 * UpdateBlockingUser subscribes to the model's blocking-user stream, so each new list refreshes
 * the count and the banners.
 */
using System;
using LANRIVEX.Api;
using LANRIVEX.Task;
using UniLinq;
using UniRx;
using UnityEngine;

/**
 * @brief ブロック中のユーザー一覧を表示
 */
public class BlockListUIComponent : GameObjectListComponentBase
{
     // 現在のブロック数(0～)
     private UILabel crrentBlockCount;
     // 限界数
     private UILabel limitBlockCount;
     // 説明メッセージ(limitBlockで付けると30文字固定のため別途付与)
     private UILabel infomationMessage;
     // リストに表示するユーザー情報
     private OperationFriendBannerListUIComponent friendList;

     protected override void SetupByGameObjectData(GameObjectData obj)
     {
          base.SetupByGameObjectData(obj);
          switch (obj.name)
          {
              case "text0":
                  crrentBlockCount = obj.GetComponent<UILabel>();
                  break;

              case "text1":
                  limitBlockCount = obj.GetComponent<UILabel>();
                  break;

               case "text2":
                  infomationMessage = obj.GetComponent<UILabel>();
                  break;
          }
     }

     protected override void Awake()
     {
          base.Awake();

          friendList = gameObject.AddComponent<OperationFriendBannerListUIComponent>();
          friendList.OnBannerButton = OnBannerButton;
          // Needs the "text1" label to have been bound through SetupByGameObjectData before this
          // point, or limitBlockCount is still null.
          limitBlockCount.text = Constants.BLOCKING_MAXIMUM.ToString();
     }

     /**
      * @brief 現在のブロックユーザー数とそのリストの情報を表示する
      */
     public void UpdateBlockingUser()
     {
          // Each list the stream emits updates both the count and the banners; AddTo(this) ends
          // the subscription when this component's GameObject is destroyed.
          G.BlockListModel.BlockingUsers.Subscribe(list =>
                                                       {
              crrentBlockCount.text = list.Count.ToString();
              friendList.UpdateUI(list, FriendOperationBannerComponent.DisplayModeType.Unblock);
          }).AddTo(this);
     }

     /**
      * @brief       リストの総合監督
      * @pram buttonType どのボタンを押したか判定する
      * @param blockingUser リストに表示する対象のユーザー情報
      */
     private void OnBannerButton(OperationFriendBannerListUIComponent.ButtonType buttonType, Friend blockingUser)
     {
          // Only the unblock button is handled; any other button type is ignored.
          if (buttonType == OperationFriendBannerListUIComponent.ButtonType.UnblockButton)
          {
              // On confirmation the last callback asks the model to unblock by friend code, and
              // when that call reports back a plain OK dialog is shown; null is passed as the
              // second argument.
              CommonUITask.ShowBackOkDialog(G.stringsParamHolder.Param<string>(394220,1),null,()=>
                   G.BlockListModel.UserUnBlockUser(blockingUser.FriendCode, ()=>
                   CommonUITask.ShowOkDialog(G.stringsParamHolder.Param<string>(394221,1))));
          }
     }
}
