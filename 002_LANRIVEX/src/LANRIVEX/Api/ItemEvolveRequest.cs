/*
 * Carries the 64-bit id of the item to evolve, sent as item_id.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
	[Serializable()]
	public class ItemEvolveRequest
	{
		public ItemEvolveRequest()
		{
		}

		[SerializeInfo("item_id", false)]
		public ulong ItemId{ get; set; }
	}
}
