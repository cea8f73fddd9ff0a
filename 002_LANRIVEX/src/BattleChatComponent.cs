/*
 * Hooks a battle chat panel's child objects during setup, forwarding the size button's click
 * through OnPushSizeButton and creating the balloon view, then passes non-battle messages to that
 * view.
 */
using System;
using LANRIVEX;
using LANRIVEX.Task;
using UnityEngine;

/// <summary>
///  対戦チャットコンポーネント
/// </summary>
public class BattleChatComponent : GameObjectListComponentBase 
{
	private BattleChatBalloonComponent balloonUI = null;
	
	public Action	OnPushSizeButton;
	
	private eCHAT_MESSAGE_TYPE activeType;
	
	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData( obj );
		switch( obj.name )
		{
		case "button0":
			{
				UIButton button = obj.obj.GetComponent<UIButton>();
				EventDelegate.Add(button.onClick, PushListSizeButton);
			}
			break;
			
		case "node0":
			{
				// AddMessage dereferences balloonUI, so a child named node0 must be set up before
				// messages arrive.
				balloonUI = obj.obj.AddComponent<BattleChatBalloonComponent>();
			}
			break;

		default:
			break;
		}
	}
	public void Setup( eCHAT_MESSAGE_TYPE initialType, UInt32 channelNumber )
	{
		SwitchTab( initialType );
	}
	
	public void SwitchTab( eCHAT_MESSAGE_TYPE activeType )
	{
		this.activeType = activeType;
	}
	
	public void AddMessage( ChatMessageData message )
	{
		// Battle-type messages are dropped, as are any arriving while this object or a parent is
		// inactive; nothing is queued for later.
		if( message.Type != eCHAT_MESSAGE_TYPE.BATTLE && gameObject.activeInHierarchy )
		{
			balloonUI.AddMessage( message.FriendCode, message.Name, message.HairCode, message.FaceCode, message.Message, message.Type, message.Time );
		}
	}

	private void PushListSizeButton()
	{
		// A click with no handler assigned does nothing.
		if( OnPushSizeButton != null ) 
		{
			OnPushSizeButton();
		}
	}
	
	public void SetActive(bool isActive)
	{
		gameObject.SetActive(isActive);
	}
}
