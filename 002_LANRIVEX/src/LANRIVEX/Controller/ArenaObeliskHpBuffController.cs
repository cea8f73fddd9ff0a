/*
 * Adds the arena panel for the player's obelisk and keeps its root plus a PlayerHpBuffComponent in
 * arenaObeliskComponent; the component already on the panel is used, or a new one is added.
 * AddDamageScore reparents damage-number objects onto that root so they appear at the obelisk
 * display. Initialize must run before AddDamageScore, which reads the root.
 */
using UnityEngine;

namespace LANRIVEX.Controller
{
    /// <summary>
    /// アリーナの自チームのオベリスクのHP・バフ表示。オベリスクへのダメージの数字はこの表示の所に出す
    /// </summary>
    public class ArenaObeliskHpBuffController
    {
        private const string PREFAB = "UI/Battle/Component/Pre_Pnl_arenaObeliskHpBuff";

        /// <summary>
        /// オベリスクの表示 (HP・バフは PlayerHpBuffComponent と同じ作り)
        /// </summary>
        public class ObeliskGauge
        {
            public GameObject root;
            public PlayerHpBuffComponent hpBuffComponent;
        }

        /// <summary>
        /// ティア変更の演出中 (ダメージの数字をオベリスクの上に出したまま)
        /// </summary>
        public bool IsTier;

        public ObeliskGauge arenaObeliskComponent = new ObeliskGauge();

        private ushort m_id;

        public void Initialize()
        {
            m_id = G.g_stageTask.m_uiManager.addPanel(PREFAB);
            // An id of 0 means no panel was made; the root and component fields stay unset.
            if (m_id == 0)
            {
                TriLogger.Log(PREFAB + " prefab none");
                return;
            }
            arenaObeliskComponent.root = G.g_stageTask.m_uiManager.getGameObject(m_id);
            arenaObeliskComponent.hpBuffComponent = arenaObeliskComponent.root.GetComponent<PlayerHpBuffComponent>();
            if (arenaObeliskComponent.hpBuffComponent == null)
            {
                // The component is added only when the prefab does not already carry one.
                arenaObeliskComponent.hpBuffComponent = arenaObeliskComponent.root.AddComponent<PlayerHpBuffComponent>();
            }
        }

        /// <summary>
        /// ダメージの数字をオベリスクの表示の所へ移す (サブ効果の数字は少し下に)
        /// </summary>
        public void AddDamageScore(GameObject score, bool isSub)
        {
            score.transform.parent = arenaObeliskComponent.root.transform;
            // Main numbers sit at the root's origin; sub-effect numbers sit 40 units below it.
            score.transform.localPosition = isSub ? new Vector3(0.0f, -40.0f, 0.0f) : Vector3.zero;
        }
    }
}
