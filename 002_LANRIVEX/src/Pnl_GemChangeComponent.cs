/*
 * Shows a confirmation panel for putting a jewel into one socket of an item, with the current and
 * new jewel side by side. AddPanel creates the panel and attaches this component.
 * SetupByGameObjectData then binds named children to fields and wires the buttons, and Awake hides
 * the panel. Open fills the views and plays the open tween. PushOK hands the new jewel to OnOK
 * without closing the panel, and PushClose plays the close tween before deactivating.
 */
using UnityEngine;


public class Pnl_GemChangeComponent : GameObjectListComponentBase
{
	public enum eAnimationType
	{
		Open = 0,
		Close
	}

	public ItemJewelDetailComponent JewelDetail;
	public GrpGemCurrentComponent beforeJewelCurrentDetail;
	public GrpGemCurrentComponent afterJewelCurrentDetail;

	public UIButton BackButton;
	public UIButton OkButton;

	/// <summary>
	/// Filled from the tween0 and tween1 children. Awake and Close index both keys, so either one
	/// being absent makes those lookups throw.
	/// </summary>
	public  System.Collections.Generic.Dictionary<eAnimationType, Art_UIPlayTweens> animations = new System.Collections.Generic.Dictionary<eAnimationType, Art_UIPlayTweens>();

	Collider uiCollision;
	UILabel titleText;
	UILabel confirmMessage;
	JewelInfo afterItem;

	public System.Action<JewelInfo> OnOK;

	static public Pnl_GemChangeComponent AddPanel(UIManager uimanager)
	{
		string soundStatus = "UI/Common/Component/pre_Pnl_GemChange";
		// The returned instance id is the handle used to fetch the created panel's transform.
		ushort ins_id = uimanager.addPanel(soundStatus);
		return uimanager.getTransform(ins_id).gameObject.AddComponent<Pnl_GemChangeComponent>();
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);

		switch (obj.name)
		{
			case "text0":
				titleText = obj.GetComponent<UILabel>();
				titleText.text = G.stringsParamHolder.Param<string>(328790u,1);
				break;
			case "text1":
				confirmMessage = obj.GetComponent<UILabel>();
				break;
			case "button0":
				BackButton = obj.GetComponent<UIButton>();
				EventDelegate.Add(BackButton.onClick, PushClose);
				break;
			case "button1":
				OkButton = obj.GetComponent<UIButton>();
				EventDelegate.Add(OkButton.onClick, PushOK);
				break;
			case "node0":
				JewelDetail = ItemJewelDetailComponent.Instantiate(obj.obj);
				JewelDetail.Initialize(ItemJewelDetailComponent.eUIType.SocketInfo, false);
				break;
			case "node1":
				beforeJewelCurrentDetail = GrpGemCurrentComponent.InstantiateComponent(obj.obj);
				break;
			case "node2":
				afterJewelCurrentDetail = GrpGemCurrentComponent.InstantiateComponent(obj.obj);
				break;
			case "collision":
				uiCollision = obj.GetComponent<Collider>();
				break;
			case "tween0":
				animations.Add(eAnimationType.Open,obj.GetComponent<Art_UIPlayTweens>());
				break;
			case "tween1":
				animations.Add(eAnimationType.Close,obj.GetComponent<Art_UIPlayTweens>());
				break;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		// The collision object is shown only while the panel is open, from Open until the close
		// tween finishes.
		uiCollision.gameObject.SetActive(false);
		animations[eAnimationType.Open].AttachTweenObserver();
		animations[eAnimationType.Close].AttachTweenObserver();
		gameObject.SetActive(false);
	}


	public void Open(ItemInfo baseItem, JewelInfo after)
	{
		afterItem = after;
		gameObject.SetActive(true);
		uiCollision.gameObject.SetActive(true);

		JewelDetail.UpdateUI(baseItem);

		// 変更前の宝飾品枠の取得
		var before = JewelInfoExtensions.GetItemInfoById(G.JewelInventory.Inventory, baseItem.JewelIds[after.Master.socket - 1]);

		beforeJewelCurrentDetail.UpdateUI(before);
		afterJewelCurrentDetail.UpdateUI(after);

		// One text id is used when the lookup found a jewel in that socket, and another when it
		// gave null.
		confirmMessage.text = before != null ? G.stringsParamHolder.Param<string>(394331u,1) : G.stringsParamHolder.Param<string>(394330u,1);

		animations[eAnimationType.Open].Play();
	}

	public void Close()
	{
		// Deactivation waits for the close tween's completion callback, so the panel stays visible
		// while it animates.
		animations[eAnimationType.Close].Play(() =>
		{
			uiCollision.gameObject.SetActive(false);
			gameObject.SetActive(false);
		});
	}

	void PushOK()
	{
		G.audioManager.PlaySE((ushort)SOUND_LABEL.SE_COM_POSITIVE, eSOUNDPRIORITY.SYSTEM_SE);
		// OnOK must be assigned before OK is pressed, otherwise this call throws. The panel is
		// left open, so closing it is up to the receiver.
		OnOK(afterItem);
	}

	void PushClose()
	{
		G.audioManager.PlaySE((ushort)SOUND_LABEL.SE_COM_CANCEL, eSOUNDPRIORITY.SYSTEM_SE);
		Close();
	}
}
