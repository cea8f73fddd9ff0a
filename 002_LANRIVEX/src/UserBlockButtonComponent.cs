/*
 * Drives a block button: clicks go to the callback given in Initialize, and SetProfile enables the
 * button only when the profile's friend code is not already in the block list. Initialize must run
 * before SetProfile, because SetProfile uses the sprite and node that Initialize supplies.
 */
using System.Collections.Generic;
using LANRIVEX.Api;
using UniLinq;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(UIButton))]
public class UserBlockButtonComponent : MonoBehaviour
{
     private UIButton blockButton;
     private UISprite buttonSprite;
     private GameObject disableNode;
     //　ブロックボタンを押されたときの処理
     private System.Action onBlockButton;

     private void Awake()
     {
          blockButton = this.GetComponent<UIButton>();
          // A click does nothing until Initialize has supplied a callback.
          blockButton.ClickAsObservable().Subscribe(_ =>
                                                       {
              if (onBlockButton != null)
              {
                  onBlockButton();
              }
          }).AddTo(this);
     }

     /**
      * @brief       ソフトウェアキーボードのブロックボタンの初期化
      * @param sprite 変更するスプライトの対象
      * @param node   非表示にするオブジェクト
      * @param onTap  ボタンを押されたときの処理
      */
     public void Initialize(UISprite sprite, GameObject node, System.Action onTap)
     {
          buttonSprite = sprite;
          onBlockButton = onTap;
          disableNode = node;
     }

     /**
      * @brief 現在のユーザー状態でブロックが可能かチェックする
      * @param profile    ソフトウェアキーボードから送られてくるプロフィール情報
      * @param blockList  ブロックリスト
      */
     public void SetProfile(UserProfile profile, List<Friend> blockList)
     {
          // Matches by friend code. Example: if the list already holds the profile's code, the
          // button is disabled, its sprite name is cleared and disableNode is shown.
          blockButton.isEnabled = !blockList.Any(item => item.FriendCode == profile.FriendCode);
          buttonSprite.spriteName = blockButton.isEnabled ? "txt_lineMenu_block" : string.Empty;
          disableNode.SetActive(!blockButton.isEnabled);
     }
     
}
