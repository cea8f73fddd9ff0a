using LANRIVEX.Task;
using UnityEngine;

/// <summary>
/// The interval group of a stage: where the characters of a lane stand for each scene of the battle.
/// </summary>
public class Art_CharacterIntervalInfoStages : MonoBehaviour
{
    /// <summary>
    /// Indexed by eINTERVALINDEX.
    /// </summary>
    public CharacterInterval[] intervals;

    public CharacterInterval getInterval(eINTERVALINDEX index)
    {
        return intervals[(int)index];
    }
}
