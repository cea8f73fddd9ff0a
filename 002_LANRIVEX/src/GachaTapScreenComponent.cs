/*
 * Switches a skip panel between three layouts by turning the full-screen button, the tap-to-skip
 * sprite and the skip button on or off.
 */
using UnityEngine;

public class GachaTapScreenComponent : CommonSkipButtonPanelComponent
{
	public static string PrefabPathForGachaMovie
	{
		get {
			return "UI/Common/Component/pre_Pnl_uiMovieStart";
		}
	}

	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData (obj);
		switch(obj.name)
		{
		case "label0":
			// The tap-to-skip element is a UISprite found under the name label0.
			tapToSkipLabel = obj.obj.GetComponent<UISprite>();
			break;
		}
	}

	/// <summary>
	/// The screen button stays active in all three modes; only this mode shows the tap-to-skip
	/// sprite, and only the item view shows the skip button.
	/// </summary>
	public void SetGachaStartMode()
	{
		ScreenButton.gameObject.SetActive(true);
		tapToSkipLabel.gameObject.SetActive(true);
		SkipButton.gameObject.SetActive(false);
	}

	public void SetGoddnessDirectionMode()
	{
		ScreenButton.gameObject.SetActive(true);
		tapToSkipLabel.gameObject.SetActive(false);
		SkipButton.gameObject.SetActive(false);
	}

	public void SetItemViewMode()
	{
		ScreenButton.gameObject.SetActive(true);
		tapToSkipLabel.gameObject.SetActive(false);
		SkipButton.gameObject.SetActive(true);
	}
}
