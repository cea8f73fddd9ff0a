using LANRIVEX.Task;
using UnityEngine;

/// <summary>
/// The camera group of a stage: a camera setup for each camera index, and the lane and interval
/// groups the stage uses.
/// </summary>
public class Art_CameraInfoStages : MonoBehaviour
{
    public int laneGroupId;
    public int arenaIntervalGroupId;

    /// <summary>
    /// Indexed by eCAMERAINDEX.
    /// </summary>
    public CameraData[] cameraDatas;

    /// <summary>
    /// Indexed by eARENACAMERAINDEX.
    /// </summary>
    public CameraData[] arenaCameraDatas;

    /// <summary>
    /// The setup of the index, or null when the group has none.
    /// </summary>
    public CameraData getCameraData(eCAMERAINDEX index)
    {
        return Get(cameraDatas, (int)index);
    }

    public CameraData getArenaCameraData(eARENACAMERAINDEX index)
    {
        return Get(arenaCameraDatas, (int)index);
    }

    static CameraData Get(CameraData[] datas, int index)
    {
        if (datas == null || index < 0 || index >= datas.Length)
        {
            return null;
        }
        return datas[index];
    }
}
