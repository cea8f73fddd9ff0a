using UnityEngine;

/// <summary>
/// Base of the UI components that set themselves up from the named parts in the Art_GameObjectList
/// of their own object: Awake hands each part to SetupByGameObjectData, then calls
/// InitializeAfterSetupGameObjectList.
/// </summary>
public class GameObjectListComponentBase : MonoBehaviour
{
    /// <summary>
    /// The list the component was last set up from.
    /// </summary>
    public Art_GameObjectList CurrentGameObjectList { get; private set; }

    protected virtual void Awake()
    {
        SetupGameObjectList();
    }

    /// <summary>
    /// Sets up from the Art_GameObjectList of this object; an object without one has nothing to set up.
    /// </summary>
    protected void SetupGameObjectList()
    {
        Art_GameObjectList objList = GetComponent<Art_GameObjectList>();
        if (objList != null)
        {
            SetupByGameObjectList(objList);
        }
    }

    public virtual void SetupByGameObjectList(Art_GameObjectList objList)
    {
        CurrentGameObjectList = objList;
        foreach (GameObjectData obj in objList.GameObjectList)
        {
            SetupByGameObjectData(obj);
        }
        InitializeAfterSetupGameObjectList();
    }

    /// <summary>
    /// Called once for each named part, in list order.
    /// </summary>
    protected virtual void SetupByGameObjectData(GameObjectData obj)
    {
    }

    /// <summary>
    /// Called after every part has been handed to SetupByGameObjectData.
    /// </summary>
    protected virtual void InitializeAfterSetupGameObjectList()
    {
    }
}
