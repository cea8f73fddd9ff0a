/*
 * Describes an event banner: a banner code, start and end values, a view location and a transition
 * URL string. EqualsValue requires all five to match, comparing strings by content and integers
 * directly. The nested comparer pairs that test with a hash folded from the same five fields.
 */
using System;
using System.Collections.Generic;

namespace LANRIVEX.Api
{
    [Serializable()]
    public class EventBanner
    {
        [Belterio.Serialization.SerializeInfo("banner_code")]
        public string BannerCode { get; set; }

        [Belterio.Serialization.SerializeInfo("start_at")]
        public int StartAt { get; set; }

        [Belterio.Serialization.SerializeInfo("end_at")]
        public int EndAt { get; set; }

        [Belterio.Serialization.SerializeInfo("view_location")]
        public int ViewLocation { get; set; }

        [Belterio.Serialization.SerializeInfo("transition_url")]
        public string TransitionUrl { get; set; }

        /// <summary>
        /// The argument must be non-null. Checks run in declaration order, and the first mismatch
        /// returns false.
        /// </summary>
        public bool EqualsValue( EventBanner eventBanner )
        {
            if ( BannerCode != eventBanner.BannerCode )
            {
                return false;
            }
            if ( StartAt != eventBanner.StartAt )
            {
                return false;
            }
            if ( EndAt != eventBanner.EndAt )
            {
                return false;
            }
            if ( ViewLocation != eventBanner.ViewLocation )
            {
                return false;
            }
            if ( TransitionUrl != eventBanner.TransitionUrl )
            {
                return false;
            }
            return true;
        }
        public class EventBannerEqualityComparer : System.Collections.Generic.EqualityComparer<EventBanner>
        {
            public override bool Equals( EventBanner v1, EventBanner v2 )
            {
                return v1.EqualsValue( v2 );
            }
            /// <summary>
            /// The hash comes from the compared fields.
            /// </summary>
            public override int GetHashCode( EventBanner eventBanner )
            {
                // unchecked lets the running hash wrap on overflow. For example, a null BannerCode
                // contributes 0, giving 17*31 = 527, then StartAt 10 gives 527*31+10 = 16347, and
                // each later field repeats hash*31+value.
                unchecked
                {
                    int hash = 17;
                    hash = hash * 31 + ( eventBanner.BannerCode == null ? 0 : eventBanner.BannerCode.GetHashCode() );
                    hash = hash * 31 + eventBanner.StartAt;
                    hash = hash * 31 + eventBanner.EndAt;
                    hash = hash * 31 + eventBanner.ViewLocation;
                    hash = hash * 31 + ( eventBanner.TransitionUrl == null ? 0 : eventBanner.TransitionUrl.GetHashCode() );
                    return hash;
                }
            }
        }
    }
}
