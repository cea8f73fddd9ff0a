/*
 * A tap-to-skip overlay for the result screen. Setup binds "button0" to the `OnTap` callback and
 * stores the open and close tweens. `Open` and `Close` just play those tweens, so setup must have
 * seen both "tween0" and "tween1", or the lookup throws. With no `OnTap` assigned, a tap does
 * nothing.
 */
using System;
using System.Collections.Generic;
using LANRIVEX.Controller;

public class BattleResultTapToSkipComponent : GameObjectListComponentBase
{
    private enum eANIMATION
    {
        OPEN,
        CLOSE,
    }

    private UIButton tapButton;

    private Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();

    /// <summary>
    /// Anyone can assign this, but only this class can read and invoke it.
    /// </summary>
    public Action OnTap { private get; set; }

    //----------------------------------------
    private void onTap()
    {
        if (this.OnTap != null)
        {
            this.OnTap();
        }
    }

    //------------------------------------------------------------
    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);

        // Child names not listed here are ignored.
        switch (obj.name)
        {
            case "button0":
                this.tapButton = obj.obj.GetComponent<UIButton>();
                EventDelegate.Add(this.tapButton.onClick, this.onTap);
                break;

            case "tween0":
                this.anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;

            case "tween1":
                this.anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
        }
    }

    //----------------------------------------
    public void Open()
    {
        this.anim[eANIMATION.OPEN].Play();
    }

    //----------------------------------------
    public void Close()
    {
        this.anim[eANIMATION.CLOSE].Play();
    }
}
