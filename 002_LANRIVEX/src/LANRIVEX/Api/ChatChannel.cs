/*
 * Holds a host string, a port and a channel id, and EqualsValue requires all three to match. The
 * nested comparer forwards to it and hashes on the channel id.
 */
using System;
using System.Collections.Generic;

namespace LANRIVEX.Api
{
    [Serializable()]
    public class ChatChannel
    {
        [Belterio.Serialization.SerializeInfo("host")]
        public string Host { get; set; }

        [Belterio.Serialization.SerializeInfo("port")]
        public int Port { get; set; }

        [Belterio.Serialization.SerializeInfo("channel_id")]
        public int ChannelId { get; set; }

        public bool EqualsValue( ChatChannel chatChannel )
        {
            // String != compares contents, so two separately built host strings with the same text
            // match, and null matches only null.
            if ( Host != chatChannel.Host )
            {
                return false;
            }
            if ( Port != chatChannel.Port )
            {
                return false;
            }
            if ( ChannelId != chatChannel.ChannelId )
            {
                return false;
            }
            return true;
        }
        public class ChatChannelEqualityComparer : System.Collections.Generic.EqualityComparer<ChatChannel>
        {
            public override bool Equals( ChatChannel v1, ChatChannel v2 )
            {
                return v1.EqualsValue( v2 );
            }
            /// <summary>
            /// The hash comes from the channel id, one of the compared fields.
            /// </summary>
            public override int GetHashCode( ChatChannel chatChannel )
            {
                // The same channel id on different hosts or ports gives the same hash, and Equals
                // then separates them.
                return chatChannel.ChannelId;
            }
        }
    }
}
