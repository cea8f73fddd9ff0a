using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Raises onSwipeLeft or onSwipeRight when a horizontal drag over this object is released.
/// </summary>
public class SwipeComponent : MonoBehaviour
{
    /// <summary>
    /// How far (in UI pixels) a drag must go to count as a swipe.
    /// </summary>
    public float swipeDistance = 50f;

    public List<EventDelegate> onSwipeLeft = new List<EventDelegate>();
    public List<EventDelegate> onSwipeRight = new List<EventDelegate>();

    float dragAmount;

    void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            dragAmount = 0f;
            return;
        }

        float amount = dragAmount;
        dragAmount = 0f;
        if (amount <= -swipeDistance)
        {
            EventDelegate.Execute(onSwipeLeft);
        }
        else if (amount >= swipeDistance)
        {
            EventDelegate.Execute(onSwipeRight);
        }
    }

    void OnDrag(Vector2 delta)
    {
        dragAmount += delta.x;
    }
}
