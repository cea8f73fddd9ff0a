/*
 * Shows one jewel's name, icon, rank sprite and its main and sub stat effects, or an empty state
 * when given null. SetupByGameObjectData binds widgets by their art names. Awake then wraps each
 * stat icon and label pair in an effect view and clears the display. SetData fills every part from
 * a JewelInfo. The label, sprite and icon fields must already be assigned when Awake runs, because
 * Awake and SetData use them without null checks.
 */
using UnityEngine;

/// <summary>
/// 宝石詳細のコンポーネント.
/// </summary>
public class JewelDetailComponent : GameObjectListComponentBase
{
	/// <summary>
	/// 宝石名.
	/// </summary>
	UILabel jewelName;
	/// <summary>
	/// メインのステータスアップ値.
	/// </summary>
	UILabel mainParameterText;
	/// <summary>
	/// サブのステータスアップ値.
	/// </summary>
	UILabel subParameterText;
	/// <summary>
	/// メインのステータス種類.
	/// </summary>
	UISprite mainParameterIcon;
	/// <summary>
	/// サブのステータス種類
	/// </summary>
	UISprite subParameterIcon;
	/// <summary>
	/// 宝石アイコン
	/// </summary>
	UISprite jewelRankSprite;

	/// <summary>
	/// 宝石.
	/// </summary>
	public JewelInfo CurrentJewelInfo { get; private set; }

	JewelIconComponent jewelIcon;

	/// <summary>
	/// Artデータによるセットアップ
	/// </summary>
	protected override void SetupByGameObjectData( GameObjectData obj )
	{
		base.SetupByGameObjectData( obj );

		// Art names map to widgets. Names not listed here are left to the base class or to
		// subclasses.
		switch ( obj.name )
		{
		case "text0":
			jewelName = obj.GetComponent<UILabel>();
			break;
		case "text1":
			mainParameterText = obj.GetComponent<UILabel>();
			break;
		case "text2":
			subParameterText = obj.GetComponent<UILabel>();
			break;
		case "icon0":
			mainParameterIcon = obj.GetComponent<UISprite>();
			break;
		case "icon1":
			subParameterIcon = obj.GetComponent<UISprite>();
			break;
		case "node0":
			// node0 is only a mount point. A fresh jewel icon prefab is added under it, with its
			// cursor turned off.
			var iconObj = NGUITools.AddChild( obj.obj, JewelIconComponent.JewelIconPrefab );
			jewelIcon = iconObj.AddComponent<JewelIconComponent>();
			jewelIcon.SetEnableCursor( false );
			break;
		case "icon2":
			jewelRankSprite = obj.GetComponent<UISprite>();
			break;
		}
	}

	JewelEffectViewComponent mainEffectView;
	JewelEffectViewComponent subEffectView;
	
	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		// Each effect view is placed on the parent of its stat icon and is given that icon with
		// the matching label to drive together.
		mainEffectView = mainParameterIcon.parent.gameObject.AddComponent<JewelEffectViewComponent>();
		subEffectView = subParameterIcon.parent.gameObject.AddComponent<JewelEffectViewComponent>();
		mainEffectView.Initialize( mainParameterIcon, mainParameterText );
		subEffectView.Initialize( subParameterIcon, subParameterText );

		// Starts in the empty state, so no leftover art text shows before a jewel is set.
		SetData(null);
	}

	public void SetData( JewelInfo jewel )
	{
		CurrentJewelInfo = jewel;
		// A null jewel hides the icon object, yet ShowEmptyIcon is still called on it below.
		jewelIcon.gameObject.SetActive( jewel != null );

		if ( jewel == null )
		{
			jewelName.text = string.Empty;
			jewelIcon.ShowEmptyIcon();
			mainEffectView.SetJewel(null, JewelTypeInfo.eOptionType.Main);
			subEffectView.SetJewel(null, JewelTypeInfo.eOptionType.Sub);
			jewelRankSprite.gameObject.SetActive(false);
		}
		else
		{
			jewelName.text = jewel.Master.name;
			jewelIcon.Initialize( jewel );
			mainEffectView.SetJewel(jewel, JewelTypeInfo.eOptionType.Main);
			subEffectView.SetJewel(jewel, JewelTypeInfo.eOptionType.Sub);
			jewelRankSprite.gameObject.SetActive(true);
			// The rank sprite name is chosen per jewel by GetJewelTitleSpriteName, and the sprite
			// is shown only when a jewel is set.
			jewelRankSprite.spriteName = G.JewelInventory.Util.GetJewelTitleSpriteName(jewel);
		}
	}
}
