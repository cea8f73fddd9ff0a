/*
 * Dialog for entering a room code of at most five characters. The setup pass caches the message
 * label, the input (limited to five characters, one line, submit hooked to onSubmit), the OK
 * button, the tweens and the collision. Setup(isArena) picks the message and empties the input,
 * and Open and Close toggle the collision around their tweens. OK zero-pads the value before
 * passing it to OnOk.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using LANRIVEX;

public class QuestRoomCodeInputComponent : GameObjectListComponentBase
{
	private const int RoomCodeDigitMax = 5;

	private UILabel			messageLabel;
	private UIInput			codeInput;
	private GameObject		collision;

	public System.Action<string>	OnOk;

	private enum eANIMATION
	{
		OPEN,
		CLOSE,
	}
	private Dictionary<eANIMATION,Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();
	
	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		switch (obj.name)
		{
		case "text0":
			messageLabel = obj.obj.GetComponent<UILabel>();
			break;
		case "input0":
			codeInput = obj.obj.GetComponent<UIInput>();
			// With input capped at five characters, onSubmit only ever pads and never truncates.
			codeInput.characterLimit = RoomCodeDigitMax;
			codeInput.onReturnKey = UIInput.OnReturnKey.Default;
			codeInput.label.maxLineCount = 1;
			EventDelegate.Add(codeInput.onSubmit, onSubmit);
			break;
		case "button0":
			{
				UIButton	button = obj.obj.GetComponent<UIButton>();
				
				EventDelegate.Add(button.onClick, ClickOk);
			}
			break;
		case "tween0":
			anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "tween1":
			anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
			break;
		case "collision":
			collision = obj.obj;
			break;
		}
	}

	public void Setup(bool isArena)
	{
		if(!isArena)
			messageLabel.text = G.stringsParamHolder.Param<string>(86553u, 1);
		else
			messageLabel.text = G.stringsParamHolder.Param<string>(86641u, 1);

		// The label shows "00000" while the value is empty.
		codeInput.label.text = "00000";
		codeInput.value = string.Empty;
	}

	public void Open()
	{
		collision.SetActive(true);
		anim[eANIMATION.OPEN].Play();
	}

	public void Close(System.Action onTweenEnd)
	{
		// Unlike Open, the collision is removed before the close tween starts, so input is not
		// blocked during the closing animation.
		collision.SetActive(false);
		anim[eANIMATION.CLOSE].Play(onTweenEnd);
	}

	private void ClickOk()
	{
		// Padding runs first so OnOk always receives five characters; for example, "42" is passed
		// as "00042".
		onSubmit();

		if(OnOk != null)
		{
			OnOk(codeInput.value);
		}
	}

	private void onSubmit()
	{
		// Inputs shorter than 5 are left-padded to 5 digits with zeros; e.g. "7" becomes
		// "00007", "123" becomes "00123" and empty becomes "00000".
		if(codeInput.value.Length < RoomCodeDigitMax)
		{
			// 空白防止処理
			StringBuilder sb = new StringBuilder();
			
			// The bound is re-read on each pass, but the value does not change until it is
			// reassigned after the loop, so the count stays fixed.
			for(int i = 0; i < RoomCodeDigitMax- codeInput.value.Length; i++)
			{
				sb.Append("0");
			}
			sb.Append(codeInput.value);
			
			codeInput.value = sb.ToString();
		}
	}
}
