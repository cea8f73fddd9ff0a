/*
 * Drives one enemy unit in battle: it builds or asynchronously loads the monster's model, hooks
 * motion-event callbacks, and moves the unit through its states from LateUpdate every frame.
 * Damage, damage-over-time, healing and faint entry points first pass damage through the HP
 * barrier, then update Param and push HP, barrier and buff changes to the stage's enemy display. A
 * skill command is stored in m_command when a normal skill starts and is executed later, when the
 * motion raises its hit or shot-impact event. Most behaviour reads shared state on G.g_stageTask,
 * such as the current tier table, damage info and effect manager, so the stage must be set up
 * before these methods run.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using LANRIVEX.Tables;
using LANRIVEX.View;
using LANRIVEX.Task;
using LANRIVEX.Managers;
using LANRIVEX.Controller;
using LANRIVEX.Fields;
using System.Text.RegularExpressions;

namespace LANRIVEX
{
	namespace Units
	{
		public class MonsterModel : UnitModel
		{
			/// <summary>
			/// Table row for this NPC; it supplies the parameters, model ids, scale, element,
			/// per-mark damage scales and tiredness values used throughout.
			/// </summary>
			public LANRIVEX.Tables.Npc record;

			/// <summary>
			/// True by default; only the constructor without a local NPC id clears it, and
			/// LoadModelAsync passes it on to decide whether a shadow is added.
			/// </summary>
			private bool isShadow = true;
			/// <summary>
			/// Created only in InitializeMotionAndShadow; PlayMotion checks it for null, while the
			/// other members use it directly and so must run after the model is set up.
			/// </summary>
			public MonsterMotion m_motion;
			/// <summary>
			/// Effect-manager id of the tier's looping effect; 0 means none is playing, and
			/// TierChange and SetFaint remove the old one before replacing or clearing it.
			/// </summary>
			private ushort m_LoopEffectID = 0;

			/// <summary>
			/// Filled from children named Break0 to Break2 during initialization; Dictionary.Add
			/// throws if a model has two children with the same Break name.
			/// </summary>
			protected Dictionary<eBreakType, GameObject> Breaks = new Dictionary<eBreakType, GameObject>();
			protected enum eBreakType : byte
			{
				BREAK0 = 0,
				BREAK1 = 1,
				BREAK2 = 2
			};

			/// <summary>
			/// Leaves UnitObject unset and preperSterted false, so the first Prepare call from
			/// LateUpdate starts the asynchronous model load.
			/// </summary>
			public MonsterModel( eLANETYPE lane, byte localNpcId, LANRIVEX.Tables.Npc record)
			:base( lane )
			{
				this.LocalNpcID = localNpcId;
				this.record = record;

				Param.SetMonsterParam( record );					// パラメータにデータをセット
			}
			
			/// <summary>
			/// Clones the given prefab and scales it by record.scaleFloat (a local scale of 1 with
			/// scaleFloat 1.5 becomes 1.5), always adds a shadow, and marks loading as started so
			/// Prepare never loads a second model.
			/// </summary>
			public MonsterModel(eLANETYPE lane, byte localNpcId, LANRIVEX.Tables.Npc record, GameObject unitObject)
			:base(lane)
			{
				this.LocalNpcID = localNpcId;
				this.record = record;

				Param.SetMonsterParam(record);                    // パラメータにデータをセット
			
				UnitObject = (GameObject)GameObject.Instantiate(unitObject);
				UnitObject.transform.localScale = UnitObject.transform.localScale * record.scaleFloat;
				InitializeMotionAndShadow(true);

				preperSterted = true;
			}
			
			/// <summary>
			/// LocalNpcID keeps its base value here; the model is still loaded later through
			/// Prepare, but without a shadow.
			/// </summary>
			public MonsterModel(eLANETYPE lane, LANRIVEX.Tables.Npc record)
			:base(lane)
			{
				this.record = record;
				
				Param.SetMonsterParam(record);                    // パラメータにデータをセット
				isShadow = false;
				
			}

			/// <summary>
			/// Guard so the load coroutine starts once, since LateUpdate calls Prepare every frame
			/// while the state is PREPARE.
			/// </summary>
			private bool preperSterted;
			
			/// <summary>
			/// Builds the motion controller for the current UnitObject, hooks its event callbacks,
			/// and records named child nodes; it needs UnitObject to be assigned first.
			/// </summary>
			private void InitializeMotionAndShadow(bool isShadow)
			{
				// モーション登録
				this.m_motion = new MonsterMotion(UnitObject, record.modelid);
				// モーションからイベントで呼ばれるコールバック関数の登録
				this.m_motion.m_atkhit = AtkHitCallback;
				this.m_motion.m_effect = EffectCallback;
				this.m_motion.m_shake = CameraShakeCallback;
				this.m_motion.m_shot = ShotCallback;
				this.m_motion.m_shotimpact = ShotImpactCallback;
				
				// NodeのTransformをメンバ変数に保存している
				Transform[] transforms = this.UnitObject.GetComponentsInChildren<Transform>();				
				// Each child is matched by exact name, so a model without a "hit0" child has no
				// BODY, REGION, REGION_TARGET or PROJECTILE_LAUNCH node for later lookups such as
				// skill popups and barrier effects.
				foreach (Transform t in transforms)
				{
					switch (t.name) 
					{
					case "root": { _NodeTransforms.Add(eMODELNODES.FOOT, t); } break;
					// One "hit0" node serves four roles, so body, region, region target and
					// projectile launch all resolve to the same transform.
					case "hit0":
						{
							_NodeTransforms.Add(eMODELNODES.BODY, t);
							_NodeTransforms.Add(eMODELNODES.REGION, t);
							_NodeTransforms.Add(eMODELNODES.REGION_TARGET, t);
							_NodeTransforms.Add(eMODELNODES.PROJECTILE_LAUNCH, t);
						} 
						break;
					case "hit_head": { _NodeTransforms.Add(eMODELNODES.HEAD, t); } break;
						
					case "Break0": 
						{
							Breaks.Add(eBreakType.BREAK0, t.gameObject);
						}
						break;
					case "Break1": 
						{
							Breaks.Add(eBreakType.BREAK1, t.gameObject);
						}
						break;
					case "Break2": 
						{
							Breaks.Add(eBreakType.BREAK2, t.gameObject);
						}
						break;
					}

					
					// The pattern is anchored only at the start, so "Parts_3_1" and "Parts_12_10"
					// both match and are hidden on load, while "Parts_3_2" stays visible.
					Match match = Regex.Match (t.name, "^Parts_([0-9]+)_1");
					if (match.Success) {
						t.gameObject.SetActive(false);
					}
				}
				
				// 影をつける場合はUnitObjectにShadowComponentを追加する
				if (isShadow)
				{
					// The shadow step also reparents the model, so a unit built with isShadow
					// false keeps whatever parent the loader gave it.
					SetShadow();
				}
			}

			// 影つける
			public override void SetShadow()
			{
				// Attaches a shadow at size 1.0, then moves the model under the stage's
				// GOBJID_MODEL container object.
				UnitObject.AddComponent<ShadowComponent>();
				ShadowComponent shadow = UnitObject.GetComponent<ShadowComponent>();
				shadow.Attach(UnitObject, 1.0f);
				
				// GOBJID_OBJECTをゲーム本体のparentにする
				UnitObject.transform.parent = G.g_stageTask.m_objs[global::LANRIVEX.Task.eGOBJID.GOBJID_MODEL].transform;
			}

			/// <summary>
			/// Called from LateUpdate while the state is PREPARE; the state stays PREPARE until the
			/// coroutine finishes and sets WAITING.
			/// </summary>
			protected override void Prepare()
			{
				// 非同期モデルロード開始
				if (!preperSterted)
				{
					StartModelLoadCoroutine(LoadModelAsync());
					preperSterted = true;
				}
			}
			
			// 非同期でモデルロードコルーチンをスタート
			private IEnumerator LoadModelAsync()
			{
				// モデルロードしてモーションなどの設定をする。終了まで待つ
				yield return G.dataloadManager.StartCoroutine
					(
						ViewLoadUtils.LoadMonster(record.nType, record.nModel, record.nColor, record.scaleFloat, 
                           (GameObject loadedPrefab)=>
			             	{
                                // The loader hands back the loaded object; nothing below runs
                                // until the loader coroutine has completed.
                                UnitObject = loadedPrefab;
			             	}
			             	)
					);										// ローダーでダウンロードしたアセット
				
				// Must come after the load, because it reads the UnitObject assigned in the
				// callback above.
				InitializeMotionAndShadow(isShadow);
				
				// 生成時に表示指定があったら表示する
				if (showAtCreated) 
				{
					Show();
				}
				else
				{
					Hide();
				}
				
				// LateUpdate does nothing in WAITING, so the unit stays idle and unanimated until
				// Birth or BattleStart plays a motion.
				State = eUNITSTATE.WAITING;
			}
			
			/// <summary>
			/// Plays SPAWN and sets the SPAWN state; LateUpdate then calls Spawn each frame while
			/// SPAWN is the current motion.
			/// </summary>
			public override void Birth()
			{
				Show();
				m_motion.Play( eUNITMOTION.SPAWN, 0.25f );
				
				State = eUNITSTATE.SPAWN;
			}

			/// <summary>
			/// Returns until the spawn motion finishes, then makes FIGHTING the idle motion and
			/// moves to IDLE, which enables the reaction motions gated by IsNormalMotion.
			/// </summary>
			protected override void Spawn()
			{
				if ( m_motion.IsPlaying() )
				{
					return;
				}
				m_motion.SetIdleMotion( eUNITMOTION.FIGHTING );
				Fighting();

				State = eUNITSTATE.IDLE;
			}
			
			// 登場演出がおわり、戦闘演出状態になる
			public override void Fighting()
			{
				m_motion.Idle();
			}

			/// <summary>
			/// Shows a floating skill popup over the battle background; an id of 0 from addGroup
			/// means no group was created, and the popup is skipped.
			/// </summary>
			private void ShowUseCommand(Skill skillInfo)
			{
				ushort id = G.g_stageTask.m_uiManager.addGroup(
					"UI/Battle/Component/pre_Grp_EnemySkill3D",
					G.g_stageTask.m_uiids[eUIID.battle_bg],
					string.Empty
				);
				if (id == 0)
				{
					return;
				}

				Art_GameObjectList list = G.g_stageTask.m_uiManager.getTransform(id).GetComponent<Art_GameObjectList>();
				if (list == null)
				{
					return;
				}

				// Sprite names are built from the enum's byte value, so a sub_attribute of 2 gives
				// "ico_skills_element_2".
				list.FindByName("icon0").GetComponent<UISprite>().spriteName = "ico_skills_element_" + (byte)skillInfo.sub_attribute;
				list.FindByName("icon1").GetComponent<UISprite>().spriteName = "ico_skills_mark_" + (byte)skillInfo.mark_category;
				list.FindByName("text0").GetComponent<UILabel>().text = skillInfo.oneLineSkillName;
				list.FindByName("text2").GetComponent<UILabel>().text = "1";

				// Placed at the screen position of the HEAD node, so the model needs a "hit_head"
				// child.
				G.g_stageTask.m_uiManager.setWorldPosition(
					id,
					G.g_stageTask.GetGUIPos( GetNodeTransform( eMODELNODES.HEAD ).gameObject )
				);

				// The popup removes itself when its tween finishes playing.
				list.FindByName("tween0").GetComponent<Art_UIPlayTweens>().Play(() =>
				{
					G.g_stageTask.m_uiManager.remove(id);
				});
			}

			// スキル発動
			public override void UseCommand(LANRIVEX.Task.Command command)
			{
				// Cleared first so that on the stun or sleep path no command is pending and the
				// motion callbacks do nothing.
				m_command = null;

				// A stunned or sleeping caster does not act: a name is chosen (arena boss, stage
				// boss, or this NPC), a fixed string-table entry is appended, the line is logged
				// and DAMAGE plays instead of the skill.
				if (command.m_isStunOrSleep)
				{
					string msg = string.Empty;
					if (G.g_stageTask.IsArena)
					{
						msg = G.g_stageTask.CreateNameStr(G.g_stageTask.arenaData.boss_name_str_id, eUILANE.BOSS);
					}
					else if (G.g_stageTask.IsBoss)
					{
						msg = G.g_stageTask.CreateNameStr(G.g_stageTask.m_stage.boss_name_str_id, eUILANE.BOSS);
					}
					else
					{
						msg = G.g_stageTask.CreateNameStr(Param.Name, eUILANE.BOSS);
					}
					msg += " " + LANRIVEX.Tables.String.ConvertString(75634);
					G.g_stageTask.m_LeadLog.Add(new LeadLogArgs(msg, null));

					m_motion.Play(eUNITMOTION.DAMAGE, 0.25f);

					return;
				}
				LANRIVEX.Tables.Skill skillInfo = new LANRIVEX.Tables.Skill(command.m_skillid);

				ShowUseCommand(skillInfo);

				m_motion.Play(skillInfo.motion_id, 0.25f);
				// When skill_origin_part names a unit present in m_units, the launch effect is
				// placed on that unit; for example origin part 3 with m_units[3] present uses unit
				// 3, otherwise this unit.
				if (skillInfo.skill_origin_part != 0)
				{
					G.g_stageTask.m_effectManager.AddEffect(new EffectArgs(skillInfo.skill_effect_id_launch, (G.g_stageTask.m_units.ContainsKey(skillInfo.skill_origin_part)) ? G.g_stageTask.m_units[skillInfo.skill_origin_part] : (UnitModel)this, Vector3.zero, skillInfo.skill_effect_scaling));
				}
				else
				{
					G.g_stageTask.m_effectManager.AddEffect(new EffectArgs( skillInfo.skill_effect_id_launch, (UnitModel)this, Vector3.zero, skillInfo.skill_effect_scaling));
				}
				G.g_stageTask.CameraShake(skillInfo.shake_type_launch);

				// Set last so that hit and shot-impact events from the skill motion started above
				// find it and execute it.
				m_command = command;
			}
			
			// 部位スキル発動
			public override void UseTierSkill(LANRIVEX.Task.Command command)
			{
				// Unlike UseCommand, this plays no skill motion and leaves m_command alone: the
				// launch effect is rotated to the REGION node and the command is executed at once.
				LANRIVEX.Tables.Skill skillInfo = new LANRIVEX.Tables.Skill( command.m_skillid );

				if (command.m_isStunOrSleep)
				{
					string msg = string.Empty;
					if (G.g_stageTask.IsArena)
					{
						msg = G.g_stageTask.CreateNameStr(G.g_stageTask.arenaData.boss_name_str_id, eUILANE.BOSS);
					}
					else if (G.g_stageTask.IsBoss)
					{
						msg = G.g_stageTask.CreateNameStr(G.g_stageTask.m_stage.boss_name_str_id, eUILANE.BOSS);
					}
					else
					{
						msg = G.g_stageTask.CreateNameStr(Param.Name, eUILANE.BOSS);
					}
					msg += " " + LANRIVEX.Tables.String.ConvertString(75634);
					G.g_stageTask.m_LeadLog.Add(new LeadLogArgs(msg, null));

					m_motion.Play(eUNITMOTION.DAMAGE, 0.25f);

					return;
				}
				
				ShowUseCommand(skillInfo);

				// 部位スキル発動エフェクトは部位のregion位置に再生する
				G.g_stageTask.m_effectManager.AddEffect(new EffectArgs(skillInfo.skill_effect_id_launch, (UnitModel)this, G.g_stageTask.GetEulerAngles( GetNodeTransform( eMODELNODES.REGION ).eulerAngles, command.m_skillid ), skillInfo.skill_effect_scaling));
				G.g_stageTask.CameraShake( skillInfo.shake_type_launch );
				G.g_stageTask.CommandExec(command, 0);
			}

			// 攻撃のタイミングがイベントで呼ばれる
			void AtkHitCallback() {
				// nullだったら何もしない
				if (m_command == null)
				{
					return;
				}
				// m_command is not cleared here, so every hit event the motion raises runs the
				// same command again until the next UseCommand replaces it.
				TriLogger.Log("Call AtkHit:" + LocalNpcID);
				// スキルコマンドを実行
				G.g_stageTask.CommandExec(m_command, 0);
			}

			// 遠距離攻撃のタイミングがイベントで呼ばれる
			void ShotCallback (float time)
			{

				// nullだったら何もしない
				if (m_command == null) {
					return;
				}
				TriLogger.Log ("Call ShotImpact:" + LocalNpcID);
				// Only plays the projectile effect with the event's time; the command itself runs
				// in ShotImpactCallback.
				G.g_stageTask.PlayShotEffect (m_command, time);

			}
			
			// 遠距離攻撃のタイミングがイベントで呼ばれる
			void ShotImpactCallback()
			{
				// nullだったら何もしない
				if (m_command == null)
				{
					return;
				}
				TriLogger.Log("Call ShotImpact:" + LocalNpcID);
				// スキルコマンドを実行
				G.g_stageTask.CommandExec(m_command, 0);
			}
			
			/// <summary>
			/// Ignored once the unit is DEAD or EXPIRE; otherwise HP state is marked dead before
			/// any motion or command is chosen.
			/// </summary>
			public override void Dying()
			{
				if ( State == eUNITSTATE.DEAD || State == eUNITSTATE.EXPIRE )
				{
					return;
				}
				
				Param.Dead();
				
				// ボスの場合は雑魚モンスターを警戒リストから削除する
				if (G.g_stageTask.IsBoss && Param.NpcType == eNPCTYPE.LESSER) {
					G.g_stageTask.m_enemies.RemoveSummonZako( this );
				}

				// 撃破コマンドを発動する
				if(G.g_stageTask.IsBoss && !G.g_stageTask.IsArena)
				{
					// In a non-arena boss stage, any death command cast by this NPC, from any
					// tier, is used; each UseCommand call overwrites m_command, so only the last
					// matching command is left for the hit callbacks.
					bool useDeadCommand = false;

					foreach (byte tierno in G.g_stageTask.m_DamageInfo.deadCommands.Keys)
					{
						foreach(LANRIVEX.Task.Command command in G.g_stageTask.m_DamageInfo.deadCommands[tierno])
						{
							if(command.m_casterid != LocalNpcID)
							{
								continue;
							}
							
							UseCommand(command);
							useDeadCommand = true;
						}
					}
					
					// 登場アニメーションがなかったりしたら、startが4になって
					// 撃破コマンドが実行されていないはず。
					// その場合は撃破コマンドの待ちにする
					if ( useDeadCommand )
					{
						// LateUpdate then advances the command's motion and calls Die once it
						// stops, instead of playing DIE here.
						State = eUNITSTATE.DEAD_COMMAND;

						return;
					}
				}
				
				// LateUpdate sees DIE as the current motion and calls Die each frame, and Die
				// waits for the motion to end.
				m_motion.Play( eUNITMOTION.DIE, 0.25f );

				State = eUNITSTATE.DYING;
			}
			
			/// <summary>
			/// Returns while a motion is playing; non-boss units are hidden and set DEAD, which
			/// makes the next LateUpdate call Delete, while bosses stay in place with the dead pose
			/// as idle.
			/// </summary>
			protected override void Die()
			{
				if ( m_motion.IsPlaying() )
				{
					return;
				}
				
				if (Param.NpcType != eNPCTYPE.BOSS)
				{
					Hide();
					
					State = eUNITSTATE.DEAD;
				}
				else
				{
					// ボスの時は、死亡状態になる
					m_motion.SetIdleMotion( eUNITMOTION.DEADPOSE );
				}
			}

			/// <summary>
			/// Flees with the ESCAPE motion, which LateUpdate finishes through Die like DIE; lesser
			/// monsters in a boss stage are killed through Dying instead.
			/// </summary>
			public override void Escape()
			{
				if ( State == eUNITSTATE.DEAD || State == eUNITSTATE.EXPIRE )
				{
					return;
				}

				// ボスの場合は雑魚モンスターを撃破させる
				if (G.g_stageTask.IsBoss && Param.NpcType == eNPCTYPE.LESSER)
				{
					Dying();
					return ;
				}

				Param.Dead();

				m_motion.Play( eUNITMOTION.ESCAPE, 0.25f );

				State = eUNITSTATE.DYING;
			}

			//---------------------------------------

			// ダメージを受けた場合
			protected uint BarrierDamaged(uint damage)
			{
				// Starts as the full damage; when a barrier is active, HpBarrier.Damage returns
				// the part that passes through to HP, and the before and after ratios are sent to
				// the display. Since the value is unsigned, the 0 >= test is true only when the
				// barrier absorbed everything.
				uint remainDamage = damage;

				// バリアが有効だったら、バリアゲージを減らす
				if (Param.HpBarrier.IsBarrier)
				{
					float befBarrierRatio = Param.HpBarrier.LeftBarrierRatio();
					remainDamage = Param.HpBarrier.Damage(damage);
					float afterBarrierRatio = Param.HpBarrier.LeftBarrierRatio();

					CheckBuffEffect(LANRIVEX.Tables.eEFFECTTYPE.HP_BARRIER);

					G.g_stageTask.m_enemies.UpdateBarrier(LocalNpcID, befBarrierRatio, afterBarrierRatio, true, true);
					// バリア耐久値を超えない限りは0を返して処理を終わらせる
					if( 0 >= remainDamage ) { return 0; }
				}

				return remainDamage;
			}
			
			/// <summary>
			/// Zero damage and fully absorbed damage both return 0 without touching HP or motions.
			/// The knockback choice runs only while FIGHTING is the idle motion: a lesser monster
			/// needs a damage ratio of at least 0.5, a boss 0.05, so a boss hit at 0.06 plays
			/// KNOCKOUT and at 0.04 plays DAMAGE.
			/// </summary>
			public override uint Damaged(uint damage)
			{
				if (damage == 0)
				{
					return 0;
				}

				uint remainDamage = BarrierDamaged( damage );
				if ( 0 >= remainDamage ) { return 0; }

				uint displayDamage = Param.Damaged(remainDamage);
				G.g_stageTask.m_enemies.UpdateHp( LocalNpcID, Param.LeftHpRatio(), false, true, Param.IsHeavyBlow(remainDamage));
				
				if ( IsNormalMotion() )
				{

					if (
						(Param.NpcType == eNPCTYPE.LESSER && Param.DamageRatio(remainDamage) >= 0.5f) 
						||
						(Param.NpcType == eNPCTYPE.BOSS && Param.DamageRatio(remainDamage) >= 0.05f) 
					) 
					{
						m_motion.Play( eUNITMOTION.KNOCKOUT, 0.25f );
					}
					else
					{
						m_motion.Play( eUNITMOTION.DAMAGE, 0.25f );
					}
				}

				// HPが0になったら
				if (Param.Hp <= 0)
				{
					// A region unit starts dying right away; other units are only set to DYING
					// here, with no death motion played.
					if (Param.IsRegion())
					{
						Dying();
					}
					else
					{
						State = eUNITSTATE.DYING;
					}
				}
				// The value returned is what Param.Damaged reports, not the raw remaining damage.
				return displayDamage;
			}
			
			/// <summary>
			/// Only lesser monsters with HP at or below 0 go on to Dying; bosses and living units
			/// are left unchanged.
			/// </summary>
			public override void CheckDying()
			{
				if ( Param.NpcType != LANRIVEX.Tables.eNPCTYPE.LESSER )
				{
					return ;
				}
				if ( 0 < Param.Hp )
				{
					return ;
				}
				Dying();
			}
			
			/// <summary>
			/// Same flow as Damaged, but only the boss threshold can trigger KNOCKOUT, and zero HP
			/// sets DYING without calling Dying for any unit type.
			/// </summary>
			public override uint BossDamaged(uint damage)
			{
				if (damage == 0)
				{
					return 0;
				}

				uint remainDamage = BarrierDamaged( damage );
				if ( 0 >= remainDamage ) { return 0; }

				uint displayDamage = Param.Damaged(remainDamage);
				G.g_stageTask.m_enemies.UpdateHp( LocalNpcID, Param.LeftHpRatio(), false, true, Param.IsHeavyBlow(remainDamage) );
				
				if ( IsNormalMotion() )
				{
					
					if ( Param.NpcType == eNPCTYPE.BOSS && Param.DamageRatio(remainDamage) >= 0.05f )
					{
						m_motion.Play( eUNITMOTION.KNOCKOUT, 0.25f );
					}
					else
					{
						m_motion.Play( eUNITMOTION.DAMAGE, 0.25f );
					}
				}
				// HPが0になったら
				if (Param.Hp <= 0)
				{
					State = eUNITSTATE.DYING;
				}
				
				return displayDamage;
			}
			
			/// <summary>
			/// A heal of 0 is ignored; otherwise HP rises and the display gets the new ratio
			/// flagged as a heal.
			/// </summary>
			public override void Healed(uint healpoint)
			{
				if ( healpoint == 0 )
				{
					return;
				}
				Param.Healed( healpoint );
				G.g_stageTask.m_enemies.UpdateHp( LocalNpcID, Param.LeftHpRatio(), true, true, false );
			}
			
			/// <summary>
			/// Skipped unless FIGHTING is the idle motion, so faint, dead-pose and unique idles are
			/// not interrupted.
			/// </summary>
			public override void FinishBlow()
			{
				if ( !IsNormalMotion() )
				{
					return;
				}
				m_motion.Play( eUNITMOTION.FINISHDAMAGE, 0.25f );
			}
			
			public override void ComboSkill()
			{
				if ( !IsNormalMotion() )
				{
					return;
				}
				m_motion.Play( eUNITMOTION.COMBOSKILLDAMAGE, 0.25f );
			}
			
			/// <summary>
			/// Returns null only when no stage task exists; ChargeCancel checks for null, while the
			/// other callers use the result directly and need a current tier table.
			/// </summary>
			protected virtual LANRIVEX.Tables.Tier GetTierTable()
			{
				if ( G.g_stageTask == null )
				{
					return null;
				}
				return G.g_stageTask.m_CurrentTurnInfo.m_CurrentTierTable;
			}
			
			/// <summary>
			/// Bosses only. A charge in progress is cancelled by hiding the gaze marker, destroying
			/// and clearing the gaze lanes and resetting the charge flags; tiredness is then set to
			/// 100 and the tier's faint animation plays. When it ends, LateUpdate sets IDLE and
			/// calls Faint.
			/// </summary>
			public override void StartFaint()
			{
				// ボスのみ
				if ( Param.NpcType != LANRIVEX.Tables.eNPCTYPE.BOSS )
				{
					return ;
				}
				
				// チャージ中にカオスビートダウンが起こった場合はチャージキャンセル
				if (G.g_stageTask.m_CurrentTurnInfo.m_IsCharging)
				{
					G.g_stageTask.m_enemies.SetActiveGazeMarker (false);
					
					foreach (GameObject lane in G.g_stageTask.gazeLanes.Values)
					{
						GameObject.Destroy (lane);
					}
					G.g_stageTask.gazeLanes.Clear ();
					G.g_stageTask.m_CurrentTurnInfo.m_IsCharging = false;
					G.g_stageTask.m_CurrentTurnInfo.m_ChargingSkill = 0;
				}

				Param.NowTiredness = 100;
				State = eUNITSTATE.FAINTSTART;
				m_motion.Play(( eUNITMOTION )GetTierTable().faint_animation_id, 0.25f);
			}
			
			/// <summary>
			/// Bosses only; faint damage passes through the barrier like other damage, then shows a
			/// direct-damage score with no attribute or mark before the HP display is updated.
			/// </summary>
			private void FaintDamaged(uint damage)
			{
				// ボスのみ
				if ( Param.NpcType != LANRIVEX.Tables.eNPCTYPE.BOSS )
				{
					return ;
				}
				if (damage == 0)
				{
					return;
				}
				
				uint remainDamage = BarrierDamaged(damage);
				if (0 >= remainDamage) { return; }

				Param.FaintDamaged(remainDamage);
				// floatingtextの表示、SE鳴動
				G.g_stageTask.PlayDamageScore(LocalNpcID, LANRIVEX.Tables.eEFFECTTYPE.DIRECT_DAMAGE, LANRIVEX.Tables.eSUBATTRIBUTE.NONE, eMARKCATEGORY.NONE, remainDamage, false, 0, false);
				G.g_stageTask.m_enemies.UpdateHp( LocalNpcID, Param.LeftHpRatio(), false, true, Param.IsHeavyBlow(remainDamage) );
			}
			
			/// <summary>
			/// Making FAINT the idle motion is what IsFaint checks, and it also makes
			/// IsNormalMotion false, so reaction motions stop during the faint.
			/// </summary>
			protected void SetFaint()
			{
				m_motion.Play( eUNITMOTION.FAINT, 0.25f);
				m_motion.SetIdleMotion( eUNITMOTION.FAINT);
				// The faint effect is keyed by LocalNpcID in a stage-wide table, so it is added
				// only once per NPC.
				if (!G.g_stageTask.m_faintEffectID.ContainsKey(LocalNpcID)) {
					G.g_stageTask.m_faintEffectID.Add (LocalNpcID, G.g_stageTask.m_effectManager.AddEffect (new EffectArgs ((ushort)4145, (UnitModel)this, Vector3.zero, EffectScale.LARGE )));
				}
				
				if (m_LoopEffectID != 0) {
					G.g_stageTask.m_effectManager.RemoveEffect (m_LoopEffectID);
					m_LoopEffectID = 0;
				}

				// Resets the mask to entry 0; CheckMask will later see the tier's uv effect id
				// differ from 0 and switch it again.
				Mask = 0;
				ViewLoadUtils.ChangeMask( UnitObject, G.g_stageTask.m_enemyMaskData[0] );
				G.audioManager.PlaySE(2010, eSOUNDPRIORITY.BATTLE_SE);

				// Scenes 171, 172 and 173 each log a different fixed string; any other value logs
				// nothing.
				switch (G.g_stageTask.m_CurrentTurnInfo.m_FaintScene)
				{
				case 171:
					G.g_stageTask.m_LeadLog.Add(new LeadLogArgs(LANRIVEX.Tables.String.ConvertString(75768), null));
					break;
				case 172:
					G.g_stageTask.m_LeadLog.Add(new LeadLogArgs(LANRIVEX.Tables.String.ConvertString(75771), null));
					break;
				case 173:
					G.g_stageTask.m_LeadLog.Add(new LeadLogArgs(LANRIVEX.Tables.String.ConvertString(75769), null));
					break;
				}
			}
			
			/// <summary>
			/// The faint pose is set before the faint damage, then the field color is switched to
			/// the faint color.
			/// </summary>
			public override void Faint()
			{
				SetFaint();
				FaintDamaged(G.g_stageTask.m_DamageInfo.m_FaintDamage);
				G.g_stageTask.m_fieldModel.SetTargetColor( eBGCOLOR.FAINT );
			}
			
			/// <summary>
			/// True when either threshold is met; a fixed value of 5 with a ratio of 160 still
			/// returns true.
			/// </summary>
			public override bool IsTear()
			{
				return record.fixed_tiredness_value >= 10f || record.tiredness_ratio >= 150f;
			}
			
			public override bool IsFaint()
			{
				return m_motion.GetIdleMotion() == eUNITMOTION.FAINT;
			}

			/// <summary>
			/// The charge motion plays only while FIGHTING is the idle motion.
			/// </summary>
			public override void Meance()
			{
				if (!IsNormalMotion())
				{
					return ;
				}
				
				m_motion.Play( eUNITMOTION.CHARGEA, 0.25f );
			}

			/// <summary>
			/// For the two tier camera ids the unit plays UNIQUEL and keeps UNIQUEA as idle;
			/// otherwise it is knocked back and returns to FIGHTING. The cancel message is logged
			/// in both cases.
			/// </summary>
			public override void ChargeCancel()
			{
				// ユニーク選択中にダウンした場合はプレインのモーションにする
				if (GetTierTable() != null && (GetTierTable().tier_camera_id == 4241 || GetTierTable().tier_camera_id == 4289))
				{
					m_motion.Play( eUNITMOTION.UNIQUEL, 0.25f );
					m_motion.SetIdleMotion( eUNITMOTION.UNIQUEA );
				}
				else
				{
					m_motion.Play( eUNITMOTION.KNOCKOUT, 0.25f );
					m_motion.SetIdleMotion( eUNITMOTION.FIGHTING );
				}
				G.g_stageTask.m_LeadLog.Add(new LeadLogArgs(LANRIVEX.Tables.String.ConvertString(75746), null));
			}
			
			// モンスターの歩行
			public override void Walk(eUNITMOTION motionid, float walktime)
			{
				// Stores the walk duration for the base class; the given motion plays with the
				// usual 0.25 blend.
				m_walktime = walktime;
				m_motion.Play( motionid, 0.25f);
			}
			
			/// <summary>
			/// Also returns 0 when HP is already at or below 0, and never changes state, even when
			/// this tick empties HP. The knockback ratio is taken against max_hp directly: 600
			/// damage on a lesser monster with 1000 max HP gives 0.6 and plays KNOCKOUT.
			/// </summary>
			public override uint Dot(uint damage)
			{
				if ( damage == 0 || Param.Hp <= 0 )
				{
					return 0;
				}
				
				uint remainDamage = BarrierDamaged(damage);
				if (0 >= remainDamage) { return 0; }

				uint displayDamage = Param.Dot(remainDamage);
				G.g_stageTask.m_enemies.UpdateHp( LocalNpcID, Param.LeftHpRatio(), false, true, Param.IsHeavyBlow(remainDamage) );
				
				if ( IsNormalMotion() )
				{
					
					float hpRatio = remainDamage / (float)Param.Attributes.max_hp;
					if (
						(Param.NpcType == eNPCTYPE.LESSER && hpRatio >= 0.5f) 
						||
						(Param.NpcType == eNPCTYPE.BOSS && hpRatio >= 0.05f) 
					) 
					{
						m_motion.Play( eUNITMOTION.KNOCKOUT, 0.25f );
					}
					else
					{
						m_motion.Play( eUNITMOTION.DAMAGE, 0.25f );
					}
				}
				return displayDamage;
			}

			/// <summary>
			/// Damage-over-time for the boss path; only a boss can be knocked back, using the same
			/// 0.05 ratio of max HP.
			/// </summary>
			public override uint BossDot(uint damage)
			{
				if (damage == 0 || Param.Hp <= 0)
				{
					return 0;
				}

				uint remainDamage = BarrierDamaged(damage);
				if (0 >= remainDamage) { return 0; }

				uint displayDamage = Param.Dot(remainDamage);
				G.g_stageTask.m_enemies.UpdateHp(LocalNpcID, Param.LeftHpRatio(), false, true, Param.IsHeavyBlow(remainDamage));

				if (IsNormalMotion())
				{

					float hpRatio = remainDamage / (float)Param.Attributes.max_hp;
					if (Param.NpcType == eNPCTYPE.BOSS && hpRatio >= 0.05f)
					{
						m_motion.Play(eUNITMOTION.KNOCKOUT, 0.25f);
					}
					else
					{
						m_motion.Play(eUNITMOTION.DAMAGE, 0.25f);
					}
				}
				return displayDamage;
			}
			
			/// <summary>
			/// Healing over time; 0 is ignored and the display is flagged as a heal, as in Healed.
			/// </summary>
			public override void Hot(uint healpoint)
			{
				if ( healpoint == 0 )
				{
					return;
				}
				Param.Hot( healpoint );
				G.g_stageTask.m_enemies.UpdateHp( LocalNpcID, Param.LeftHpRatio(), true, true, false );
			}
			
			/// <summary>
			/// Each buff, debuff and shield change updates Param first and then redraws the boss
			/// buff display from this unit.
			/// </summary>
			public override void AddBuff(LANRIVEX.Tables.eEFFECTTYPE effect, byte turn, bool isTarget, bool uncancel)
			{
				Param.AddBuff( effect, turn, isTarget, uncancel );
				G.g_stageTask.m_enemies.UpdateBossBuffs( this );
			}
			
			public override void AddDeBuff(LANRIVEX.Tables.eEFFECTTYPE effect, byte turn, bool isTarget, bool uncancel)
			{
				Param.AddDeBuff( effect, turn, isTarget, uncancel );
				G.g_stageTask.m_enemies.UpdateBossBuffs( this );
			}
			
			public override void BuffOff(List<CommandSkillShieldInfo> buffs)
			{
				Param.BuffOff( buffs );
				G.g_stageTask.m_enemies.UpdateBossBuffs( this );
			}
			
			public override void DeBuffOff(LANRIVEX.Tables.eEFFECTTYPE effect)
			{
				Param.DeBuffOff( effect );
				G.g_stageTask.m_enemies.UpdateBossBuffs( this );
			}
			
			public override void ShieldOff(LANRIVEX.Tables.eEFFECTTYPE effect)
			{
				Param.ShieldOff( effect );
				G.g_stageTask.m_enemies.UpdateBossBuffs( this );
			}

			public override void AddShield(LANRIVEX.Tables.eEFFECTTYPE effect, byte turn, bool uncancel)
			{
				Param.AddShield(effect, turn, uncancel);
				G.g_stageTask.m_enemies.UpdateBossBuffs(this);
			}
			
			/// <summary>
			/// Lesser monsters add nothing, and in a boss stage a tier with faint_chance 0 adds
			/// nothing. Otherwise, with fixed value 10 halved to 5, damage 2000 of max 10000 (20),
			/// record ratio 150 (30) and tier ratio 50 (15), the total 20 is truncated to a byte,
			/// so 20.9 would also give 20.
			/// </summary>
			public override byte GetAddTired(uint damage, uint maxhp, bool isHalf)
			{
				// 雑魚の場合は疲弊度は増えない
				if ( Param.NpcType == eNPCTYPE.LESSER )
				{
					return 0;
				}
				// 主力の場合でも部位のflagがfalseの場合はパーティ+1の場合には疲弊度は増えない
				if (G.g_stageTask.IsBoss && GetTierTable().faint_chance == 0)
				{
					return 0;
				}
				TriLogger.Log("hoge:" + record.fixed_tiredness_value + "," + damage + "," + maxhp + "," + record.tiredness_ratio);
				double addtired = record.fixed_tiredness_value * (isHalf ? 0.5 : 1) +
					(((double)damage / (double)maxhp) * 100d) * (record.tiredness_ratio / 100d) * (GetTierTable().tiredness_ratio / 100d);
				byte retTired = (byte)Math.Truncate(addtired);
				TriLogger.Log("AddTired:" + retTired);
				return retTired;
			}
			
			/// <summary>
			/// Bosses only, and only for a positive amount while not fainted; the total is capped
			/// at 100, so 90 plus 20 becomes 100.
			/// </summary>
			public override void AddTired(byte tired)
			{
				// ボスだったらtiredを疲弊度に足して、上限100
				if ( Param.NpcType != LANRIVEX.Tables.eNPCTYPE.BOSS )
				{
					return ;
				}
				if ( tired <= 0 )
				{
					return ;
				}
				if ( IsFaint() )
				{
					return ;
				}
				Param.NowTiredness += tired;
				if ( Param.NowTiredness >= 100 )
				{
					Param.NowTiredness = 100;
				}
				
				TriLogger.Log("tired:" + Param.NowTiredness);
			}
			
			/// <summary>
			/// Per-frame state dispatcher: PREPARE loads, DEAD deletes, and WAITING and EXPIRE do
			/// nothing, not even advance the motion.
			/// </summary>
			public override void LateUpdate()
			{
				switch ( State )
				{
					case eUNITSTATE.PREPARE:
					{
						Prepare();
					}
					break;
					
					case eUNITSTATE.DEAD:
					{
						Delete();
					}
					break;
					
					case eUNITSTATE.WAITING:
					case eUNITSTATE.EXPIRE:
					{
					}
					break;
					// The death command's motion is advanced until it stops, then Die applies the
					// usual hide or dead-pose handling.
					case eUNITSTATE.DEAD_COMMAND:
					{
						m_motion.LateUpdate();
						
						if (!m_motion.IsPlaying())
						{
							
							Die();
						}
					}
					break;
					// Every other state advances the motion first, so the checks below see this
					// frame's motion.
					default:
					{
						m_motion.LateUpdate();
						switch ( State )
						{
							// A finished faint animation becomes the real faint: the state goes to
							// IDLE before Faint runs.
							case eUNITSTATE.FAINTSTART:
							{
								if ( !m_motion.IsPlaying() )
								{
									State = eUNITSTATE.IDLE;
									Faint();
								}	
							}break;
						}
						// SPAWN, DIE and ESCAPE are followed by the current motion rather than the
						// state, so these handlers run on every frame the motion is current.
						switch ( m_motion.GetNowMotion() )
						{
							case eUNITMOTION.SPAWN:
							{
								Spawn();
							}
							break;
							case eUNITMOTION.DIE:
							case eUNITMOTION.ESCAPE:
							{
								Die();
							}
							break;
						}
						
						// Once any non-looping motion stops, the unit falls back to its idle
						// motion.
						if ( !m_motion.IsPlaying() )
						{
							FightingShift();
							Fighting();
						}
					}
					break;
				}
			}
			
			/// <summary>
			/// True only while a motion other than the idle one is still playing.
			/// </summary>
			public override bool IsFighting()
			{
				bool rc = false;
				if ( m_motion.GetNowMotion() != m_motion.GetIdleMotion() )
				{
					rc = m_motion.IsPlaying();
				}
				return rc;
			}
			
			/// <summary>
			/// FIGHTING as idle is the normal combat pose; faint, dead pose and unique idles make
			/// this false and block the reaction motions.
			/// </summary>
			public override bool IsNormalMotion()
			{
				return m_motion.IsIdleMotion( eUNITMOTION.FIGHTING );
			}
			
			public override void SetIdleMotion( eUNITMOTION motionid )
			{
				m_motion.SetIdleMotion( motionid );
			}
			
			public override eUNITMOTION GetIdleMotion()
			{
				return m_motion.GetIdleMotion();
			}
			
			/// <summary>
			/// Dead units skip buff timing and display updates; the debuff and check methods below
			/// follow the same rule.
			/// </summary>
			public override void UpdateBuff()
			{
				if (IsDead())
				{
					return;
				}
				Param.UpdateBuff();
				G.g_stageTask.m_enemies.UpdateBossBuffs(this);
			}
			
			public override void UpdateDeBuff()
			{
				if (IsDead())
				{
					return;
				}
				Param.UpdateDeBuff();
				G.g_stageTask.m_enemies.UpdateBossBuffs(this);
			}

			public override void CheckBuff(List<Buff> buffs)
			{
				if (IsDead())
				{
					return;
				}
				Param.CheckBuff(buffs);
			}
			
			public override void CheckDeBuff(List<DeBuff> debuffs)
			{
				if (IsDead())
				{
					return;
				}
				Param.CheckDeBuff(debuffs);
			}
			
			/// <summary>
			/// Non-boss units always use mask entry 0. For a boss, a change of the tier's uv effect
			/// id stores the new id and plays one of three sound effects for ids 1 to 3, so the
			/// sound is heard only when the mask changes.
			/// </summary>
			public override LANRIVEX.View.CharacterMaskEffect CheckMask(bool isTurnStart)
			{
				if ( Param.NpcType != LANRIVEX.Tables.eNPCTYPE.BOSS )
				{
					return G.g_stageTask.m_enemyMaskData[0];
				}
				
				if ( GetTierTable().uv_effect_id != Mask )
				{
					Mask = GetTierTable().uv_effect_id;

					switch (GetTierTable().uv_effect_id)
					{
					case 1:
						G.audioManager.PlaySE(2019, eSOUNDPRIORITY.BATTLE_SE);
						break;
					case 2:
						G.audioManager.PlaySE(2018, eSOUNDPRIORITY.BATTLE_SE);
						break;
					case 3:
						G.audioManager.PlaySE(2017, eSOUNDPRIORITY.BATTLE_SE);
						break;
					}
				}
				
				// The mask id is used directly as an index into m_enemyMaskData.
				return G.g_stageTask.m_enemyMaskData[ Mask ];
			}
			
			/// <summary>
			/// Bosses only. The old tier loop effect is removed before the new tier's loop effect,
			/// if any, is added at the REGION node's rotation, and the mask is reapplied.
			/// </summary>
			public override void TierChange()
			{
				// ボスのみ
				if ( Param.NpcType != LANRIVEX.Tables.eNPCTYPE.BOSS )
				{
					return ;
				}
				
				if ( m_LoopEffectID != 0 )
				{
					G.g_stageTask.m_effectManager.RemoveEffect( m_LoopEffectID );
					m_LoopEffectID = 0;
				}
				
				if ( GetTierTable().tier_loop_effect_id != 0 )
				{
					m_LoopEffectID = G.g_stageTask.m_effectManager.AddEffect( new EffectArgs( GetTierTable().tier_loop_effect_id, (UnitModel)this, GetNodeTransform( eMODELNODES.REGION ).eulerAngles, GetTierTable().tier_loop_effect_scale ) );
				}
				
				ViewLoadUtils.ChangeMask( UnitObject, CheckMask(true) );

				if (!G.g_stageTask.IsArena)
				{
					// 疲弊ゲージマーク
					if (G.g_stageTask.IsBoss && GetTierTable().faint_chance == 0 && !IsFaint())
					{
						G.g_stageTask.m_enemies.SetAngryIcon(true);
						G.g_stageTask.BattleHeader.BattleStatus.SetAngryIcon( true );
					}
					else
					{
						G.g_stageTask.m_enemies.SetAngryIcon(false);
						G.g_stageTask.BattleHeader.BattleStatus.SetAngryIcon( false );
					}
				}
			}
			
			/// <summary>
			/// Region and spare region units do not play the SPAWN motion; others start it with no
			/// blend time.
			/// </summary>
			public override void BattleStart()
			{
				// 敵出現位置のオブジェクトはSPAWNモーションを再生しない
				if ( Param.NpcType == eNPCTYPE.REGION || Param.NpcType == eNPCTYPE.REGION_SPARE )
				{
					return ;
				}
				
				m_motion.Play( eUNITMOTION.SPAWN, 0f);
			}
			
			public override LANRIVEX.Tables.eSUBATTRIBUTE GetElement()
			{
				return record.element;
			}
			
			/// <summary>
			/// SLASH reads the record's sword scale; marks other than SLASH, SMASH and SPEAR count
			/// as NORMAL.
			/// </summary>
			public override Damage.eDAMAGESCALE GetMarkDamageScale( LANRIVEX.Tables.eMARKCATEGORY mark )
			{
				switch (mark)
				{
				case eMARKCATEGORY.SLASH: return record.damageScale.sword;
				case eMARKCATEGORY.SMASH: return record.damageScale.smash;
				case eMARKCATEGORY.SPEAR: return record.damageScale.spear;
				default: break;
				}
				return Damage.eDAMAGESCALE.NORMAL;
			}

			/// <summary>
			/// Fire beats tree, water beats fire, tree beats water, and light and dark beat each
			/// other; other attack elements return false.
			/// </summary>
			public override bool IsWeakElement( LANRIVEX.Tables.eSUBATTRIBUTE element )
			{
				switch ( element )
                {
                    case eSUBATTRIBUTE.FIRE:      if ( record.element == eSUBATTRIBUTE.TREE )  { return true; } break;
                    case eSUBATTRIBUTE.WATER:     if ( record.element == eSUBATTRIBUTE.FIRE )  { return true; } break;
                    case eSUBATTRIBUTE.TREE:      if ( record.element == eSUBATTRIBUTE.WATER ) { return true; } break;
                    case eSUBATTRIBUTE.LIGHT:     if ( record.element == eSUBATTRIBUTE.DARK )  { return true; } break;
                    case eSUBATTRIBUTE.DARK:      if ( record.element == eSUBATTRIBUTE.LIGHT ) { return true; } break;
				}
				return false;
			}

			/// <summary>
			/// Water resists fire, tree resists water and fire resists tree; light resists light
			/// and dark resists dark.
			/// </summary>
			public override bool IsResistElement( LANRIVEX.Tables.eSUBATTRIBUTE element )
			{
				switch ( element )
				{
                    case eSUBATTRIBUTE.FIRE:      if ( record.element == eSUBATTRIBUTE.WATER ) { return true; } break;
                    case eSUBATTRIBUTE.WATER:     if ( record.element == eSUBATTRIBUTE.TREE )  { return true; } break;
                    case eSUBATTRIBUTE.TREE:      if ( record.element == eSUBATTRIBUTE.FIRE )  { return true; } break;
                    case eSUBATTRIBUTE.LIGHT:     if ( record.element == eSUBATTRIBUTE.LIGHT ) { return true; } break;
                    case eSUBATTRIBUTE.DARK:      if ( record.element == eSUBATTRIBUTE.DARK )  { return true; } break;
				}
				return false;
			}
			
			/// <summary>
			/// Pairs a mark with its damage scale so the three marks can be sorted together.
			/// </summary>
			private class DamageScaleSort
			{
				public eMARKCATEGORY mark;
				public Damage.eDAMAGESCALE scale;
				
				public DamageScaleSort( eMARKCATEGORY mark, Damage.eDAMAGESCALE scale )
				{
					this.mark = mark;
					this.scale = scale;
				}
			}
			
			/// <summary>
			/// Negative puts a first: scales rank TWICE, HALF_AGAIN, NORMAL, RESIST, INVALID; when
			/// the scales are equal the first block returns nothing and the mark order below
			/// decides, with SLASH before SMASH and SPEAR, and SMASH before SPEAR.
			/// </summary>
			private int DamageScaleSortFunc( DamageScaleSort a, DamageScaleSort b )
			{
				{
					// 効果は抜群の属性の威力0%が最もスキル選択候補の順位が高い
					if ( a.scale == Damage.eDAMAGESCALE.TWICE )
					{
						switch ( b.scale )
						{
							case Damage.eDAMAGESCALE.NORMAL     : return -1;
							case Damage.eDAMAGESCALE.RESIST     : return -1;
							case Damage.eDAMAGESCALE.INVALID    : return -1;
							case Damage.eDAMAGESCALE.HALF_AGAIN : return -1;
						}
					}
					
					// ダメージ1.5倍が次に順位が高い
					if ( a.scale == Damage.eDAMAGESCALE.HALF_AGAIN )
					{
						switch ( b.scale )
						{
							case Damage.eDAMAGESCALE.TWICE      : return 1;
							case Damage.eDAMAGESCALE.NORMAL     : return -1;
							case Damage.eDAMAGESCALE.RESIST     : return -1;
							case Damage.eDAMAGESCALE.INVALID    : return -1;
						}
					}
					
					// 威力0%が次に順位が高い
					if ( a.scale == Damage.eDAMAGESCALE.NORMAL )
					{
						switch ( b.scale )
						{
							case Damage.eDAMAGESCALE.HALF_AGAIN : return 1;
							case Damage.eDAMAGESCALE.TWICE      : return 1;
							case Damage.eDAMAGESCALE.RESIST     : return -1;
							case Damage.eDAMAGESCALE.INVALID    : return -1;
						}
					}
					
					// 効果は今一つの属性の威力0%が次に順位が高い
					if ( a.scale == Damage.eDAMAGESCALE.RESIST )
					{
						switch ( b.scale )
						{
							case Damage.eDAMAGESCALE.NORMAL     : return 1;
							case Damage.eDAMAGESCALE.HALF_AGAIN : return 1;
							case Damage.eDAMAGESCALE.TWICE      : return 1;
							case Damage.eDAMAGESCALE.INVALID    : return -1;
						}
					}
					
					// 効果無しの属性の威力0%が最も順位が低い
					if ( a.scale == Damage.eDAMAGESCALE.INVALID )
					{
						switch ( b.scale )
						{
							case Damage.eDAMAGESCALE.NORMAL     : return 1;
							case Damage.eDAMAGESCALE.RESIST     : return 1;
							case Damage.eDAMAGESCALE.HALF_AGAIN : return 1;
							case Damage.eDAMAGESCALE.TWICE      : return 1;
						}
					}
				}
				
				{
					// ざん>そう>はのスキル順にマークが表示されます。
					if ( a.mark == eMARKCATEGORY.SLASH )
					{
						switch ( b.mark )
						{
							case eMARKCATEGORY.SPEAR: return -1;
							case eMARKCATEGORY.SMASH: return -1;
						}
					}
					
					if ( a.mark == eMARKCATEGORY.SMASH )
					{
						switch ( b.mark )
						{
							case eMARKCATEGORY.SLASH: return 1;
							case eMARKCATEGORY.SPEAR: return -1;
						}
					}
				}

				return 0;
			}
			
			
			/// <summary>
			/// With sword RESIST, smash NORMAL and spear TWICE, the result is SPEAR, SMASH, SLASH.
			/// </summary>
			public override LinkedList<eMARKCATEGORY> GetMarkDamageScaleList()
			{
				var resultList = new LinkedList<eMARKCATEGORY>();
				var list = new List<DamageScaleSort>();
				
				list.Add( new DamageScaleSort( eMARKCATEGORY.SLASH, this.GetMarkDamageScale(eMARKCATEGORY.SLASH) ) );
				list.Add( new DamageScaleSort( eMARKCATEGORY.SMASH, this.GetMarkDamageScale(eMARKCATEGORY.SMASH) ) );
				list.Add( new DamageScaleSort( eMARKCATEGORY.SPEAR, this.GetMarkDamageScale(eMARKCATEGORY.SPEAR) ) );
				
				list.Sort( this.DamageScaleSortFunc );
				
				foreach ( DamageScaleSort sort in list )
				{
					resultList.AddLast( sort.mark );
				}

				return resultList;
			}

			/// <summary>
			/// The only motion entry point that tolerates a unit whose model has not been set up
			/// yet.
			/// </summary>
			public override void PlayMotion(eUNITMOTION motionid)
			{
				if (m_motion == null)
				{
					return;
				}

				m_motion.Play(motionid, 0.25f);
			}

			/// <summary>
			/// Effect-manager id of the visual shown for each active effect type; only HP_BARRIER
			/// is handled here.
			/// </summary>
			private Dictionary<eEFFECTTYPE, ushort> buffEffectIds = new Dictionary<eEFFECTTYPE, ushort>();

			/// <summary>
			/// Keeps the barrier visual in step with the barrier: it is added once while the
			/// barrier is active and removed once it is gone, so repeated calls change nothing.
			/// Other effect types are ignored.
			/// </summary>
			private void CheckBuffEffect(eEFFECTTYPE effect)
			{
				switch (effect)
				{
					case eEFFECTTYPE.HP_BARRIER:
						{
							if (Param.HpBarrier.IsBarrier)
							{
								if (buffEffectIds.ContainsKey(effect))
									break;

								// The effect follows the REGION_TARGET transform rather than the
								// unit itself.
								var id = G.g_stageTask.m_effectManager.AddEffect(new EffectArgs(NyIDParser.EffectIDFromString("05_007_2_0"), GetNodeTransform(eMODELNODES.REGION_TARGET), new Vector3(0.0f, 0.0f, 0.0f), EffectScale.LARGE));
								this.buffEffectIds[effect] = id;
							}
							else
							{
								if (!this.buffEffectIds.ContainsKey(effect))
									break;

								G.g_stageTask.m_effectManager.RemoveEffect(this.buffEffectIds[effect]);
								this.buffEffectIds.Remove(effect);
							}
							
							break;
						}
				}
			}

			/// <summary>
			/// Only HP_BARRIER is handled; the visual is refreshed between the before and after
			/// ratio reads, and both ratios go to the display.
			/// </summary>
			public override void AddBarrier(eEFFECTTYPE effect, uint value)
			{
				switch (effect)
				{
					case eEFFECTTYPE.HP_BARRIER:
					{
						float befBarrierRatio = Param.HpBarrier.LeftBarrierRatio();
						Param.HpBarrier.Add(value);
						CheckBuffEffect(effect);
						float afterBarrierRatio = Param.HpBarrier.LeftBarrierRatio();
						G.g_stageTask.m_enemies.UpdateBarrier(LocalNpcID, befBarrierRatio, afterBarrierRatio, false, true);
					}
					break;
				}
			}
			
			/// <summary>
			/// Acts only when HpBarrier.Update returns true, then sends the same ratio as before
			/// and after with the final flag false.
			/// </summary>
			public override void CheckBarrier(uint current, uint max)
			{
				if (Param.HpBarrier.Update(current, max))
				{
					CheckBuffEffect(eEFFECTTYPE.HP_BARRIER);
					G.g_stageTask.m_enemies.UpdateBarrier(LocalNpcID, Param.HpBarrier.LeftBarrierRatio(), Param.HpBarrier.LeftBarrierRatio(), false, false);
				}
			}

			/// <summary>
			/// Dead units skip this; otherwise the barrier's turn-end step runs, the visual is
			/// synced, and the before and after ratios go to the display.
			/// </summary>
			public override void TurnEndBarrier()
			{
				if (IsDead())
				{
					return;
				}

				float befBarrierRatio = Param.HpBarrier.LeftBarrierRatio();

				Param.HpBarrier.TurnEnd();
				CheckBuffEffect(eEFFECTTYPE.HP_BARRIER);

				float afterBarrierRatio = Param.HpBarrier.LeftBarrierRatio();
				G.g_stageTask.m_enemies.UpdateBarrier(LocalNpcID, befBarrierRatio, afterBarrierRatio, false, true);
            }
		}
	}
}
