/*
 * Computes the rotation from the requested camera position toward the target. It moves the target
 * node at once, then either snaps the camera node or tweens its position and rotation with iTween.
 */
using UnityEngine;

/// <summary>
/// Moves the group's camera (its "MainCameraPosition") to a camera position, looking at a target (its
/// "MainCameraTarget"), over a time.
/// </summary>
public class Art_CameraControll : MonoBehaviour
{
    public void setTimeCamera(Vector3 cameraPosition, Vector3 targetPosition, float moveTime, iTween.EaseType easeType)
    {
        Transform position = transform.Find("MainCameraPosition");
        Transform target = transform.Find("MainCameraTarget");
        Vector3 direction = targetPosition - cameraPosition;
        // A zero direction cannot feed LookRotation, so the current rotation is kept.
        Quaternion rotation = direction == Vector3.zero ? position.localRotation : Quaternion.LookRotation(direction);

        // Stops any running tween so an earlier move does not keep driving the camera node.
        iTween.Stop(position.gameObject);
        target.localPosition = targetPosition;
        // A zero or negative time snaps at once.
        if (moveTime <= 0f)
        {
            position.localPosition = cameraPosition;
            position.localRotation = rotation;
            return;
        }

        iTween.MoveTo(position.gameObject, iTween.Hash("position", cameraPosition, "time", moveTime, "easetype", easeType, "islocal", true));
        iTween.RotateTo(position.gameObject, iTween.Hash("rotation", rotation.eulerAngles, "time", moveTime, "easetype", easeType, "islocal", true));
    }
}
