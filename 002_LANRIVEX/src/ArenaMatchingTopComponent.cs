/*
 * Runs the arena matching entry panel, which has three buttons: free match, create party and party
 * code. SetupByGameObjectData stores each button with its collider and connects its click to a
 * handler, which calls the matching public Action only when it is set. The SetActive methods turn
 * each button on or off. PlayTween plays the open or close animation and turns the collision
 * object on for the open tween and off after the close tween.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ArenaMatchingTopComponent:GameObjectListComponentBase
{
    //==================================================
    //
    // definition
    //
    //==================================================
    public enum eAnimationType : byte
    {
        /// <summary>
        /// Each value is a key in Tweens: "tween0" is stored under OPEN and "tween1" under CLOSE.
        /// </summary>
        OPEN = 0,
        CLOSE,
    }
    
    //==================================================
    //
    // values
    //
    //==================================================
    // button
    public Action PushFree;
    UIButton freeButton;
    BoxCollider freeCollider;

    public Action PushCreateParty;
    UIButton createPartyButton;
    BoxCollider createPartyCollider;

    public Action PushPartyCode;
    UIButton partyCodeButton;
    BoxCollider partyCodeCollider;

    // collision
    BoxCollider collision;


    // tween
    Dictionary<eAnimationType, Art_UIPlayTweens> Tweens = new Dictionary<eAnimationType, Art_UIPlayTweens>();

    //==================================================
    //
    // MonoBehaviour functions
    //
    //==================================================


    protected override void Awake()
    {
        base.Awake();

    }

    //==================================================
    //
    // Base class overrider functions
    //
    //==================================================
    protected override void SetupByGameObjectData(GameObjectData obj)
    {
        base.SetupByGameObjectData(obj);

        // Only the names listed here are bound. A repeated tween name makes Dictionary.Add throw.
        switch( obj.name )
        {
            case "button0":
                freeButton = obj.obj.GetComponent<UIButton>();
                freeCollider = obj.obj.GetComponent<BoxCollider>();
                EventDelegate.Add(freeButton.onClick, OnPushFree);
                break;

                
            case "button2":
                createPartyButton = obj.obj.GetComponent<UIButton>();
                createPartyCollider = obj.obj.GetComponent<BoxCollider>();
                EventDelegate.Add(createPartyButton.onClick, OnPushCreateParty);
                break;

                
            case "button3":
                partyCodeButton = obj.obj.GetComponent<UIButton>();
                partyCodeCollider = obj.obj.GetComponent<BoxCollider>();
                EventDelegate.Add(partyCodeButton.onClick, OnPushPartyCode);
                break;

            case "tween0":
                Tweens.Add(eAnimationType.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;

            case "tween1":
                Tweens.Add(eAnimationType.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
                break;

            case "collision":
                collision = obj.obj.GetComponent<BoxCollider>();
                break;
        }
    }

    //==================================================
    //
    // EventDelegate
    //
    //==================================================
    private void OnPushFree()
    {
        if(PushFree!=null)
        {
            PushFree();
        }
    }

    private void OnPushCreateParty()
    {
        if(PushCreateParty!=null)
        {
            PushCreateParty();
        }
    }

    private void OnPushPartyCode()
    {
        if(PushPartyCode!=null)
        {
            PushPartyCode();
        }
    }

    //==================================================
    //
    // public functions
    //
    //==================================================
    public void SetActiveFree( Boolean flag )
    {
        // Switches off both the UIButton component and its BoxCollider, then sets the visual
        // state, so a disabled button neither looks active nor takes touches. SetActiveCreateParty
        // and SetActivePartyCode follow the same steps.
        freeButton.enabled = flag;
        freeCollider.enabled = flag;
        if(flag)
        {
            // The second argument, true, applies the Normal or Disabled look right away instead of
            // fading to it.
            freeButton.SetState(UIButtonColor.State.Normal, true);
        }
        else
        {
            freeButton.SetState(UIButtonColor.State.Disabled, true);
        }
    }

    public void SetActiveCreateParty( Boolean flag )
    {
        createPartyButton.enabled = flag;
        createPartyCollider.enabled = flag;
        if(flag)
        {
            createPartyButton.SetState(UIButtonColor.State.Normal, true);
        }
        else
        {
            createPartyButton.SetState(UIButtonColor.State.Disabled, true);
        }
    }

    public void SetActivePartyCode( Boolean flag )
    {
        partyCodeButton.enabled = flag;
        partyCodeCollider.enabled = flag;
        if(flag)
        {
            partyCodeButton.SetState(UIButtonColor.State.Normal, true);
        }
        else
        {
            partyCodeButton.SetState(UIButtonColor.State.Disabled, true);
        }
    }

    //===================================================
    /// <summary>
    /// Play tween
    /// </summary>
    public void PlayTween( eAnimationType type, Action action = null )
    {
        // A type with no bound tween returns without calling action.
        if( !Tweens.ContainsKey(type) )
        {
            return;
        }

        if( type == eAnimationType.OPEN )
        {
            // Turning the collision object on here, before the open tween plays, keeps it active
            // for the whole opening animation. The close branch turns it off only in the
            // completion callback.
            collision.gameObject.SetActive(true);
        }

        Tweens[type].Play(() => {
            if( type == eAnimationType.CLOSE )
            {
                collision.gameObject.SetActive(false);
            }
            if( action != null )
            {
                action();
            }
        });
    }
}
