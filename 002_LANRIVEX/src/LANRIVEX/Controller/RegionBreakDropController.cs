/*
 * Shows a short-lived panel over a unit's body for each region-break drop, with the amount just
 * dropped and a running total. AddDropItem creates the panels, and UpdateDropNum writes the
 * confirmed total onto every visible panel. LateUpdate counts each panel down and removes it when
 * its time runs out.
 */
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Task;
using LANRIVEX.Units;

namespace LANRIVEX.Controller
{
    /// <summary>
    /// 壊れた部位から落ちるアイテムの表示。落ちた所に数を出し、しばらくして消す
    /// </summary>
    public class RegionBreakDropController
    {
        private const string PREFAB = "UI/Battle/Component/pre_Grp_RegionBreakDrop";

        /// <summary>
        /// 落ちたアイテムを出しておく秒数
        /// </summary>
        private const float SHOW_TIME = 2.0f;

        private class Drop
        {
            public ushort Id;
            public float LeftTime;
        }

        private List<Drop> m_drops = new List<Drop>();
        /// <summary>
        /// Last total from UpdateDropNum. AddDropItem displays this total plus the new amount
        /// without storing the sum.
        /// </summary>
        private byte m_dropNum;

        /// <summary>
        /// 部位からnum個落ちた
        /// </summary>
        public void AddDropItem(byte localNpcID, byte num)
        {
            UnitModel unit;
            // Units that are unknown or have no object show nothing.
            if (!G.g_stageTask.m_units.TryGetValue(localNpcID, out unit) || unit.UnitObject == null)
            {
                return;
            }
            Drop drop = new Drop();
            drop.Id = G.g_stageTask.m_uiManager.addPanel(PREFAB);
            if (drop.Id == 0)
            {
                TriLogger.Log(PREFAB + " prefab none");
                return;
            }
            drop.LeftTime = SHOW_TIME;
            G.g_stageTask.m_uiManager.setWorldPosition(drop.Id, G.g_stageTask.GetGUIPos(unit.GetNodeTransform(eMODELNODES.BODY).gameObject));
            G.g_stageTask.m_uiManager.setLabel(drop.Id, "text0", "+" + num);
            // byte plus byte is computed as int, so the total does not wrap: with 5 already
            // dropped and 2 new, the panel shows "+2" and "7".
            G.g_stageTask.m_uiManager.setLabel(drop.Id, "text1", (m_dropNum + num).ToString());
            m_drops.Add(drop);
        }

        /// <summary>
        /// これまでに落ちた数
        /// </summary>
        public void UpdateDropNum(byte dropNum)
        {
            m_dropNum = dropNum;
            foreach (Drop drop in m_drops)
            {
                G.g_stageTask.m_uiManager.setLabel(drop.Id, "text1", dropNum.ToString());
            }
        }

        public void LateUpdate()
        {
            // Walks backwards so that RemoveAt does not skip the next drop.
            for (int i = m_drops.Count - 1; i >= 0; i--)
            {
                m_drops[i].LeftTime -= Time.deltaTime;
                if (m_drops[i].LeftTime <= 0.0f)
                {
                    G.g_stageTask.m_uiManager.remove(m_drops[i].Id);
                    m_drops.RemoveAt(i);
                }
            }
        }
    }
}
