using UnityEngine;

/// <summary>
/// Turns this object the way the target faces each frame, so that a name plate always faces the camera.
/// </summary>
public class Art_Constraint : MonoBehaviour
{
    public Transform targetTransform;

    void LateUpdate()
    {
        if (targetTransform != null)
        {
            transform.rotation = targetTransform.rotation;
        }
    }
}
