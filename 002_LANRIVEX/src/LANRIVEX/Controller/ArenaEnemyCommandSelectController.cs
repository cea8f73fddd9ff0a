/*
 * Shows, for each screen lane, the skill the opposing arena team has picked. Initialize adds the
 * panel and attaches an ArenaEnemyBetSkillsComponent to it. OpenSkill fills a lane's icon with the
 * skill's mark sprite, element sprite and cost, then plays the open tween. DecidedSkill plays the
 * fixed tween, and CloseSkill plays the close tween. Initialize must run before the others, since
 * they all reach their icons through the component it attaches.
 */
using LANRIVEX.Task;

namespace LANRIVEX.Controller
{
    /// <summary>
    /// アリーナで相手チームが選んだスキルの表示 (レーン毎のアイコン)
    /// </summary>
    public class ArenaEnemyCommandSelectController
    {
        private const string PREFAB = "UI/Battle/Component/Pre_Pnl_arenaEnemyBetSkills";

        private ushort m_id;
        private ArenaEnemyBetSkillsComponent m_component;

        public void Initialize()
        {
            m_id = G.g_stageTask.m_uiManager.addPanel(PREFAB);
            // addPanel returns 0 when no panel was made; the error is logged and no component is
            // attached.
            if (m_id == 0)
            {
                TriLogger.Log(PREFAB + " prefab none");
                return;
            }
            m_component = G.g_stageTask.m_uiManager.getGameObject(m_id).AddComponent<ArenaEnemyBetSkillsComponent>();
        }

        /// <summary>
        /// 相手チームの画面上のレーン (中央はMIDDLEのアイコン)
        /// </summary>
        private ArenaEnemyGrpBetSkillComponent Icon(eUILANE uilane)
        {
            // The center lane has no icon of its own, so CENTER uses the MIDDLE icon; any other
            // lane is passed through as it is.
            return m_component.SkillIcon(uilane == eUILANE.CENTER ? eUILANE.MIDDLE : uilane);
        }

        public void OpenSkill(eUILANE uilane, PlayerSkill skill)
        {
            ArenaEnemyGrpBetSkillComponent icon = Icon(uilane);
            // When the component has no icon for this lane, nothing is shown.
            if (icon == null)
            {
                return;
            }
            // Sprite names are built from the skill's enum values cast to byte; for example, mark
            // category 3 gives "ico_skills_mark_3".
            icon.UpdateSkillSprite(ArenaEnemyGrpBetSkillComponent.EnemySkillIcon.eSprites.SKILL_ICON, "ico_skills_mark_" + (byte)skill.skillParam.mark_category);
            icon.UpdateSkillSprite(ArenaEnemyGrpBetSkillComponent.EnemySkillIcon.eSprites.SKILL_ELEMENT, "ico_skills_element_" + (byte)skill.skillParam.sub_attribute);
            icon.UpdateSkillCost(skill.skillParam.skill_cost.ToString());
            icon.PlaySkillTween(ArenaEnemyGrpBetSkillComponent.EnemySkillIcon.eAnimationType.OPEN);
        }

        public void DecidedSkill(eUILANE uilane)
        {
            ArenaEnemyGrpBetSkillComponent icon = Icon(uilane);
            if (icon != null)
            {
                icon.PlayTween(ArenaEnemyGrpBetSkillComponent.eAnimationType.FIXED);
            }
        }

        public void CloseSkill(eUILANE uilane)
        {
            ArenaEnemyGrpBetSkillComponent icon = Icon(uilane);
            if (icon != null)
            {
                icon.PlaySkillTween(ArenaEnemyGrpBetSkillComponent.EnemySkillIcon.eAnimationType.CLOSE);
            }
        }
    }
}
