/*
 * Chat balloon shown above a model. Open activates it, places it at the model's position clamped
 * inside the GUI screen, plays the open tween, tints the background for the message, and starts a
 * three-second coroutine that calls Close. Close clears FriendCode and PopTime, which makes
 * IsBlank true, and deactivates the object once the close tween finishes. UpdateDepth shifts all
 * child widget depths by an offset that replaces the previous one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LANRIVEX;
using LANRIVEX.Task;

public class LobbyChatSmallBalloonComponent : GameObjectListComponentBase, LobbyChatBalloonController.IChatBalloonComponent
{
    protected enum eANIMATION : byte
    {
        OPEN,
        CLOSE
    }
    public string FriendCode { get; private set; }
    public long PopTime { get; private set; }
    UIWidget balloonWidget;
    UISprite bgSprite;
    /// <summary>
    /// Filled from tween0 and tween1. Open and Close index this directly, so both must be bound.
    /// </summary>
    Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();
    /// <summary>
    /// Handle to the running auto-close coroutine, kept so that a re-open or ForceClose can stop
    /// it.
    /// </summary>
    IEnumerator closeing;
    /// <summary>
    /// The offset last added by UpdateDepth, kept so it can be subtracted before a new one is
    /// applied.
    /// </summary>
    int addDepth = 0;

    public LobbyChatSmallBalloonComponent()
        :base()
    {
    }

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        switch (obj.name)
        {
            case "node0":
                balloonWidget = obj.obj.GetComponent<UIWidget>();
                break;
            case "tween0":
                anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween1":
                anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "icon0":
                bgSprite = obj.obj.GetComponent<UISprite>();
                break;
        }
    }

    public virtual void Open(LobbyChatBalloonController.BalloonMessage data, Transform modelTransform)
    {
        gameObject.SetActive(true);
        // Records the tick at which the balloon opened; Close resets it to 0.
        PopTime = G.gameDateTime.Now.Ticks;
        FriendCode = data.FriendCode;
        LinkPosition(modelTransform);
        anim[eANIMATION.OPEN].Play();

        // Re-opening restarts the timer: a balloon opened at 0s and again at 2s closes at 5s.
        if (closeing != null)
        {
            StopCoroutine(closeing);
        }

        bgSprite.color = ChatUIUtils.GetMessageColor(data).color;

        closeing = WaitClose();
        StartCoroutine(closeing);
    }

    IEnumerator WaitClose()
    {
        yield return new WaitForSeconds(3f);
        Close();
    }

    void LinkPosition(Transform target)
    {
        transform.position = GUICameraUtils.MainCameraPositionToGUICameraPosition(target, 0f);
        GUICameraUtils.LockInGUIScreen(balloonWidget);
    }

    public void UpdateDepth(int depth)
    {
        // Includes inactive widgets. Example: depth 5 with addDepth 10 is 15; UpdateDepth(20)
        // gives 15 - 10 + 20 = 25.
        var ws = transform.GetComponentsInChildren<UIWidget>(true);
        foreach (var ele in ws)
        {
            ele.depth -= addDepth;
            ele.depth += depth;
        }
        addDepth = depth;
    }

    public void ForceClose()
    {
        StopCoroutine(closeing);
        Close();
    }

    public void Close()
    {
        // An empty FriendCode marks the balloon as free through IsBlank.
        FriendCode = string.Empty;
        PopTime = 0;
        closeing = null;
        // The object is deactivated only when the close tween calls back.
        anim[eANIMATION.CLOSE].Play(() => gameObject.SetActive(false));
    }

    public bool IsBlank { get { return string.IsNullOrEmpty(FriendCode); } }
}
