/*
 * Delegate types for chat events: a received message, channel member friend codes, exterior data
 * keyed by string, and a channel join.
 */
namespace LANRIVEX.Task
{
	using System.Collections.Generic;

	public delegate void ChatMessageReceivedCallback(ChatMessageData message);
	public delegate void ChannelMembersReceivedCallback(IList<string> memeberFriendCodes);
	public delegate void ExteriorsReceivedCallback(IDictionary<string, Exterior> exteriors);
	public delegate void OnJoinChannelDelegate(WebSocketClient webSocketClient);
}
