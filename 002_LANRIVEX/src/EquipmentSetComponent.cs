using UnityEngine;

/// <summary>
/// One equipment set slot, showing either its data group or the empty group.
/// </summary>
public class EquipmentSetComponent : GameObjectListComponentBase 
{
	private UILabel setNameLabel;
	private UIWidget grpEquipmentData;
	private UIWidget grpEmptyData;
	
	private string UnregisteredMessage = string.Empty;
	
	public static GameObject Prefab { get { return Resources.Load("UI/Common/Component/pre_Btn_equipSet_bg") as GameObject; } }

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		switch(obj.name)
		{
		case "set_name":
			setNameLabel = obj.obj.GetComponent<UILabel>();
			break;
		case "offense_current":
			break;
		case "defense_current":
			break;
		case "node1":
			grpEquipmentData = obj.obj.GetComponent<UIWidget>();
			break;
		case "node2":
			grpEmptyData = obj.obj.GetComponent<UIWidget>();
			break;
		}
	}
	
	protected override void Awake()
	{
		base.Awake();
		UnregisteredMessage = G.stringsParamHolder.Param<string>(105537, 1);
	}
	/// <summary>
	/// A null set hides the data group; the empty group shows only for a null set and the name always shows
	/// the unregistered message.
	/// </summary>
	public void SetData(EquipmentSet setdata)
	{
		var isEmpty = setdata == null;
		
		// 装備データ
		grpEquipmentData.gameObject.SetActive(!isEmpty);
		// 装備されてないとき用
		grpEmptyData.gameObject.SetActive(isEmpty);
		setNameLabel.text = UnregisteredMessage;
	}
}
