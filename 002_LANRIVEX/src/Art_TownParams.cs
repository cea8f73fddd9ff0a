/*
 * Holds inspector-set data for a town scene: camera setups, character and system positions, and
 * named lists of walking NPC prefab names.
 */
using UnityEngine;

[System.Serializable]
public class LobbyWalkNpcSet
{
    public string name;
    public string[] prefabName;
}

public class Art_TownParams : MonoBehaviour
{
    public CameraData[] townCameras;
    public TownCharacterPosition[] playerPositions;
    public TownSystemPosition[] systemPositions;
    public LobbyWalkNpcSet[] walkNpcSets;
}
