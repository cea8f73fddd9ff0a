/*
 * Carries the friend codes to search guilds by, sent as friend_codes; if the list is never set, it
 * stays null.
 */
using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
	[Serializable()]
	public class GuildSearchByFriendCodesRequest
	{
		public GuildSearchByFriendCodesRequest()
		{
		}
		
		[SerializeInfo("friend_codes", false)]
		public List<string> FriendCodes { get; set; }
	}
}
