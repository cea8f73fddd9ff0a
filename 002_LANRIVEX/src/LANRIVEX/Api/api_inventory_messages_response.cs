/*
 * Decodes the inventory messages reply. The response entry becomes InventoryMessagesResponseData,
 * which holds the messages key as a list of Message objects.
 */
using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
	[Serializable()]
	public class InventoryMessagesResponseData
	{
		public InventoryMessagesResponseData()
		{
		}
		
		[SerializeInfo("messages", false)]
		public List<Message> Messages { get; set; }
	}
}

namespace LANRIVEX.Api
{
	[Serializable()]
	public class InventoryMessagesResponse : ApiResponseBase
	{
		public InventoryMessagesResponse()
		{
		}
		
		[SerializeInfo("response", true)]
		public InventoryMessagesResponseData Value { get; set; }
	}
}
