/*
 * Free is a single int read from free, while the paid stones come as a list of ChargedStone
 * entries read from charged.
 */
using System;
using System.Collections.Generic;
using Belterio.Serialization;

namespace LANRIVEX.Api
{
    /// <summary>
    /// 所持している魔石。無償分と、ストアごとの有償分。
    /// </summary>
    [Serializable()]
    public class Stones
    {
        [SerializeInfo("free", false)]
        public int Free { get; set; }

        [SerializeInfo("charged", false)]
        public List<ChargedStone> Charged { get; set; }
    }
}
