/*
 * Manages the whisper target popup: labels, a grid of player rows in a scroll view, close and
 * refresh buttons, and open and close tweens. SetTargetPlayers reuses WhisperChatTargetComponent
 * rows, creating more when needed and hiding the surplus, and a row press is passed on through
 * OnPushTarget. Open and Close play the tweens and switch the collision object. Close deactivates
 * the popup only once its tween ends.
 */
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Task;
using System;

public class WhisperChatTargetListComponent : GameObjectListComponentBase
{
    List<WhisperChatTargetComponent> components = new List<WhisperChatTargetComponent>();
    private UIGrid listGrid;
    private UIScrollView scrollView;

    private GameObject uiCollision;

    enum eANIMATION
    {
        OPEN,
        CLOSE,
    }
    Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();

    public Action OnPushClose;
    public Action OnPushRefresh;
    public Action<string, string> OnPushTarget;

    private void PushClose()
    {
        if (OnPushClose != null) { OnPushClose(); }
    }
    private void PushRefresh()
    {
        if (OnPushRefresh != null) { OnPushRefresh(); }
    }

    private void PushTarget(string friendCode, string playerName)
    {
        if (OnPushTarget != null) { OnPushTarget(friendCode, playerName); }
    }

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        switch (obj.name)
        {
            case "text0":
                var name0 = obj.obj.GetComponent<UILabel>();
                name0.text = G.stringsParamHolder.Param<string>(720997, 1);
                break;
            case "text1":
                var name1 = obj.obj.GetComponent<UILabel>();
                name1.text = G.stringsParamHolder.Param<string>(394517, 1);
                break;

            case "grid0":
                listGrid = obj.obj.GetComponent<UIGrid>();
                // Any children already under the grid are removed, so only rows made by
                // SetTargetPlayers appear.
                listGrid.gameObject.DestroyAllChildren();
                break;
            case "scrollview0":
                scrollView = obj.obj.GetComponent<UIScrollView>();
                break;

            case "collision":
                uiCollision = obj.obj;
                break;

            case "button0":
                var button0 = obj.obj.GetComponent<UIButton>();
                EventDelegate.Add(button0.onClick, PushClose);
                break;
            case "button1":
                var button1 = obj.obj.GetComponent<UIButton>();
                EventDelegate.Add(button1.onClick, PushRefresh);
                break;

            case "tween0":
                // Dictionary.Add throws on a repeated key, so tween0 and tween1 may each appear
                // only once; Open and Close need both.
                anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween1":
                anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
        }
    }

    public void Open(Action onTweenEnd)
    {
        gameObject.SetActive(true);
        // Rows from a previous list are hidden before the open tween starts, until
        // SetTargetPlayers fills them again.
        Reset();
        // The collision object stays on while the list is open and is turned off in Close's tween
        // callback.
        uiCollision.SetActive(true);
        anim[eANIMATION.OPEN].Play(onTweenEnd);
    }

    public void Close()
    {
        // Deactivation waits for the close tween's end callback, so the tween can play on an
        // active object.
        anim[eANIMATION.CLOSE].Play(() =>
        {
            uiCollision.SetActive(false);
            gameObject.SetActive(false);
        });
    }

    public void SetTargetPlayers(List<WhisperPlayerData> players)
    {
        gameObject.SetActive(true);

        var prefab = Resources.Load("UI/Common/Component/pre_Grp_playerSelectOneLine") as GameObject;
        // Runs to the larger of the two counts. With 5 rows and 3 players, rows 0 to 2 get players
        // and rows 3 and 4 are hidden; with 7 players, two new rows are created. Rows are never
        // destroyed.
        for (int i = 0; i < players.Count || i < components.Count; ++i)
        {
            if (components.Count <= i)
            {
                var genObj = GameObject.Instantiate(prefab) as GameObject;
                genObj.transform.SetParentAndReset(listGrid.transform);
                var component = genObj.AddComponent<WhisperChatTargetComponent>();

                component.OnPushSelect = PushTarget;
                components.Add(component);
            }

            if (i < players.Count) { components[i].Setup(players[i]); }
            else { components[i].Setup(null); }
        }

        // The scroll bar goes back to 0 and the grid re-lays out its children after the rows
        // change.
        scrollView.verticalScrollBar.value = 0.0f;
        listGrid.Reposition();
    }
    private void Reset()
    {
        foreach (var compo in components)
        {
            compo.Setup(null);
        }
    }
}
