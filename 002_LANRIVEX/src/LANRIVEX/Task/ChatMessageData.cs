/*
 * Holds one chat message ready for display, built from a positional parameter list, from explicit
 * values, or by copying another instance. The first two paths go through the private Set, which
 * splits a leading bracketed tag off the raw text into an icon sprite name. Copying takes the
 * already split text and icon name as they are.
 */
namespace LANRIVEX.Task
{
	using ChatMessageType = eCHAT_MESSAGE_TYPE;
	
	using System.Text.RegularExpressions;
	using System.Collections;
	using UnityEngine;
	using System.Collections.Generic;

	public class ChatMessageData
	{
		public ChatMessageData(IList parameters)
		{
			string message = (string)parameters[0];
			string name = (string)parameters[1];
			// Numeric entries arrive boxed as long, so each is unboxed as long before narrowing;
			// index 6 is never read.
			uint hairCode = (uint)(long)parameters[2];
			uint faceCode = (uint)(long)parameters[3];
			string friend_code = (string)parameters[4];
			ChatMessageType type = (ChatMessageType)(byte)(long)parameters[5];
			uint time = (uint)(long)parameters[7];

			this.Set(type, friend_code, name, hairCode, faceCode, message, time);
		}

		public ChatMessageData(ChatMessageType type, string friend_code, string name, uint hairCode, uint faceCode, string message, uint time)
		{
			this.Set(type, friend_code, name, hairCode, faceCode, message, time);
		}

		public ChatMessageData(ChatMessageData message)
		{
			this.Set(message);
		}

		const string MessageIconPreName = "ico_chat_";
		/// <summary>
		/// Matches the shortest bracketed run at the very start of the text; with no match, Value
		/// is empty.
		/// </summary>
		const string MessageIconRegexPattern = "^\\[.+?\\]";

		private void UpdateMessageAndIconName(string basedMessage)
		{
			Regex regex = new Regex(MessageIconRegexPattern);
			Match matched = regex.Match(basedMessage);

			if (string.IsNullOrEmpty(matched.Value) == false)
			{
				// For "[smile]hi", the icon becomes "ico_chat_smile" and Message becomes "hi".
				// Replace removes every copy of the tag text, not only the leading one.
				this.IconSpriteName = MessageIconPreName + matched.Value.Replace("[", string.Empty).Replace("]", string.Empty);
				this.Message = basedMessage.Replace(matched.Value, string.Empty);
			}
			else
			{
				this.IconSpriteName = string.Empty;
				this.Message = basedMessage;
			}
		}

		#region Public Property

		public ChatMessageType Type { get; private set; }

		public string FriendCode { get; private set; }

		public string Name { get; private set; }

		public uint HairCode { get; private set; }

		public uint FaceCode { get; private set; }

		public string Message { get; private set; }

		public uint Time { get; private set; }

		public string IconSpriteName { get; protected set; }

        public bool IsFeed
        {
            get { return Type == ChatMessageType.FEED || Type == ChatMessageType.CHANNEL_FEED || Type == ChatMessageType.GUILD_FEED; }
        }
		#endregion

		// 지정된 조건으로 메시지 미리 정의
		private void Set(ChatMessageType type, string friend_code, string name, uint hairCode, uint faceCode, string message, uint time)
		{
			this.Type = type;
			this.FriendCode = friend_code;
			this.Name = name;		
			this.HairCode = hairCode;		
			this.FaceCode = faceCode;
			this.Time = time;

			UpdateMessageAndIconName(message);
		}

		public void Set(ChatMessageData message)
		{
			this.Type = message.Type;
			this.FriendCode = message.FriendCode;
			this.Name = message.Name;
			this.HairCode = message.HairCode;
			this.FaceCode = message.FaceCode;
			this.Time = message.Time;
			// Message is already split here, so it is copied as is rather than parsed again.
			this.Message = message.Message;
			this.IconSpriteName = message.IconSpriteName;
		}		
	}
}
