using System;
using UnityEngine;

/// <summary>
/// Turns a drag over this object into a page swipe: a drag to the left goes to the next page, a
/// drag to the right to the previous one (up and down in VERTICAL mode).
/// </summary>
public class UISwipeComponent : MonoBehaviour
{
    public enum eMODE
    {
        HORIZONAL,
        VERTICAL,
    }

    /// <summary>
    /// How far (in UI pixels) a drag must go to count as a swipe.
    /// </summary>
    public float swipeDistance = 50f;

    public Action OnSwipePrevious;
    public Action OnSwipeNext;

    eMODE mode = eMODE.HORIZONAL;
    Vector2 dragAmount;

    public void Setup(eMODE mode)
    {
        this.mode = mode;
    }

    void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            dragAmount = Vector2.zero;
            return;
        }

        float amount = mode == eMODE.HORIZONAL ? dragAmount.x : -dragAmount.y;
        dragAmount = Vector2.zero;
        if (amount <= -swipeDistance)
        {
            if (OnSwipeNext != null)
            {
                OnSwipeNext();
            }
        }
        else if (amount >= swipeDistance)
        {
            if (OnSwipePrevious != null)
            {
                OnSwipePrevious();
            }
        }
    }

    void OnDrag(Vector2 delta)
    {
        dragAmount += delta;
    }
}
