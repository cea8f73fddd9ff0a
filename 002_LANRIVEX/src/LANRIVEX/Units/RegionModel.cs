/*
 * Models one breakable region of a monster that shares its parent monster's scene object. It finds
 * its nodes by name among the parent's child transforms, forwards commands to the parent, and
 * follows the parent's current motion to spawn or to start dying. LateUpdate moves it from PREPARE
 * to WAITING; it leaves WAITING when Birth runs, and Spawn then sets IDLE. Hits and damage over
 * time go through BarrierDamaged before HP, and a spare region swaps two part objects when broken
 * and swaps them back on rebirth.
 */
using LANRIVEX.Tables;
using LANRIVEX.Units;
using LANRIVEX.Task;
using UnityEngine;
using LANRIVEX.Managers;

namespace LANRIVEX.Units
{
	public class RegionModel : MonsterModel
	{
		protected MonsterModel parentModel;
		protected	Transform[]			spareObject;
		
		// コンストラクタ
		public RegionModel(eLANETYPE lane, byte localNpcId, Npc record, UnitModel parent) : base(lane, localNpcId, record)
		{
			this.LocalNpcID	= localNpcId;
			this.record		= record;
			Param.SetMonsterParam(record);
			// The parent must be a MonsterModel; any other non-null UnitModel throws an invalid
			// cast here.
			parentModel			= (MonsterModel)parent;
		}
		
		// 各モデルの識別ノードを決めるために使用
		protected override void Prepare()
		{
			State = eUNITSTATE.WAITING;
		}
		
		// 出現処理
		public override void Birth()
		{
			Transform[] tmpobjs		= parentModel.UnitObject.GetComponentsInChildren<Transform>();
			// Region ids are offset by 100: local id 103 gives index 3 and looks for a child named
			// hit3.
			byte						index		= (byte)(LocalNpcID - 100);
			string						hitname		= "hit" + index;
			foreach (Transform tmp in tmpobjs)
			{
				if(tmp.name == hitname) {
					// One transform serves as region, target, launch and body node; Dictionary.Add
					// throws if a node is registered twice.
					_NodeTransforms.Add(eMODELNODES.REGION,				tmp);
					_NodeTransforms.Add(eMODELNODES.REGION_TARGET,		tmp);
					_NodeTransforms.Add(eMODELNODES.PROJECTILE_LAUNCH,	tmp);
					_NodeTransforms.Add(eMODELNODES.BODY,				tmp);
				}
				switch(tmp.name) {
					case "root":
						_NodeTransforms.Add(eMODELNODES.FOOT,	tmp);
						break;
					case "hit_head":
						_NodeTransforms.Add(eMODELNODES.HEAD,	tmp);
						break;
				}
			}
			
			// Assigning UnitObject also attaches a UnitModelComponent to the body transform's
			// object.
			UnitObject				= GetNodeTransform(eMODELNODES.BODY).gameObject;
			
			State				= eUNITSTATE.SPAWN;
		}
		
		// モデル情報取得
		protected override void Spawn()
		{
			if(Param.NpcType == eNPCTYPE.REGION_SPARE) {
				byte						index		= (byte)(LocalNpcID - 100);
				// Spare regions hold Parts_N_0, shown while intact, and Parts_N_1, hidden until
				// RegionBreak shows it.
				spareObject		= new Transform[2];
				spareObject[0]	= parentModel.UnitObject.transform.Find("Parts_"+index+"_0");
				spareObject[1]	= parentModel.UnitObject.transform.Find("Parts_"+index+"_1");
				if(spareObject[1] != null) { spareObject[1].gameObject.SetActive(false); }
			}
			State				= eUNITSTATE.IDLE;
		}
		
		// ダメージ処理
		public override uint Damaged(uint damage)
		{
			if(damage == 0) { return 0; }
			
			// Only what BarrierDamaged returns reaches HP; a result of 0 ends the hit with no HP
			// change.
			uint barrierdamage = BarrierDamaged(damage);
			if(barrierdamage <= 0) { return 0; }

			uint ret				= Param.Damaged(barrierdamage);
			if(Param.Hp <= 0) { Dying(); }
			return ret;
		}
		
		// 死亡処理
		public override void Dying()
		{
			Param.Dead();
			State				= eUNITSTATE.DYING;
		}
		
		protected override void Die()
		{
			State				= eUNITSTATE.DEAD;
		}

		///////////////////////////////////////////////////////////////////////////
		
		// コマンドを使用する
		public override void UseCommand(Command command)
		{
			parentModel.UseCommand(command);
		}
		
		// コマンドをクリアする
		public override void ClearCommand()
		{
			parentModel.ClearCommand();
			m_command			= null;
		}
		
		// 状態を更新
		public override void LateUpdate()
		{
			switch (State) {
				case eUNITSTATE.PREPARE:
					Prepare();
					break;
				case eUNITSTATE.DEAD:
					Delete();
					break;
				case eUNITSTATE.WAITING:
				case eUNITSTATE.EXPIRE:
					break;
				case eUNITSTATE.SPAWN:
					Spawn();
					break;
				default:
					// In IDLE and other active states the region follows the parent: the spawn
					// motion runs Spawn until IDLE is reached, and the die motion moves an IDLE
					// region to DYING.
					switch (parentModel.m_motion.GetNowMotion()) {
						case eUNITMOTION.SPAWN:
							// 出現処理
							if (State != eUNITSTATE.IDLE) Spawn();
							break;
						case eUNITMOTION.DIE:
							if (State == eUNITSTATE.IDLE) {
								// 死亡モーション再生中
								Dying();
							}
							break;
						default:
							break;
					}
					break;
			}
		}

		///////////////////////////////////////////////////////////////////////////
		
		// 戦闘モーション開始だよ
		public override void Fighting()
		{
			/** このクラスでは不要だよ */
		}
		
		// 破壊処理
		public override void RegionBreak(bool isAnim)
		{
			G.audioManager.PlaySE((ushort)2011, eSOUNDPRIORITY.BATTLE_SE);
			
			// The knockout motion plays on the parent, only when isAnim is set and the parent is
			// in a normal motion.
			if(isAnim && parentModel.IsNormalMotion()) {
				parentModel.m_motion.Play(eUNITMOTION.KNOCKOUT, 0.25f);
			}
			
			if(Param.NpcType == eNPCTYPE.REGION_SPARE) {
				if(spareObject[0] != null) { spareObject[0].gameObject.SetActive(false); }
				if(spareObject[1] != null) { spareObject[1].gameObject.SetActive(true); }
			}
			
			isBreakEffect		= true;
		}
		
		// ドット処理
		public override uint Dot(uint damage)
		{
			// Unlike Damaged, this returns 0 once HP is 0 and never calls Dying.
			if(damage == 0 || Param.Hp <= 0) { return 0; }
			uint barrierdamage = BarrierDamaged(damage);
			if(barrierdamage <= 0) { return 0; }
			
			uint tmp			= Param.Dot(barrierdamage);
			return tmp;
		}
		
		///////////////////////////////////////////////////////////////////////////
		
		public override bool IsFighting()
		{
			return parentModel.m_motion.IsPlaying();
		}
		
		public override void Rebirth(uint hp, uint maxhp)
		{
			TriLogger.Log("rebirth:" + this.LocalNpcID + "," + hp + "," + maxhp);
			Param.Rebirth(hp, maxhp);
			
			if(Param.NpcType == eNPCTYPE.REGION_SPARE) {
				if(spareObject[0] != null) { spareObject[0].gameObject.SetActive(true); }
				if(spareObject[1] != null) { spareObject[1].gameObject.SetActive(false); }
			}
			
			isBreakEffect		= false;
			// Rebirth returns straight to IDLE, shows the intact part again and clears the break
			// flag.
			State				= eUNITSTATE.IDLE;
		}
	}
}
