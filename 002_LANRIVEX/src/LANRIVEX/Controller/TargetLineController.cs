/*
 * Manages target-line panels per lane in two independent sets, own lines and enemy lines, each
 * with a matching pair of methods. AddLines creates a hidden panel per lane and fixes its start to
 * the given object. SetNode calls supply the other ends later, SetActive shows the lines, and
 * SetArcHeight shapes every line in a set. The per-lane methods ignore lanes without a line, and
 * Clenup removes all panels and empties both sets.
 */
using System.Collections.Generic;
using UnityEngine;
using LANRIVEX.Task;
using LANRIVEX.Units;

namespace LANRIVEX.Controller
{
    /// <summary>
    /// レーン毎の、キャラクタから狙っている敵への線 (自分たちの線と、アリーナでは相手チームの線)
    /// </summary>
    public class TargetLineController
    {
        private const string PREFAB = "UI/Battle/Component/pre_Grp_TargetLine";

        /// <summary>
        /// Protected, like the two line maps, so derived controllers can reach them.
        /// </summary>
        protected class Line
        {
            public ushort Id;
            public TargetLineComponent Component;
        }

        protected Dictionary<eLANETYPE, Line> m_lines = new Dictionary<eLANETYPE, Line>();
        protected Dictionary<eLANETYPE, Line> m_enemyLines = new Dictionary<eLANETYPE, Line>();

        /// <summary>
        /// レーン毎に線を作る。線の始まりはレーンのオブジェクト
        /// </summary>
        public void AddTargetLine(Dictionary<eLANETYPE, GameObject> starts)
        {
            AddLines(m_lines, starts);
        }

        public void AddEnemyTargetLine(Dictionary<eLANETYPE, GameObject> starts)
        {
            AddLines(m_enemyLines, starts);
        }

        private static void AddLines(Dictionary<eLANETYPE, Line> lines, Dictionary<eLANETYPE, GameObject> starts)
        {
            // Creates one panel per entry in starts, keyed by that entry's lane.
            foreach (KeyValuePair<eLANETYPE, GameObject> start in starts)
            {
                Line line = new Line();
                line.Id = G.g_stageTask.m_uiManager.addPanel(PREFAB);
                if (line.Id == 0)
                {
                    TriLogger.Log(PREFAB + " prefab none");
                    return;
                }
                GameObject obj = G.g_stageTask.m_uiManager.getGameObject(line.Id);
                line.Component = obj.GetComponent<TargetLineComponent>();
                if (line.Component == null)
                {
                    line.Component = obj.AddComponent<TargetLineComponent>();
                }
                // Only the start is set here; the end comes later through SetNode or SetEnemyNode.
                line.Component.SetNode(TargetLineComponent.eObject.START, start.Value);
                // Starts hidden; a line appears only after SetActive or SetAllActive for its set.
                obj.SetActive(false);
                lines[start.Key] = line;
            }
        }

        /// <summary>
        /// Affects own lines only; enemy lines go through SetEnemyNode.
        /// </summary>
        public void SetNode(eLANETYPE lane, TargetLineComponent.eObject node, GameObject value)
        {
            Line line;
            if (m_lines.TryGetValue(lane, out line))
            {
                line.Component.SetNode(node, value);
            }
        }

        public void SetEnemyNode(eLANETYPE lane, TargetLineComponent.eObject node, GameObject value)
        {
            Line line;
            if (m_enemyLines.TryGetValue(lane, out line))
            {
                line.Component.SetNode(node, value);
            }
        }

        public void SetActive(eLANETYPE lane, bool flag)
        {
            Line line;
            if (m_lines.TryGetValue(lane, out line))
            {
                // Toggles the panel's GameObject, so a line can be hidden and shown again without
                // being recreated.
                line.Component.gameObject.SetActive(flag);
            }
        }

        public void SetEnemyActive(eLANETYPE lane, bool flag)
        {
            Line line;
            if (m_enemyLines.TryGetValue(lane, out line))
            {
                line.Component.gameObject.SetActive(flag);
            }
        }

        public void SetAllActive(bool flag)
        {
            foreach (Line line in m_lines.Values)
            {
                line.Component.gameObject.SetActive(flag);
            }
        }

        public void SetEnemyAllActive(bool flag)
        {
            foreach (Line line in m_enemyLines.Values)
            {
                line.Component.gameObject.SetActive(flag);
            }
        }

        /// <summary>
        /// Applies one height to every own line; enemy lines are set separately by
        /// SetEnemyArcHeight.
        /// </summary>
        public void SetArcHeight(float height)
        {
            foreach (Line line in m_lines.Values)
            {
                line.Component.SetArcHeight(height);
            }
        }

        public void SetEnemyArcHeight(float height)
        {
            foreach (Line line in m_enemyLines.Values)
            {
                line.Component.SetArcHeight(height);
            }
        }

        /// <summary>
        /// アリーナだけ: 線の始まりを前衛のキャラクタに付け替える
        /// </summary>
        public virtual void SetStartNodeForArena(eLANETYPE lane, GameObject start)
        {
        }

        public void Clenup()
        {
            foreach (Line line in m_lines.Values)
            {
                G.g_stageTask.m_uiManager.remove(line.Id);
            }
            foreach (Line line in m_enemyLines.Values)
            {
                G.g_stageTask.m_uiManager.remove(line.Id);
            }
            // After both maps are cleared, every Set method does nothing until lines are added
            // again.
            m_lines.Clear();
            m_enemyLines.Clear();
        }
    }
}
