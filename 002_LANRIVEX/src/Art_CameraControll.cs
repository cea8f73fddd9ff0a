using UnityEngine;

/// <summary>
/// Moves the camera group to a camera position, looking at a target, over a time.
/// </summary>
public class Art_CameraControll : MonoBehaviour
{
    public void setTimeCamera(Vector3 cameraPosition, Vector3 targetPosition, float moveTime, iTween.EaseType easeType)
    {
        Vector3 direction = targetPosition - cameraPosition;
        Quaternion rotation = direction == Vector3.zero ? transform.localRotation : Quaternion.LookRotation(direction);

        iTween.Stop(gameObject);
        if (moveTime <= 0f)
        {
            transform.localPosition = cameraPosition;
            transform.localRotation = rotation;
            return;
        }

        iTween.MoveTo(gameObject, iTween.Hash("position", cameraPosition, "time", moveTime, "easetype", easeType, "islocal", true));
        iTween.RotateTo(gameObject, iTween.Hash("rotation", rotation.eulerAngles, "time", moveTime, "easetype", easeType, "islocal", true));
    }
}
