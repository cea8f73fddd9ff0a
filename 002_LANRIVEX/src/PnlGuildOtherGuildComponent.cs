/*
 * Shows another guild's details: a single guild banner with its detail action disabled, a
 * scrolling member list and buttons to close, request joining or cancel a request. The base class
 * binds each named child through SetupByGameObjectData, after which
 * InitializeAfterSetupGameObjectList attaches the member scroll component, so SetController and
 * SetGuildInfo work only after that step. Button presses only forward to the public Action fields,
 * leaving the caller to act and to call SetCancelButton.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Api;

/// <summary>
/// Pnl guild away form component.
/// </summary>
public class PnlGuildOtherGuildComponent : GameObjectListComponentBase
{
    private UIGrid grid;
    private UIScrollView scrollView;
    private GuildFriendBannerScrollComponent scroll;
    private UILabel titleLabel;
    public System.Action PushClose;
    private UIButton closeButton;
    public System.Action PushJoinApplyRequest;
    private UIButton joinRequestButton;
    public System.Action PushJoinCancel;
    private UIButton joinCancelButton;
    private GameObject bannerNode;
    private GrpGuildBannerComponent bannerComponent;
    private BoxCollider collision;

    public enum eAnimationType : byte
    {
        OPEN,
        CLOSE
    }
    private Dictionary<eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<eAnimationType, Art_UIPlayTweens> ();

    protected override void Awake ()
    {
        base.Awake ();
    }

    protected override void SetupByGameObjectData (GameObjectData obj)
    {
        base.SetupByGameObjectData (obj);

        switch (obj.name) 
        {
        case "scrollview":
            scrollView = obj.obj.GetComponent<UIScrollView>();
            break;
        case "grid":
            grid = obj.obj.GetComponent<UIGrid>();
            break;
        case "text0":
            titleLabel = obj.obj.GetComponent<UILabel>();
            break;
        case "button0":
            closeButton = obj.obj.GetComponent<UIButton>();
            EventDelegate.Add(closeButton.onClick, OnPushClose);
            closeButton.gameObject.AddComponent<UIBackKeyEventComponent>();
            break;
        case "button1":
            joinRequestButton = obj.obj.GetComponent<UIButton>();
            EventDelegate.Add(joinRequestButton.onClick, OnPushJoinRequest);
            break;
        case "list0":
            // The placeholder children under list0 are destroyed and replaced by one banner
            // instance made from the prefab.
            GameObjectExtensions.DestroyAllChildren(obj.obj);
            var bannerPrefab = (Resources.Load("UI/Common/Component/pre_Grp_guild_banner") as GameObject);
            var component = UnityEngine.Object.Instantiate(bannerPrefab) as GameObject;
            component.transform.SetParentAndReset(obj.obj.transform);
            bannerComponent = component.AddComponent<GrpGuildBannerComponent>();
            bannerComponent.SetDisableDetail();
            break;
        case "tween0":
            // A tween child missing from the prefab leaves its key absent, and PlayTween then
            // returns without calling its action.
            Tweens.Add(eAnimationType.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
            break;
        case "tween1":
            Tweens.Add(eAnimationType.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
            break;
        case "collision":
            collision = obj.obj.GetComponent<BoxCollider>();
            break;
        case "button2":
            joinCancelButton = obj.obj.GetComponent<UIButton>();
            EventDelegate.Add(joinCancelButton.onClick, OnPushJoinCancel);
            break;
        }
    }



    /// <summary>
    /// Raises the push close event.
    /// </summary>
    void OnPushClose()
    {
        // Each press handler checks its Action for null, so an unset callback makes the press do
        // nothing.
        if (PushClose != null) {
            PushClose ();
        }
    }

    /// <summary>
    /// Raises the push join apply request event.
    /// </summary>
    void OnPushJoinRequest()
    {
        if (PushJoinApplyRequest != null) {
            PushJoinApplyRequest ();
        }
    }

    /// <summary>
    /// Raises the push join cancel event.
    /// </summary>
    void OnPushJoinCancel()
    {
        if (PushJoinCancel != null) {
            PushJoinCancel ();
        }
    }

    /// <summary>
    /// リストの初期化終了時に呼ばれます.
    /// </summary>
    protected override void InitializeAfterSetupGameObjectList ()
    {
        // Added only once all children are bound, since Initialize needs the grid and scroll view.
        scroll = gameObject.AddComponent<GuildFriendBannerScrollComponent> ();
        scroll.Initialize (grid, scrollView);
    }

    public void SetController (GuildUIController controller)
    {
        scroll.SetController (controller);
    }

    public void PlayTween (eAnimationType type, Action action = null)
    {
        // Returning here also skips the completion action, so a caller waiting on it is not
        // notified.
        if (Tweens.ContainsKey (type) == false) {
            return;
        }

        //Openの場合のみ有効化する
        if (eAnimationType.OPEN == type) {
            // The collision stays active from the start of the open tween until the close tween
            // completes.
            collision.gameObject.SetActive (true);
        }

        Tweens [type].Play (() => {
            if (type == eAnimationType.CLOSE) {
                collision.gameObject.SetActive (false);
            }
            if (action != null) {
                action ();
            }
        });
    }

    /// <summary>
    /// ギルド情報を設定します.
    /// </summary>
    /// <param name="guild">Guild.</param>
    public void SetGuildInfo (LANRIVEX.Api.Guild guild)
    {
        bannerComponent.SetGuildInfo (guild);
        // The banner receives the whole guild, while the scroll component receives only its member
        // list.
        scroll.UpdateObjectList (guild.Members);
    }

    public void SetCancelButton(bool isRequest)
    {
        // Exactly one of the two buttons is visible: a pending request shows the cancel button,
        // otherwise the request button shows.
        if (isRequest) {
            joinRequestButton.gameObject.SetActive (false);
            joinCancelButton.gameObject.SetActive (true);
        } else {
            joinRequestButton.gameObject.SetActive (true);
            joinCancelButton.gameObject.SetActive (false);
        }
    }
}
