using UnityEngine;

/// <summary>
/// The interval group of an arena: where the obelisk and the characters of a team stand. Each
/// position's w is its turn around the y axis.
/// </summary>
public class Art_CharacterArenaIntervalInfoStages : MonoBehaviour
{
    [System.Serializable]
    public class ArenaInterval
    {
        public Vector4 obelisk;
        public Vector4 center_backL;
        public Vector4 left_backL;
        public Vector4 right_backL;
    }

    public ArenaInterval[] intervals;
}
