/*
 * Holds one owned jewel: its id, master jewel id, level, sub effect and creation time. EqualsValue
 * compares all five fields, and JewelEqualityComparer wraps it for hashed collections and LINQ,
 * hashing by id alone.
 */
using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// 所持している宝玉一つ。
    /// </summary>
    [Serializable()]
    public class Jewel
    {
        [SerializeInfo("id", false)]
        public ulong Id { get; set; }

        [SerializeInfo("master_jewel_id", false)]
        public int MasterJewelId { get; set; }

        [SerializeInfo("level", false)]
        public int Level { get; set; }

        /// <summary>
        /// サブ効果の種類。無ければ0。
        /// </summary>
        [SerializeInfo("sub", false)]
        public int Sub { get; set; }

        /// <summary>
        /// A long, unlike the int times in most other classes here.
        /// </summary>
        [SerializeInfo("created_at", false)]
        public long CreatedAt { get; set; }

        /// <summary>
        /// The argument must not be null.
        /// </summary>
        public bool EqualsValue( Jewel jewel )
        {
            return Id == jewel.Id && MasterJewelId == jewel.MasterJewelId && Level == jewel.Level && Sub == jewel.Sub && CreatedAt == jewel.CreatedAt;
        }

        public class JewelEqualityComparer : EqualityComparer<Jewel>
        {
            public override bool Equals( Jewel v1, Jewel v2 )
            {
                return v1.EqualsValue( v2 );
            }

            public override int GetHashCode( Jewel jewel )
            {
                // Hashing by id agrees with EqualsValue, which requires equal ids; the ulong id is
                // folded to an int by its own GetHashCode.
                return jewel.Id.GetHashCode();
            }
        }
    }
}
