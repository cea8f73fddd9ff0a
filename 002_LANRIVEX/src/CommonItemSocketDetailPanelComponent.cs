/*
 * Panel showing a selected item's jewel sockets, with open and close animations. It binds its
 * child objects by name in SetupByGameObjectData, wiring the close button, the tween players, and
 * the jewel detail and current-jewel views. Tapping a socket slot in the detail updates the
 * current-jewel view. Closing calls the caller's callback, then plays the close tween and hides
 * the panel when the tween finishes.
 */
using LANRIVEX.Tables;
using System;
using System.Collections.Generic;
using UnityEngine;

public class CommonItemSocketDetailPanelComponent : GameObjectListComponentBase
{
    [Tooltip("button0")]
    [SerializeField]
    private UIButton closeButton = null;

    [Tooltip("node0")]
    [SerializeField]
    private ItemJewelDetailComponent itemJewelDetail;

    [Tooltip("node1")]
    [SerializeField]
    private GrpGemCurrentComponent jewelCurrentInfo;

    [Tooltip("collision")]
    [SerializeField]
    private Collider collisionAll;

    [Tooltip("text0")]
    [SerializeField]
    private UILabel jewelText;

    #region animations

    public enum eAnimation
    {
        Open,
        Close,
    }

    [SerializeField]
    [Tooltip("playtweens")]
    private Dictionary<eAnimation, Art_UIPlayTweens> animations = new Dictionary<eAnimation, Art_UIPlayTweens>();


    #endregion

    #region override
    /// <summary>
    /// Binds each named child to its field and wires it up; names that match no case are ignored.
    /// </summary>
    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);
        switch (obj.name)
        {
            case "collision":
                collisionAll = obj.obj.GetComponent<Collider>();
                // Depth -1 puts the full-screen collider's widget behind the panel's other
                // widgets.
                collisionAll.GetComponent<UIWidget>().depth = -1;
                break;
            case "button0":
                closeButton = obj.obj.GetComponent<UIButton>();
                EventDelegate.Add(closeButton.onClick, new EventDelegate.Callback(OnCloseButton));
                // Adds UIBackKeyEventComponent to the close button.
                closeButton.gameObject.AddComponent<UIBackKeyEventComponent>();
                break;
            case "tween0":
                animations[eAnimation.Open] = obj.GetComponent<Art_UIPlayTweens>();
                animations[eAnimation.Open].AttachTweenObserver();
                break;
            case "tween1":
                animations[eAnimation.Close] = obj.GetComponent<Art_UIPlayTweens>();
                animations[eAnimation.Close].AttachTweenObserver();
                break;
            case "node0":
                itemJewelDetail = ItemJewelDetailComponent.Instantiate(obj.obj);
                itemJewelDetail.Initialize(ItemJewelDetailComponent.eUIType.SocketInfo, true);
                break;
            case "node1":
                jewelCurrentInfo = GrpGemCurrentComponent.InstantiateComponent(obj.obj);
                break;
            case "text0":

                obj.GetComponent<UILabel>().text = LANRIVEX.Tables.String.ConvertString(720910);
                break;

        }
    }
    #endregion

    #region abstract
    protected override void Awake()
    {
        base.Awake();
        // Each jewel the player taps in the socket detail is passed to the current-jewel view.
        itemJewelDetail.OnTapSlot = (JewelInfo jewel) =>
        {
            jewelCurrentInfo.UpdateUI(jewel);
        };
    }

    System.Action onCloseButtonDelegate;
    public void Initialize(System.Action onCloseButton)
    {
        onCloseButtonDelegate = onCloseButton;
    }

    public void Open()
    {
        gameObject.SetActive(true);
        collisionAll.gameObject.SetActive(true);
        PlayAnimation(eAnimation.Open, null);
    }

    /// <summary>
    /// The panel and its collider are hidden only in the completion callback, after the close tween
    /// has played.
    /// </summary>
    public void Close()
    {
        PlayAnimation(eAnimation.Close, () =>
        {
            collisionAll.gameObject.SetActive(false);
            gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// If no tween is registered for the type, it logs the registered keys and never calls
    /// onComplete, so Close leaves the panel visible.
    /// </summary>
    private void PlayAnimation(eAnimation type, Action onComplete)
    {
        if (!animations.ContainsKey(type))
        {
            string errorString = "not found animation. this animation have ";
            foreach (var key in animations.Keys)
            {
                errorString += key + ", ";
            }
            Debug.LogError(errorString);
        }
        else
        {
            animations[type].Play(onComplete);
        }
    }



    #endregion

    /// <summary>
    /// Activates the panel without the open animation, shows the item's sockets, and selects socket
    /// 0.
    /// </summary>
    public void SetItemInfo(ItemInfo itemInfo)
    {
        gameObject.SetActive(true);
        itemJewelDetail.UpdateUI(itemInfo);
        itemJewelDetail.SelectSocketToggle(0);
    }

    /// <summary>
    /// The caller's callback runs before the close animation starts.
    /// </summary>
    void OnCloseButton()
    {
        if (onCloseButtonDelegate != null)
        {
            onCloseButtonDelegate();
        }
        Close();
    }


}
