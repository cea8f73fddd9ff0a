/*
 * Builds one EquipmentSetComponent under each of the five set buttons and resets all of them to
 * the empty set view.
 */
using System.Collections.Generic;
using UnityEngine;

using LANRIVEX;


public class EquipmentSetListComponent : GameObjectListComponentBase
{
	private List<EquipmentSetComponent> equipmentSetList = new List<EquipmentSetComponent>();
	private GameObject equipmentSetPrefab;

	protected override void Awake()
	{
		// Assigned before base.Awake so the prefab is ready if the base class calls
		// SetupByGameObjectData during Awake.
		equipmentSetPrefab = EquipmentSetComponent.Prefab;
		base.Awake ();
	}
	
	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		
		switch(obj.name)
		{
		case "btn_set1":
		case "btn_set2":
		case "btn_set3":
		case "btn_set4":
		case "btn_set5":
			equipmentSetList.Add(
				NGUITools.AddChild(obj.obj, equipmentSetPrefab).AddComponent<EquipmentSetComponent>());
			break;
		}
	}
	
	public void Initialize()
	{
		foreach (var comp in equipmentSetList)
		{
			// A null set shows each entry's empty group.
			comp.SetData(null);
		}
	}
}
