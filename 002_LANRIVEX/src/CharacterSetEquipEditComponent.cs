/*
 * Runs the editing panel for one equipment set, where the player can view and rename it. The panel
 * shows the class icon, battle power, a switchable parameter view and the item grid. It forwards
 * its two action buttons and the name submission through OnSetToCharacter, OnCharacterToSet and
 * OnSubmitSetName. SetupByGameObjectData caches widgets and builds the item grid from a prefab.
 * InitializeAfterSetupGameObjectList then attaches the parameter component to four named children
 * and hides the panel. Setup fills every widget but leaves the panel inactive, so Open must follow
 * to show it, and Close hides it only after the close tween ends. The confirmation panel also uses
 * ClassCodeToSpriteName.
 */
using System;
using System.Collections.Generic;
using LANRIVEX;
using LANRIVEX.Tables;
using UnityEngine;

/// <summary>
/// 装備編集画面
/// </summary>
public class CharacterSetEquipEditComponent : GameObjectListComponentBase
{
	/// <summary>
	/// セット名のラベル
	/// </summary>
	private UILabel setName;

	/// <summary>
	/// セット名を入力する箱
	/// </summary>
	private UIInput inputName;

	/// <summary>
	/// クラスのアイコン
	/// </summary>
	private UISprite classIcon;

	/// <summary>
	/// 戦力のラベル
	/// </summary>
	private UILabel battlePower;

	/// <summary>
	/// 装備にセットするボタン
	/// </summary>
	private UIButton setToCharaButton;

	/// <summary>
	/// アイテムビューのコンポーネント
	/// </summary>
	private CharacterSetEquipItemsComponent itemViewComponent;

	/// <summary>
	/// 装備選択
	/// </summary>
	private CharacterEquipSwitchableParameterComponent paramSwitchComponent;

	/// <summary>
	/// タイプ
	/// </summary>
	private enum eANIMATION {
		OPEN,
		CLOSE
	}

	private enum eVIEWMODE {
		BASIC,
		ELEMENT
	}

	private Dictionary<eANIMATION, Art_UIPlayTweens> appearAction = new Dictionary<eANIMATION, Art_UIPlayTweens>();

	public System.Action OnSetToCharacter;

	public System.Action OnCharacterToSet;

	/// <summary>
	/// Receives the raw text of the input box on submit. ResetBeforeName lets the caller put an
	/// earlier name back into both the label and the box.
	/// </summary>
	public Action<string> OnSubmitSetName;

	private void onSetToCharacter()
	{
		if (OnSetToCharacter != null)
			OnSetToCharacter();
	}

	private void onCharacterToSet()
	{
		if (OnCharacterToSet != null)
			OnCharacterToSet();
	}

	private void onSubmitSetName()
	{
		if (OnSubmitSetName != null)
			OnSubmitSetName(this.inputName.value);
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		switch (obj.name)
		{
			case "node0":
				// These two names are matched only so they pass through without any action.
				break;
			case "itemList_scrollView":
				break;
			case "node1":
				AttachItemView(obj.obj);	// コンテンツの生成
				break;
			case "text0":
				setName = obj.obj.GetComponent<UILabel>();
				// The input box is looked up on the label's parent, so the label must sit directly
				// under the UIInput object.
				inputName = setName.transform.parent.gameObject.GetComponent<UIInput>();
				EventDelegate.Add(inputName.onSubmit, onSubmitSetName);
				break;
			case "icon0":
				classIcon = obj.obj.GetComponent<UISprite>();
				break;
			case "button1":
			{
				var btn = obj.obj.GetComponent<UIButton>();
				EventDelegate.Add(btn.onClick, onSetToCharacter);
				// Kept so that Setup can re-enable this button each time a set is loaded.
				setToCharaButton = btn;
				SoundTriggerComponent.AddSoundComponent(btn, SoundTriggerComponent.eSoundType.SE_PUSH);
				break;
			}
			case "button2":
			{
				var btn = obj.obj.GetComponent<UIButton>();
				EventDelegate.Add(btn.onClick, onCharacterToSet);
				SoundTriggerComponent.AddSoundComponent(btn, SoundTriggerComponent.eSoundType.SE_PUSH);
				break;
			}
			case "text1":
				battlePower = obj.obj.GetComponent<UILabel>();
				break;
			case "text2":
				obj.obj.GetComponent<UILabel>().text = G.stringsParamHolder.Param<string>(105559, 1);
				break;
			case "tween0":
				appearAction.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
				appearAction[eANIMATION.OPEN].AttachTweenObserver();
				break;
			case "tween1":
				appearAction.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
				appearAction[eANIMATION.CLOSE].AttachTweenObserver();
				break;
		}
	}

	protected override void InitializeAfterSetupGameObjectList()
	{
		var art_gol = CurrentGameObjectList;
		paramSwitchComponent = base.gameObject.AddComponent<CharacterEquipSwitchableParameterComponent>();
		// 'list0', 'list1', 'icon1' and 'button0' are fetched by name here rather than through
		// SetupByGameObjectData.
		paramSwitchComponent.AttachArtGameObject(
			art_gol.FindByName("list0").GetComponent<Art_GameObjectList>(),
			art_gol.FindByName("list1").GetComponent<Art_GameObjectList>(),
			art_gol.FindByName("icon1").GetComponent<UISprite>(),
			art_gol.FindByName("button0").GetComponent<UIButton>());
		// Hidden until Open runs.
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// 装備品表示などの内容の読み込み
	/// </summary>
	/// <returns>装備品表示などの読み込んだゲームオブジェクトを返す</returns>
	private GameObject LoadItemDetailPrefab()
	{
		GameObject itemDetailPrefab = Resources.Load("UI/Common/Component/pre_Grp_equipSetDetail") as GameObject;
		return itemDetailPrefab;
	}

	/// <summary>
	/// 装備品表示などを取得する
	/// </summary>
	private void AttachItemView(GameObject itemDetailRoot)
	{
		// Clears any existing children first so that only one detail instance lives under the
		// node.
		itemDetailRoot.DestroyAllChildren();
		GameObject itemDetail = NGUITools.AddChild(itemDetailRoot, LoadItemDetailPrefab());
		itemViewComponent = itemDetail.gameObject.AddComponent<CharacterSetEquipItemsComponent>();
	}

	/// <summary>
	/// セットアップ
	/// </summary>
	/// <param name="editItem">編集する装備一式</param>
	public void Setup(ItemBattleStatus characterStatus, CharacterEquipSetController.EditEquipmentSet editItem)
	{
		// The panel is active only while its widgets are filled, and it is deactivated again at
		// the end, so after Setup it is still hidden and needs Open.
		base.gameObject.SetActive(true);

		ItemBattleStatus totalStatus = characterStatus + editItem.Data.Equipment.GetTotalStatus();
		// Jewel status is taken on its own, without the character's status, and goes to the
		// switchable view alongside the full total.
		ItemBattleStatus totalJewelStatus = editItem.Data.Equipment.GetJewelEffectStatus();

		setName.text = editItem.Data.Name;
		inputName.value = editItem.Data.Name;
		classIcon.spriteName = ClassCodeToSpriteName(editItem.ClassCode);
		battlePower.text = totalStatus.TotalBattlePower.ToString();

		paramSwitchComponent.Setup(totalStatus, totalJewelStatus);

		// Re-enabled on every Setup, whatever state it was left in before.
		setToCharaButton.isEnabled = true;

		itemViewComponent.Setup(editItem.Data.Equipment);

		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// 入力していた名前を戻す
	/// </summary>
	/// <param name="beforeName">入力前の名前</param>
	public void ResetBeforeName(string beforeName)
	{
		setName.text = beforeName;
		inputName.value = beforeName;
	}

	/// <summary>
	/// クラスコードからスプライト名への変換
	/// </summary>
	public static string ClassCodeToSpriteName(eCLASS classCode)
	{
		// Example: HEALER gives 'txt_job_2', and any class not listed gives an empty sprite name.
		switch (classCode)
		{
			case eCLASS.KNIGHT:
				return "txt_job_1";

			case eCLASS.HEALER:
				return "txt_job_2";

			case eCLASS.HUNTER:
				return "txt_job_3";

			default:
				return string.Empty;
		}
	}

	/// <summary>
	/// 開く
	/// </summary>
	public void Open()
	{
		base.gameObject.SetActive(true);

		appearAction[eANIMATION.OPEN].Play();
		// Close does nothing unless this flag has been set by Open.
		IsOpen = true;
	}

	/// <summary>
	/// 閉じる
	/// </summary>
	public void Close()
	{
		if (!IsOpen)
			return;

		// IsOpen remains true until this callback runs at the end of the close tween.
		appearAction[eANIMATION.CLOSE].Play(() => {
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
