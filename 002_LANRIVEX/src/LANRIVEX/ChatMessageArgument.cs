/*
 * Holds the fields of one outgoing chat message: text, sender name, hair and face codes, message
 * type and receiver friend codes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LANRIVEX
{
    namespace Task
    {
        public class ChatMessageArgument
        {
            public string message;
            public string name;
            public uint hairCode;
            public uint faceCode;
            public eCHAT_MESSAGE_TYPE type;
            public List<string> receiver_friend_codes;

            public ChatMessageArgument(string message, string name, uint hairCode, uint faceCode, eCHAT_MESSAGE_TYPE type)
            {
                this.message = message;
                this.name = name;
                this.hairCode = hairCode;
                this.faceCode = faceCode;
                this.type = type;
                // Starts as an empty list, never null, so callers can add receivers directly.
                this.receiver_friend_codes = new List<string>();
            }
        }
    }
}
