/*
 * Carries an item id and the guarded flag to set on it, sent as item_id and guarded.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
	[Serializable()]
	public class ItemGuardRequest
	{
		public ItemGuardRequest()
		{
		}

		[SerializeInfo("item_id", false)]
		public ulong ItemId { get; set; }

		[SerializeInfo("guarded", false)]
		public bool Guarded { get; set; }
	}
}
