/*
 * Holds one owned equipment item as it was deserialized, with its level, experience, skill level,
 * evolution, socket lists, guard flag and creation time. EqualsValue compares the scalar fields
 * and then both socket lists element by element through the socket types' own comparers.
 * ItemEqualityComparer wraps that check so hashed collections and LINQ can compare items by value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// 所持している装備アイテム一つ。
    /// </summary>
    [Serializable()]
    public class Item
    {
        /// <summary>
        /// The ulong id that ItemEqualityComparer hashes on.
        /// </summary>
        [SerializeInfo("id", false)]
        public ulong Id { get; set; }

        [SerializeInfo("master_item_id", false)]
        public int MasterItemId { get; set; }

        [SerializeInfo("level", false)]
        public int Level { get; set; }

        [SerializeInfo("exp", false)]
        public int Exp { get; set; }

        [SerializeInfo("skill_level", false)]
        public int SkillLevel { get; set; }

        [SerializeInfo("evolution", false)]
        public int Evolution { get; set; }

        [SerializeInfo("normal_sockets", false)]
        public List<NormalSocket> NormalSockets { get; set; }

        [SerializeInfo("random_sockets", false)]
        public List<RandomSocket> RandomSockets { get; set; }

        [SerializeInfo("guard", false)]
        public bool Guard { get; set; }

        [SerializeInfo("created_at", false)]
        public long CreatedAt { get; set; }

        /// <summary>
        /// The argument must not be null. Socket lists compare in order; null equals only null.
        /// </summary>
        public bool EqualsValue( Item item )
        {
            if ( Id != item.Id || MasterItemId != item.MasterItemId || Level != item.Level || Exp != item.Exp
                || SkillLevel != item.SkillLevel || Evolution != item.Evolution || Guard != item.Guard || CreatedAt != item.CreatedAt )
            {
                return false;
            }
            // The first test catches the case where exactly one side is null; SequenceEqual runs
            // only when both lists are non-null, and it needs equal length and each pair equal in
            // order, so the same sockets in a different order count as different.
            if ( ( NormalSockets == null ) != ( item.NormalSockets == null )
                || ( NormalSockets != null && NormalSockets.SequenceEqual( item.NormalSockets, new NormalSocket.NormalSocketEqualityComparer() ) == false ) )
            {
                return false;
            }
            if ( ( RandomSockets == null ) != ( item.RandomSockets == null )
                || ( RandomSockets != null && RandomSockets.SequenceEqual( item.RandomSockets, new RandomSocket.RandomSocketEqualityComparer() ) == false ) )
            {
                return false;
            }
            return true;
        }

        public class ItemEqualityComparer : EqualityComparer<Item>
        {
            public override bool Equals( Item v1, Item v2 )
            {
                return v1.EqualsValue( v2 );
            }

            /// <summary>
            /// Hashes only the id; items equal by EqualsValue must share an id and so always share
            /// a hash, while items with one id but other differences simply collide.
            /// </summary>
            public override int GetHashCode( Item item )
            {
                return item.Id.GetHashCode();
            }
        }
    }
}
