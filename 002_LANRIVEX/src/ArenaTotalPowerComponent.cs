using System;
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Task;

/// <summary>
/// The arena's opening panel: the name and total power of every player of both teams. The
/// players take the panel's slots in the order they are set.
/// </summary>
public class ArenaTotalPowerComponent : GameObjectListComponentBase
{
    public enum eAnimationType : byte
    {
        OPEN,
        CLOSE,
    }

    const int SlotCount = 3;

    /// <summary>
    /// One player's slot: its root, name and total power.
    /// </summary>
    class PlayerSlot
    {
        public GameObject root;
        public UILabel nameLabel;
        public UILabel powerLabel;

        public PlayerSlot(Art_GameObjectList objList)
        {
            root = objList.gameObject;
            nameLabel = objList.FindByName("text0").GetComponent<UILabel>();
            powerLabel = objList.FindByName("text1").GetComponent<UILabel>();
            root.SetActive(false);
        }

        public void Set(LANRIVEX.Controller.UserInfo info)
        {
            root.SetActive(true);
            nameLabel.text = info.username;
            powerLabel.text = info.totalPower.ToString(ValueTextFormat.LargeValueTextToStringFormat);
        }
    }

    Dictionary<eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<eAnimationType, Art_UIPlayTweens>();
    List<PlayerSlot> friendSlots = new List<PlayerSlot>();
    List<PlayerSlot> enemySlots = new List<PlayerSlot>();
    int friendCount;
    int enemyCount;

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);
        switch (obj.name)
        {
            case "tween0":
                Tweens.Add(eAnimationType.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween1":
                Tweens.Add(eAnimationType.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
        }
    }

    /// <summary>
    /// Friends are in list0 to list2, enemies in list3 to list5.
    /// </summary>
    protected override void InitializeAfterSetupGameObjectList()
    {
        for (int i = 0; i < SlotCount; i++)
        {
            friendSlots.Add(new PlayerSlot(CurrentGameObjectList.FindByName("list" + i).GetComponent<Art_GameObjectList>()));
            enemySlots.Add(new PlayerSlot(CurrentGameObjectList.FindByName("list" + (SlotCount + i)).GetComponent<Art_GameObjectList>()));
        }
    }

    public void SetFriendUserInfo(eUILANE uilane, LANRIVEX.Controller.UserInfo info)
    {
        friendSlots[friendCount++].Set(info);
    }

    public void SetEnemyUserInfo(eUILANE uilane, LANRIVEX.Controller.UserInfo info)
    {
        enemySlots[enemyCount++].Set(info);
    }

    public void PlayTween(eAnimationType type, Action onComplete = null)
    {
        Tweens[type].Play(onComplete);
    }
}
