/*
 * Builds and drives the battle screen header. Each named object handed to SetupByGameObjectData is
 * stored by name: tweens, menu and skip buttons, turn labels, blink roots, limit-turn sprites and
 * the PvE and PvP panels, with the keyed parts held in dictionaries indexed by the enums below.
 * The public setters then act on those stored references, so each one needs setup to have
 * registered its objects first. Button presses raise OnPushMenu or OnPushSkip, and the PvE and PvP
 * calls are forwarded to components that setup adds to the list0 and list1 objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

///アリーナ専用コンポーネント
public class BattleHeaderComponent : GameObjectListComponentBase
{
	///ヘッダのアニメーション
	public enum eAnimationType : byte
	{
		/// <summary>
		/// Values follow setup's tween0 to tween4 in the same order, and PlayTween does nothing for
		/// a type whose tween was never registered.
		/// </summary>
		OPEN=0,
		CLOSE,
		TURNCHANGE,
		LIMITTURN_OPEN,
		LIMITTURN_CLOSE,
	}

	///ヘッダーType
	public enum eHeaderType : byte
	{
		PVE=0,
		PVP
	}

	///Labelの種類
	public enum eLabel : byte
	{
		NOWTURN=0,
		MAXTURN
	}

	///点滅アニメーションの強さ
	public enum eBlink : byte
	{
		NONE=0,										///<表示無し
		SMALL,										///<小さめ
		STRONG,										///<大きめ
	}

	///メニューボタンが押されたら発火
	public Action		OnPushMenu;

	///メニューボタン
	private UIButton	MenuButton;

	///メニューボタンのCollider
	private BoxCollider	MenuButtonCollider;

	///スキップボタンが押されたら発火
	public Action		OnPushSkip;

	///スキップボタン
	private UIButton	SkipButton;

	///各アニメーション
	private Dictionary<eAnimationType, Art_UIPlayTweens>	Tweens = new Dictionary<eAnimationType, Art_UIPlayTweens>();

	///各ヘッダTypeのオブジェクト
	private Dictionary<eHeaderType, GameObject> HeaderTypes = new Dictionary<eHeaderType, GameObject>();

	///ヘッダタイプごとのコンポーネント
	private BattleHeaderPvEComponent PvEComponent;
	private BattleHeaderPvPComponent PvPComponent;

	//点滅アニメーションの根本アタッチ
	private GameObject blinkSmall;
	private GameObject blinkStrong;

	private Dictionary<eLabel, UILabel> Labels = new Dictionary<eLabel, UILabel>();

	private UISprite limitTurn;			///<残りターンを示すスプライト
	private UISprite limitTurnGauge;	///<残りターンゲージ

	///ポーズメニュオープン
	private void PushMenu()
	{
		// With no listener attached, the press is ignored, including its sound effect.
		if( this.OnPushMenu != null )
		{
			G.audioManager.PlaySE( (ushort)1000, eSOUNDPRIORITY.SYSTEM_SE );
			this.OnPushMenu();
		}
	}

	///スキップボタンが押されたら発火
	private void PushSkip()
	{
		if( this.OnPushSkip != null )
		{
			G.audioManager.PlaySE( (ushort)1000, eSOUNDPRIORITY.SYSTEM_SE );
			this.OnPushSkip();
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
		// Each recognised name registers one object. A name that arrives twice makes
		// Dictionary.Add throw for the dictionary-backed parts, while the field-backed parts are
		// overwritten.
		switch( obj.name )
		{
		case "tween0":
			this.Tweens.Add( eAnimationType.OPEN,obj.obj.GetComponent<Art_UIPlayTweens>() );
			break;
		case "tween1":
			this.Tweens.Add( eAnimationType.CLOSE,obj.obj.GetComponent<Art_UIPlayTweens>() );
			break;
		case "tween2":
			this.Tweens.Add( eAnimationType.TURNCHANGE,obj.obj.GetComponent<Art_UIPlayTweens>() );
			break;
		case "tween3":
			this.Tweens.Add( eAnimationType.LIMITTURN_OPEN,obj.obj.GetComponent<Art_UIPlayTweens>() );
			break;
		case "tween4":
			this.Tweens.Add( eAnimationType.LIMITTURN_CLOSE,obj.obj.GetComponent<Art_UIPlayTweens>() );
			break;

		case "button0":
			this.MenuButton = obj.obj.GetComponent<UIButton>();
			this.MenuButtonCollider = obj.obj.GetComponent<BoxCollider>();
			// Clicks reach PushMenu through NGUI's onClick list. The collider is kept so that
			// SetMenuActive can switch off input together with the button.
			EventDelegate.Add( this.MenuButton.onClick,this.PushMenu );
			this.MenuButton.gameObject.AddComponent<UIBackKeyEventComponent>();
			break;
		case "button1":
			this.SkipButton = obj.obj.GetComponent<UIButton>();
			EventDelegate.Add( this.SkipButton.onClick,this.PushSkip );
			this.SkipButton.gameObject.AddComponent<UIBackKeyEventComponent>();
			break;

		case "text0":
			this.Labels.Add( eLabel.NOWTURN,obj.obj.GetComponent<UILabel>() );
			break;
		case "text1":
			this.Labels.Add( eLabel.MAXTURN,obj.obj.GetComponent<UILabel>() );
			break;

		case "list0":
			// The controller components are added here, so PvEComponent and PvPComponent stay
			// null, and the forwarding methods below cannot work, unless list0 and list1 are
			// registered.
			this.HeaderTypes.Add( eHeaderType.PVE,obj.obj );
			this.PvEComponent = obj.obj.AddComponent<BattleHeaderPvEComponent>();
			break;
		case "list1":
			this.HeaderTypes.Add( eHeaderType.PVP,obj.obj );
			this.PvPComponent = obj.obj.AddComponent<BattleHeaderPvPComponent>();
			break;

		case "node0":
			this.blinkSmall = obj.obj;
			break;
		case "node1":
			this.blinkStrong = obj.obj;
			break;

		case "icon0":
			this.limitTurn = obj.obj.GetComponent<UISprite>();
			break;
		case "icon1":
			this.limitTurnGauge = obj.obj.GetComponent<UISprite>();
			break;
		}
	}

	///指定されたアニメーションを行う（行動前に閉じたり、行動後に開いたり）
	public void PlayTween( eAnimationType type,Action action = null )
	{
		// When the type is skipped, the action is never invoked either.
		if( !this.Tweens.ContainsKey( type ) ) return;
		this.Tweens[ type ].Play( action );
	}

	///指定されたヘッダタイプを表示させる（PVE or PVP）
	public void SetHeaderType( eHeaderType type )
	{
		// Each branch shows one panel and hides the other, so list0 and list1 must both be
		// registered before this is called.
		if( !this.HeaderTypes.ContainsKey( type ) ) return;

		switch( type )
		{
		case eHeaderType.PVE:
			this.HeaderTypes[ eHeaderType.PVE ].SetActive( true );
			this.HeaderTypes[ eHeaderType.PVP ].SetActive( false );
			break;

		case eHeaderType.PVP:
			this.HeaderTypes[ eHeaderType.PVE ].SetActive( false );
			this.HeaderTypes[ eHeaderType.PVP ].SetActive( true );
			break;
		}
	}

	///スキップボタンを表示する
	public void SetActiveSkipButton( bool flag )
	{
		// The skip and menu buttons are mutually exclusive: showing one hides the other.
		if( flag )
		{
			this.SkipButton.gameObject.SetActive( true );
			this.MenuButton.gameObject.SetActive( false );
		}
		else
		{
			this.SkipButton.gameObject.SetActive( false );
			this.MenuButton.gameObject.SetActive( true );
		}
	}

	///指定されたLabelのテキストを書き換える
	public void UpdateLabel( eLabel label, string value )
	{
		if( !this.Labels.ContainsKey( label ) ) return;
		this.Labels[ label ].text = value;
	}

	///メニューボタンの有効/無効を設定する
	public void SetMenuActive( bool flag )
	{
		//コンポーネント無効化
		this.MenuButton.enabled = flag;
		// The collider is disabled along with the UIButton so that touches cannot reach the button
		// while it is locked.
		this.MenuButtonCollider.enabled = flag;

		//見た目状態を反映
		if( flag )
		{
			this.MenuButton.SetState( UIButtonColor.State.Normal,true );
		}
		//人数確定などで出しているメッセージにより押下を止めている
		else
		{
			this.MenuButton.SetState( UIButtonColor.State.Disabled,true );
		}
	}

	///残りターンを指定
	public void SetLimitTurn( byte turn )
	{
		// Turn 1 is pinned to a full gauge, because the general formula would give 0.33 * 3 = 0.99
		// there.
		if( turn == 1 )
		{
			this.limitTurnGauge.fillAmount = 1.0f;
		}
		else
		{
			// The fill grows as turns run down: turn 3 gives 0.33, turn 2 gives 0.66 and turn 4
			// gives 0.
			this.limitTurnGauge.fillAmount = 0.33f * (4-turn);
		}
		// The sprite is chosen by name, so turn 2 selects spr_timer_numRed_2, and a sprite must
		// exist for each turn value passed in.
		this.limitTurn.spriteName = "spr_timer_numRed_" + turn.ToString();
	}

	//点滅を変更する
	public void SetBlink( eBlink type )
	{
		switch( type )
		{
		case eBlink.NONE:
			this.blinkSmall.SetActive( false );
			this.blinkStrong.SetActive( false );
			break;

		case eBlink.SMALL:
			this.blinkSmall.SetActive( true );
			this.blinkStrong.SetActive( false );
			break;

		case eBlink.STRONG:
			this.blinkSmall.SetActive( false );
			this.blinkStrong.SetActive( true );
			break;
		}
	}

	///PvEのLabelを更新する
	public void UpdatePvELabel( BattleHeaderPvEComponent.eLabel label, string value )
	{
		this.PvEComponent.UpdateLabel( label,value );
	}

	///指定された間接ゲージの量を反映する
	public void UpdateTired( BattleHeaderPvPComponent.eTeamColor team, float ratio )
	{
		// This sets the header's team sprite and that team's tired panel. The PvP side indexes its
		// dictionaries directly, so the team must be BLUE or RED.
		this.PvPComponent.UpdateTired( team,ratio );
	}

	///指定されたPvPゲージの量を反映する
	public void UpdatePvPGauge( BattleHeaderPvPComponent.eTeamColor team, float ratio )
	{
		this.PvPComponent.UpdatePvPGauge( team,ratio );
	}

	///指定のTiredゲージ（アタッチ）を取得
	public Transform GetTiredGauge( BattleHeaderPvPComponent.eTeamColor team )
	{
		return( this.PvPComponent.GetTiredGauge( team ) );
	}
}
