/*
 * Controls a small popup that offers two choices, public and invite, with each button forwarding
 * to an optional callback. Open turns on the background collision, sets the title text and plays
 * the open tween. Close plays the close tween, and only after it ends does it hide the collision
 * and call the given callback. Open and Close expect tween0, tween1 and collision to have been
 * reported; a missing tween makes the dictionary lookup throw.
 */
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX;
using LANRIVEX.Tables;

public class QuestMultiOpenRangeComponent : GameObjectListComponentBase
{
    /**************************************************/
    /** フィールド変数
    /**************************************************/
	private GameObject backCollision;
    public System.Action OnClickPublic;
    public System.Action OnClickInvite;
    private enum eANIMATION : byte
    {
        OPEN,
        CLOSE,
    }
    private UILabel titleLabel;
    private Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();

    /**************************************************/
    /** メソッド
    /**************************************************/
    private void ClickPublic()
    {
        // The null checks let the popup work when a caller wires only one of the two callbacks.
        if (OnClickPublic != null)
        {
            OnClickPublic();
        }
    }
    
    private void ClickInvite()
    {
        if (OnClickInvite != null)
        {
            OnClickInvite();
        }
    }
    
    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        switch (obj.name)
        {
            case "button0":
                var pbutton = obj.obj.GetComponent<UIButton>();
                EventDelegate.Add(pbutton.onClick, ClickPublic);
                break;
            case "button1":
                var ibutton = obj.obj.GetComponent<UIButton>();
                EventDelegate.Add(ibutton.onClick, ClickInvite);
                break;
            case "localize0":
                titleLabel = obj.obj.GetComponent<UILabel>();
                break;
            case "tween0":
                anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "tween1":
                anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;
            case "collision":
                backCollision = obj.obj;
                break;
        }
    }

    /**********/
    public void Open(System.Action onTweenEnd)
    {
        backCollision.SetActive(true);
        // The title is read from the string parameter table each time the popup opens.
        titleLabel.text = G.stringsParamHolder.Param<string>(86554, 1);

        anim[eANIMATION.OPEN].Play(onTweenEnd);
    }

    public void Close(System.Action onTweenEnd)
    {
        anim[eANIMATION.CLOSE].Play(
            () => {
                // The collision stays on through the close tween and goes off only once the tween
                // has finished.
                backCollision.SetActive(false);
                if(onTweenEnd != null)
                {
                    onTweenEnd();
                }
            }
        );
    }
}
