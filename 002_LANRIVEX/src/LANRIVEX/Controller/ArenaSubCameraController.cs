/*
 * Instantiates the arena sub-camera prefab under the world root, or creates an empty object if
 * loading fails. Every camera inside is then disabled, including cameras on inactive children.
 */
using UnityEngine;

namespace LANRIVEX.Controller
{
    /// <summary>
    /// アリーナの演出用のサブカメラ群 (ワールドの下に置く)
    /// </summary>
    public class ArenaSubCameraController
    {
        private const string PREFAB = "Cameras/Arena/pre_ArenaSubCamera";

        private GameObject m_root;

        public void Initialize(Transform worldRoot)
        {
            GameObject prefab = G.dataloadManager.LoadAsGameObject(PREFAB);
            m_root = prefab == null ? new GameObject("ArenaSubCamera") : Object.Instantiate(prefab) as GameObject;
            m_root.transform.SetParentAndReset(worldRoot);
            foreach (Camera camera in m_root.GetComponentsInChildren<Camera>(true))
            {
                camera.enabled = false;
            }
        }
    }
}
