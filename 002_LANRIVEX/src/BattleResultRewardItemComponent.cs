using System;
using LANRIVEX.Api;
using UnityEngine;

/// <summary>
/// One reward box of the result screen: closed at first, it opens to show the reward's icon with a
/// light effect. The caption sprite tells which reward it is (arena entry, win, MVP).
/// </summary>
public class BattleResultRewardItemComponent : GameObjectListComponentBase
{
    UISprite captionSprite;
    GameObject closedBox;
    Art_UIPlayTweens openTween;
    MultipleItemIconComponent itemIcon;
    GameObject itemLight;

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);
        switch (obj.name)
        {
            case "icon0":
                closedBox = obj.obj;
                break;
            case "icon1":
                captionSprite = obj.obj.GetComponent<UISprite>();
                break;
            case "node0":
                itemIcon = obj.obj.AddComponent<MultipleItemIconComponent>();
                break;
            case "tween0":
                openTween = obj.obj.GetComponent<Art_UIPlayTweens>();
                break;
        }
    }

    /// <summary>
    /// The box's light is made under lightRoot and shows when the box is open.
    /// </summary>
    public void AttachItemLight(GameObject lightPrefab, GameObject lightRoot)
    {
        itemLight = NGUITools.AddChild(lightRoot, lightPrefab);
        itemLight.SetActive(false);
    }

    public void SetupArenaEntryReward(AbstractItem reward)
    {
        Setup("txt_arenaReward_entry", reward);
    }

    public void SetupArenaWinReward(AbstractItem reward)
    {
        Setup("txt_arenaReward_win", reward);
    }

    public void SetupArenaMVPReward(AbstractItem reward)
    {
        Setup("txt_arenaReward_mvp", reward);
    }

    void Setup(string captionSpriteName, AbstractItem reward)
    {
        captionSprite.spriteName = captionSpriteName;
        if (reward.Items != null && reward.Items.Count > 0)
        {
            itemIcon.Setup(new ItemInfo(reward.Items[0]));
        }
        else if (reward.StackedItem != null)
        {
            itemIcon.Setup(new StackedItemInfo(reward.StackedItem));
        }
        closedBox.SetActive(true);
        itemIcon.gameObject.SetActive(false);
    }

    public void OpenBox(Action onOpened)
    {
        openTween.Play(() =>
        {
            SetOpened();
            if (onOpened != null)
            {
                onOpened();
            }
        });
    }

    /// <summary>
    /// Shows the box open at once.
    /// </summary>
    public void SetOpened()
    {
        closedBox.SetActive(false);
        itemIcon.gameObject.SetActive(true);
        itemLight.transform.position = transform.position;
        itemLight.SetActive(true);
    }

    /// <summary>
    /// While locked, a long tap on the reward does not open its detail.
    /// </summary>
    public void LockLongTap(bool isLock)
    {
        itemIcon.LockLongTap(!isLock);
    }
}
