using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api {
    /// <summary>
    /// 次回レスポンスでの情報埋め込むキャッシュデータ
    /// </summary>
    [Serializable()]
    public class ResponseCache
    {
        /// <summary>
        /// read しているか否かに限らず、直近１件分のみの情報が必要なので UnreadStageResult を使用しています
        /// </summary>
        /// <value>
        /// クエスト結果
        /// </value>
        [SerializeInfo(key: "unread_stage_result", optional: false)]
        public UnreadStageResult UnreadStageResult { get; set; }

        /// <summary>
        /// read しているか否かに限らず、直近１件分のみの情報が必要なので UnreadArenaResult を使用しています
        /// </summary>
        /// <value>
        /// 対人戦結果
        /// </value>
        [SerializeInfo(key: "unread_arena_result", optional: false)]
        public UnreadArenaResult UnreadArenaResult { get; set; }

        /// <summary>
        /// 指定されたインスタンスが、他方のインスタンスと等しいかどうかを判断します。 このメソッドでは、オブジェクト参照ではなく、内部の値を比較します。
        /// </summary>
        /// <param name="responseCache">比較する ResponseCache。</param>
        /// <returns>Equals メソッドは、指定したオブジェクトが現在のオブジェクトと等しい場合は true を返します。それ以外の場合は、false を返します。</returns>
        public bool EqualsValue(ResponseCache responseCache) {
            // The argument must not be null. Each cached result equals only null when it is null,
            // and is otherwise compared by value.
            if (this.UnreadStageResult == null) {
                if (responseCache.UnreadStageResult != null) {
                    return false;
                }
            } else {
                if (responseCache.UnreadStageResult == null) {
                    return false;
                }
                if (!this.UnreadStageResult.EqualsValue(responseCache.UnreadStageResult)) {
                    return false;
                }
            }
            // The arena result is checked only after the stage results match.
            if (this.UnreadArenaResult == null) {
                if (responseCache.UnreadArenaResult != null) {
                    return false;
                }
            } else {
                if (responseCache.UnreadArenaResult == null) {
                    return false;
                }
                if (!this.UnreadArenaResult.EqualsValue(responseCache.UnreadArenaResult)) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 指定されたインスタンスが、他方のインスタンスと等しいかどうかを判断します。 このメソッドでは、オブジェクト参照ではなく、内部の値を比較します。
        /// </summary>
        /// <remarks>
        /// Linq での Distinct() の重複判定に使われます。
        /// つまり、重複判定から除外したい場合、このメソッドの判定対象からそのフィールドを外す必要があります。
        /// </remarks>
        public class ResponseCacheEqualityComparer : EqualityComparer<ResponseCache> {
            /// <summary>
            /// v1 must not be null, because it is dereferenced directly.
            /// </summary>
            public override bool Equals(ResponseCache v1, ResponseCache v2) {
                return v1.EqualsValue(v2);
            }

            /// <summary>
            /// The hash depends only on which cached results are present, so value-equal instances share it.
            /// </summary>
            public override int GetHashCode(ResponseCache responseCache) {
                return (responseCache.UnreadStageResult == null ? 0 : 1) | (responseCache.UnreadArenaResult == null ? 0 : 2);
            }
        } // ResponseCacheEqualityComparer
    } // ResponseCache
} // NY.Api
