/*
 * Shows a confirmation panel before an equipment set is saved and reports the answer through OnYes
 * or OnNo. The panel displays the set's name, class icon, combined battle power, item grid and a
 * message. SetupByGameObjectData caches the child widgets, wires both buttons with their sounds
 * and registers the open and close tweens, after which the panel is hidden. Setup fills the panel
 * and shows it, and Open plays the open tween with the background collider active. Close plays the
 * close tween and only hides the panel and clears IsOpen once that tween finishes.
 */
using System;
using System.Collections.Generic;
using LANRIVEX.Tables;
using UnityEngine;

/// <summary>
/// 装備編集画面の決定確認画面
/// </summary>
public class CharacterSetEquipConfirmComponent : GameObjectListComponentBase
{
	/// <summary>
	/// セット名のラベル
	/// </summary>
	private UILabel setName;

	/// <summary>
	/// クラスのアイコン
	/// </summary>
	private UISprite classIcon;

	/// <summary>
	/// 戦力のラベル
	/// </summary>
	private UILabel battlePower;

	/// <summary>
	/// アイテムビューのコンポーネント
	/// </summary>
	private CharacterSetEquipItemsComponent itemViewComponent;

	/// <summary>
	/// 確認文言のラベル
	/// </summary>
	private UILabel message;

	/// <summary>
	/// タイプ
	/// </summary>
	private enum eANIMATION {
		OPEN,
		CLOSE
	}

	/// <summary>
	/// Holds one tween per animation, filled from the 'tween0' and 'tween1' children. Open and
	/// Close index it directly, so both must have been registered.
	/// </summary>
	private Dictionary<eANIMATION, Art_UIPlayTweens> appearAction = new Dictionary<eANIMATION, Art_UIPlayTweens>();

	public Action OnYes;

	public Action OnNo;

	private Collider backgroundCollider;

	/// <summary>
	/// 装備を保存する
	/// </summary>
	private void onClickYes()
	{
		if (OnYes != null)
			OnYes();
	}

	/// <summary>
	/// 画面を閉じる
	/// </summary>
	private void onClickNo()
	{
		if (OnNo != null)
			OnNo();
	}
	
	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		switch (obj.name)
		{
			case "text0":
				setName = obj.obj.GetComponent<UILabel>();
				break;
			case "icon0":
				classIcon = obj.obj.GetComponent<UISprite>();
				break;
			case "text1":
				battlePower = obj.obj.GetComponent<UILabel>();
				break;
			case "list0":
				AttachItemView(obj.obj);
				break;
			case "text2":
				message = obj.obj.GetComponent<UILabel>();
				break;
			case "text3":
				// This label receives a fixed string from the string table once, during setup.
				obj.obj.GetComponent<UILabel>().text = G.stringsParamHolder.Param<string>(105559, 1);
				break;
			case  "button0":
			{
				var btn = obj.obj.GetComponent<UIButton>();
				EventDelegate.Add(btn.onClick, onClickYes);
				SoundTriggerComponent.AddSoundComponent(btn, SoundTriggerComponent.eSoundType.SE_OK);
				break;
			}
			case "button1":
			{
				var btn = obj.obj.GetComponent<UIButton>();
				EventDelegate.Add(btn.onClick, onClickNo);
				SoundTriggerComponent.AddSoundComponent(btn, SoundTriggerComponent.eSoundType.SE_CANCEL);

				// Only the cancel button carries a UIBackKeyEventComponent.
				obj.obj.gameObject.AddComponent<UIBackKeyEventComponent>();
				break;
			}
			case "tween0":
				// Dictionary.Add throws if a second object named 'tween0' appears, and the same
				// holds for 'tween1' below.
				appearAction.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
				appearAction[eANIMATION.OPEN].AttachTweenObserver();
				break;
			case "tween1":
				appearAction.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
				appearAction[eANIMATION.CLOSE].AttachTweenObserver();
				break;
			case "node0":
				backgroundCollider = obj.obj.GetComponent<Collider>();
				break;
		}
		
	}

	protected override void InitializeAfterSetupGameObjectList()
	{
		// Starts hidden, so nothing shows until Setup or Open runs.
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// 装備品表示などを取得する
	/// </summary>
	private void AttachItemView(GameObject itemDetailRoot)
	{
		// Adds the item grid component directly to the 'list0' object, whereas the edit screen
		// first instantiates a detail prefab under its node.
		itemViewComponent = itemDetailRoot.gameObject.AddComponent<CharacterSetEquipItemsComponent>();
	}

	/// <summary>
	/// セットアップ
	/// </summary>
	public void Setup(ItemBattleStatus characterStatus, eCLASS classCode, EquipmentSet editItem, string msgText)
	{
		base.gameObject.SetActive(true);

		// Same sum as the banner uses: the character's status plus the set's item status.
		ItemBattleStatus totalStatus = characterStatus + editItem.Equipment.GetTotalStatus();

		setName.text = editItem.Name;
		classIcon.spriteName = CharacterSetEquipEditComponent.ClassCodeToSpriteName(classCode);
		battlePower.text = totalStatus.TotalBattlePower.ToString();
		message.text = msgText;

		// The grid component must have been attached through 'list0' before this call.
		itemViewComponent.Setup(editItem.Equipment);
	}

	/// <summary>
	/// 開く
	/// </summary>
	public void Open()
	{
		base.gameObject.SetActive(true);
		IsOpen = true;
		backgroundCollider.gameObject.SetActive(true);
		appearAction[eANIMATION.OPEN].Play();
	}

	/// <summary>
	/// 閉じる
	/// </summary>
	public void Close()
	{
		// Calls while closed are ignored, but IsOpen stays true until the close tween's callback
		// runs.
		if (!IsOpen)
			return;

		appearAction[eANIMATION.CLOSE].Play(() => {
				backgroundCollider.gameObject.SetActive(false);
				base.gameObject.SetActive(false);
				IsOpen = false;
			});
	}

	public bool IsOpen
	{
		get;
		private set;
	}
}
