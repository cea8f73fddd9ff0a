namespace LANRIVEX.Controller
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using LANRIVEX.Api;

	/// <summary>
	/// The view data for a single gacha tab, covering prices, limits, discounts and schedule for
	/// both the single and multiple draws.
	/// </summary>
	public interface IGachaViewData
	{
		/// <summary>
		/// 詳細画面テクスチャー.
		/// </summary>
		Texture DetailTexture{ get; }

		/// <summary>
		/// タブテクスチャー.
		/// </summary>
		Texture TabTexture{ get; }

		/// <summary>
		/// レコメンド文言.
		/// </summary>
		string RecommendText{ get; }

		/// <summary>
		/// タブ切替時デリゲート.
		/// </summary>
		Action<IGachaViewData> SwitchTab{ get; }

		/// <summary>
		/// １回アイコン書換.
		/// </summary>
		void DrawingSingle();

		/// <summary>
		/// 複数回アイコン書換.
		/// </summary>
		void DrawingMultiple();

		/// <summary>
		/// ガチャタイプ取得.
		/// </summary>
		/// <value>The type of the gacha.</value>
		int GachaType{ get; }

		/// <summary>
		/// 有償限定ガチャ.
		/// </summary>
		/// <value><c>true</c> if charged only; otherwise, <c>false</c>.</value>
		bool ChargedOnly{ get; }

		/// <summary>
		/// 初回ページ表示時の優先順位種別.
		/// </summary>
		/// <value>The first open page priority order.</value>
		int FirstOpenPagePriorityOrder{ get; }

		/// <summary>
		/// 実行可能
		/// </summary>
		bool IsEnable { get; }

		#region MultipleDrawing

		/// <summary>
		/// Fills in the given NGUI widgets, which the caller must supply.
		/// </summary>
		void SetupMultipleConsumeItemIcon( UISprite iconSprite, UITexture iconTexture, UISprite stoneTypeIconSprite );

		/// <summary>
		/// 複数回次の引く回数.
		/// </summary>
		/// <value>The multiple drawing count.</value>
		uint MultipleDrawingCount{ get; }

		/// <summary>
		/// 複数回必要数(割引無し).
		/// </summary>
		/// <value>The multiple drawing price.</value>
		uint MultipleDrawingPrice{ get; }

		/// <summary>
		/// 複数回次の必要数(割引込み).
		/// </summary>
		/// <value>The multiple drawing down price.</value>
		uint MultipleDrawingDownPrice{ get; }

		/// <summary>
		/// 複数回引ける回数.
		/// </summary>
		/// <value>The multiple drawing possibility count.</value>
		uint MultipleDrawingPossibilityCount{ get; }

		#endregion

		#region SingleDrawing

		/// <summary>
		/// The single-draw counterpart of SetupMultipleConsumeItemIcon.
		/// </summary>
		void SetupSingleConsumeItemIcon( UISprite iconSprite, UITexture iconTexture, UISprite stoneTypeIconSprite );

		/// <summary>
		/// 1回次の引く回数.
		/// </summary>
		/// <value>The single drawing count.</value>
		uint SingleDrawingCount{ get; }

		/// <summary>
		/// １回必要数(割引無し).
		/// </summary>
		/// <value>The single drawing price.</value>
		uint SingleDrawingPrice{ get; }

		/// <summary>
		/// 1回次の必要数(割引込み).
		/// </summary>
		/// <value>The single drawing down price.</value>
		uint SingleDrawingDownPrice{ get; }

		/// <summary>
		/// 1回引ける回数.
		/// </summary>
		/// <value>The single drawing possibility count.</value>
		uint SingleDrawingPossibilityCount{ get; }

		#endregion

		/// <summary>
		/// アラートアイコン表示.
		/// </summary>
		/// <value><c>true</c> if this instance is active alert; otherwise, <c>false</c>.</value>
		bool IsActiveAlert { get; }

		/// <summary>
		/// １回ボタンロック.
		/// </summary>
		/// <value><c>true</c> if this instance is lock single button; otherwise, <c>false</c>.</value>
		bool IsLockSingleButton { get; }

		/// <summary>
		/// 複数回ボタンロック.
		/// </summary>
		/// <value><c>true</c> if this instance is lock multiple button; otherwise, <c>false</c>.</value>
		bool IsLockMultipleButton { get; }

		/// <summary>
		/// ストーン消費か.
		/// </summary>
		/// <value><c>true</c> if this instance is stone consume; otherwise, <c>false</c>.</value>
		bool IsStoneConsume { get; }

		/// <summary>
		/// 消費アイテムアイコン名.
		/// </summary>
		/// <value>The name of the consume item icon.</value>
		string ConsumeItemIconName { get; }

		/// <summary>
		/// 消費アイテムセットアップ(ティッキー用).
		/// </summary>
		/// <param name="iconSprite">Icon sprite.</param>
		/// <param name="iconTexture">Icon texture.</param>
		void SetupConsumeItemIcon( UISprite iconSprite, UITexture iconTexture );


		/// <summary>
		/// 消費アイテム所持数.
		/// </summary>
		/// <value>The consumed item availability.</value>
		uint ConsumedItemAvailability { get; }

		/// <summary>
		/// 消費アイテム購入可能か.
		/// </summary>
		/// <value><c>true</c> if this instance can buy comsume item; otherwise, <c>false</c>.</value>
		bool CanBuyComsumeItem { get; }

		#region Limit

		/// <summary>
		/// ガチャ開始時間があるか.
		/// </summary>
		/// <value><c>true</c> if this instance has schedule; otherwise, <c>false</c>.</value>
		bool ScheduleHasValue { get; }

		/// <summary>
		/// ガチャ開始時間.
		/// </summary>
		/// <value>The schedule start at.</value>
		int ScheduleStartAt { get; }

		/// <summary>
		/// ガチャ終了時間.
		/// </summary>
		/// <value>The schedule end at.</value>
		int ScheduleEndAt { get; }

		/// <summary>
		/// 複数回ガチャの制限タイプ.
		/// </summary>
		/// <value>The type of the multiple limit.</value>
		int MultipleLimitType { get; }

		/// <summary>
		/// 複数回ガチャの全体制限数.
		/// </summary>
		/// <value>The multiple limit count.</value>
		int? MultipleLimitCount { get; }

		/// <summary>
		/// 複数回ガチャの残り数.
		/// </summary>
		/// <value>The multiple remaining count.</value>
		int? MultipleRemainingCount { get; }

		/// <summary>
		/// 複数回ガチャのほぼ等購入可能になる時刻.
		/// </summary>
		/// <value>The multiple resell at.</value>
		int? MultipleResellAt { get; }

		/// <summary>
		/// １回ガチャの制限タイプ.
		/// </summary>
		/// <value>The type of the single limit.</value>
		int SingleLimitType { get; }

		/// <summary>
		/// １回ガチャの制限総数.
		/// </summary>
		/// <value>The single limit count.</value>
		int? SingleLimitCount { get; }

		/// <summary>
		/// １回ガチャの残り数.
		/// </summary>
		/// <value>The single remaining count.</value>
		int? SingleRemainingCount { get; }

		/// <summary>
		/// １回ガチャのほぼ等購入可能になる時刻.
		/// </summary>
		/// <value>The single resell at.</value>
		int? SingleResellAt { get; }

		/// <summary>
		/// １回ガチャの割引がアクティブかどうか.
		/// </summary>
		/// <value><c>true</c> if this instance is single discount active; otherwise, <c>false</c>.</value>
		bool IsSingleDiscountActive { get; }

		/// <summary>
		/// １回ガチャの割引条件.
		/// </summary>
		/// <value>The single discount logic.</value>
		GachaDiscountLogic SingleDiscountLogic { get; }

		/// <summary>
		/// 複数回ガチャの割引がアクティブかどうか.
		/// </summary>
		/// <value><c>true</c> if this instance is multiple discount active; otherwise, <c>false</c>.</value>
		bool IsMultipleDiscountActive { get; }

		/// <summary>
		/// 複数回ガチャの割引条件.
		/// </summary>
		/// <value>The multiple discount logic.</value>
		GachaDiscountLogic MultipleDiscountLogic { get; }

		/// <summary>
		/// Each entry is a GachaInfo from NY.Api.
		/// </summary>
		List<GachaInfo> MasterGachaInfos { get; }

		#endregion

	}
}
