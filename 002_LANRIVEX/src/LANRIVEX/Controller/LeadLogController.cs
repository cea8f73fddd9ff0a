/*
 * Queues center-screen messages and shows them one at a time. Add enqueues, LateUpdate shows the
 * head of the queue when nothing is playing, and the panel's tween completion runs the message's
 * callback and drops it. A shown message stays at the head of the queue until Remove dequeues it,
 * so the queue count includes the one on screen.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


namespace LANRIVEX.Controller
{

public class LeadLogController
{
	private Queue<LeadLogArgs> m_Logs;
	private LeadLogArgs        m_PlayingLog;
	private ushort             m_UIID;

	public LeadLogController()
	{
		m_Logs = new Queue<LeadLogArgs>();
		m_PlayingLog = null;
		m_UIID = 0;
	}


	/// <summary>
	/// Called when tween0 on the panel finishes; it runs the callback before Remove clears
	/// m_PlayingLog.
	/// </summary>
	private void OnCompletePlayCenterMessage()
	{
		G.g_stageTask.m_uiManager.remove(m_UIID);

		if (m_PlayingLog.m_Callback != null) {
			m_PlayingLog.m_Callback();
		}

		Remove();
	}


	private bool ShowLeadLog(LeadLogArgs args)
	{
		if (m_PlayingLog != null) {
			return false;
		}

		// A failed panel load returns true with m_PlayingLog still null, so the same message is
		// tried again on the next LateUpdate.
		if ((m_UIID = G.g_stageTask.m_uiManager.addPanel("UI/Battle/Component/pre_Pnl_CenterMessage")) == 0) {
			return true;			
		}
				
		Art_GameObjectList goList = G.g_stageTask.m_uiManager.getGameObject(m_UIID).GetComponent<Art_GameObjectList>();
		if (goList == null) {
			return true;
		}

		// Combo guides use node1 with a name, a combo ID sprite (e.g. ID 5 gives
		// "txt_comboName_05") and a lowercased lane sprite; other messages use node0 with plain
		// text.
		if (args.m_IsComboGuide) {
			goList.FindByName("node0").SetActive(false);
			goList.FindByName("node1").SetActive(true);
		
			goList.FindByName("text1").GetComponent<UILabel>().text = args.m_Name;
		
			goList.FindByName("icon0").GetComponent<UISprite>().spriteName = "txt_comboName_" + args.m_ComboID.ToString("D2");
			goList.FindByName("icon1").GetComponent<UISprite>().spriteName = "ico_comboMini_" + args.m_RingLane.ToString().ToLower();
		} else {
			goList.FindByName("node0").SetActive(true);
			goList.FindByName("node1").SetActive(false);

			goList.FindByName("text0").GetComponent<UILabel>().text = args.m_Text;
		}

		goList.FindByName("tween0").GetComponent<Art_UIPlayTweens>().Play(OnCompletePlayCenterMessage);

		m_PlayingLog = args;

		return true;		
	}


	public void Add(LeadLogArgs args)
	{
		m_Logs.Enqueue(args);
	}


	/// <summary>
	/// Without a panel handle nothing is dequeued, so the call is ignored when no message is shown.
	/// </summary>
	public void Remove()
	{
		if (m_UIID == 0) {
			return;
		}

		G.g_stageTask.m_uiManager.remove(m_UIID);
		m_Logs.Dequeue();

		m_PlayingLog = null;
		m_UIID       = 0;
	}


	public void AllRemove()
	{
		if (m_UIID != 0) {
			G.g_stageTask.m_uiManager.remove(m_UIID);
		}

		m_PlayingLog = null;
		m_UIID       = 0;

		m_Logs.Clear();
	}


	public void LateUpdate()
	{
		if (m_PlayingLog != null) { return; }
		if (m_Logs.Count <= 0) { return; }

		// The head is dequeued here only if ShowLeadLog refuses it.
		if (ShowLeadLog(m_Logs.Peek()) == false) {
			m_Logs.Dequeue();
		}
	}


	/// <summary>
	/// True while any message is queued or on screen.
	/// </summary>
	public bool IsPlaying()
	{
		if (m_Logs.Count > 0) {
			return true;
		}
		return false;
	}
}

} //LANRIVEX.Controller namespace
