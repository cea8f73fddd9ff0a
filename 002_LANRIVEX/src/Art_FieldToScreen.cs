using UnityEngine;

/// <summary>
/// Keeps a UI object over a node of the 3D field: each frame the node's position seen by the game
/// camera is put at the same place of the UI camera's view.
/// </summary>
public class Art_FieldToScreen : MonoBehaviour
{
    public GameObject targetNode;
    public Camera gameCamera;
    public Camera uiCamera;

    void LateUpdate()
    {
        if (targetNode == null || gameCamera == null || uiCamera == null)
        {
            return;
        }

        Vector3 viewport = gameCamera.WorldToViewportPoint(targetNode.transform.position);
        transform.position = uiCamera.ViewportToWorldPoint(viewport);

        Vector3 local = transform.localPosition;
        local.z = 0f;
        transform.localPosition = local;
    }
}
