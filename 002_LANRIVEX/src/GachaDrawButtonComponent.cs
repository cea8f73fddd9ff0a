/*
 * Drives one gacha purchase button made from a prefab. MakeButton instantiates the prefab under a
 * parent and attaches this component, and SetupByGameObjectData captures the button's labels,
 * icons, balloons and appeal node by child name. Setup and Lock both refresh the display through
 * UpdateUI. Setup hides the reset notice and enables the button, while Lock shows the reset text
 * and disables the button. A click plays a sound effect and then calls OnClick, if one is set.
 */
using System;
using LANRIVEX;
using LANRIVEX.Controller;

using UnityEngine;

public class GachaDrawButtonComponent : GameObjectListComponentBase
{
	UIMessageBalloon appealBalloon ;
	UIMessageBalloon countBalloon ;
	UIButton button;
	UILabel consumeCountLabel;
	UILabel drawCountLabel;

	UILabel resetLimitedInfoLabel;

	UISprite iconSprite;
	UITexture iconTexture;
	UITexture rareFixedBalllonTexture;
	UISprite chagedStoneTypeSprite;
	GameObject canDrawAppealObject;

	/// <summary>
	/// The caller assigns this. PushButton skips it when it is null.
	/// </summary>
	public Action OnClick;

	public static GachaDrawButtonComponent MakeButton( Transform parent )
	{
		GameObject paretnObj = Resources.Load( "UI/Common/Component/pre_Grp_gachaBuyButton" ) as GameObject;
		GameObject root = GameObject.Instantiate( paretnObj );
		root.transform.SetParentAndReset( parent );
		return root.AddComponent< GachaDrawButtonComponent >();
	}

	protected override void SetupByGameObjectData( GameObjectData obj )
	{
		base.SetupByGameObjectData( obj );

		switch (obj.name) 
		{
		case "list0":
			appealBalloon = new UIMessageBalloon( obj.obj.GetComponent< Art_GameObjectList >() );
			break;
		case "list1":
			countBalloon = new UIMessageBalloon( obj.obj.GetComponent< Art_GameObjectList >() );
			break;
		case "button0":
			button		 		 = obj.obj.GetComponent<UIButton>();
			EventDelegate.Add( button.onClick, PushButton );
			break;
		case "text0":
			consumeCountLabel        = obj.obj.GetComponent<UILabel>();
			break;
		case "text1":
			drawCountLabel        = obj.obj.GetComponent<UILabel>();
			break;

		case "text2":
			resetLimitedInfoLabel        = obj.obj.GetComponent<UILabel>();
			break;
		case "icon0":
			iconSprite        = obj.obj.GetComponent<UISprite>();
			break;
		case "icon1":
			iconTexture        = obj.obj.GetComponent<UITexture>();
			break;
		case "icon2":
			rareFixedBalllonTexture        = obj.obj.GetComponent<UITexture>();
			break;
		case "icon3":
			chagedStoneTypeSprite        = obj.obj.GetComponent<UISprite>();
			break;
		case "node0":
			canDrawAppealObject        = obj.obj;
			break;
		}
	}

	public void Setup( GachaButtonDisplayData data )
	{		
		UpdateUI(data);
		resetLimitedInfoLabel.gameObject.SetActive(false);
		button.isEnabled = true;
	}

	public void Lock ( GachaButtonDisplayData data )
	{
		UpdateUI(data);
		// The reset text is shown only when the button is locked.
		resetLimitedInfoLabel.text = data.LimitedResetText;
		resetLimitedInfoLabel.gameObject.SetActive(true);
		button.isEnabled = false;
	}	

	private void UpdateUI( GachaButtonDisplayData data)
	{
		gameObject.SetActive( true );
		consumeCountLabel.text = data.CounsumeItemCount.ToString();
		drawCountLabel.text = data.DrawingCount.ToString();
		countBalloon.Setup( data.LimitedCountText );
		appealBalloon.Setup( data.DiscountText );
		// Icon setup is left to the data object, which receives both the sprite and texture icons
		// along with the stone-type sprite.
		data.SetupIcon.Invoke( iconSprite , iconTexture , chagedStoneTypeSprite );
		data.SetupRareFixedBalloon( rareFixedBalllonTexture );
		canDrawAppealObject.SetActive( data.CanDraw );
	}


	private void PushButton() 
	{
		G.audioManager.PlaySE( 1002 , eSOUNDPRIORITY.SYSTEM_SE );
		if ( OnClick != null)
			OnClick();
	}


	class UIMessageBalloon
	{
		GameObject root ;
		UILabel countLabel;

		public UIMessageBalloon( Art_GameObjectList objList )
		{
			root = objList.gameObject;
			countLabel        = objList.FindByName( "text0" ).GetComponent<UILabel>();
		}

		 public void Setup( string text )
		{
			// The balloon is hidden when its text is null or empty, so a data object without
			// discount or limit text shows no balloon.
			root.SetActive( string.IsNullOrEmpty( text ) == false );
			countLabel.text = text;
		}
	}



}
