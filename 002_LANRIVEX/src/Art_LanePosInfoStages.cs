using LANRIVEX.Task;
using UnityEngine;

/// <summary>
/// The lane group of a stage: where the three lanes stand for each scene of the battle, and the
/// interval group it uses.
/// </summary>
public class Art_LanePosInfoStages : MonoBehaviour
{
    public int intervalGroupId;

    /// <summary>
    /// Indexed by eLANEINDEX.
    /// </summary>
    public LaneGroupPosInfo[] laneGroupPosInfos;

    public LaneGroupPosInfo getLaneGroupPosInfo(eLANEINDEX index)
    {
        return laneGroupPosInfos[(int)index];
    }
}
