/*
 * Gives the arena target line for a lane a new start object by setting that lane's START node.
 */
using UnityEngine;
using LANRIVEX.Units;

namespace LANRIVEX.Controller
{
    /// <summary>
    /// アリーナの狙いの線: 前衛が入れ替わるので、線の始まりを付け替えられる
    /// </summary>
    public class ArenaTargetLineController : TargetLineController
    {
        public override void SetStartNodeForArena(eLANETYPE lane, GameObject start)
        {
            SetNode(lane, TargetLineComponent.eObject.START, start);
        }
    }
}
