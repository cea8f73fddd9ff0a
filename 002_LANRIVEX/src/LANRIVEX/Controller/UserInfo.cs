/*
 * Holds per-player info for a battle and the records of equipped skills. UserInfo starts each
 * field at an unset value: NONE, empty strings or -1. PlayerSkill loads its skill table entry from
 * the skill ID when it is built. Its two string methods show the stored skill level minus one, and
 * show no level while the stored level is 1 or lower.
 */
using System;
using LANRIVEX.Tables;
using LANRIVEX.Units;
using LANRIVEX.Task;

namespace LANRIVEX.Controller
{
	public class UserInfo
	{
		public string username;					// ユーザー名
		public byte level;						// ユーザーのレベル
		public uint totalPower;					// 戦力(隊仕様変更)
		public bool totalPowerSync;				// 戦力が他Playerに同期しているかどうか
		public eLANETYPE lane;					// 戦場情報(レイド戦用)
		public eUILANE uilane;					// DB通信等での分岐用UI基準の戦場情報
		public bool isNpc;						// NPCかどうか
		public bool isMine;						// 自分かどうか
		public string friendcode;				// フレンドコード
		public eCLASS leader;					// リーダー
		// マエストロ
		public int questStartedByType;			// クエスト開始した種類(0:掲示板 1:イベントクエスト 2:マエストロ)

		public UserInfo()
		{
			username = string.Empty;
			level = 1;
			totalPower = 0;
			totalPowerSync = false;
			lane = eLANETYPE.NONE;
			uilane = eUILANE.NONE;
			isNpc = false;
			isMine = false;
			friendcode = string.Empty;
			leader = eCLASS.NONE;
			// -1 is outside the listed values 0 to 2, so it means no quest start has been recorded
			// yet.
			questStartedByType = -1;
		}
	}

	/// <summary>
	/// プレイヤーが装備しているスキル情報を管理するstructure
	/// </summary>
	public struct PlayerSkill
	{
        // スキルのマスターID
        public ushort m_skillid;
		// スキルを持っているアイテムのマスターID 
		public uint m_itemid;
		// スキルを持っているアイテムの育成レベル
		public byte m_itemlv;
		// スキルを持っているアイテムの進化段階
		public byte m_evolutionStage;
		// スキルの育成レベル
		public byte m_skilllv;

		public Tables.Skill skillParam;

		public PlayerSkill(ushort skillid, uint itemid)
		{
            m_skillid = skillid;
            m_itemid = itemid;
			m_itemlv = 0;
			m_evolutionStage = 0;
            // Level 1 is the base level, which both string methods show with no level number.
            m_skilllv = 1;
			// Both constructors load the skill parameters here, so oneLineSkillName can be read
			// right away.
			skillParam = new Tables.Skill(skillid);
		}

		public PlayerSkill(ushort skillid, uint itemid, byte itemlv, byte evolutionStage, byte skilllv)
		{
			m_skillid = skillid;
			m_itemid = itemid;
			m_itemlv = itemlv;
			m_evolutionStage = evolutionStage;
			m_skilllv = skilllv;
			skillParam = new Tables.Skill(skillid);
		}

        /// <summary>
        /// スキルのレベルを文字列で返す。
        /// スキルのレベルが1レベルの場合は、スキルのレベルを非表示にする。
        /// </summary>
		public string GetSkillLvString()
		{
			if (m_skilllv <= 1) return string.Empty;
            // The shown level is one lower than the stored level. For example, a stored m_skilllv
            // of 3 is formatted as 2.
            return Tables.String.Format(105564u, m_skilllv - 1);
		}

        /// <summary>
        /// スキル名+スキルのレベルを文字列で返す。
        /// </summary>
		public string GetSkillNameAndLvString()
        {
            // At stored level 0 or 1 only the name is returned, so no "+0" style suffix appears.
            if (m_skilllv <= 1) return skillParam.oneLineSkillName;
            return Tables.String.Format(105563u, skillParam.oneLineSkillName, m_skilllv - 1);
        }
	}
}
