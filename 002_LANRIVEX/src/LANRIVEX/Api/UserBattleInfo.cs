using System;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// バトル開始時点のユーザーの状態。
    /// </summary>
    [Serializable()]
    public class UserBattleInfo
    {
        [SerializeInfo("stamina", false)]
        public int Stamina { get; set; }

        /// <summary>
        /// The argument must not be null.
        /// </summary>
        public bool EqualsValue( UserBattleInfo userBattleInfo )
        {
            return Stamina == userBattleInfo.Stamina;
        }
    }
}
