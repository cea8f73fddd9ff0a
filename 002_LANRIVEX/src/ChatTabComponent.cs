/*
 * Drives the chat screen's tab bar prefab, which has four tab buttons mapped to chat types,
 * per-tab alert markers, a numeric channel input, and a whisper-target button and label.
 * MakeTabObject instantiates the prefab and adds this component. SetupByGameObjectData binds child
 * objects by name, and InitializeAfterSetupGameObjectList registers the tabs. Presses and submits
 * reach the owner only through the OnSwitchTab, OnSubmitChannelChange and OnPushPlayerSelect
 * delegates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// チャット画面のタブボタン用
/// Resources/UI/Chat/Component/pre_Grp_tabs
/// </summary>
public class ChatTabComponent: GameObjectListComponentBase
{
	private UIInput channel;
	private UILabel whisperNameLabel;
	private UIButton playerSelectButton;

	/// <summary>
	/// tabControl, tabAlertObjects and tabType are parallel: index i in each refers to the same
	/// tab.
	/// </summary>
	private UITabControl tabControl = new UITabControl();
	private List<GameObject> tabAlertObjects = new List<GameObject>();
	
	public Action<LANRIVEX.Task.eCHAT_MESSAGE_TYPE> OnSwitchTab;
	public Action<uint> OnSubmitChannelChange;
	public Action OnPushPlayerSelect;

	// どのタブに何が割り当たっているか（インデックスに対して）
	private List<LANRIVEX.Task.eCHAT_MESSAGE_TYPE> tabType = new List<LANRIVEX.Task.eCHAT_MESSAGE_TYPE>();


	private static string PrefabPath = "UI/Chat/Component/pre_Grp_tabs";
	public static ChatTabComponent MakeTabObject(Transform parent)
	{
		var prefab = Resources.Load(PrefabPath) as GameObject;
		var components = GameObject.Instantiate(prefab);
		components.transform.SetParentAndReset(parent);
		// Copies the parent's layer onto the instantiated root object.
		components.layer = parent.gameObject.layer;
		return components.AddComponent<ChatTabComponent>();
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		switch (obj.name)
		{
			case "button0":
				SetupInput(obj.obj.GetComponent<UIInput>());
				break;
			case "button5":
				playerSelectButton = obj.obj.GetComponent<UIButton>();
				EventDelegate.Add(playerSelectButton.onClick, PushPlayerSelect);
				break;
			case "text4":
				whisperNameLabel = obj.obj.GetComponent<UILabel>();
				// Until a whisper target is set, the label shows a fixed placeholder from the
				// parameter holder. SetWhisperTarget restores it for empty names.
				whisperNameLabel.text = G.stringsParamHolder.Param<string>(720997u, 1);
				break;
		}
	}

	private void SetupInput(UIInput input)
	{
		channel = input;
		channel.onReturnKey = UIInput.OnReturnKey.Default;
		channel.label.maxLineCount = 1;
		// チャンネル番号の最大値の桁数制限
		var max = Constants.CHAT_CHANNEL_ID_MAX.ToString();
		// Limits typing to as many digits as the largest channel ID has; for example, a maximum of
		// 999 would allow three characters.
		channel.characterLimit = max.Length;
		channel.keyboardType = UIInput.KeyboardType.NumberPad;
		channel.defaultText = max;
		EventDelegate.Add(channel.onSubmit, SubmitChannelChange);
	}

	private void AddTab(Art_GameObjectList objList, LANRIVEX.Task.eCHAT_MESSAGE_TYPE type, string button, string alert)
	{
		tabType.Add(type);
		// Registration order fixes the indices: CHANNEL 0, GUILD 1, WHISPER 2, BATTLE 3. PushTab
		// maps a pressed index back through tabType.
		tabControl.AddTab(objList.FindByName(button), PushTab);
		tabAlertObjects.Add(objList.FindByName(alert));
	}

	protected override void InitializeAfterSetupGameObjectList()
	{
		AddTab(CurrentGameObjectList, LANRIVEX.Task.eCHAT_MESSAGE_TYPE.CHANNEL, "button1", "node0");
		AddTab(CurrentGameObjectList, LANRIVEX.Task.eCHAT_MESSAGE_TYPE.GUILD, "button2", "node1");
		AddTab(CurrentGameObjectList, LANRIVEX.Task.eCHAT_MESSAGE_TYPE.WHISPER, "button3", "node2");
		AddTab(CurrentGameObjectList, LANRIVEX.Task.eCHAT_MESSAGE_TYPE.BATTLE, "button4", "node3");

		// All alert markers start hidden.
		tabAlertObjects.ForEach(alert => { alert.SetActive(false); });
	}

	// ------------------------------------------------------------------------
	// 設定 
	// ------------------------------------------------------------------------

	public void SetDefaultTab(LANRIVEX.Task.eCHAT_MESSAGE_TYPE defaultType)
	{
		var index = TypeToIndex(defaultType);
		// TypeToIndex returns -1 for a type without a tab, and that case is skipped. The
		// player-select button visibility is still updated.
		if (0 <= index)
		{
			tabControl.SetDefaultTab(index);
		}
		// ウィスパー対象者選択ボタンは、ウィスパータブでしか見えないようにしておく
		playerSelectButton.gameObject.SetActive(defaultType == LANRIVEX.Task.eCHAT_MESSAGE_TYPE.WHISPER);
	}

	// アラート設定
	public void EnableTabAlert(LANRIVEX.Task.eCHAT_MESSAGE_TYPE targetType, bool isEnable)
	{
		var index = TypeToIndex(targetType);
		if (0 <= index)
		{
			tabAlertObjects[TypeToIndex(targetType)].SetActive(isEnable);
		}
	}

	// ロック
	public void SetTabLock(LANRIVEX.Task.eCHAT_MESSAGE_TYPE targetType, bool isLock)
	{
		var index = TypeToIndex(targetType);
		if (0 <= index)
		{
			// Locking is the inverse of enabled in the tab control.
			tabControl.SetEnable(index, !isLock);
		}
		// ウィスパー対象者選択も、他の画面でロックされている可能性がある
		if (targetType == LANRIVEX.Task.eCHAT_MESSAGE_TYPE.WHISPER)
		{
			playerSelectButton.isEnabled = !isLock;
		}
	}

	public bool IsTabLocked(LANRIVEX.Task.eCHAT_MESSAGE_TYPE targetType)
	{
		var index = TypeToIndex(targetType);
		// A type without a tab reports as unlocked.
		return 0 <= index && tabControl.IsEnable(index) == false;
	}

	private int TypeToIndex(LANRIVEX.Task.eCHAT_MESSAGE_TYPE type)
	{
		// FindIndex returns the first matching index, or -1 when there is none.
		return tabType.FindIndex(item => { return item == type; });
	}

	public void SetChannelNumber( uint number )
	{
		channel.value = number.ToString();
		// Sets both the value and the placeholder, so the number stays visible if the field is
		// cleared.
		channel.defaultText = number.ToString();
	}

	private void PushTab(int index)
	{
		if (OnSwitchTab != null)
		{
			OnSwitchTab(tabType[index]);
		}
	}

	private void PushPlayerSelect()
	{
		if (OnPushPlayerSelect != null)
		{
			OnPushPlayerSelect();
		}
	}

	public void SetWhisperTarget(string targetName)
	{
		if (string.IsNullOrEmpty(targetName))
		{
			whisperNameLabel.text = G.stringsParamHolder.Param<string>(720997u, 1);
		}
		else
		{
			whisperNameLabel.text = targetName;
		}
	}

	private void SubmitChannelChange()
	{
		uint update;
		// TryParse rejects empty text, non-numeric text and values beyond uint range, and then no
		// callback fires. For example, "12" is reported as 12.
		if (uint.TryParse(channel.value, out update))
		{
			if (OnSubmitChannelChange != null)
			{
				OnSubmitChannelChange(update);
			}
		}
	}

	public void SetChannelLock(bool isLock)
	{
		// Disables the UIInput component, not its game object, so the field stays visible.
		channel.enabled = !isLock;
	}
}
