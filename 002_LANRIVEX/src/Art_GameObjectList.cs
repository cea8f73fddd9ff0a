using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One named part of a prefab, as registered in its Art_GameObjectList.
/// </summary>
[System.Serializable]
public class GameObjectData
{
    public string name;
    public GameObject obj;

    public T GetComponent<T>()
    {
        return obj.GetComponent<T>();
    }
}

/// <summary>
/// The named parts of a prefab, registered in the inspector. Components find their parts here by name.
/// </summary>
public class Art_GameObjectList : MonoBehaviour
{
    public List<GameObjectData> GameObjectList = new List<GameObjectData>();

    /// <summary>
    /// The object registered under the name, or null when there is none.
    /// </summary>
    public GameObject FindByName(string name)
    {
        GameObjectData data = GameObjectList.Find(d => d.name == name);
        return data == null ? null : data.obj;
    }
}
