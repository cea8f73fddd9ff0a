/*
 * Turns a button's press and release into skill callbacks. `OnPress(true)` passes the stored npc
 * id, skill position and skill to `OnPressed`; `OnPress(false)` calls `OnRelease`. `SetSkill`
 * stores all three values, while `UpdateSkill` replaces only the skill and keeps the id and
 * position. Callbacks that are not set are skipped.
 */
using System;
using LANRIVEX.Controller;
using UnityEngine;

[RequireComponent(typeof(UIButton))]
public class UICommandButtonPressComponent : MonoBehaviour
{
    private OnCommandButtonPress OnPressed;
    private System.Action OnRelease;
    private byte LocalNpcID;
    private Damage.eSKILL_POSITION Position;
    /// <summary>
    /// Holds the default value until `SetSkill` or `UpdateSkill` runs.
    /// </summary>
    private PlayerSkill Skill = default(PlayerSkill);

    /// <summary>
    /// Receives the press state the UI system sends to this object: true on press, false on
    /// release.
    /// </summary>
    private void OnPress(bool pressed)
    {
        if (pressed)
        {
            if (this.OnPressed != null)
            {
                this.OnPressed(this.LocalNpcID, this.Position, this.Skill);
            }
        }
        else
        {
            if (this.OnRelease != null)
            {
                this.OnRelease();
            }
        }
    }

    public void SetSkill(byte LocalNpcID, Damage.eSKILL_POSITION Position, PlayerSkill skill)
    {
        this.LocalNpcID = LocalNpcID;
        this.Position = Position;
        this.Skill = skill;
    }

    public void UpdateSkill(PlayerSkill skill)
    {
        this.Skill = skill;
    }

    public void SetAction(OnCommandButtonPress OnPressed, System.Action OnRelease)
    {
        this.OnPressed = OnPressed;
        this.OnRelease = OnRelease;
    }
}
