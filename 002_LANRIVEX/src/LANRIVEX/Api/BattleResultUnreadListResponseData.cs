/*
 * Payload of battle_result/unread_list, holding an optional ResponseCache.
 */
using System;

using LANRIVEX.Api;

namespace LANRIVEX.Api
{
    [Serializable]
    public class BattleResultUnreadListResponseData
    {
        public BattleResultUnreadListResponseData()
        {
        }

        [Belterio.Serialization.SerializeInfo("response_cache", false)]
        public ResponseCache ResponseCacheNullable { get; set; }
        /// <summary>
        /// Unlike the string fallbacks elsewhere, this returns the tagged value unchanged, so it
        /// can still be null.
        /// </summary>
        public ResponseCache ResponseCache { get { return ResponseCacheNullable; } }
    }
}
