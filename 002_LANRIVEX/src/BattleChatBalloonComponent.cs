/*
 * Shows incoming chat as one balloon at a time above a battle view. AddMessage only queues
 * messages. LateUpdate counts DispTime down and acts when it reaches zero: it shows the next
 * queued message for 3 seconds, or, if the queue is empty, plays the current balloon's tweens in
 * reverse and then destroys it. The prefab is picked by message type and by whether the sender is
 * the local user. OnDisable closes the current balloon and drops anything still queued.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BattleChatBalloonComponent : MonoBehaviour
{
	public LANRIVEX.Task.eCHAT_MESSAGE_TYPE m_ChatLogType { get; private set; } // 通常チャットかギルドチャットか

	private GameObject m_MineSerifPrefab;
	private GameObject m_NormalSerifPrefab;
	private GameObject m_SystemSerifPrefab;

	/// <summary>
	/// FIFO buffer; LateUpdate takes at most one message each time DispTime runs out.
	/// </summary>
	private Queue<LANRIVEX.Task.ChatMessageData> m_ReceivedMessaged = new Queue<LANRIVEX.Task.ChatMessageData>();

	private GameObject m_CurrentMessage;
	private ChatMessageComponent m_CurrentComponent;

	public DateTime m_RecvTime;

	/// <summary>
	/// Seconds left for the current balloon; at 0, the next LateUpdate may swap it out or close it.
	/// </summary>
	private float DispTime = 0.0f;

	public void Initialize()
	{

	}

	void Awake()
	{
		m_MineSerifPrefab = Resources.Load("UI/Chat/Component/pre_Grp_serif-mine") as GameObject;
		m_NormalSerifPrefab = Resources.Load("UI/Chat/Component/pre_Grp_serif-other") as GameObject;
		m_SystemSerifPrefab = Resources.Load("UI/Chat/Component/pre_Grp_serif-warning") as GameObject;
	}

	void OnDisable()
	{
		if (m_CurrentMessage != null)
		{
			m_CurrentMessage.GetComponent<ChatMessageComponent>().AllTweenReverse(() =>
			{
				GameObject.Destroy(m_CurrentMessage);
				m_CurrentMessage = null;
			});
		}

		m_ReceivedMessaged.Clear();
	}

	void LateUpdate()
	{
		// Stops the countdown while the object is inactive, so a pending message waits rather than
		// expiring.
		if (!base.gameObject.activeSelf) return;
		DispTime -= Time.deltaTime;

		if (DispTime <= 0.0f)
		{
			DispTime = 0.0f;
			// Checked before dequeuing. A lone message at t=0 shows until t=3, then closes with an
			// animation. A second message queued during that time replaces it at t=3 through
			// ImmediateRemove, without the reverse tween.
			if (m_CurrentMessage != null && m_ReceivedMessaged.Count <= 0)
			{
				// A local copy is captured so the callback destroys this balloon even after
				// m_CurrentMessage is cleared or reassigned.
				var delete = m_CurrentMessage;
				delete.GetComponent<ChatMessageComponent>().AllTweenReverse(() =>
				{
					GameObject.Destroy(delete);
				});
				m_CurrentMessage = null;
				return;
			}

			if (m_ReceivedMessaged.Count > 0)
			{
				if (m_CurrentMessage != null)
				{
					m_CurrentMessage.GetComponent<ChatMessageComponent>().ImmediateRemove(null);
				}

				var data = m_ReceivedMessaged.Dequeue();

				if (data.Type == LANRIVEX.Task.eCHAT_MESSAGE_TYPE.GLOBAL)
				{
					// GLOBAL messages use the warning prefab; others use mine or other, decided by
					// FriendCode.
					m_CurrentMessage = NGUITools.AddChild(base.gameObject, m_SystemSerifPrefab);
				}
				else
				{
					m_CurrentMessage = NGUITools.AddChild(base.gameObject, data.FriendCode == G.UserInfo.FriendCode ? m_MineSerifPrefab : m_NormalSerifPrefab);
				}

				// A new ChatMessageComponent is added to each new balloon instance.
				m_CurrentComponent = m_CurrentMessage.AddComponent<ChatMessageComponent>();

				var color = GetMessageColor(data);
				m_CurrentComponent.SetMessage(data, color);
				m_CurrentComponent.AllTweenPlay(null);

				// Each shown message resets the timer to a full 3 seconds, whatever the queue
				// length.
				DispTime = 3.0f;
			}
		}
	}

	public void AddMessage(string friend_code, string name, uint hairCode, uint faceCode, string msg, LANRIVEX.Task.eCHAT_MESSAGE_TYPE type, uint time)
	{
		Debug.Log("message:" + friend_code + "," + name + "," + hairCode);
		m_ReceivedMessaged.Enqueue(new LANRIVEX.Task.ChatMessageData(type, friend_code, name, hairCode, faceCode, msg, time));
	}

	private ColorData GetMessageColor(LANRIVEX.Task.ChatMessageData message)
	{
		// GLOBAL messages get a null color; all others get their color from ChatUIUtils.
		if (message.Type == LANRIVEX.Task.eCHAT_MESSAGE_TYPE.GLOBAL) return null;
		return LANRIVEX.Task.ChatUIUtils.GetMessageColor(message);
	}
}
