/*
 * Holds the data for starting a boss battle (room, stage, two drop counts, an address string with
 * a port, a lane and a nested UserBattleInfo), mapped to wire names by SerializeInfo attributes.
 * EqualsValue compares two instances field by field and checks UserBattleInfo through that type's
 * own EqualsValue. The nested comparer makes this test usable by hashed collections and LINQ. It
 * pairs the test with a hash built from fields that EqualsValue also compares.
 */
using System;
using System.Collections.Generic;

namespace LANRIVEX.Api
{
    [Serializable()]
    public class BattleStartBoss
    {
        [Belterio.Serialization.SerializeInfo("room_id")]
        public int RoomId { get; set; }

        [Belterio.Serialization.SerializeInfo("master_stage_id")]
        public int MasterStageId { get; set; }

        [Belterio.Serialization.SerializeInfo("drop_num1")]
        public int DropNum1 { get; set; }

        [Belterio.Serialization.SerializeInfo("drop_num2")]
        public int DropNum2 { get; set; }

        /// <summary>
        /// Compared with the string != operator, so two nulls match and non-null addresses must
        /// match character for character.
        /// </summary>
        [Belterio.Serialization.SerializeInfo("ip_address")]
        public string IpAddress { get; set; }

        [Belterio.Serialization.SerializeInfo("port")]
        public int Port { get; set; }

        [Belterio.Serialization.SerializeInfo("lane")]
        public int Lane { get; set; }

        [Belterio.Serialization.SerializeInfo("user_battle_info")]
        public UserBattleInfo UserBattleInfo { get; set; }

        /// <summary>
        /// Returns false at the first field that differs and true only when all eight match. The
        /// argument must be non-null because its members are read without a check.
        /// </summary>
        public bool EqualsValue( BattleStartBoss battleStartBoss )
        {
            if ( RoomId != battleStartBoss.RoomId )
            {
                return false;
            }
            if ( MasterStageId != battleStartBoss.MasterStageId )
            {
                return false;
            }
            if ( DropNum1 != battleStartBoss.DropNum1 )
            {
                return false;
            }
            if ( DropNum2 != battleStartBoss.DropNum2 )
            {
                return false;
            }
            if ( IpAddress != battleStartBoss.IpAddress )
            {
                return false;
            }
            if ( Port != battleStartBoss.Port )
            {
                return false;
            }
            if ( Lane != battleStartBoss.Lane )
            {
                return false;
            }
            // Null on both sides counts as equal and null on one side only counts as unequal. The
            // nested EqualsValue runs only when both sides exist, so it is never called on a null
            // receiver or given a null argument.
            if ( UserBattleInfo == null )
            {
                if ( battleStartBoss.UserBattleInfo != null )
                {
                    return false;
                }
            }
            else
            {
                if ( battleStartBoss.UserBattleInfo == null )
                {
                    return false;
                }
                if ( UserBattleInfo.EqualsValue( battleStartBoss.UserBattleInfo ) == false )
                {
                    return false;
                }
            }
            return true;
        }
        public class BattleStartBossEqualityComparer : System.Collections.Generic.EqualityComparer<BattleStartBoss>
        {
            /// <summary>
            /// v1 is dereferenced directly and EqualsValue reads v2's fields unchecked, so neither
            /// argument may be null. The result is exactly that of EqualsValue.
            /// </summary>
            public override bool Equals( BattleStartBoss v1, BattleStartBoss v2 )
            {
                return v1.EqualsValue( v2 );
            }
            /// <summary>
            /// The hash comes from the scalar and string fields that EqualsValue compares.
            /// </summary>
            public override int GetHashCode( BattleStartBoss battleStartBoss )
            {
                // unchecked lets the multiply-add wrap on overflow instead of throwing. For
                // example, RoomId 1 after the seed gives 17*31+1 = 528, and each later field
                // repeats hash*31+value. UserBattleInfo is left out, and equal objects still hash
                // alike because every hashed field is also compared.
                unchecked
                {
                    int hash = 17;
                    hash = hash * 31 + battleStartBoss.RoomId;
                    hash = hash * 31 + battleStartBoss.MasterStageId;
                    hash = hash * 31 + battleStartBoss.DropNum1;
                    hash = hash * 31 + battleStartBoss.DropNum2;
                    hash = hash * 31 + ( battleStartBoss.IpAddress == null ? 0 : battleStartBoss.IpAddress.GetHashCode() );
                    hash = hash * 31 + battleStartBoss.Port;
                    hash = hash * 31 + battleStartBoss.Lane;
                    return hash;
                }
            }
        }
    }
}
