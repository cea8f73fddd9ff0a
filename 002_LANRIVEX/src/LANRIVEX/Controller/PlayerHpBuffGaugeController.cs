/*
 * Keeps one head-top gauge panel per character, keyed by local NPC ID, for HP, HP barrier and
 * buffs. Initialize and ReplaceStatus both go through AddGauge. AddGauge creates the panel the
 * first time an ID is seen, and on every call it moves the panel over the head and refreshes it
 * from the model, so a second Initialize for another team reuses existing gauges. The update and
 * SetActive methods only forward to an existing gauge's component and ignore unknown IDs.
 */
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Task;
using LANRIVEX.Units;

namespace LANRIVEX.Controller
{
    /// <summary>
    /// キャラクタの頭の上のHP・HPバリア・バフ表示 (キャラクタ毎に PlayerHpBuffComponent を1つ)
    /// </summary>
    public class PlayerHpBuffGaugeController
    {
        private const string PREFAB = "UI/Battle/Component/pre_Grp_PlayerHpBuff";

        private class Gauge
        {
            public ushort Id;
            public PlayerHpBuffComponent Component;
        }

        /// <summary>
        /// Keyed by local NPC ID alone, so IDs must be unique across every player passed in, or two
        /// characters share one gauge.
        /// </summary>
        private Dictionary<byte, Gauge> m_gauges = new Dictionary<byte, Gauge>();

        /// <summary>
        /// プレイヤーのキャラクタの分だけ表示を作る (アリーナではチーム毎に呼ばれる)
        /// </summary>
        public void Initialize(Dictionary<eLANETYPE, PlayerController> players)
        {
            foreach (PlayerController player in players.Values)
            {
                foreach (PlayerModel model in player.characters.Values)
                {
                    AddGauge(model);
                }
            }
        }

        private void AddGauge(PlayerModel model)
        {
            Gauge gauge;
            if (!m_gauges.TryGetValue(model.LocalNpcID, out gauge))
            {
                gauge = new Gauge();
                gauge.Id = G.g_stageTask.m_uiManager.addPanel(PREFAB);
                // A zero panel ID means the prefab could not be added. The gauge is then not
                // stored, so updates for this character do nothing and the next AddGauge tries
                // again.
                if (gauge.Id == 0)
                {
                    TriLogger.Log(PREFAB + " prefab none");
                    return;
                }
                GameObject obj = G.g_stageTask.m_uiManager.getGameObject(gauge.Id);
                gauge.Component = obj.GetComponent<PlayerHpBuffComponent>();
                // The component is added when the prefab lacks one, so every stored gauge has a
                // component.
                if (gauge.Component == null)
                {
                    gauge.Component = obj.AddComponent<PlayerHpBuffComponent>();
                }
                m_gauges.Add(model.LocalNpcID, gauge);
            }
            // Also runs for existing gauges, which is how ReplaceStatus rebuilds a swapped-in
            // player's display.
            SetPosition(gauge, model);
            gauge.Component.UpdateStatus(model);
        }

        private static void SetPosition(Gauge gauge, PlayerModel model)
        {
            // Without a unit object the panel keeps its previous position.
            if (model.UnitObject == null)
            {
                return;
            }
            // The head node's world position is converted to GUI coordinates for the panel.
            G.g_stageTask.m_uiManager.setWorldPosition(gauge.Id, G.g_stageTask.GetGUIPos(model.GetNodeTransform(eMODELNODES.HEAD).gameObject));
        }

        public void SetActive(byte localNpcID, bool flag)
        {
            Gauge gauge;
            if (m_gauges.TryGetValue(localNpcID, out gauge))
            {
                gauge.Component.SetActive(flag);
            }
        }

        public void SetActive(List<byte> localNpcIDs, bool flag)
        {
            foreach (byte localNpcID in localNpcIDs)
            {
                SetActive(localNpcID, flag);
            }
        }

        public void SetHpActive(byte localNpcID, bool flag)
        {
            Gauge gauge;
            if (m_gauges.TryGetValue(localNpcID, out gauge))
            {
                gauge.Component.SetHpActive(flag);
            }
        }

        public void UpdateHp(byte localNpcID, float before, float after, bool isHeal)
        {
            Gauge gauge;
            if (m_gauges.TryGetValue(localNpcID, out gauge))
            {
                gauge.Component.UpdateHp(before, after, isHeal);
            }
        }

        public void UpdateBarrier(byte localNpcID, float before, float after, bool isDamage)
        {
            Gauge gauge;
            if (m_gauges.TryGetValue(localNpcID, out gauge))
            {
                gauge.Component.UpdateBarrier(before, after, isDamage);
            }
        }

        public void UpdateBuffs(PlayerModel model)
        {
            Gauge gauge;
            if (m_gauges.TryGetValue(model.LocalNpcID, out gauge))
            {
                gauge.Component.UpdateBuffs(model);
            }
        }

        /// <summary>
        /// Refreshes status only; unlike AddGauge, it neither creates gauges nor moves them.
        /// </summary>
        public void UpdatePlayerStatus(Dictionary<eLANETYPE, PlayerController> players)
        {
            foreach (PlayerController player in players.Values)
            {
                foreach (PlayerModel model in player.characters.Values)
                {
                    Gauge gauge;
                    if (m_gauges.TryGetValue(model.LocalNpcID, out gauge))
                    {
                        gauge.Component.UpdateStatus(model);
                    }
                }
            }
        }

        /// <summary>
        /// 入れ替わったプレイヤーのキャラクタの表示を作り直す
        /// </summary>
        public void ReplaceStatus(PlayerController player)
        {
            foreach (PlayerModel model in player.characters.Values)
            {
                AddGauge(model);
            }
        }

        public void CleanUp()
        {
            foreach (Gauge gauge in m_gauges.Values)
            {
                G.g_stageTask.m_uiManager.remove(gauge.Id);
            }
            // Clearing the map after removing the panels means later updates are ignored until
            // Initialize runs again.
            m_gauges.Clear();
        }
    }
}
