/*
 * Plain data records of shields that were triggered during an action. ShieldBase holds the scene
 * and the effect type, and each subclass fixes its effect type in its constructor. Each subclass
 * keeps a list of info records, one per effect of that shield, that starts empty. ShieldEndDetail
 * records which npc's shield of which effect type has run out.
 */
using System.Collections.Generic;
using LANRIVEX.Tables;

namespace LANRIVEX.Task
{
    /// <summary>
    /// 受け身シールドの発動 (m_sceneはアクションの場面)
    /// </summary>
    public class ShieldBase
    {
        public byte m_scene;
        /// <summary>
        /// Not set by ShieldBase itself; each subclass constructor below writes its own fixed
        /// effect type here.
        /// </summary>
        public eEFFECTTYPE m_seffecttype;
    }

    /// <summary>
    /// 反撃シールド: m_actionidが攻撃者m_targetidに反撃した
    /// </summary>
    public class CounterShield : ShieldBase
    {
        public class CounterInfo
        {
            public byte m_actionid;
            public byte m_targetid;
            /// <summary>
            /// Stored next to m_bossdamage as a separate value.
            /// </summary>
            public uint m_damage;
            public uint m_bossdamage;
            public eEFFECTTYPE m_effecttype;
        }

        /// <summary>
        /// Starts empty; one counter shield can carry several entries.
        /// </summary>
        public List<CounterInfo> m_infos = new List<CounterInfo>();

        public CounterShield()
        {
            m_seffecttype = eEFFECTTYPE.SHIELD_COUNTER;
        }
    }

    /// <summary>
    /// 回復シールド: m_actionidが回復した
    /// </summary>
    public class HealShield : ShieldBase
    {
        public class HealInfo
        {
            public byte m_actionid;
            public uint m_heal;
            /// <summary>
            /// The caster is stored apart from m_actionid.
            /// </summary>
            public byte m_casterLocalNpcID;
        }

        public List<HealInfo> m_infos = new List<HealInfo>();

        public HealShield()
        {
            m_seffecttype = eEFFECTTYPE.SHIELD_HEAL;
        }
    }

    /// <summary>
    /// 蘇生シールド: m_actionidのシールドでm_targetidが蘇生した
    /// </summary>
    public class RebirthShield : ShieldBase
    {
        public class RebirthInfo
        {
            public byte m_actionid;
            public byte m_targetid;
            public uint m_heal;
            public uint m_maxhp;
            public byte m_casterLocalNpcID;
        }

        /// <summary>
        /// Starts empty and is filled by whoever builds the record.
        /// </summary>
        public List<RebirthInfo> m_infos = new List<RebirthInfo>();

        public RebirthShield()
        {
            m_seffecttype = eEFFECTTYPE.SHIELD_REBIRTH;
        }
    }

    /// <summary>
    /// スタンシールド: m_actionidが攻撃者m_targetidにm_effecttypeをかけた
    /// </summary>
    public class StunShield : ShieldBase
    {
        public class StunInfo
        {
            public byte m_actionid;
            public byte m_targetid;
            public eEFFECTTYPE m_effecttype;
            /// <summary>
            /// A byte count, so at most 255.
            /// </summary>
            public byte m_turn;
        }

        public List<StunInfo> m_infos = new List<StunInfo>();

        public StunShield()
        {
            m_seffecttype = eEFFECTTYPE.SHIELD_STUN;
        }
    }

    /// <summary>
    /// 尽きたシールド
    /// </summary>
    public class ShieldEndDetail
    {
        /// <summary>
        /// Together with m_effecttype, names the npc and the kind of shield that ran out.
        /// </summary>
        public byte m_npcid;
        public eEFFECTTYPE m_effecttype;
    }
}
