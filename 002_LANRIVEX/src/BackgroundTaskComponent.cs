/*
 * Manages a background panel prefab that shows at most one numbered background at a time, together
 * with the "node0" object. Children named "background<N>" are stored by N, and two tweens provide
 * the fade in and fade out. InstantiateComponent loads and clones the prefab, attaches this
 * component and leaves the panel inactive. SetEnable(id) then activates the panel with only that
 * background, and SetDisableAll hides everything, including the panel itself.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BackgroundTaskComponent : GameObjectListComponentBase
{
    public enum eAnimationType : int
    {
        FadeIn = 0,
        FadeOut,
    }

	private GameObject colliderObject = null;
	private Dictionary<int, GameObject> backgroundObjects = new Dictionary<int, GameObject>();

    private Dictionary<eAnimationType, Art_UIPlayTweens> animations = new Dictionary<eAnimationType, Art_UIPlayTweens>();

	public static string PrefabPath
	{
		get
		{
			return "UI/Common/Component/pre_Pnl_Bg";
		}
	}

	public static GameObject Prefab
	{
		get
		{
			return G.dataloadManager.LoadAsGameObject(BackgroundTaskComponent.PrefabPath);
		}
	}

    public static BackgroundTaskComponent InstantiateComponent()
	{
		GameObject self = GameObject.Instantiate(BackgroundTaskComponent.Prefab) as GameObject;
		BackgroundTaskComponent component = self.AddComponent<BackgroundTaskComponent>();
		self.SetActive(false);
		return component;
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);

		switch (obj.name)
		{
			case "node0":
				colliderObject = obj.obj;
				break;
			case "tween2":
                // The indexer overwrites instead of throwing, so a repeated tween name keeps the
                // last one.
                animations[eAnimationType.FadeIn] = obj.obj.GetComponent<Art_UIPlayTweens>();
				break;
			case "tween3":
				animations[eAnimationType.FadeOut] = obj.obj.GetComponent<Art_UIPlayTweens>();
				break;
			default:
				if (obj.name.Contains("background") == true)
				{
					// The name, with every "background" removed, must parse as an integer.
					// "background3" gives id 3, while "background_a" makes int.Parse throw. Add
					// also throws if two children share a number.
					int id = int.Parse(obj.name.Replace("background", string.Empty));

					backgroundObjects.Add(id, obj.obj);
				}
				break;
		}
	}

	protected override void Awake()
	{
		base.Awake();

		foreach (KeyValuePair<int, GameObject> pair in backgroundObjects)
		{
			pair.Value.SetActive(false);
		}

		// colliderObject must be set by this point; a prefab with no "node0" child throws here.
		colliderObject.SetActive(false);
	}

	public void SetEnable(int id)
	{
		this.gameObject.SetActive(true);

		IEnumerable<GameObject> disableTargetObjects =
			from item in this.backgroundObjects
			where !(item.Key.Equals(id))
			select item.Value;

		foreach (GameObject obj in disableTargetObjects)
		{
			obj.SetActive(false);
		}

		// Hidden before the lookup, so an unknown id leaves the panel active but shows no
		// background and no node0 object.
		this.colliderObject.SetActive(false);

		if (backgroundObjects.ContainsKey(id) == true)
		{
			backgroundObjects[id].SetActive(true);
			colliderObject.SetActive(true);
		}
	}

    public void SetDisableAll()
    {
        colliderObject.SetActive(false);

        foreach (KeyValuePair<int, GameObject> pair in backgroundObjects)
        {
            pair.Value.SetActive(false);
        }

		this.gameObject.SetActive(false);
    }

    public void PlayAnimation(eAnimationType type)
    {
		// The panel is activated first so the tween plays on an active object even after
		// SetDisableAll has hidden it.
		this.gameObject.SetActive(true);

		if(animations.ContainsKey(type) == true)
        {
            animations[type].Play();
        }
    }
}
