/*
 * Wraps a norm icon object that is both a button and a sprite. It shows a crown matching the
 * cleared norm count and passes taps on to OnButtonClick.
 */
using System;
using UnityEngine;

public class UIQuestNormaButton
{
	private UIButton button;
	private UISprite iconSprite;
	public Action OnButtonClick;

	public UIQuestNormaButton(GameObject normaIconObject)
	{
		this.button = normaIconObject.GetComponent<UIButton>();
		this.iconSprite = normaIconObject.GetComponent<UISprite>();
		EventDelegate.Add(this.button.onClick, new EventDelegate.Callback(this.TapButton));
	}

	/*
	  クリア済みNormaの数をセットし、表示を更新する
	  スプライトの名前は"ico_crown_1"~"ico_crown_3"となる前提
	*/
	public void Setup(QuestListController.StageInfo info)
	{
		var isNormaExists = info.NormMissions.Count > 0;
		this.Setup(isNormaExists, info.ClearedNormMissionCount);
	}
	/// <summary>
	/// With no norms, the icon object, which is also the button, is hidden and disabled, and the
	/// sprite name is left unchanged. With norms, a count of 2 gives ico_crown_2.
	/// </summary>
	public void Setup(bool isNormExists, int normaCount)
	{
		// 1つでもノルマがあれば表示
		this.iconSprite.gameObject.SetActive(isNormExists);
		this.button.isEnabled = isNormExists;
		// クリアしているNormaによってアイコンの種類を変更
		if (isNormExists)
		{
			this.iconSprite.spriteName = "ico_crown_"+normaCount.ToString();
		}
	}

	private void TapButton()
	{
		if (this.OnButtonClick != null)
		{
			this.OnButtonClick();
		}
	}
}
