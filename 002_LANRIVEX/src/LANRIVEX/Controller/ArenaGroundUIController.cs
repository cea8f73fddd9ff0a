/*
 * Places the arena ground effect under the world root and collects its marks for the knight,
 * healer and hunter. Callers can then show or hide the ground, fade all its renderers, move a
 * class mark to a character's feet, and toggle the class marks together. Initialize must run
 * first. If the prefab fails to load, an empty GameObject is created instead; no marks are found
 * in it, so the mark methods do nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Tables;

namespace LANRIVEX.Controller
{
    /// <summary>
    /// アリーナの地面の表示 (バトル中央の印と、キャラクタの足元のクラス毎の印)
    /// </summary>
    public class ArenaGroundUIController
    {
        private const string PREFAB = "Effects/Arena/pre_ArenaGround";

        private GameObject m_ground;
        private Dictionary<eCLASS, GameObject> m_party = new Dictionary<eCLASS, GameObject>();

        public void Initialize(Transform worldRoot)
        {
            GameObject prefab = G.dataloadManager.LoadAsGameObject(PREFAB);
            m_ground = prefab == null ? new GameObject("ArenaGround") : Object.Instantiate(prefab) as GameObject;
            m_ground.transform.SetParentAndReset(worldRoot);
            foreach (eCLASS classCode in new eCLASS[] { eCLASS.KNIGHT, eCLASS.HEALER, eCLASS.HUNTER })
            {
                // Children are found by lowercased class name; for example, KNIGHT finds
                // "party_knight". A missing child is simply left out of the map.
                Transform mark = m_ground.transform.Find("party_" + classCode.ToString().ToLower());
                if (mark != null)
                {
                    m_party.Add(classCode, mark.gameObject);
                }
            }
        }

        public void SetActive(bool flag)
        {
            m_ground.SetActive(flag);
        }

        /// <summary>
        /// 地面の印の透明度
        /// </summary>
        public void SetAlpha(float alpha)
        {
            // Inactive children are included, so marks that are hidden now keep the new alpha once
            // shown. In Unity, reading renderer.material gives each renderer its own material
            // instance.
            foreach (Renderer renderer in m_ground.GetComponentsInChildren<Renderer>(true))
            {
                Color color = renderer.material.color;
                color.a = alpha;
                renderer.material.color = color;
            }
        }

        /// <summary>
        /// クラスの印をキャラクタの足元に置く
        /// </summary>
        public void SetPosition(eCLASS classCode, GameObject character)
        {
            GameObject mark;
            // A class with no mark in the map is ignored.
            if (m_party.TryGetValue(classCode, out mark))
            {
                mark.transform.position = character.transform.position;
            }
        }

        public void SetActiveParty(bool flag)
        {
            foreach (GameObject mark in m_party.Values)
            {
                mark.SetActive(flag);
            }
        }
    }
}
