/*
 * Runs the result presentation for selection, enhancement and composition as a small state machine
 * held in one ReactiveProperty. Awake adds a skip-button panel and an
 * ItemEnhanceAnimationController to the same GameObject. It wires the screen tap, the skip button
 * and the controller's completion callbacks to change that state. Every change goes through
 * OnAnimationStateChanged, which drives the controller (Ready, Play, Result) or, on End or Skip,
 * raises the matching callback and closes the panel. A run starts when Open forces the state to
 * Ready.
 */
using System.Collections.Generic;
using System;

using UnityEngine;
using UniRx;

/// <summary>
/// 厳選、強化、合成の結果表示演出のパネル。
/// ※このクラスではパネルの開閉は行わないので、部品として使用する
/// </summary>
public class EnhanceAnimationPanelComponent : GameObjectListComponentBase, IItemEnhanceStatePanelComponent
{
    /// <summary>
    /// アニメーションの状態
    /// </summary>
    public enum AnimationStateType
    {
        /// <summary>
        /// 何もしていない
        /// </summary>
        Standby,

        /// <summary>
        /// アイコンを半透明表示
        /// </summary>
        Ready,

        /// <summary>
        /// ロックが開く
        /// </summary>
        Open,

        /// <summary>
        /// 待合
        /// </summary>
        Finished,

        /// <summary>
        /// アニメーションを終了させる
        /// </summary>
        End,

        /// <summary>
        /// アニメーションをスキップする
        /// </summary>
        Skip,
    }

    //////////////////////////////////////////////////////////////////////////////////////

    /// <summary>
    /// アニメーションを終了時に呼ばれるコールバック群
    /// </summary>
    public Action OnSkipAnimation;
    /// <summary>
    /// Raised from OnAnimationStateChanged just before Close; a null value is allowed and simply
    /// skipped.
    /// </summary>
    public Action OnEndAnimation;

    /// <summary>
    /// アニメーションの状態
    /// </summary>
    ReactiveProperty<AnimationStateType> animationState = new ReactiveProperty<AnimationStateType>();

    /// <summary>
    /// アニメーションを再生するコントローラ
    /// </summary>
    ItemEnhanceAnimationController animationController;

    /// <summary>
    /// アニメスキップボタンを操作するパネル
    /// </summary>
    CommonSkipButtonPanelComponent skipButtonPanel;

    /// <summary>
    /// アニメーション対象のアイテムたち
    /// </summary>
    ItemInfo currentItemInfo;
    /// <summary>
    /// Stored by Open(ItemInfo, List) and handed to the controller's Play when the state reaches
    /// Open.
    /// </summary>
    List<ItemInfo> materialItems;

    /// <summary>
    /// Both button streams use ThrottleFirstFrame(10), so clicks within ten frames of an accepted
    /// click are dropped, and a quick double tap cannot advance two states at once.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        /// ボタンパネル
        skipButtonPanel = this.gameObject.AddComponent<CommonSkipButtonPanelComponent>();

        /// アニメーションコントローラ
        animationController = this.gameObject.AddComponent<ItemEnhanceAnimationController>();

        /// スクリーンボタンを押下したときの操作
        skipButtonPanel.ScreenButton.ClickAsObservable().ThrottleFirstFrame(10).Subscribe(_ => this.OnNextAnimationButton()).AddTo(this);

        /// スキップボタンを押下したときの操作
        skipButtonPanel.SkipButton.ClickAsObservable().ThrottleFirstFrame(10).Subscribe(_ => this.OnSkipButton()).AddTo(this);

        /// コントローラがアニメーション状態に対する、操作
        animationController.OnFinishReady = () => this.animationState.Value = AnimationStateType.Open;
        // The controller advances the same state the screen tap does. ReactiveProperty only
        // notifies on a changed value, so if a tap already moved Ready to Open, a later
        // OnFinishReady sets Open again without calling Play a second time.
        animationController.OnFinishStart = () => this.animationState.Value = AnimationStateType.Finished;

        // Subscribing pushes the current value at once. The initial Standby matches no branch in
        // the handler, so nothing starts until Open.
        this.animationState.Subscribe(this.OnAnimationStateChanged).AddTo(this);
    }

    /// <summary>
    /// 厳選対象の選択画面への表示の初期化
    /// </summary>
    public void Initialize(UICompositionResultController composition)
    {
        animationController.Initialize(composition);
    }

    //////////////////////////////////////////////////////////////////////////////////////

    /// <summary>
    /// アニメーションを終了および、次の演出へ遷移させるためのボタン押下処理
    /// </summary>
    public void OnNextAnimationButton()
    {
        // Standby, End and Skip fall through unchanged, so taps before Open or after the run has
        // ended do nothing. Example: Ready, tap, Open, tap, Finished, tap, End.
        if (animationState.Value == AnimationStateType.Ready)
        {
            animationState.Value = AnimationStateType.Open;
        }
        else if (animationState.Value == AnimationStateType.Open)
        {
            animationState.Value = AnimationStateType.Finished;
        }
        else if (animationState.Value == AnimationStateType.Finished)
        {
            animationState.Value = AnimationStateType.End;
        }
    }

    /// <summary>
    /// スキップボタンを押下時の処理
    /// </summary>
    public void OnSkipButton()
    {
        // Works from any state. A second press while already at Skip does not re-notify, so
        // OnSkipAnimation fires only once.
        animationState.Value = AnimationStateType.Skip;
    }

    //////////////////////////////////////////////////////////////////////////////////////

    /// <summary>
    /// 演出を開始する
    /// </summary>
    public void Open(ItemInfo baseItem, List<ItemInfo> materials)
    {
        this.currentItemInfo = baseItem;
        this.materialItems = materials;

        // The items are stored first because the Open state passes them to Play. The forced notify
        // re-enters Ready even when the value already equals Ready from an earlier run.
        this.animationState.SetValueAndForceNotify(AnimationStateType.Ready);
    }

    /// <summary>
    /// 演出を開始する
    /// </summary>
    public void Open(ulong baseItemId, List<ulong> materialIds)
    {
        this.animationState.SetValueAndForceNotify(AnimationStateType.Ready);
    }

    /// <summary>
    /// パネルを閉じる
    /// </summary>
    public void Close()
    {
        // Leaves animationState unchanged; it stays at End or Skip until the next Open forces
        // Ready.
        animationController.Stop();
        skipButtonPanel.Close();
    }

    /// <summary>
    /// しかるべきタイミングでパネルを初期化状態に戻します
    /// </summary>
    public void OnRelease()
    {
    }

    /// <summary>
    /// 状態が切り替わったときの処理
    /// </summary>
    private void OnAnimationStateChanged(AnimationStateType state)
    {
        if (state == AnimationStateType.Ready)
        {
            skipButtonPanel.Open();
            animationController.Ready();
        }
        else if (state == AnimationStateType.Open)
        {
            animationController.Play(this.currentItemInfo, this.materialItems);
        }
        else if (state == AnimationStateType.Finished)
        {
            animationController.Result();
        }
        else if (state == AnimationStateType.End)
        {
            // The callback runs before Close stops the controller and hides the skip panel.
            if (this.OnEndAnimation != null) { this.OnEndAnimation(); }

            this.Close();
        }
        else if (state == AnimationStateType.Skip)
        {
            if (this.OnSkipAnimation != null) { this.OnSkipAnimation(); }

            this.Close();
        }
    }
}
