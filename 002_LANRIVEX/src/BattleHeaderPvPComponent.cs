/*
 * Shows the PvP header gauges for the blue and red teams. Setup registers this header's own tired
 * sprites, builds one PvPGauge from the list0 child and one TiredGauge per team from list1 and
 * list2, then sets starting values: tired gauges empty and PvP gauges full. UpdateTired,
 * UpdatePvPGauge and GetTiredGauge route a team to those stored parts, and BattleHeaderComponent
 * reaches them through its forwarding methods.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

///アリーナ専用コンポーネント（中身はListされているPvPモード用プレハブコンポーネント）
public class BattleHeaderPvPComponent : GameObjectListComponentBase
{
	///指定されたチームの色
	public enum eTeamColor : byte
	{
		NONE=0,
		BLUE=1,
		RED= 2,
	}

	///PvPの時間経過手数ゲージの上部に出ているゲージ（両方のチーム分）
	private Dictionary<eTeamColor, UISprite> TiredGauges = new Dictionary<eTeamColor, UISprite>();

	///PvPが削ったゲージ量を示すゲージ（両方のチーム分）
	private PvPGauge pvpGauge;

	///Tiredが削ったゲージ量を示すゲージ（両方のチーム分）
	private Dictionary<eTeamColor, TiredGauge> Tireds = new Dictionary<eTeamColor, TiredGauge>();

	///PvPの削りゲージ削り具合
	private class PvPGauge
	{
		/// <summary>
		/// Only BLUE and RED are ever stored, so UpdateGauge ignores NONE.
		/// </summary>
		private Dictionary<eTeamColor, UISprite> Gauges = new Dictionary<eTeamColor, UISprite>();
		private Dictionary<eTeamColor, UILabel> Labels = new Dictionary<eTeamColor, UILabel>();

		///生成
		public PvPGauge( Art_GameObjectList objlist )
		{
			//各ゲージ
			Gauges.Add( eTeamColor.BLUE, objlist.FindByName( "icon0" ).GetComponent<UISprite>() );
			// These names are resolved in the nested list passed in, so this icon0 is looked up
			// separately from the header's own icon0.
			Gauges.Add( eTeamColor.RED, objlist.FindByName( "icon1" ).GetComponent<UISprite>() );

			//各ラベル
			Labels.Add( eTeamColor.BLUE, objlist.FindByName( "text0" ).GetComponent<UILabel>() );
			Labels.Add( eTeamColor.RED, objlist.FindByName( "text1" ).GetComponent<UILabel>() );
		}

		///指定された間接ゲージの量を反映する
		public void UpdateGauge( eTeamColor team, float ratio )
		{
			if( this.Gauges.ContainsKey( team ) )
			{
				this.Gauges[team].fillAmount = ratio;
			}
			if(  this.Labels.ContainsKey( team ) )
			{
				// The percentage text truncates: a ratio of 0.756 gives (int)75.6 = 75, shown as
				// 75%.
				this.Labels[team].text = ((int)(ratio * 100.0f)).ToString() + "%";
			}
		}
	}

	///PvPの間接を示すキャラアイコンのゲージ
	private class TiredGauge
	{
		///アニメーション種類
		public enum eAnimationType : byte
		{
			SHAKE1 = 0,
			SHAKE2,
			TIRED_ON,
			TIRED_OFF,
		}

		///ゲージなどが乗っている親オブジェクト
		private GameObject Parent;

		///間接メーター
		private UISprite Gauge;

		///%表示
		private UILabel Label;

		///各アニメーション
		private Dictionary<eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<eAnimationType, Art_UIPlayTweens>();

		///生成
		public TiredGauge( GameObject parent, Art_GameObjectList objlist )
		{
			//親はアニメーションのときのみ表示する
			this.Parent = parent;
			// The panel is hidden from the start. PlayTween is the only code that shows it, and
			// only for the length of one tween.
			this.Parent.SetActive( false );

			this.Gauge = objlist.FindByName( "icon0" ).GetComponent<UISprite>();
			this.Label = objlist.FindByName( "text0" ).GetComponent<UILabel>();

			//Pオーバー時の表示アニメ
			this.Tweens.Add( eAnimationType.SHAKE1, objlist.FindByName("tween0").GetComponent<Art_UIPlayTweens>() );
			//宝箱破壊時の表示アニメ
			this.Tweens.Add( eAnimationType.SHAKE2, objlist.FindByName("tween1").GetComponent<Art_UIPlayTweens>() );
			//Tiredが発動したときのアニメ
			this.Tweens.Add( eAnimationType.TIRED_ON, objlist.FindByName("tween2").GetComponent<Art_UIPlayTweens>() );
			//Tired状態から通常状態に戻ったときのアニメ
			this.Tweens.Add( eAnimationType.TIRED_OFF, objlist.FindByName("tween3").GetComponent<Art_UIPlayTweens>() );
		}

		///ゲージを更新する
		public void UpdateGauge( float ratio )
		{
			this.Gauge.fillAmount = ratio;
			this.Label.text = ((int)(ratio * 100.0f)).ToString() + "%";
		}

		///表示されているアニメを行う
		public void PlayTween( eAnimationType type,Action action = null )
		{
			if( !this.Tweens.ContainsKey( type ) ) return;
			this.Parent.SetActive( true );
			// The completion callback hides the panel again before it runs the caller's action.
			this.Tweens[type].Play( delegate()
			{
				this.Parent.SetActive( false );
				if( action != null ) action();
			});
		}

		///このTiredゲージの中のTransformを取得する
		public Transform GetTransform()
		{
			return( this.Parent.transform );
		}
	}

	///初期化
	protected override void Awake()
	{
		base.Awake();
	}

	///データ反映
	protected override void SetupByGameObjectData( GameObjectData obj )
	{
		base.SetupByGameObjectData( obj );
		switch( obj.name )
		{
		case "icon0":
			this.TiredGauges.Add( eTeamColor.BLUE,obj.obj.GetComponent<UISprite>() );
			// The tired sprites start empty, so no team shows tiredness before the first update.
			this.TiredGauges[ eTeamColor.BLUE ].fillAmount = 0.0f;
			break;
		case "icon1":
			this.TiredGauges.Add( eTeamColor.RED,obj.obj.GetComponent<UISprite>() );
			this.TiredGauges[ eTeamColor.RED ].fillAmount = 0.0f;
			break;

		case "list0":
			this.pvpGauge = new PvPGauge( obj.obj.GetComponent<Art_GameObjectList>() );
			// Both PvP gauges start full, with their labels reading 100%.
			this.pvpGauge.UpdateGauge( eTeamColor.BLUE,1.0f );
			this.pvpGauge.UpdateGauge( eTeamColor.RED,1.0f );
			break;

		case "list1":
			// The list object itself is the TiredGauge parent, so the constructor hides this
			// object during setup.
			this.Tireds.Add( eTeamColor.BLUE, new TiredGauge( obj.obj,obj.obj.GetComponent<Art_GameObjectList>() ) );
			this.Tireds[ eTeamColor.BLUE ].UpdateGauge( 0.0f );
			break;
		case "list2":
			this.Tireds.Add( eTeamColor.RED, new TiredGauge( obj.obj,obj.obj.GetComponent<Art_GameObjectList>() ) );
			this.Tireds[ eTeamColor.RED ].UpdateGauge( 0.0f );
			break;
		}
	}

	///指定された間接ゲージの量を反映する
	public void UpdateTired( eTeamColor team, float ratio )
	{
		// Both dictionaries are indexed directly, so the team must be BLUE or RED with its icon
		// and list registered, or KeyNotFoundException is thrown.
		this.TiredGauges[ team ].fillAmount = ratio;
		this.Tireds[ team ].UpdateGauge( ratio );
	}

	///指定されたPvPゲージの量を反映する
	public void UpdatePvPGauge( eTeamColor team, float ratio )
	{
		this.pvpGauge.UpdateGauge( team,ratio );
	}

	///指定のTiredゲージ（アタッチ）を取得
	public Transform GetTiredGauge( eTeamColor team )
	{
		// Returns the team panel's parent transform, which stays hidden except while one of its
		// tweens plays.
		return( this.Tireds[ team ].GetTransform() );
	}
}
