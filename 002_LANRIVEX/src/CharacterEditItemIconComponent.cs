/*
 * Shows one selectable icon in a character edit list, in one of two modes. In edit mode it is a
 * texture with a rarity background; in real item mode it is a full item icon created under node1.
 * The setter that is called picks the mode and activates the object, and both a button click and a
 * tap on the real item icon end in OnSelectButton.
 */
using System;
using UnityEngine;
using LANRIVEX;
using LANRIVEX.Tables;

public class CharacterEditItemIconComponent : GameObjectListComponentBase
{
	private UIToggle iconToggle;
	private UITexture iconTexture;
	private UISprite bgSprite;
	private GameObject editIconRoot;
	private GameObject realIconRoot;

	private ItemIconComponent realItemIcon;

	enum eMODE
	{
		EditIconMode,
		RealItemIconMode,
	}

	public Action OnSelectButton;

	protected override void SetupByGameObjectData( GameObjectData obj )
	{
		base.SetupByGameObjectData(obj);

		switch(obj.name)
		{
			case "button0":
				var button = obj.obj.GetComponent<UIButton>();
				EventDelegate.Add(button.onClick, this.PushButton);
				iconToggle = obj.obj.GetComponent<UIToggle>();
				break;
			case "icon0":
				iconTexture = obj.obj.GetComponent<UITexture>();
				break;
			case "icon1":
				bgSprite = obj.obj.GetComponent<UISprite>();
				break;
			case "node0":
				editIconRoot = obj.obj;
				break;
			case "node1":
				realIconRoot = obj.obj;
				this.MakeRealIcon(realIconRoot);
				break;
		}
	}

	private void MakeRealIcon( GameObject root )
	{
		// Instantiates the shared item icon prefab under the given root; the added
		// UIDragScrollView lets drags on the icon reach the surrounding scroll view.
		var instance = GameObject.Instantiate(ItemIconComponent.ItemIconPrefab) as GameObject;
		instance.transform.SetParentAndReset(root.transform);

		realItemIcon = instance.AddComponent<ItemIconComponent>();
		instance.AddComponent<UIDragScrollView>();
		realItemIcon.OnTapItemButton = this.RelayRealItemToToggle;
		// Long taps are given an empty handler, so they do nothing here.
		realItemIcon.OnLongTapItemButton = this.DummyLongTapButtonAction;
	}

	private void RelayRealItemToToggle(ItemInfo info)
	{
		// Flips the toggle by hand because the tap lands on the item icon rather than on the
		// toggle's button, then raises the same event as a click.
		iconToggle.value = !iconToggle.value;
		this.PushButton();
	}

	private void DummyLongTapButtonAction(ItemInfo info)
	{
	}

	public void SetHairIcon( uint id )
	{
		this.SetIconMode(eMODE.EditIconMode);

		this.gameObject.SetActive(true);
		// Hair and face share this path: the icon name is "ic_" plus the parsed ID string, and the
		// background is always the normal rarity frame.
		var iconName = "ic_" + NyIDParser.PcNpcStringFromID(id);
		iconTexture.mainTexture = G.dataloadManager.LoadAsItemIcon(iconName);
		bgSprite.spriteName = SpriteNameFormat.GetItemRarityIconName(Constants.ITEM_RARITY_N);
	}

	public void SetFaceIcon( uint id )
	{
		this.SetIconMode(eMODE.EditIconMode);

		this.gameObject.SetActive(true);
		var iconName = "ic_" + NyIDParser.PcNpcStringFromID(id);
		iconTexture.mainTexture = G.dataloadManager.LoadAsItemIcon(iconName);
		bgSprite.spriteName = SpriteNameFormat.GetItemRarityIconName(Constants.ITEM_RARITY_N);
	}

	public void SetItemIcon( ItemInfo itemInfo )
	{
		this.SetIconMode(eMODE.EditIconMode);

		this.gameObject.SetActive(true);
		iconTexture.mainTexture = G.dataloadManager.LoadAsItemIcon(itemInfo.Master.item_id);
		bgSprite.spriteName = SpriteNameFormat.GetItemRarityIconName(itemInfo.Master.DisplayRarity);
	}

	public void SetRealItemIcon( ItemInfo itemInfo )
	{
		this.SetIconMode(eMODE.RealItemIconMode);

		this.gameObject.SetActive(true);
		realItemIcon.Initialize(itemInfo);
	}

	public void SetSelect(bool isSelected)
	{
		iconToggle.value = isSelected;
	}

	public void ReleaseSelect()
	{
		// Turns the toggle off through Set with a second argument of true, unlike SetSelect's
		// direct assignment.
		iconToggle.Set(false, true);
	}

	public void Clear()
	{
		this.gameObject.SetActive(false);
	}

	private void SetIconMode( eMODE mode )
	{
		// If either root is missing, the mode change is skipped and the current visibility stays
		// as it is.
		if(editIconRoot == null || realIconRoot == null)
			return;

		editIconRoot.SetActive(mode==eMODE.EditIconMode);
		realIconRoot.SetActive(mode==eMODE.RealItemIconMode);
	}

	private void PushButton()
	{
		if(this.OnSelectButton != null)
		{
			this.OnSelectButton();
		}
	}
}
