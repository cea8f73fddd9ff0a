/*
 * Carries the friend code of the user whose guild membership request is accepted, sent as
 * friend_code.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
	[Serializable()]
	public class GuildMembershipRequestAcceptRequest
	{
		public GuildMembershipRequestAcceptRequest()
		{
		}

		[SerializeInfo("friend_code", false)]
		public string FriendCode{ get; set; }
	}
}
