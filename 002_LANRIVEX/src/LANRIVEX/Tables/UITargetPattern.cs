/*
 * Builds one tier's target-button layout from a byte-keyed ParamHolder row: three arrays of nine
 * bytes for center, left and right, filled in that order from consecutive columns.
 */
using UnityEngine;

namespace LANRIVEX.Tables
{
	public class UITargetPattern
	{
		public const byte BUTTON_MAX = 9;
		public const byte ZAKO_BUTTON_START = 3;
		public byte tier_id { get; protected set; }
		public byte[] center_button { get; protected set; }
		public byte[] left_button { get; protected set; }
		public byte[] right_button { get; protected set; }

		public UITargetPattern( ParamHolder<byte> table, byte id )
		{
			this.tier_id = id;

			// Column 0 is the key, so center reads columns 1–9, left 10–18 and right 19–27;
			// reordering the loops changes which columns each array gets.
			var index = 1;
			this.center_button = new byte[BUTTON_MAX];
			for (int i = 0; i < BUTTON_MAX; i++)
			{
				this.center_button[i] = table.Param<byte>(this.tier_id, index++);
			}

			this.left_button   = new byte[BUTTON_MAX];
			for (int i = 0; i < BUTTON_MAX; i++)
			{
				this.left_button[i] = table.Param<byte>(this.tier_id, index++);
			}

			this.right_button  = new byte[BUTTON_MAX];
			for (int i = 0; i < BUTTON_MAX; i++)
			{
				this.right_button[i] = table.Param<byte>(this.tier_id, index++);
			}
		}

		public override string ToString ()
		{
			return string.Format ("[UITargetPatternTable: tier_id={0}, center_button={1}, left_button={2}, right_button={3}]", tier_id, center_button.ToString(), left_button.ToString(), right_button.ToString());
		}
	}
}
