/*
 * Shows a modal dialog with a title, a message and one, two or three buttons.
 * SetupByGameObjectData collects the labels, the backing collider and the tweens, then
 * InitializeAfterSetupGameObjectList builds one ButtonContents group per button count from
 * "list0", "list1" and "list2". Open fills in the text and offers the data's button settings to
 * every group, and only the group whose size matches the number of settings becomes visible. Each
 * button click reaches OnTapButton through its ButtonContent, which plays the button's sound and
 * then either runs its action or closes the dialog when no action is set.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

public class CommonModalWindowComponent : GameObjectListComponentBase
{
	protected enum eBUTTONTYPE : byte
	{
		SINGLE = 1,
		DOUBLE,
		TRIPLE
	}

	public	enum eModalAnimationType :byte
	{
		Open = 1,
		Close,
	}
	
	/// <summary>
	/// Wraps one dialog button. Its caption, sound id and action come from a ButtonSetting, and
	/// clicks go to bridgeAction with this instance so the shared handler knows which button was
	/// hit.
	/// </summary>
	protected class ButtonContent
	{
		public 	UIButton 							button;

		public	UILabel								 label;

		public 	Action<ButtonContent> 				 bridgeAction;

		public	Action								 buttonClick;
		
		public	ushort seId;

		public ButtonContent(GameObject _button,GameObject _captionSprite,GameObject _captionLabel,Action<ButtonContent> _bridgeAction)
		{
			button = _button.GetComponent<UIButton>();
			label = _captionLabel.GetComponent<UILabel>();
			bridgeAction = _bridgeAction;
			// The caption sprite is optional and is hidden when present.
			if(_captionSprite != null) _captionSprite.SetActive(false);
			EventDelegate.Add(button.onClick,onClick);
		}

		private void onClick()
		{
			bridgeAction(this);
		}

		public void Setup(LANRIVEX.Task.CommonModalWindowData.ButtonSetting setting)
		{
			SetCaption(setting.caption);
			// A null action is kept as is; OnTapButton treats it as a request to close the dialog.
			buttonClick = setting.action;
		}

		private void SetCaption(LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION caption)
		{
			label.text = GetCaptionLabel (caption);
			seId = GetCaptionSE (caption);
		}
		
		/// <summary>
		/// Maps each caption to its string table entry; captions without a case get an empty
		/// string.
		/// </summary>
		private string GetCaptionLabel(LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION caption)
		{
			switch (caption)
			{
				case LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION.back:
					return LANRIVEX.Tables.String.ConvertString(720899U);
			
				case LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION.close:
					return LANRIVEX.Tables.String.ConvertString(720900U);
			
				case LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION.shop:
					return LANRIVEX.Tables.String.ConvertString(720901U);
			
				case LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION.open_infopage:
					return LANRIVEX.Tables.String.ConvertString(720906U);
			
				case LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION.newPlay:
					return LANRIVEX.Tables.String.ConvertString(720903U);
			
				case LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION.normal_dataTransfer:
					return LANRIVEX.Tables.String.ConvertString(720909U);
			
				case LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION.title:
					return LANRIVEX.Tables.String.ConvertString(720904U);
			
				case LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION.retry:
					return LANRIVEX.Tables.String.ConvertString(720905U);
			
				case LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION.enhance:
					return LANRIVEX.Tables.String.ConvertString(720907U);
			
				case LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION.sale:
					return LANRIVEX.Tables.String.ConvertString(720911U);
			
				case LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION.jewel:
					return LANRIVEX.Tables.String.ConvertString(720910U);
			
				case LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION.equip:
					return LANRIVEX.Tables.String.ConvertString(720908U);

				case LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION.ok:
					return LANRIVEX.Tables.String.ConvertString(720914U);

				case LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION.serviceMessage:
					return LANRIVEX.Tables.String.ConvertString(327986U);

				case LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION.inventoryReleased:
					return LANRIVEX.Tables.String.ConvertString(720902U);
				case LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION.appStore:
					return LANRIVEX.Tables.String.ConvertString(720915U);
				case LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION.cancel:
					return LANRIVEX.Tables.String.ConvertString(720912U);

				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// ok maps to 1000, back to 1001 and every other caption to 1002; OnTapButton passes this
		/// value to PlaySE.
		/// </summary>
		private ushort GetCaptionSE(LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION caption)
		{
			if (caption == LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION.ok)
			{
				return 1000;
			}
			else if (caption == LANRIVEX.Task.CommonModalWindowData.eBUTTONCAPTION.back)
			{
				return 1001;
			}
			return 1002;
		}

		/// <summary>
		/// Adds a further click callback next to the bridge handler, so both run on click.
		/// </summary>
		public void LinkClick(EventDelegate.Callback onClick)
		{
			EventDelegate.Add(button.onClick,onClick);
		}
	}

	/// <summary>
	/// One group of buttons under a shared root object, shown only when the number of settings
	/// matches its button count.
	/// </summary>
	protected class ButtonContents
	{
		private	GameObject					root;

		private List<ButtonContent> 		buttonContents = new List<ButtonContent>();

		public	ButtonContents(GameObject _root,List<ButtonContent> _contents)
		{
			root = _root;
			buttonContents = _contents;
		}

		public void Setup(List<LANRIVEX.Task.CommonModalWindowData.ButtonSetting> settings)
		{
			// With two settings, the one-button and three-button groups are deactivated and left
			// unfilled, while the two-button group is shown and button i takes setting i. Zero, or
			// more than three, settings hide every group.
			root.SetActive(buttonContents.Count == settings.Count);
			if(buttonContents.Count == settings.Count)
			{
				for (int i = 0; i < buttonContents.Count; ++i)
				{
					buttonContents[i].Setup(settings[i]);
				}
			}
		}
	}

	protected UILabel titleLabel;
	
	protected UILabel messageLabel;

	protected BoxCollider backCollision;

	/// <summary>
	/// Keyed by button count; MakeButtons replaces the whole dictionary during initialization.
	/// </summary>
	protected Dictionary<eBUTTONTYPE, ButtonContents> buttonContents = new Dictionary<eBUTTONTYPE, ButtonContents>();

	protected Dictionary<eModalAnimationType,Art_UIPlayTweens> playTweens = new Dictionary<eModalAnimationType, Art_UIPlayTweens>();

	protected void Start()
	{
	}

	protected override void SetupByGameObjectData (GameObjectData obj)
	{
		base.SetupByGameObjectData (obj);
		switch (obj.name)
		{
		case "text0":
			titleLabel = obj.obj.GetComponent<UILabel>();
			break;
			
		case "text1":
			messageLabel = obj.obj.GetComponent<UILabel>();
			break;

		case "node0":
			backCollision = obj.obj.GetComponent<BoxCollider>();
			break;

		case "tween0":
			// Dictionary.Add throws if a tween with the same name is set up twice.
			playTweens.Add(eModalAnimationType.Open,obj.obj.GetComponent<Art_UIPlayTweens>());
			break;

		case "tween1":
			playTweens.Add(eModalAnimationType.Close,obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		}
	}

	/// <summary>
	/// Virtual so subclasses can supply other groups. The default looks up "list0" to "list2" and
	/// builds 1, 2 and 3 buttons from the enum's numeric values.
	/// </summary>
	protected virtual Dictionary<eBUTTONTYPE,ButtonContents> MakeButtons()
	{
		var objectList = CurrentGameObjectList;
		var settings = new Dictionary<eBUTTONTYPE,ButtonContents>();
		settings.Add (eBUTTONTYPE.SINGLE, 
		              AttachButtonContents(objectList.FindByName("list0"),
		              					   (int)eBUTTONTYPE.SINGLE,
		              					   OnTapButton));
		settings.Add (eBUTTONTYPE.DOUBLE, 
		              AttachButtonContents(objectList.FindByName("list1"),
		              					   (int)eBUTTONTYPE.DOUBLE,
		              					   OnTapButton));
		settings.Add (eBUTTONTYPE.TRIPLE, 
		              AttachButtonContents(objectList.FindByName("list2"),
		              					   (int)eBUTTONTYPE.TRIPLE,
		              					   OnTapButton));
		return settings;
	}

	/// <summary>
	/// Builds buttonCount ButtonContent objects from root's Art_GameObjectList. One of them gets
	/// the back-key component: index 0 for one or two buttons, index 1 for three.
	/// </summary>
	protected ButtonContents AttachButtonContents(GameObject root,int buttonCount,Action<ButtonContent> onTapButton)
	{
		var component = root.GetComponent<Art_GameObjectList>();
		var buttons = new List<ButtonContent>();
		// Button i is read from children named button, icon and text plus i; for example, a
		// two-button group uses button0 and button1.
		for (int i = 0; i < buttonCount; ++i) 
		{
			buttons.Add(new ButtonContent(component.FindByName("button"+ i),
			                              component.FindByName("icon"+ i),component.FindByName("text"+ i),onTapButton));
		}
		// Modal Buttons backkeyeventを付加
		if (buttonCount != (int)eBUTTONTYPE.TRIPLE) {
			// single or double
			buttons [0].button.gameObject.AddComponent<UIBackKeyEventComponent> ();
		} else {
			// triple
			buttons [1].button.gameObject.AddComponent<UIBackKeyEventComponent> ();
		}
		return new ButtonContents (root,buttons);
	}

	protected override void InitializeAfterSetupGameObjectList ()
	{
		buttonContents = MakeButtons();
		// Tween observers are attached only after every tween has been collected.
		playTweens.Values.ToList().ForEach(v => v.AttachTweenObserver());
	}

	public virtual void Open(LANRIVEX.Task.CommonModalWindowData data)
	{
		if (titleLabel != null) titleLabel.text = data.title;
		// The DIALOG_DEFALUT colour code is put in front of the message text on each open; the
		// title is written only when a title label exists.
		var colorCode = G.ArtParams.FindOtherColorData("DIALOG_DEFALUT").ToNGUILabelColorCode;
		messageLabel.text = colorCode + data.text;
		backCollision.gameObject.SetActive (true);
		// Every group receives the same settings, and ButtonContents.Setup hides the ones whose
		// size doesn't match.
		foreach(var pair in buttonContents)
		{
			pair.Value.Setup(data.ButtonSettings);
		}
		Play(eModalAnimationType.Open);
	}

	/// <summary>
	/// The backing collider stays active until the close tween completes, then the optional
	/// callback runs; this object itself is not deactivated here.
	/// </summary>
	public 	void Close(Action onTweenEnd)
	{
		Play (eModalAnimationType.Close, () => 
		      			           {
			backCollision.gameObject.SetActive(false);
			if (onTweenEnd != null) onTweenEnd ();
		});
	}

	/// <summary>
	/// Turns off the backing collider at once, without playing the close tween.
	/// </summary>
	public		void	DeactivateModalWindow()
	{
		backCollision.gameObject.SetActive (false);
	}

	public void Play(eModalAnimationType type,Action onComplete)
	{
		playTweens [type].Play (onComplete);
	}

	public void Play(eModalAnimationType type)
	{
		Play (type, null);
	}

	private void OnTapButton(ButtonContent content)
	{
		G.audioManager.PlaySE(content.seId, eSOUNDPRIORITY.SYSTEM_SE);
		// A set action replaces the default close, so the dialog stays open unless that action
		// closes it.
		if (content.buttonClick != null) content.buttonClick ();
		else Close(null);
	}
}
