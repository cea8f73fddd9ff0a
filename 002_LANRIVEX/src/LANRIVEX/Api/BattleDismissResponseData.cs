/*
 * Payload of battle/dismiss, which declares no properties at all.
 */
using System;

namespace LANRIVEX.Api
{
    [Serializable]
    public class BattleDismissResponseData
    {
        public BattleDismissResponseData()
        {
        }
    }
}
