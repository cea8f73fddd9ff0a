/*
 * Builds one clickable entry for a jewel series. The setup pass picks the icon sprite and three
 * labels out of the prefab's named children. Setup fills them for one series and a count. A click
 * on the object's UIButton plays a sound effect and hands the stored series to OnPush, so Setup
 * must have run before the first click.
 */
using UnityEngine;
using System;

public class JewelSeriesIconComponent : GameObjectListComponentBase
{
	/// <summary>
	/// Loads the prefab from Resources on every read; the `as` cast yields null if the asset is
	/// missing or is not a GameObject.
	/// </summary>
	public static GameObject GetPrefab
	{
		get{ return Resources.Load("UI/Common/Component/pre_Btn_gemType") as GameObject; }
	}

	private UISprite iconSprite;
	private UILabel nameLabel;
	private UILabel effectLabel;
	private UILabel countLabel;
	/// <summary>
	/// Receives the series last passed to Setup when the button is clicked.
	/// </summary>
	public System.Action<LANRIVEX.Tables.Jewel.eSeries> OnPush = null;
	private LANRIVEX.Tables.Jewel.eSeries series;

	protected override void SetupByGameObjectData (GameObjectData obj)
	{
		base.SetupByGameObjectData (obj);

		switch (obj.name) {
		case "icon0":
			iconSprite = obj.GetComponent<UISprite> ();
			break;
		case "text0":
			nameLabel = obj.GetComponent<UILabel> ();
			break;
		case "text1":
			effectLabel = obj.GetComponent<UILabel> ();
			break;
		case "text2":
			countLabel = obj.GetComponent<UILabel> ();
			break;
		}
	}

	protected override void InitializeAfterSetupGameObjectList () 
	{
		UIButton btn = gameObject.GetComponent<UIButton>();
		EventDelegate.Add(btn.onClick, () => PushButton());
	}

	public void Setup(LANRIVEX.Tables.Jewel.eSeries series , int count)
	{
		this.series = series;
		// The series enum is cast to byte for the last part of the sprite name, so a series whose
		// value is 3 gives "Skt_1_3".
		iconSprite.spriteName = string.Format ("Skt_{0}_{1}" ,  1 ,  (byte)series);

		SetupLabels (this.series);
		// The count gets group separators before insertion, e.g. 12345 becomes "12,345" under a
		// culture that uses commas.
		countLabel.text = LANRIVEX.Tables.String.Format (2621540 , count.ToString ("#,0"));
	}

	private void SetupLabels(LANRIVEX.Tables.Jewel.eSeries series)
	{
		// Each listed series maps to a pair of consecutive IDs for its name and effect text; a
		// series not listed leaves both at 0, and they are still passed to ConvertString.
		uint name_id = 0;
		uint effect_id = 0;

		switch (series) {
		case LANRIVEX.Tables.Jewel.eSeries.Amethyst:
			name_id = 2621516;
			effect_id = 2621517;
			break;
		case LANRIVEX.Tables.Jewel.eSeries.Ruby:
			name_id = 2621518;
			effect_id = 2621519;
			break;
		case LANRIVEX.Tables.Jewel.eSeries.Diamond:
			name_id = 2621520;
			effect_id = 2621521;
			break;
		case LANRIVEX.Tables.Jewel.eSeries.Iolite:
			name_id = 2621522;
			effect_id = 2621523;
			break;
		case LANRIVEX.Tables.Jewel.eSeries.Emerald:
			name_id = 2621524;
			effect_id = 2621525;
			break;
		case LANRIVEX.Tables.Jewel.eSeries.Sapphire:
			name_id = 2621526;
			effect_id = 2621527;
			break;
		case LANRIVEX.Tables.Jewel.eSeries.Peridot:
			name_id = 2621528;
			effect_id = 2621529;
			break;
		case LANRIVEX.Tables.Jewel.eSeries.Garnet:
			name_id = 2621530;
			effect_id = 2621531;
			break;
		case LANRIVEX.Tables.Jewel.eSeries.Aquamarine:
			name_id = 2621532;
			effect_id = 2621533;
			break;
		case LANRIVEX.Tables.Jewel.eSeries.Jadeite:
			name_id = 2621534;
			effect_id = 2621535;
			break;
		case LANRIVEX.Tables.Jewel.eSeries.Topaz:
			name_id = 2621536;
			effect_id = 2621537;
			break;
		case LANRIVEX.Tables.Jewel.eSeries.Jet:
			name_id = 2621538;
			effect_id = 2621539;
			break;
		}

		nameLabel.text = LANRIVEX.Tables.String.ConvertString (name_id);
		effectLabel.text = LANRIVEX.Tables.String.ConvertString (effect_id);
	}

	private void PushButton()
	{
		G.audioManager.PlaySE(1002 , eSOUNDPRIORITY.SYSTEM_SE);
		OnPush(series);
	}
}
