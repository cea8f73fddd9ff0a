/*
 * Resolves one battle turn locally: units are registered as damage-engine parameters, each side's
 * skills are queued, and ExecTurnEnd resolves them and returns the result. AddPlayer and AddEnemy
 * convert UnitModel stats, buffs and debuffs into entries of one shared UnitParameterManager, and
 * every later lookup by LocalNpcID goes through it. InputPlayerSkill and InputEnemySkill build
 * Damage.Skill objects through CreateMasterSkill and hold them until ExecTurnEnd. ExecTurnEnd runs
 * player skills by ascending group, then enemy skills, then updates buffs and debuffs, builds a
 * Task.DamageInfo and empties the queued inputs. Units must therefore be added and skills input
 * again before each call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Damage;
using LANRIVEX;
using LANRIVEX.Units;
using LANRIVEX.Tables;
using LANRIVEX.Controller;


namespace LANRIVEX.Controller
{
	public class OfflineBattleController
	{
		/// <summary>
		/// One queued skill use, holding what ExecTurnEnd needs to resolve it without reading the
		/// skill table again.
		/// </summary>
		class SkillInfo
		{
			/// <summary>
			/// Built from the skill table row when the skill is input; its MasterSkill effect types
			/// are also passed to PushCondition.
			/// </summary>
			public Damage.Skill		m_skill;
			public ushort			m_skillid;
			public byte				m_casterid;
			public byte				m_targetid;
			/// <summary>
			/// Player skills are bucketed and ordered by this value; enemy inputs never set it, so
			/// they carry 0.
			/// </summary>
			public byte				m_group;
			/// <summary>
			/// Passed to DamageCalcArgs as a byte, and for enemy skills also to PushCondition.
			/// </summary>
			public eLANETYPE		m_lane;
		}

		/// <summary>
		/// Recreated at the start of every ExecTurnEnd, so it only ever holds the latest turn's
		/// results.
		/// </summary>
		Damage.DamageInfo					m_damageInfo;
		Damage.UnitParameterManager			m_unitParameterManager;
		/// <summary>
		/// Built once in the constructor and handed to each turn's new DamageInfo, so it outlives
		/// single turns.
		/// </summary>
		Damage.RelapseResistance			m_relapseResistance;

		/// <summary>
		/// Keyed by scene group; ExecTurnEnd sorts the keys, so lower groups resolve first and
		/// skills within a group keep their input order.
		/// </summary>
		Dictionary<byte, List<SkillInfo>>	m_playerSkills	= new Dictionary<byte, List<SkillInfo>>();
		/// <summary>
		/// Enemy skills resolve after all player skills, in input order.
		/// </summary>
		List<SkillInfo>						m_enemySkills	= new List<SkillInfo>();

		//選択したスキル
		Dictionary<byte, PlayerSkill>		m_selectPlayerSkills = new Dictionary<byte, PlayerSkill>();

		
		/// <summary>
		/// Only the parameter manager and relapse resistance are set up here; units must be added
		/// with AddPlayer and AddEnemy before a turn can be resolved.
		/// </summary>
		public OfflineBattleController()
		{
			m_unitParameterManager	= new Damage.UnitParameterManager();
			m_relapseResistance		= new Damage.RelapseResistance(0);
		}


		/// <summary>
		/// バフ情報取得
		/// </summary>
		/// <returns></returns>
		public IList<Damage.BuffAndDebuffParameter> GetBuffs(byte localNpcId)
		{
			// An unknown id yields a new empty list rather than null, so callers can iterate the
			// result without checking.
			if( m_unitParameterManager.Get(localNpcId) == null )
			{
				return new List<BuffAndDebuffParameter>();
			}
			return m_unitParameterManager.Get(localNpcId).Buffs;
		}

		//--------------------------------------------------------------------------------------
		/// <summary>
		/// デバフ情報取得
		/// </summary>
		/// <returns></returns>
		public IList<Damage.BuffAndDebuffParameter> GetDebuffs(byte localNpcId)
		{
			// Same fallback as GetBuffs: an unregistered id gives an empty list.
			if( m_unitParameterManager.Get(localNpcId) == null )
			{
				return new List<BuffAndDebuffParameter>();
			}
			return m_unitParameterManager.Get(localNpcId).Debuffs;
		}

		/// <summary>
		/// Copies each attribute field by field; a stat added to both types needs its own line
		/// here, or the damage engine keeps that stat's default value.
		/// </summary>
		Damage.AttributeInfo CreateAttributeInfo(UnitParam param)
		{
			Damage.AttributeInfo attr = new Damage.AttributeInfo();

			attr.MaxHp					= param.Attributes.max_hp;
			attr.Atk					= param.Attributes.atk;
			attr.Def					= param.Attributes.def;
			attr.Accuracy				= param.Attributes.accuracy;
			attr.Evasion				= param.Attributes.evasion;
			attr.Critical				= param.Attributes.critical;
			attr.CriticalDamageProbability	= param.Attributes.critical_damage_probability;
			attr.Technique				= param.Attributes.technique;

			attr.Fire					= param.Attributes.fire;
			attr.Water					= param.Attributes.water;
			attr.Tree					= param.Attributes.tree;
			attr.Light					= param.Attributes.light;
			attr.Dark					= param.Attributes.dark;
			attr.Bleed					= param.Attributes.bleed;
			attr.Poison					= param.Attributes.poison;
			attr.Taunt					= param.Attributes.taunt;
			attr.Conversion				= param.Attributes.conversion;
			attr.Sleep					= param.Attributes.sleep;
			attr.Stun					= param.Attributes.stun;
			attr.Vaporize				= param.Attributes.vaporize;

			attr.Tiredness				= param.Attributes.tiredness;
			attr.TirednessOfTime		= param.Attributes.tiredness_of_time;
			attr.StatusDown				= param.Attributes.status_down;
			attr.ElementDown			= param.Attributes.element_down;
			attr.BlockHeal				= param.Attributes.block_heal;
			attr.LoweringWeakness		= param.Attributes.lowering_weakness;
			attr.VectorTolerance		= param.Attributes.vector_tolerance;

			return attr;
		}

		/// <summary>
		/// プレイヤー追加
		/// </summary>
		/// <param name="model"></param>
		public bool AddPlayer(UnitModel model)
		{
			// Player ids are accepted only up to 10; an id of 11 returns false and registers
			// nothing.
			if( model.LocalNpcID > 10 )
			{
				return false;
			}

			// A second player with the same id is refused, so each id keeps its first
			// registration.
			if( m_unitParameterManager.Player(model.LocalNpcID) != null )
			{
				return false;
			}
			
			Damage.AttributeInfo attr = CreateAttributeInfo(model.Param);

			// Buffs and debuffs are converted entry by entry with the same five fields; turn
			// counts become ActionCount.
			List<Damage.BuffAndDebuffParameter> buffs_parameter = new List<Damage.BuffAndDebuffParameter>();
			foreach (LANRIVEX.Units.Buff buff in model.Param.Buffs)
			{
				Damage.BuffAndDebuffParameter param = new Damage.BuffAndDebuffParameter();
				param.EffectType	= (byte)buff.m_effecttype;
				param.ActionCount	= buff.m_turn;
				param.Arg1			= buff.m_arg1;
				param.Arg2			= buff.m_arg2;
				param.Cancelable	= buff.m_cancelable;

				buffs_parameter.Add( param );
			}

			List<Damage.BuffAndDebuffParameter> debuffs_parameter = new List<Damage.BuffAndDebuffParameter>();
			foreach (LANRIVEX.Units.DeBuff buff in model.Param.Debuffs)
			{
				Damage.BuffAndDebuffParameter param = new Damage.BuffAndDebuffParameter();
				param.EffectType	= (byte)buff.m_effecttype;
				param.ActionCount	= buff.m_turn;
				param.Arg1			= buff.m_arg1;
				param.Arg2			= buff.m_arg2;
				param.Cancelable	= buff.m_cancelable;

				debuffs_parameter.Add( param );
			}

			// The last-but-one argument is read from the configuration holder and the class code
			// is narrowed to a byte.
			Damage.PlayerUnitParameter param2 = new Damage.PlayerUnitParameter(model.LocalNpcID, model.Param.Hp, attr, buffs_parameter, debuffs_parameter, new Damage.RelapseResistanceManager(), G.configParamHolder.Param<uint>( 0x0000EBB9 /* コンフモ内のDEFAULT_HP_BARRIERの値を取得する */, 1 ), (byte)model.Param.ClassCode);
			
			//デバッグLIMITがなければここでLIMIT値を作る
			if( model.Param.HpBarrier.max == 0 )
			{
				// The model is seeded from the barrier the new parameter built from configuration.
				// This must come before the Set below, or Set would copy the zero maximum back.
				model.Param.HpBarrier.Update( param2.HpBarrier.current, param2.HpBarrier.max );
			}

			// After this, the parameter's barrier matches the model's, whether that came from a
			// preset nonzero maximum or from the default seeded just above.
			param2.HpBarrier.Set(model.Param.HpBarrier);

			m_unitParameterManager.Players.Add( param2 );
			return true;

		}

		/// <summary>
		/// プレイヤークリア
		/// </summary>
		public void ClearPlayer()
		{
			m_unitParameterManager.Players.Clear();
		}


		/// <summary>
		/// 敵追加
		/// </summary>
		/// <param name="model"></param>
		public bool AddEnemy(UnitModel model)
		{
			// Enemy ids must be 10 or higher; 9 returns false.
			if( model.LocalNpcID < 10 )
			{
				return false;
			}

			if( m_unitParameterManager.Enemy(model.LocalNpcID) != null )
			{
				return false;
			}

			List<Damage.BuffAndDebuffParameter> buffs_parameter = new List<Damage.BuffAndDebuffParameter>();
			foreach (LANRIVEX.Units.Buff buff in model.Param.Buffs)
			{
				Damage.BuffAndDebuffParameter param = new Damage.BuffAndDebuffParameter();
				param.EffectType	= (byte)buff.m_effecttype;
				param.ActionCount	= buff.m_turn;
				param.Arg1			= buff.m_arg1;
				param.Arg2			= buff.m_arg2;
				param.Cancelable	= buff.m_cancelable;
				
				buffs_parameter.Add( param );
			}

			List<Damage.BuffAndDebuffParameter> debuffs_parameter = new List<Damage.BuffAndDebuffParameter>();
			foreach (LANRIVEX.Units.DeBuff buff in model.Param.Debuffs)
			{
				Damage.BuffAndDebuffParameter param = new Damage.BuffAndDebuffParameter();
				param.EffectType	= (byte)buff.m_effecttype;
				param.ActionCount	= buff.m_turn;
				param.Arg1			= buff.m_arg1;
				param.Arg2			= buff.m_arg2;
				param.Cancelable	= buff.m_cancelable;
				
				debuffs_parameter.Add( param );
			}

			// Only MonsterModel instances can become enemies, because the damage scale comes from
			// their record; any other model is logged and refused before anything is added.
			LANRIVEX.Units.MonsterModel mm = model as LANRIVEX.Units.MonsterModel;
			if(mm==null)
			{
				TriLogger.Log("model is not monster");
				return false;
			}

			
			Damage.AttributeInfo attr = CreateAttributeInfo(model.Param);
			
			// Same shape as the player constructor but without a class code, and the barrier
			// default is read from a different configuration key.
			Damage.EnemyUnitParameter param2 = new Damage.EnemyUnitParameter(model.LocalNpcID, model.Param.Hp, attr, buffs_parameter, debuffs_parameter, new Damage.RelapseResistanceManager(), G.configParamHolder.Param<uint>( 0x0000EBBA /* コンフモ内のENEMY_DEFAULT_HP_BARRIERの値を取得する */, 1 ));
			param2.NpcType					= (byte)model.Param.NpcType;
			param2.ReachLane				= (byte)model.Param.ReachLane;
			param2.Element					= model.Param.Element;
			param2.Species					= model.Param.Species;
			param2.DamageScale				= mm.record.damageScale;
			// The current weak stat is copied as it is when the enemy is added; later changes on
			// the model do not reach this parameter here.
			param2.WeaknessStat				= (byte)model.Param.NowWeakStat;
			param2.DamageSyncRatio			= model.Param.DamageSyncRatio;
			
			//デバッグLIMITがなければここでLIMIT値を作る
			if( model.Param.HpBarrier.max == 0 )
			{
				// Same barrier seeding as in AddPlayer: seed first, then Set.
				model.Param.HpBarrier.Update( param2.HpBarrier.current, param2.HpBarrier.max );
			}
			
			param2.HpBarrier.Set( model.Param.HpBarrier );
			
			m_unitParameterManager.Enemies.Add(param2);
			
			return true;
		}

		/// <summary>
		/// 敵クリア
		/// </summary>
		public void ClearEnemy()
		{
			m_unitParameterManager.Enemies.Clear();
		}


		/// <summary>
		/// Static, so it can be used without a controller. Only effect_param[0] and [1] are read:
		/// any further entries are ignored, and a row with fewer than two entries throws on the
		/// index.
		/// </summary>
		public static Damage.MasterSkill CreateMasterSkill(LANRIVEX.Tables.Skill skill)
		{
			Damage.MasterSkill	master_skill = new Damage.MasterSkill();

			master_skill.Cost					= skill.skill_cost;
			master_skill.GrowparamId			= skill.growparam_id;
			master_skill.Element				= (byte)skill.sub_attribute;
			master_skill.Species				= skill.species;
			master_skill.SubEffectCondition		= (byte)skill.sub_effect_condition;
			master_skill.MarkCategory			= (byte)skill.mark_category;
			master_skill.Vector					= skill.vector_tolerance;
			master_skill.VectorRatio			= skill.vector_ratio;

			// First effect slot; its fields map one-to-one onto the 1-suffixed MasterSkill fields.
			master_skill.EffectType1			= (byte)skill.effect_param[0].effect_type;
			master_skill.Power1					= skill.effect_param[0].power;
			master_skill.TargetType1			= (byte)skill.effect_param[0].target_type;
			master_skill.TargetSubType1			= skill.effect_param[0].target_sub_type;
			master_skill.MaxHit1				= skill.effect_param[0].max_hit;
			master_skill.Accuracy1				= skill.effect_param[0].accuracy;
			master_skill.CriticalRatio1			= skill.effect_param[0].critical_ratio;
			master_skill.CriticalDamageRatio1	= skill.effect_param[0].critical_damage_ratio;
			master_skill.ActionCount1			= skill.effect_param[0].action_count;
            master_skill.AdditionalActionProbability1 = skill.effect_param[0].additional_action_probability;
			master_skill.StatusDamageType1		= (byte)skill.effect_param[0].status_damage_type;
			master_skill.StatusDamagePar1		= skill.effect_param[0].status_damage_par;
			master_skill.DamageRatio1			= skill.effect_param[0].damage_ratio;
			master_skill.SkillFlag1				= skill.effect_param[0].skill_flag;

			// Second effect slot, mapped the same way onto the 2-suffixed fields.
			master_skill.EffectType2			= (byte)skill.effect_param[1].effect_type;
			master_skill.Power2					= skill.effect_param[1].power;
			master_skill.TargetType2			= (byte)skill.effect_param[1].target_type;
			master_skill.TargetSubType2			= skill.effect_param[1].target_sub_type;
			master_skill.MaxHit2				= skill.effect_param[1].max_hit;
			master_skill.Accuracy2				= skill.effect_param[1].accuracy;
			master_skill.CriticalRatio2			= skill.effect_param[1].critical_ratio;
			master_skill.CriticalDamageRatio2	= skill.effect_param[1].critical_damage_ratio;
			master_skill.ActionCount2			= skill.effect_param[1].action_count;
            master_skill.AdditionalActionProbability2 = skill.effect_param[1].additional_action_probability;
			master_skill.StatusDamageType2		= (byte)skill.effect_param[1].status_damage_type;
			master_skill.StatusDamagePar2		= skill.effect_param[1].status_damage_par;
			master_skill.DamageRatio2			= skill.effect_param[1].damage_ratio;
			master_skill.SkillFlag2				= skill.effect_param[1].skill_flag;

			return master_skill;
		}


		/// <summary>
		/// プレイヤーのスキル選択 
		/// </summary>
		/// <param name="casterid"></param>
		/// <param name="targetid"></param>
		/// <param name="skillid"></param>
		public void InputPlayerSkill(byte casterid,byte targetid,PlayerSkill pskill, eLANETYPE lane=eLANETYPE.CENTER)
		{
			// The skill row is looked up by the id carried in the PlayerSkill.
			LANRIVEX.Tables.Skill skill = new LANRIVEX.Tables.Skill(pskill.m_skillid);

			Damage.Skill send_skill = new Damage.Skill();
			send_skill.MasterSkill				= CreateMasterSkill(skill);
			// The weapon category of the equipped item is stored as the skill's item type; enemy
			// skills never set it.
			send_skill.itemType					= (Item.eSubCategory)PlayerModel.GetWeaponCategory(pskill.m_itemid);
			send_skill.skillLevel				= pskill.m_skilllv;


			SkillInfo info = new SkillInfo();
			info.m_skill		= send_skill;
			info.m_skillid		= pskill.m_skillid;
			info.m_casterid		= casterid;
			info.m_targetid		= targetid;
			// The scene group comes from the first effect's type alone, so the second effect never
			// changes the resolve order.
			info.m_group		= (byte)G.g_stageTask.GetSkillEffectTypeToSceneGroup(skill.effect_param[0].effect_type);
			info.m_lane			= lane;

			if( !m_playerSkills.ContainsKey(info.m_group) )
			{
				m_playerSkills.Add(info.m_group,new List<SkillInfo>());
			}
			
			m_playerSkills[info.m_group].Add(info);

			// Dictionary.Add throws on a duplicate key, so each caster may input one skill per
			// turn until ExecTurnEnd clears the selections; this throw happens after the skill is
			// already queued above.
			m_selectPlayerSkills.Add(casterid,pskill);
		}

		/// <summary>
		/// 敵のスキル選択 
		/// </summary>
		/// <param name="casterid"></param>
		/// <param name="targetid"></param>
		/// <param name="skillid"></param>
		public void InputEnemySkill(byte casterid, ushort skillid, eLANETYPE lane=eLANETYPE.CENTER)
		{
			// Enemy skills always resolve at level 1 and leave m_group at 0.
			LANRIVEX.Tables.Skill skill = new LANRIVEX.Tables.Skill(skillid);
			
			Damage.Skill send_skill = new Damage.Skill();
			send_skill.MasterSkill	= CreateMasterSkill(skill);
			send_skill.skillLevel	= 1;
			
			
			SkillInfo info = new SkillInfo();
			info.m_skill		= send_skill;
			info.m_skillid		= skillid;
			info.m_casterid		= casterid;
			info.m_targetid		= 0; //敵にターゲットの概念はないので0固定
			info.m_lane			= lane;
						
			m_enemySkills.Add(info);
		}

		/// <summary>
		/// HPの少ない順、同じならID順に並べる
		/// </summary>
		int UnitSort(UnitModel left, UnitModel right)
		{
			// Orders by ascending HP, breaking ties by LocalNpcID. For example, (HP 30, id 12),
			// (HP 30, id 11) and (HP 50, id 13) sort as 11, 12, 13.
			if( left.Param.Hp == right.Param.Hp )
			{
				return left.LocalNpcID.CompareTo(right.LocalNpcID);
			}
			return left.Param.Hp.CompareTo(right.Param.Hp);
		}

		/// <summary>
		/// ターンエンド
		/// </summary>
		public Task.DamageInfo ExecTurnEnd()
		{
			// A fresh result container per turn, sharing the long-lived relapse resistance.
			m_damageInfo = new Damage.DamageInfo(m_relapseResistance);
			
			// Player skills run in ascending group order; for example, groups {3, 1} run 1 before
			// 3.
			List<byte>	valiables = new List<byte>(m_playerSkills.Keys);
			valiables.Sort();

			//生存している敵一覧
			var alives = new List<UnitModel>(G.g_stageTask.m_enemyGroupList);

			// All player skills aim at the local player controller's target, not at each
			// SkillInfo's m_targetid.
			byte target = G.g_stageTask.GetMyPlayerController().m_target;

			foreach( byte group in valiables )
			{
				foreach( SkillInfo skillinfo in m_playerSkills[group] )
				{
					//キャラが死亡していれば発動させない
					if( m_unitParameterManager.Get(skillinfo.m_casterid).IsDead() )
					{
						// A caster who died earlier in this turn loses its queued skill.
						continue;
					}

					//プレイヤーのターゲット生存チェック
					if( m_unitParameterManager.Get(target).IsDead() )
					{
						//死んでいたら敵一覧の敵から
						var ally = new List<UnitModel>(alives);
						// Iterates over a copy because alives is modified inside the loop.
						foreach (var monster in ally)
						{
							if( m_unitParameterManager.Get(monster.LocalNpcID).IsDead() )
							{
								// Pruning persists across later skills, so dead enemies are
								// dropped once and stay out for the rest of the turn.
								alives.Remove(monster);
							}
						}

						//敵一覧が０でなければ一体目の敵をターゲット
						if( alives.Count > 0 )
						{
							alives.Sort(UnitSort);
							// The lowest-HP survivor becomes the target, and the choice carries
							// over to the following skills. If no enemy survives, the dead target
							// is kept.
							target = alives[0].LocalNpcID;
						}

					}

					// Players pass 1 both where enemies pass a boss or minor-enemy scene group and
					// where enemies pass their lane. Every PushCondition is matched by the
					// PopCondition after Execute.
					m_damageInfo.PushCondition(1,skillinfo.m_casterid,skillinfo.m_skillid,skillinfo.m_skill.MasterSkill.EffectType1,skillinfo.m_skill.MasterSkill.EffectType2,1,skillinfo.m_group);
					// The caster is looked up among players only, and the possibly retargeted
					// target is used.
					Damage.DamageCalc calc = new Damage.DamageCalc(new Damage.DamageCalcArgs(m_unitParameterManager.Player(skillinfo.m_casterid), skillinfo.m_skill, m_unitParameterManager, target, (byte)skillinfo.m_lane, m_damageInfo, false, 1, false));
					calc.Execute();
					m_damageInfo.PopCondition();
				}
			}

			// Iterates over a snapshot array, so the loop works on a fixed copy of the queued
			// enemy skills.
			foreach(SkillInfo skillinfo in m_enemySkills.ToArray())
			{
				//キャラが死亡していれば発動させない
				if( m_unitParameterManager.Get(skillinfo.m_casterid).IsDead() )
				{
					continue;
				}

				bool is_boss = new bool();
				is_boss = G.g_stageTask.IsBoss;

				// The first argument switches on whether the stage is a boss stage; enemy skills
				// also pass their real lane.
				m_damageInfo.PushCondition(is_boss ? (byte)eSceneGroup.ENEMY_ATTACK : (byte)eSceneGroup.ZAKO_ATTACK, skillinfo.m_casterid, skillinfo.m_skillid, skillinfo.m_skill.MasterSkill.EffectType1, skillinfo.m_skill.MasterSkill.EffectType2, (byte)skillinfo.m_lane, skillinfo.m_group);
				// The stored m_targetid is always 0 for enemies.
				Damage.DamageCalc calc = new Damage.DamageCalc(new Damage.DamageCalcArgs(m_unitParameterManager.Enemy(skillinfo.m_casterid), skillinfo.m_skill, m_unitParameterManager, skillinfo.m_targetid, (byte)skillinfo.m_lane, m_damageInfo, false, 1, false));
				calc.Execute();
				m_damageInfo.PopCondition();
			}

			//ターンエンド後にバフ・デバフを更新する
			m_unitParameterManager.UpdateEnemiesBuffsAndDebuffs( m_damageInfo );

			// Enemies' buffs and debuffs update before players', both from this turn's results.
			m_unitParameterManager.UpdatePlayersBuffsAndDebuffs( m_damageInfo );

			//ログ
			System.Collections.IDictionary obj = (System.Collections.IDictionary)MiniJSON.Json.Deserialize(MiniJSON.Json.Serialize(m_damageInfo.ToH()));
			TriLogger.Log(MiniJSON.Json.Serialize(m_damageInfo.ToH()));
			// The selected player skills are passed in before the clears below empty that
			// dictionary.
			Task.DamageInfo send_dmg_info = new Task.DamageInfo(obj,this.m_selectPlayerSkills);
			TriLogger.Log(send_dmg_info.ToString());

			//playerの消去
			m_playerSkills.Clear();
			//enemyの消去
			m_enemySkills.Clear();
			//オート用のselect情報の消去
			m_selectPlayerSkills.Clear();
			// The queued skills and selections have been emptied, so the next turn sees only
			// inputs made after this call; m_damageInfo stays until the next call replaces it.
			return send_dmg_info;
		}
	}
}
