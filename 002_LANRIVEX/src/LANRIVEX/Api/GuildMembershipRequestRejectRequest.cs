/*
 * Carries the friend code of the user whose membership request is rejected, sent as friend_code.
 */
using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
	[Serializable()]
	public class GuildMembershipRequestRejectRequest
	{
		public GuildMembershipRequestRejectRequest()
		{
		}

		[SerializeInfo("friend_code", false)]
		public string FriendCode{ get; set; }
	}
}
