/*
 * Applies a fixed on/off pattern to three inspector lists of GameObjects. Set switches one group
 * on and another off, and runs at Start when startSet is ticked. SetToggle flips each object in a
 * third list. The two context-menu entries run the same methods from the editor.
 */
using UnityEngine;

public class Art_ActiveChange : MonoBehaviour {

    public GameObject[] toggleObjects = null;
    public GameObject[] activeObjects = null;
    public GameObject[] deactiveObjects = null;

    /// <summary>
    /// When true, Start calls Set once, so the scene begins with the configured pattern.
    /// </summary>
    public bool startSet = false;

    void Start()
    {
        if (startSet)
        {
            Set();
        }
    }

	/// <summary>
	/// Activation runs before deactivation, so an object listed in both arrays ends up inactive;
	/// null entries are skipped with a warning naming this transform.
	/// </summary>
	public void Set ()
	{
        foreach(var obj in activeObjects)
        {
            if (obj != null)
            {
                obj.SetActive(true);
            }
            else
            {
                TriLogger.LogWarning("[Art] Active Change Object is Null - [" + this.transform.name + "]");
            }
        }

        foreach (var obj in deactiveObjects)
        {
            if (obj != null)
            {
                obj.SetActive(false);
            }
            else
            {
                TriLogger.LogWarning("[Art] DeActive Change Object is Null - [" + this.transform.name + "]");
            }
				
        }
	}

    /// <summary>
    /// Each object's own activeSelf is inverted, so objects that started in different states stay
    /// opposite; null entries are skipped silently.
    /// </summary>
    public void SetToggle()
    {

        foreach (var obj in toggleObjects)
        {
            if(obj != null)
            {
                if (obj.activeSelf == true)
                {
                    obj.SetActive(false);
                }
                else
                {
                    obj.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// [Debug用]Setボタンを押したときの挙動
    /// </summary>
    [ContextMenu("Execute:Set")]
    public virtual void Test_Set()
    {
        Set();
    }

    [ContextMenu("Execute:SetToggle")]
    public virtual void Test_ToggleSet()
    {
        SetToggle();
    }
}
