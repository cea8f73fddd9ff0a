/*
 * Adds the arena survive panel to the stage UI and keeps its id; an id of 0 means no panel was
 * made, and this is only logged.
 */
namespace LANRIVEX.Controller
{
    /// <summary>
    /// アリーナの生き残り表示のパネル
    /// </summary>
    public class ArenaSurviveController
    {
        private const string PREFAB = "UI/Battle/Component/Pre_Pnl_arenaSurvive";

        private ushort m_id;

        public void Initialize()
        {
            m_id = G.g_stageTask.m_uiManager.addPanel(PREFAB);
            if (m_id == 0)
            {
                TriLogger.Log(PREFAB + " prefab none");
            }
        }
    }
}
