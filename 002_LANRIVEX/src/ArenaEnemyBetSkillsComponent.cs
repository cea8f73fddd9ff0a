/*
 * Holds the three per-lane enemy skill panels of the arena bet screen. Each child named "list0",
 * "list1" or "list2" gets a new ArenaEnemyGrpBetSkillComponent, mapped to the LEFT, MIDDLE or
 * RIGHT lane. Callers fetch a lane's panel through SkillIcon and drive it directly.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArenaEnemyBetSkillsComponent : GameObjectListComponentBase
{
    public enum eAnimationType : byte
    {
        OPEN = 0,
        CLOSE = 1,
    }
    private Dictionary<eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<eAnimationType, Art_UIPlayTweens>();
    private Dictionary<LANRIVEX.Task.eUILANE, ArenaEnemyGrpBetSkillComponent> Icons = new Dictionary<LANRIVEX.Task.eUILANE, ArenaEnemyGrpBetSkillComponent>();

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);

        switch(obj.name)
        {
            case "tween0":
                Tweens.Add(eAnimationType.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween1":
                Tweens.Add(eAnimationType.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "list0":
                // AddComponent creates the panel component on this child at setup time, so the
                // child needs no such component in advance.
                ArenaEnemyGrpBetSkillComponent skill0 = obj.obj.AddComponent<ArenaEnemyGrpBetSkillComponent>();
                Icons.Add(LANRIVEX.Task.eUILANE.LEFT, skill0);
                break;
            case "list1":
                ArenaEnemyGrpBetSkillComponent skill1 = obj.obj.AddComponent<ArenaEnemyGrpBetSkillComponent>();
                Icons.Add(LANRIVEX.Task.eUILANE.MIDDLE, skill1);
                break;
            case "list2":
                ArenaEnemyGrpBetSkillComponent skill2 = obj.obj.AddComponent<ArenaEnemyGrpBetSkillComponent>();
                Icons.Add(LANRIVEX.Task.eUILANE.RIGHT, skill2);
                break;
        }
    }

    public ArenaEnemyGrpBetSkillComponent SkillIcon(LANRIVEX.Task.eUILANE uilane)
    {
        // Returns null for a lane whose list child was never reported, so callers must check the
        // result.
        if (Icons.ContainsKey(uilane) == false) return null;
        return Icons[uilane];
    }
}
