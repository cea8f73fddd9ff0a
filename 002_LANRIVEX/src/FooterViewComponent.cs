/*
 * Builds the footer bar from named child objects. SetupByGameObjectData maps each button name to a
 * footer type and hooks its click to a method that only posts a navigation message to
 * HeaderFooterTask; the lock masks, the fellow alert badge and the arena effect are kept for
 * later. SetEnableAll, SetEnableOtherButtonsThisType and Refresh all end in UpdateFeatureLock,
 * which toggles the fellow and arena lock masks from G.RestrictionFeature and can only disable,
 * never enable, those two buttons. currentLockType remembers the last excluded button so
 * SetEnableOtherButtonCurrentType can reapply it, and Awake ties the badge count to the friend
 * model.
 */
using System.Collections.Generic;
using System.Linq;
using LANRIVEX;
using LANRIVEX.Api;
using LANRIVEX.Task;
using UniRx;
using UnityEngine;

/// <summary>
/// フッター表示のビューコンポーネント.
/// </summary>
public class FooterViewComponent : GameObjectListComponentBase
{
    /// <summary>
    /// 各ボタン.
    /// </summary>
    private Dictionary<HeaderFooterTask.FooterButtonType, UIButton> footerButtons = new Dictionary<HeaderFooterTask.FooterButtonType, UIButton>();

    /// <summary>
    /// ロックマスク.
    /// </summary>
    private UIRestrictionFeatureFilter fellowLockObject;
    /// <summary>
    /// Added with AddComponent for unlock1 and shown by UpdateFeatureLock while the arena feature
    /// is locked; fellowLockObject does the same for unlock0 and the fellow feature.
    /// </summary>
    private UIRestrictionFeatureFilter arenaLockObject;

    /// <summary>
    /// ロックを外してあるボタンの種類.
    /// </summary>
    private HeaderFooterTask.FooterButtonType currentLockType;

    /// <summary>
    /// 勇士陣アラート.
    /// </summary>
    private CommonAlertIconComponent fellowAlertBadge;

    /// <summary>
    /// 闘技場開催中エフェクト.
    /// </summary>
    private GameObject arebaActiveEffect;

    /// <summary>
    /// ゲームオブジェクトによる初期化.
    /// </summary>
    /// <param name="obj">ゲームオブジェクト.</param>
    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);
        // Each case keys on the child's name, and names not listed fall to default and are
        // ignored; Dictionary.Add throws if a button name appears twice.
        switch (obj.name)
        {
            case "lobby_button":
                // クエストボタン
                footerButtons.Add(HeaderFooterTask.FooterButtonType.LobbyTop, obj.obj.GetComponent<UIButton>());
                var questButton = obj.obj.GetComponent<UIButton>();
                // The click only calls ChangeQuest, which posts a message instead of changing
                // screens itself; the other buttons are wired the same way to their own Change
                // method.
                questButton.onClick.Add(new EventDelegate(this.ChangeQuest));
                break;

            case "arena_button":
                // 闘技場
                footerButtons.Add(HeaderFooterTask.FooterButtonType.ArenaTop, obj.obj.GetComponent<UIButton>());
                var arenaButton = obj.obj.GetComponent<UIButton>();
                arenaButton.onClick.Add(new EventDelegate(this.ChangeArena));
                break;

            case "gacha_button":
                // ガチャ
                footerButtons.Add(HeaderFooterTask.FooterButtonType.GachaTop, obj.obj.GetComponent<UIButton>());
                var gachaButton = obj.obj.GetComponent<UIButton>();
                gachaButton.onClick.Add(new EventDelegate(this.ChangeGacha));
                break;

            case "character_button":
                // キャラクター強化
                footerButtons.Add(HeaderFooterTask.FooterButtonType.CharacterTop, obj.obj.GetComponent<UIButton>());
                var characterButton = obj.obj.GetComponent<UIButton>();
                characterButton.onClick.Add(new EventDelegate(this.ChangeCharacter));
                break;

            case "fellow_button":
                // 勇士陣
                footerButtons.Add(HeaderFooterTask.FooterButtonType.FellowTop, obj.obj.GetComponent<UIButton>());
                var fellowButton = obj.obj.GetComponent<UIButton>();
                fellowButton.onClick.Add(new EventDelegate(this.ChangeFellow));
                break;

            // The lock masks are created at runtime with AddComponent rather than looked up, so
            // the child only has to exist; UpdateFeatureLock shows or hides them.
            case "unlock0":
                // 勇士陣ロック
                fellowLockObject = obj.obj.AddComponent<UIRestrictionFeatureFilter>();
                break;

            case "unlock1":
                // 闘技場ロック
                arenaLockObject = obj.obj.AddComponent<UIRestrictionFeatureFilter>();
                break;

            case "icon3":
                var objList = obj.GetComponent<Art_GameObjectList>();
                // The badge is built from the icon3 sprite and its text0 label; Awake's
                // subscription writes into it, so an icon3 child is required.
                fellowAlertBadge = CommonAlertIconComponent.AddComponent(obj.obj, obj.GetComponent<UISprite>(), objList.FindByName("text0").GetComponent<UILabel>());
                break;

            case "node0":
                // Kept only so SetArenaActive can toggle it.
                arebaActiveEffect = obj.obj;
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// The approval subscription is tied to this GameObject with AddTo, so it is disposed when the
    /// footer is destroyed; each emission ignores the list and recomputes the count from
    /// G.FriendModel.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // currentLockType holds default(FooterButtonType) here unless it was already set, so the
        // button of that value starts disabled and the others enabled before the feature lock is
        // applied.
        this.SetEnableOtherButtonsThisType(this.currentLockType);

        // 承認依頼通知
        G.FriendModel.ApprovalFriends.Subscribe(list =>
                this.fellowAlertBadge.SetCount(G.FriendModel.NewApprovalRequestCount()))
                .AddTo(gameObject);
    }

    /// <summary>
    /// 情報更新.
    /// </summary>
    public void Refresh()
    {
        // 機能解放での制御
        UpdateFeatureLock();
    }

    /// <summary>
    /// フッター表示.
    /// </summary>
    public void Hide(bool isHide)
    {
        // Inverted flag: Hide(true) deactivates the whole footer GameObject and Hide(false)
        // reactivates it.
        base.gameObject.SetActive(!isHide);
    }

    /// <summary>
    /// 全ボタンの有効・無効設定.
    /// </summary>
    /// <param name="enable">有効フラグ.</param>
    public void SetEnableAll(bool enable)
    {
        // ToList copies the values so ForEach can be used; UpdateFeatureLock then may disable
        // fellow or arena again, so SetEnableAll(true) does not enable a locked feature's button.
        this.footerButtons.Values.ToList().ForEach((item) => item.isEnabled = enable);

        // アンロック制御
        UpdateFeatureLock();
    }

    /// <summary>
    /// 自分を除くボタンの有効・無効設定.
    /// </summary>
    /// <param name="type">自分自身のボタン種別.</param>
    public void SetEnableOtherButtonsThisType(HeaderFooterTask.FooterButtonType type)
    {
        // とりあえず、黒を外す
        currentLockType = type;
        foreach (var item in this.footerButtons)
        {
            // Example: type GachaTop disables only the gacha button and enables the rest;
            // UpdateFeatureLock then may turn fellow or arena back off.
            item.Value.isEnabled = item.Key != type;
        }

        // さらにアンロック制御
        UpdateFeatureLock();
    }

    /// <summary>
    /// Only lowers isEnabled: a button already disabled, such as the current screen's, stays
    /// disabled even when its feature is unlocked, while an enabled button takes the unlock flag.
    /// The mask follows the lock flag alone. FellowTop and ArenaTop are indexed directly, so both
    /// must be registered.
    /// </summary>
    private void UpdateFeatureLock()
    {
        // アンロック制御
        this.fellowLockObject.SetActive(3276852u, !G.RestrictionFeature.IsUnlockFellowshipFeature);
        // ロックしていたら解除しない
        if (footerButtons[HeaderFooterTask.FooterButtonType.FellowTop].isEnabled)
        {
            footerButtons[HeaderFooterTask.FooterButtonType.FellowTop].isEnabled = G.RestrictionFeature.IsUnlockFellowshipFeature;
        }

        this.arenaLockObject.SetActive(3276856u, !G.RestrictionFeature.IsUnlockArenaFeature);
        // ロックしていたら解除しない
        if (footerButtons[HeaderFooterTask.FooterButtonType.ArenaTop].isEnabled)
        {
            footerButtons[HeaderFooterTask.FooterButtonType.ArenaTop].isEnabled = G.RestrictionFeature.IsUnlockArenaFeature;
        }
    }

    /// <summary>
    /// 現在のロック状態のタイプ以外のタイプの有効無効を設定する
    /// </summary>
    public void SetEnableOtherButtonCurrentType()
    {
        // Reapplies the stored exclusion, for example after SetEnableAll has changed every button.
        SetEnableOtherButtonsThisType(currentLockType);
    }

    public void SetArenaActive(bool isActive)
    {
        arebaActiveEffect.SetActive(isActive);
    }

    /// <summary>
    /// ガチャイベントへの画面遷移.
    /// </summary>
    public void ChangeGacha()
    {
        // Each Change method just posts its message ID to HeaderFooterTask through the task
        // scheduler; the actual screen change happens in that task.
        G.taskScheduler.SendMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_GoToGachaTop);
    }

    /// <summary>
    /// 勇者編成・強化への画面遷移.
    /// </summary>
    public void ChangeCharacter()
    {
        G.taskScheduler.SendMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_GoToAreaCharacter);
    }

    /// <summary>
    /// クエストへの画面遷移.
    /// </summary>
    public void ChangeQuest()
    {
        G.taskScheduler.SendMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_GoToQuest);
    }

    /// <summary>
    /// 闘技場への画面遷移.
    /// </summary>
    public void ChangeArena()
    {
        G.taskScheduler.SendMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_GoToArenaTop);
    }

    /// <summary>
    /// 勇士陣一覧への画面遷移.
    /// </summary>
    public void ChangeFellow()
    {
        G.taskScheduler.SendMessage(TaskType.HeaderFooterTask, HeaderFooterTask.MessageID_GoToCompanyTop);
    }
}
