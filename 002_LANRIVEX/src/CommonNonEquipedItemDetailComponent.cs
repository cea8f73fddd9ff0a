/*
 * Shows a detail panel for a non-equipment item. SetupByGameObjectData binds the labels, icon
 * host, close button and tweens by child name. Open then fills in the icon, name, description and
 * the list of stages the item comes from, and plays the open tween. The close button plays a sound
 * and runs the close tween, after which the collision object and the panel are deactivated.
 */
using System.Text;
using LANRIVEX.Tables;
using UnityEngine;
using System;

public class CommonNonEquipedItemDetailComponent : GameObjectListComponentBase
{
	public enum eANIMATION
	{
		OPEN,
		CLOSE,
	}

	private GameObject 						collision;
	private UIScrollView 					scrollView;
	private UILabel 						itemNameLabel;
	private UILabel 						itemInfoLabel;
	private UILabel 						itemSupplierLabel;
	private GameObject 						iconRoot;
	private MultipleItemIconComponent 		itemIconComponent;

	private System.Collections.Generic.Dictionary<eANIMATION, Art_UIPlayTweens> anim = new System.Collections.Generic.Dictionary<eANIMATION, Art_UIPlayTweens>();

	protected override void SetupByGameObjectData (GameObjectData obj)
	{
		base.SetupByGameObjectData (obj);
		switch (obj.name)
		{
		case "collision":
			collision = obj.obj;
			break;
			
		case "itemList_scrollView":
			scrollView = obj.obj.GetComponent<UIScrollView>();
			break;
			
		case "text0":
			obj.obj.GetComponent<UILabel>().text = LANRIVEX.Tables.String.ConvertString(328883U);
			break;
			
		case "text1":
			itemNameLabel = obj.obj.GetComponent<UILabel>();
			break;
			
		case "node0":
			iconRoot = obj.obj;
			// Existing children under node0 are destroyed before the icon component is added, so
			// MultipleItemIconComponent alone draws the icon.
			iconRoot.DestroyAllChildren();
			itemIconComponent = iconRoot.AddComponent<MultipleItemIconComponent>();
			break;
			
		case "button0":
			UIButton btn = obj.obj.GetComponent<UIButton>();
			EventDelegate.Add(btn.onClick,PushClose);
			break;
			
		case "tween0":
			anim[eANIMATION.OPEN] = obj.obj.GetComponent<Art_UIPlayTweens>();
			// Each tween gets its observer as soon as it is found, rather than in a later
			// initialization step.
			anim[eANIMATION.OPEN].AttachTweenObserver();
			break;
			
		case "tween1":
			anim[eANIMATION.CLOSE] = obj.obj.GetComponent<Art_UIPlayTweens>();
			anim[eANIMATION.CLOSE].AttachTweenObserver();
			break;
			
		case "text2":
			itemInfoLabel = obj.obj.GetComponent<UILabel>();
			break;
			
		case "text3":
			obj.obj.GetComponent<UILabel>().text = LANRIVEX.Tables.String.ConvertString(328884U);
			break;
			
		case "text4":
			itemSupplierLabel = obj.obj.GetComponent<UILabel>();
			break;
		}
	}

	public void Open(EtcItemData item)
	{
		gameObject.SetActive (true);
		collision.SetActive (true);
		itemIconComponent.Setup(item, 0);
		itemNameLabel.text = item.name_str_id;
		itemInfoLabel.text = item.note_str_id;
		// The supplier label is optional; when it exists, it gets the stage list and the scroll
		// view is reset to drag amount 0, 0.
		if (itemSupplierLabel != null) {
			itemSupplierLabel.text = GenerateDropStageList (item);
			scrollView.SetDragAmount (0, 0, false);
		}
		// Tapping the icon is turned off inside this panel.
		itemIconComponent.InvalidateIconTap();
		anim [eANIMATION.OPEN].Play ();
	}

	/// <summary>
	/// Joins the names of the stages in item.source.StageIds with a line break after every index
	/// but the last, skipping ids that have no StageData entry; for example, two found stages named
	/// A and B give A, a line break, then B.
	/// </summary>
	private string GenerateDropStageList(EtcItemData item)
	{
		var builder = new StringBuilder ();
		for (int i = 0; i < item.source.StageIds.Count; ++i) 
		{
			var stage = StageData.Get ((ushort)item.source.StageIds [i]);
			if (stage == null) continue;
			if (i != item.source.StageIds.Count-1) {
				builder.AppendLine (stage.name);
			} else {
				builder.Append (stage.name);
			}
		}
		return builder.ToString ();
	}

	private void Close(Action onTweenEnd)
	{
		anim [eANIMATION.CLOSE].Play (() => 
		{
			collision.SetActive(false);
			gameObject.SetActive(false);
			if (onTweenEnd != null) onTweenEnd ();
		});
	}

	private void PushClose()
	{
		// Plays sound 1001 at system priority before closing.
		G.audioManager.PlaySE((ushort)1001,
			eSOUNDPRIORITY.SYSTEM_SE);
		Close (null);
	}
}
