/*
 * Shows battle tips one page at a time. BattleTipsController adds the tips panel to the stage
 * task's UI manager and wraps its list0 object in a BattleTipsMessage, which fills in the icon and
 * text, plays the open or close tween, and moves itself under one of three position nodes.
 * SetMessages copies the list and opens the first tip; LateUpdate counts down each tip's show time
 * and moves to the next, then closes and clears after the last one. Initialize has to succeed
 * before SetMessages, because that is where the message wrapper is created.
 */
using System.Collections.Generic;
using LANRIVEX.Tables;

namespace LANRIVEX.Controller
{
    public class BattleTipsMessage
    {
        /// <summary>
        /// Maps each tip position to the anchor the message object is moved under; the map is built
        /// only when both the object and its list are found.
        /// </summary>
        private Dictionary<eTIPSPOSITION, UnityEngine.Transform> m_Nodes;

        private UnityEngine.GameObject m_Obj;

        private Art_GameObjectList m_GameObjectList;

        public BattleTipsMessage(Art_GameObjectList nodes, UnityEngine.GameObject obj)
        {
            if (obj == null)
            {
                TriLogger.LogE("TipsMessage Object none");
                return;
            }
            m_Obj = obj;
            m_GameObjectList = obj.GetComponent<Art_GameObjectList>();
            if (m_GameObjectList == null)
            {
                TriLogger.LogE("TipsMessage GameObjectList none");
                return;
            }

            m_Nodes = new Dictionary<eTIPSPOSITION, UnityEngine.Transform>();
            // node0 anchors MIDDLE, node1 anchors DOWN and node2 anchors UP.
            m_Nodes.Add(eTIPSPOSITION.MIDDLE, nodes.FindByName("node0").transform);
            m_Nodes.Add(eTIPSPOSITION.DOWN, nodes.FindByName("node1").transform);
            m_Nodes.Add(eTIPSPOSITION.UP, nodes.FindByName("node2").transform);
        }

        public void SetMessage(TrainingTipsDetail tips)
        {
            // The image id is zero-padded to three digits, so 7 loads tips_007.
            var icon = G.dataloadManager.LoadAsTexture("TipsIcons/tips_" + tips.image_id.ToString("D3"));
            // If the texture fails to load, the previous icon stays on screen.
            if (icon != null)
            {
                m_GameObjectList.FindByName("icon0").GetComponent<UITexture>().mainTexture = icon;
            }

            m_GameObjectList.FindByName("text0").GetComponent<UILabel>().text = String.ConvertString(tips.tips_id);

            // A position with no anchor keeps the current parent.
            if (m_Nodes.ContainsKey(tips.position))
            {
                m_Obj.transform.parent = m_Nodes[tips.position];
            }
        }

        public void OpenMessage()
        {
            // tween0 is the open animation and tween1 is the close animation.
            m_GameObjectList.FindByName("tween0").GetComponent<Art_UIPlayTweens>().Play();
        }

        public void CloseMessage()
        {
            m_GameObjectList.FindByName("tween1").GetComponent<Art_UIPlayTweens>().Play();
        }
    }

    public class BattleTipsController
    {
        private ushort m_PnlTips;

        private Art_GameObjectList m_GameObjectList;

        private BattleTipsMessage m_TipsMessage;

        /// <summary>
        /// An empty list means idle, and every per-frame or paging call returns early.
        /// </summary>
        private List<TrainingTipsDetail> m_Tips = new List<TrainingTipsDetail>();

        private int m_NowPages = 0;

        /// <summary>
        /// Seconds left for the current page, reduced by frame time.
        /// </summary>
        private float m_WaitTime = 0f;

        public BattleTipsController()
        {
        }

        public bool Initialize()
        {
            m_PnlTips = G.g_stageTask.m_uiManager.addPanel("UI/Battle/Component/pre_Pnl_Tips");
            if (m_PnlTips == 0)
            {
                TriLogger.LogE("pre_Pnl_Tips prefab load error");
                return false;
            }

            m_GameObjectList = G.g_stageTask.m_uiManager.getTransform(m_PnlTips).GetComponent<Art_GameObjectList>();
            if (m_GameObjectList == null)
            {
                TriLogger.LogE("pre_Pnl_Tips GameObjectList error");
                return false;
            }

            m_TipsMessage = new BattleTipsMessage(m_GameObjectList, m_GameObjectList.FindByName("list0"));
            return true;
        }

        public void SetMessages(List<TrainingTipsDetail> tips)
        {
            // Empty input is ignored, so tips that are already showing keep running.
            if (tips.Count <= 0)
            {
                return;
            }
            // The list is copied, so later changes to the caller's list do not affect paging.
            m_Tips = new List<TrainingTipsDetail>(tips);
            m_NowPages = 0;
            m_WaitTime = m_Tips[m_NowPages].tips_show_time;
            m_TipsMessage.SetMessage(m_Tips[m_NowPages]);
            m_TipsMessage.OpenMessage();
        }

        public void ResetMessages()
        {
            if (m_Tips.Count <= 0)
            {
                return;
            }

            m_TipsMessage.CloseMessage();
            m_NowPages = 0;
            m_WaitTime = 0f;
            m_Tips.Clear();
        }

        /// <summary>
        /// Called from LateUpdate when the current page's time runs out.
        /// </summary>
        private void TapToNext()
        {
            if (m_Tips.Count <= 0)
            {
                return;
            }

            m_NowPages++;
            // Example: with three tips, advancing past index 2 closes the message and resets to
            // idle.
            if (m_NowPages >= m_Tips.Count)
            {
                m_TipsMessage.CloseMessage();
                m_NowPages = 0;
                m_WaitTime = 0f;
                m_Tips.Clear();
            }
            else
            {
                // The next page swaps in its content without replaying the open tween.
                m_WaitTime = m_Tips[m_NowPages].tips_show_time;
                m_TipsMessage.SetMessage(m_Tips[m_NowPages]);
            }

        }

        public void LateUpdate()
        {
            if (m_Tips.Count <= 0)
            {
                return;
            }

            // Example: a show time of 3 at 60 fps expires after about 180 frames, and at most one
            // page advances per frame.
            m_WaitTime -= UnityEngine.Time.deltaTime;
            if (m_WaitTime <= 0f)
            {
                TapToNext();
            }
        }
    }
}
