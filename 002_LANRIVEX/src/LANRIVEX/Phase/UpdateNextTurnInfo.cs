/*
 * Does all its work at once in Awake, updating the stage task's next-turn info and then its ready
 * state, and reports finished on the first IsFinished check.
 */
using UnityEngine;
using LANRIVEX;
using LANRIVEX.Units;
using LANRIVEX.Tables;
using LANRIVEX.Controller;
using LANRIVEX.Phase;

namespace LANRIVEX.Phase{
    public class UpdateNextTurnInfo : PhaseBase {
        public UpdateNextTurnInfo()
        {
        }

        public void Awake()
        {
            G.g_stageTask.UpdateNextTurnInfo();
            G.g_stageTask.UpdateNextTurnReady();
        }

        public void LateUpdate()
        {
        }

        public bool IsFinished()
        {
            return true;
        }
    }
}
