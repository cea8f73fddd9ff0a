/*
 * Shows a panel that describes one jewel set effect. AddPanel loads the prefab through UIManager
 * and attaches this component. Setup binds named children to labels, the icon, the back button,
 * the collider and the two tweens. Awake wires the back button to Close, prepares the tweens and
 * hides the panel. Open activates the panel, fills it from the given effect data and plays the
 * open tween; Close plays the close tween and deactivates everything when it ends.
 */
using LANRIVEX.Tables;
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

/// <summary>
/// 宝石セット効果概要画面コンポーネント.
/// </summary>
public class Pnl_GemSetEffectOutlineComponent : GameObjectListComponentBase
{
	/// <summary>アニメーション種別.</summary>
	enum eAnimationType
	{
		/// <summary>開く.</summary>
		Open,
		/// <summary>閉じる.</summary>
		Close
	}

	/// <summary>宝石系列名IDとStringTable.ConvertStringのKVテーブル.</summary>
	static readonly Dictionary<byte, uint> seriesNameText = new Dictionary<byte, uint>
	{
		            { 7, 2621448U },
		            { 4, 2621445U },
		            { 9, 2621450U },
		            { 2, 2621443U },
		            { 8, 2621449U },
		            { 3, 2621444U },
		            { 0, 2621441U },
		            { 1, 2621442U },
		            { 6, 2621447U },
		            { 5, 2621446U },
		            { 10, 2621451U },
		            { 11, 2621452U }
	};

	/// <summary>
	/// 宝石入手エリア名IDとStringTable.ConvertStringのKVテーブル.
	/// </summary>
	static readonly Dictionary<byte, uint> lootAreaText = new Dictionary<byte, uint>
	{
		            { 7, 2621504U },
		            { 4, 2621505U },
		            { 9, 2621506U },
		            { 2, 2621507U },
		            { 8, 2621508U },
		            { 3, 2621509U },
		            { 0, 2621510U },
		            { 1, 2621511U },
		            { 6, 2621512U },
		            { 5, 2621513U },
		            { 10, 2621514U },
		            { 11, 2621515U }
	};

	/// <summary>宝石名Label公開用.</summary>
	UILabel jewelNameLabel;

	/// <summary>セット効果名Label公開用.</summary>
	UILabel setEffectName;

	/// <summary>必要数Label公開用.</summary>
	UILabel invocationLabel;

	/// <summary>入手エリアLabel公開用.</summary>
	UILabel lootAreaName;

	/// <summary>戻るボタン公開用.</summary>
	UIButton backButton;

	/// <summary>背面レイキャスト用オブジェクト公開用.</summary>
	Collider collision;

	/// <summary>宝石アイコン公開用.</summary>
	UISprite jewelIcon;

	/// <summary>ティア毎の効果量Label公開用.</summary>
	readonly Dictionary<JewelInfo.JewelTierType, UILabel> tierParamLabels = new Dictionary<JewelInfo.JewelTierType, UILabel>();

	/// <summary>アニメーションの公開用.</summary>
	readonly Dictionary<eAnimationType, Art_UIPlayTweens> animations = new Dictionary<eAnimationType, Art_UIPlayTweens>();

	/// <summary>セット効果データ.</summary>
	JewelComboEffectData currentComboEffectData;

	/// <summary>Prefabパス.</summary>
	public static string PrefabPath = "UI/Common/Component/pre_Pnl_GemSetEffectOutline";

	/// <summary>
	/// Pnl_GemSetEffectOutlineComponentをUIManagerに追加
	/// </summary>
	/// <param name="uimanager">画面にアタッチするUIManager.</param>
	/// <returns>Pnl_GemSetEffectOutlineComponent.</returns>
	public static Pnl_GemSetEffectOutlineComponent AddPanel(UIManager uimanager)
	{
		// The returned id locates the new panel's transform, and the component is added to that
		// object.
		ushort id = uimanager.addPanel(PrefabPath);
		return uimanager.getTransform(id).gameObject.AddComponent<Pnl_GemSetEffectOutlineComponent>();
	}

	/// <summary>静的プロパティからの設定.</summary>
	/// <param name="obj">GameObjectData.</param>
	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		if (obj.name == "text0")
		{
			// This label gets a fixed localized string once and is not kept in a field.
			obj.GetComponent<UILabel>().text = LANRIVEX.Tables.String.ConvertString(328792u);
			return;
		}
		if (obj.name == "text1")
		{
			jewelNameLabel = obj.GetComponent<UILabel>();
			return;
		}
		if (obj.name == "text2")
		{
			setEffectName = obj.GetComponent<UILabel>();
			return;
		}
		if (obj.name == "text3")
		{
			invocationLabel = obj.GetComponent<UILabel>();
			return;
		}
		if (obj.name == "text4")
		{
			lootAreaName = obj.GetComponent<UILabel>();
			return;
		}
		if (obj.name == "text5")
		{
			// The child names run in reverse tier order: text5 is Tier5 and text9 is Tier1.
			tierParamLabels.Add(JewelInfo.JewelTierType.Tier5, obj.GetComponent<UILabel>());
			return;
		}
		if (obj.name == "text6")
		{
			tierParamLabels.Add(JewelInfo.JewelTierType.Tier4, obj.GetComponent<UILabel>());
			return;
		}
		if (obj.name == "text7")
		{
			tierParamLabels.Add(JewelInfo.JewelTierType.Tier3, obj.GetComponent<UILabel>());
			return;
		}
		if (obj.name == "text8")
		{
			tierParamLabels.Add(JewelInfo.JewelTierType.Tier2, obj.GetComponent<UILabel>());
			return;
		}
		if (obj.name == "text9")
		{
			tierParamLabels.Add(JewelInfo.JewelTierType.Tier1, obj.GetComponent<UILabel>());
			return;
		}
		if (obj.name == "icon0")
		{
			jewelIcon = obj.GetComponent<UISprite>();
			return;
		}
		if (obj.name == "button0")
		{
			backButton = obj.GetComponent<UIButton>();
			return;
		}
		if (obj.name == "collision")
		{
			collision = obj.GetComponent<Collider>();
			return;
		}
		if (obj.name == "tween0")
		{
			animations.Add(eAnimationType.Open, obj.GetComponent<Art_UIPlayTweens>());
			return;
		}
		if (obj.name == "tween1")
		{
			animations.Add(eAnimationType.Close, obj.GetComponent<Art_UIPlayTweens>());
		}
	}

	/// <summary>
	/// Pnl_GemSetEffectOutline初期化.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		// The fields used here must already be bound by SetupByGameObjectData; otherwise these
		// lookups throw. AddTo ends the subscription along with this component.
		backButton.ClickAsObservable().Subscribe(delegate (Unit _)
		{
			G.audioManager.PlaySE(1001, eSOUNDPRIORITY.SYSTEM_SE);
			Close();
		}).AddTo(this);
		// The collider and the panel both start inactive and become active only in Open.
		collision.gameObject.SetActive(false);
		animations[eAnimationType.Open].AttachTweenObserver();
		animations[eAnimationType.Close].AttachTweenObserver();
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// セットエフェクト概要画面を開く.
	/// </summary>
	/// <param name="effectData">概要表示するセットエフェクトデータ.</param>
	public void Open(JewelComboEffectData effectData)
	{
		base.gameObject.SetActive(true);
		// The collider behind the panel is active only while the panel is open.
		collision.gameObject.SetActive(true);
		currentComboEffectData = effectData;
		// The data is stored, and the labels are filled before the open tween plays.
		UpdateUI(currentComboEffectData);
		animations[eAnimationType.Open].Play();
	}

	/// <summary>
	/// セットエフェクト概要画面を閉じる.
	/// </summary>
	public void Close()
	{
		// Deactivation waits for the close tween's callback, so the closing animation stays
		// visible.
		animations[eAnimationType.Close].Play(delegate
		{
			collision.gameObject.SetActive(false);
			base.gameObject.SetActive(false);
		});
	}

	/// <summary>
	/// 画面表示更新.
	/// </summary>
	/// <param name="effectData">概要表示するセット効果.</param>
	void UpdateUI(JewelComboEffectData effectData)
	{
		foreach (KeyValuePair<JewelInfo.JewelTierType, UILabel> tierParamLabel in tierParamLabels)
		{
			// Each tier's enum value, cast to int, indexes effectPower. A value of 12 at that
			// index shows as "12%".
			tierParamLabel.Value.text = effectData.effectPower[(int)tierParamLabel.Key] + "%";
		}
		// Both tables are keyed by series; a series missing from either table makes this lookup
		// throw KeyNotFoundException.
		jewelNameLabel.text = LANRIVEX.Tables.String.ConvertString(seriesNameText[effectData.series]);
		lootAreaName.text = LANRIVEX.Tables.String.ConvertString(lootAreaText[effectData.series]);
		invocationLabel.text = effectData.NeedCountText();
		setEffectName.text = effectData.EffectTypeText();
		// The first number is always 1 and the second is the series, so series 3 gives "Skt_1_3".
		jewelIcon.spriteName = string.Format("Skt_{0}_{1}", 1, effectData.series);
	}
}
