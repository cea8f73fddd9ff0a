/*
 * Carries one lead-log entry, either plain text or a combo guide with name, combo id and ring
 * lane, plus an Action callback.
 */
using System;

using LANRIVEX.Task;
using LANRIVEX.Units;
using LANRIVEX.Tables;

namespace LANRIVEX.Controller
{
	public class LeadLogArgs
	{

		public bool m_IsComboGuide;

		public string m_Text;

		public string m_Name;

		public byte m_ComboID;

		public eUILANE m_RingLane;

		public Action m_Callback;


		/// <summary>
		/// Plain-text entry, whose combo fields keep their default values.
		/// </summary>
		public LeadLogArgs(string text, Action action)
		{
			this.m_IsComboGuide = false;
			this.m_Text = text;
			this.m_Callback = action;
		}

		/// <summary>
		/// Combo-guide entry, whose m_Text stays null.
		/// </summary>
		public LeadLogArgs(string name, byte comboid, eUILANE ringlane, Action action)
		{
			this.m_IsComboGuide = true;
			this.m_Name = name;
			this.m_ComboID = comboid;
			this.m_RingLane = ringlane;
			this.m_Callback = action;
		}

	}
}
