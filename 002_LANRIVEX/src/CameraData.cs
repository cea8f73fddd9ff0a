using UnityEngine;

/// <summary>
/// One camera setup: where the camera moves, what it looks at, how long it takes, and the camera
/// animation played with it.
/// </summary>
[System.Serializable]
public class CameraData
{
    public string animationName = string.Empty;
    public Vector3 cameraPosition;
    public Vector3 targetPosition;
    public float moveTime;
    public iTween.EaseType easeType = iTween.EaseType.linear;
    public float fieldOfView = 60f;
}
