/*
 * Base for battle units: it holds the lane, state, parameters, mask and scene object, plus a
 * node-to-transform table that subclasses fill and GetNodeTransform reads. A new unit starts in
 * PREPARE, and subclasses move it through their Prepare, Birth, Spawn, Dying and Die steps from
 * their LateUpdate. IsInGame, IsAlive and IsDead read that state together with the object's active
 * flag. Most virtual members are empty or return neutral defaults so a subclass overrides only
 * what it needs. Model loading runs as a coroutine on the data load manager, and Delete stops it
 * after destroying the object, then marks the unit EXPIRE.
 */
using LANRIVEX.Task;
using LANRIVEX.Tables;
using System.Collections;
using System.Collections.Generic;
using LANRIVEX;
using LANRIVEX.Managers;
using UnityEngine;
using eDAMAGESCALE = Damage.eDAMAGESCALE;
using BuffAndDebuffParameter = Damage.BuffAndDebuffParameter;
using LANRIVEX.View;

namespace LANRIVEX.Units
{
	// キャラモデルの基底クラスになるよ
	// ダメージをもらったときやボスカットイン演出の敵などは直接このクラスを継承させるとよさげ
	public abstract class UnitModel
	{
		/// <summary>
		/// Set true by Show and false by Hide.
		/// </summary>
		protected	bool											showAtCreated;
		private		GameObject										_unitObject;
		/// <summary>
		/// Filled by subclasses, as RegionModel does in Birth; since Dictionary.Add is used there,
		/// each node can be registered once.
		/// </summary>
		protected	Dictionary<eMODELNODES, Transform>				_NodeTransforms	= new Dictionary<eMODELNODES, Transform>();
		protected	Command											m_command;
		/// <summary>
		/// GetSkill returns the first entry with a matching id and adds a new skill only when none
		/// exists.
		/// </summary>
		private		List<Skill>										usingSkills		= new List<Skill>();
		public		byte											TargetPos;
		public		Vector3											ArenaPosition;
		public		eARENA_INTERVAL									ArenaInterval;
		protected	float											m_walktime;
		public		bool											isBreakEffect;
		protected	bool											isCallFightingShift;
		
		// コンストラクタ
		public UnitModel(eLANETYPE lane)
		{
			Lane	= lane;
			// Every unit begins in PREPARE, which IsInGame treats as still loading.
			State	= eUNITSTATE.PREPARE;
			Mask	= 0;
			Param	= new UnitParam();
		}

		/// <summary>
		/// Lane and State have public setters, so code outside the subclasses can also change the
		/// state that LateUpdate switches on.
		/// </summary>
		public eLANETYPE	Lane				{ get; set; }		// レーン
		public eUNITSTATE	State				{ get; set; }		// モデルの状態
		public byte			LocalNpcID			{ get; protected set; }	// 戦闘でのサーバ側ＨＮＰＣＩＤ
		public UnitParam	Param				{ get; protected set; }
		public byte			Mask				{ get; protected set; }
		
		public UnitModelComponent 	ModelComponent	{ get; protected set; }
		
		public GameObject			UnitObject		{
			get { return _unitObject; }
			protected set
			{
				// A non-null object gets a new UnitModelComponent stored in ModelComponent;
				// assigning null keeps the previous component reference.
				if (value != null)
				{
					ModelComponent = value.AddComponent<UnitModelComponent>();
				}
				_unitObject = value;
			}
		}
		
		///////////////////////////////////////////////////////////////////////////
		
		// コマンドをクリアする
		public virtual void ClearCommand()
		{
			m_command			= null;
		}
		
		// 武器発動エフェクト
		public virtual ushort WeaponLaunchEffecId()
		{
			return 0;
		}
		
		// 武器発射エフェクト
		public virtual ushort WeaponProjectileEffecId()
		{
			return 0;
		}

		// 武器着弾エフェクト
		public virtual ushort WeaponTargetEffecId()
		{
			return 0;
		}
		
		// 武器発射SE
		public virtual void WeaponLaunchSE()
		{
		}
		
		// 騎士属性を返す
		public virtual eSUBATTRIBUTE GetElement()
		{
			return eSUBATTRIBUTE.NONE;
		}
		
		// 指定された属性に弱いかどうか
		public virtual bool IsWeakElement(eSUBATTRIBUTE element)
		{
			return false;
		}
		
		// 指定された属性に強いかどうか
		public virtual bool IsResistElement(eSUBATTRIBUTE element)
		{
			return false;
		}
		
		// 武器の疲労値
		public virtual byte GetWeaponTired()
		{
			return 0;
		}
		
		// 武器固有の分析効果を入手する
		public virtual void GetWeaponFeature(eEFFECTTYPE effecttype, CommandSkill damages)
		{
		}
		
		// ボーンに対応するTransformを返す
		public virtual Transform GetNodeTransform(eMODELNODES node)
		{
			// Missing nodes fall back to BODY, and a missing BODY falls back to the object's own
			// transform; a HEAD lookup on a unit with only BODY registered returns the BODY
			// transform.
			if (!_NodeTransforms.ContainsKey(node)) {
				return !_NodeTransforms.ContainsKey(eMODELNODES.BODY) ? this.UnitObject.transform : _NodeTransforms[eMODELNODES.BODY];
			}
			return _NodeTransforms[node];
		}
		
		// 使うスキルを登録
		protected void RegesterSkill(ushort skillid)
		{
			usingSkills.Add(new Skill(skillid));
		}
		
		// スキルを入手する（なければ作る）
		protected Skill GetSkill(ushort skillid)
		{
			// Linear search over the registered skills by skill_id.
			var	skill	= usingSkills.Find(item => { return item.skill_id == skillid; });
			if (skill == null) {
				skill	= new Skill(skillid);
				if (skill != null) {
					usingSkills.Add(skill);
				}
			}
			return skill;
		}
		
		///////////////////////////////////////////////////////////////////////////
		
		// モデルを読み取るときのコルーチン
		protected IEnumerator modelLoadProgress { get; set; }

		// モデルを読み取るコルーチンを開始する関数を実行するオブジェクト。
		// 主にUnityのMonoBehaviourクラスのインスタンスのはず。
		protected MonoBehaviour CoroutineExecutioner { get { return G.dataloadManager; } }

		// モデルを読み取るコルーチンを開始する関数
		protected void StartModelLoadCoroutine(IEnumerator loadingProgress)
		{
			// The enumerator is kept so StopModelLoadCoroutine can stop this same coroutine later.
			modelLoadProgress = loadingProgress;
			CoroutineExecutioner.StartCoroutine(modelLoadProgress);
		}

		// モデルを読み取るコルーチンを停止する関数 
		private void StopModelLoadCoroutine()
		{
			// Nothing is stopped when no coroutine is stored or the data load manager is gone, and
			// the stored enumerator is cleared only after a stop.
			if ((modelLoadProgress != null) && G.ExistDataLoadManager()) {
				CoroutineExecutioner.StopCoroutine(modelLoadProgress);
				modelLoadProgress = null;
			}
		}

		///////////////////////////////////////////////////////////////////////////

		// ゲームで使用中かどうか
		public bool IsInGame()
		{
			// An existing but inactive object counts as in game before state is checked; otherwise
			// only PREPARE and WAITING count as not yet in game.
			if ((UnitObject != null) &&! UnitObject.activeSelf) return true;
			
			// まだ初期化待ち（データロード中）
			if (State == eUNITSTATE.PREPARE || State == eUNITSTATE.WAITING) return false;
			return true;
		}
		
		// 生きているかどうかを判定する
		public bool IsAlive()
		{
			// 生存している
			if (UnitObject != null && UnitObject.activeSelf && (State == eUNITSTATE.IDLE || State == eUNITSTATE.SPAWN)) return true;
			return false;
		}
		
		// 死んでいるかどうかを判定する
		public bool IsDead()
		{
			// A unit holding the SHIELD_REBIRTH buff is never reported dead, whatever its state.
			if (Param.IsBuff(eEFFECTTYPE.SHIELD_REBIRTH)) return false;
			
			// 死んでいる
			// 死亡中,死亡完了,期限切れはTRUE
			if (State == eUNITSTATE.DYING || State == eUNITSTATE.DEAD || State == eUNITSTATE.EXPIRE) {
				return true;
			}
			return false;
		}
		
		// 行動中かどうかを判定する
		public bool IsAction()
		{
			// 生存していて行動タスクが起動中ならTRUE
			if (IsAlive() && IsFighting()) return true;
			return false;
		}
		
		// 表示する
		public void Show()
		{
			showAtCreated = true;
			// Unity's bool conversion of a GameObject is false when it is missing or destroyed, so
			// Show and Hide skip such objects.
			if (UnitObject && !UnitObject.activeSelf) UnitObject.SetActive(true);
		}
		
		// 非表示にする
		public void Hide()
		{
			showAtCreated = false;
			if (UnitObject && UnitObject.activeSelf) UnitObject.SetActive(false);
		}

		// 削除する
		public virtual void Delete()
		{
			// Unity finishes Destroy after the current update loop; the coroutine is stopped next
			// and EXPIRE is set last, a state RegionModel's LateUpdate does nothing in.
			if (UnitObject != null) GameObject.Destroy(UnitObject);

			// 実行中にオブジェクトを破棄した場合、めんどい処理がたくさん増えるので、
			// 先にコルーチンの実行を終了させておく。
			StopModelLoadCoroutine();

			State = eUNITSTATE.EXPIRE;
		}
		
		// バトル開始
		public virtual void BattleStart() {}
		
		// ダメージで死ぬかどうかかを、マイナス値にならない範囲で判定する
		public virtual void CheckDying() {}
		
		// ボスモデル用のダメージ処理
		public virtual uint BossDamaged(uint damage)
		{
			return 0;
		}
		
		// ボスモデル用のドット処理
		public virtual uint BossDot(uint damage)
		{
			return 0;
		}
		
		// 疲労状態かどうか判定する
		public virtual bool IsTear()
		{
			return false;
		}
		
		// マークを入手する
		public virtual eDAMAGESCALE GetMarkDamageScale(eMARKCATEGORY mark)
		{
			return eDAMAGESCALE.NORMAL;
		}
		
		// マークのリストを入手する
		public virtual LinkedList<eMARKCATEGORY> GetMarkDamageScaleList()
		{
			// A new empty list on each call.
			return new LinkedList<eMARKCATEGORY>();
		}

		// コマンドを使用する
		public virtual void UseCommand(Command command) {}
		
		// ティアスキル実行
		public virtual void UseTierSkill(Command command) {}
		
		// 武器を準備する
		public virtual void WeaponReady() {}
		
		// 移動する
		public virtual void Walk(eUNITMOTION motionid, float walktime) {}
		
		// 蘇生する
		public virtual void Rebirth(uint hp, uint maxhp) {}
		
		// 逃げる
		public virtual void Escape() {}
		
		// 自身に加算される疲労度を返す
		public virtual byte GetAddTired(uint damage, uint maxhp, bool isHalf = false)
		{
			return 0;
		}

		// 疲労値を加算する
		public virtual void AddTired(byte tired)
		{
		}

		// バリアを加算する
		public virtual void AddBarrier(eEFFECTTYPE effect, uint value) {}
		
		// バリアを確認する
		public virtual void CheckBarrier(uint current, uint max) {}
		
		// バリアをターン終了時の更新
		public virtual void TurnEndBarrier() {}

		// 気絶しているか問い合わせる
		public virtual bool IsFaint() { return false; }

		// 気絶開始
		public virtual void StartFaint() { }

		// 気絶中の演出
		public virtual void Faint() { }

		// 挑発モーション
		public virtual void Meance() { }
		public virtual void ComboSkill() {}
		
		// 力を溜める
		public virtual void Charge(eUNITMOTION motionid) {}
		// 力を溜めをキャンセルする
		public virtual void ChargeCancel() { }
		
		// 重量ティア変更
		public virtual void TierChange() {}

		// 破壊判定と、破壊したときの演出をする
		public virtual void RegionBreak(bool isAnim) { }
		
		// ガードちう（衝撃待ち状？）どうかを判定する
		public virtual bool IsGuardPose()
		{
			return false;
		}

		// ガード準備（無敵姿勢？）
		public virtual void GuardPose() { }
		
		// ガード中にダメージを受けたときの処理
		public virtual void GuardDamage(uint damage) { }

		// ガード終了・解除
		public virtual void GuardOut() { }

		// 勝利
		public virtual void Win() { }

		// 戦闘モーション開始だよ
		protected virtual void FightingShift() { }
		
		// モーションを再生するよ
		public virtual void PlayMotion(eUNITMOTION motionid) { }
		
		// Debug用
		public override string ToString()
		{
			// Example: a RegionModel with local id 103 prints "[RegionModel: LocalNpcID=103]".
			return string.Format
			(
				"[{0}: LocalNpcID={1}]",
				this.GetType().Name,
				LocalNpcID
			);
		}
		
		// ターゲットになるかどうか調べるよ
		public bool isTarget(eLANETYPE playerlane)
		{
			// The log line and the return value each call Damage.Util.Targetable with the player's
			// lane, this unit's reach lane and its own lane, all cast to byte.
			G.AddDebugLog("id:" + this.LocalNpcID + ",player:" + playerlane + ",enemy:" + this.Lane + "," + Damage.Util.Targetable((byte)playerlane, (byte)this.Param.ReachLane, (byte)this.Lane));
			return Damage.Util.Targetable((byte)playerlane, (byte)this.Param.ReachLane, (byte)this.Lane);
		}

		// エフェクトを表示（モデル独自のエフェクト含む）
		protected virtual void EffectCallback(ushort effectid, EffectScale scale)
		{
			TriLogger.Log("Call Effect:" + this.LocalNpcID + "," + effectid + "," + scale);
			// Passes this unit and its object's current Euler rotation, so UnitObject must already
			// be set.
			G.g_stageTask.m_effectManager.AddEffect(new EffectArgs(effectid, this, this.UnitObject.transform.eulerAngles, scale));
		}
		
		// 揺れる（モデル独自の）
		protected virtual void CameraShakeCallback(eCAMERASHAKE shakeid)
		{
			TriLogger.Log("Call Shake:" + this.LocalNpcID + "," + shakeid);
			G.g_stageTask.CameraShake(shakeid);
		}

		///////////////////////////////////////////////////////////////////////////
		
		// 影をONとOFFにする
		public void SetShadowActive(bool flag)
		{
			// UnitObject must be set; a unit without a ShadowComponent is left unchanged.
			var	shadow	= UnitObject.GetComponent<ShadowComponent>();
			if (shadow == null) return;
			shadow.SetActive(flag);
		}
		
		// 当たり判定の大きさ
		public Vector3 GetSphereSize()
		{
			// Through GetNodeTransform's fallback this is BODY's local scale when registered, else
			// the object's own scale; Vector3.one comes back only if the lookup yields null.
			if (GetNodeTransform(eMODELNODES.BODY) == null) return Vector3.one;
			
			return GetNodeTransform(eMODELNODES.BODY).transform.localScale;
		}

		// バフデータ設定
		public void SetBuffs(IList<BuffAndDebuffParameter> buffs)
		{
			Param.SetBuffs(buffs);
		}

		// デバフデータ設定
		public void SetDebuffs(IList<BuffAndDebuffParameter> debuffs)
		{
			Param.SetDebuffs(debuffs);
		}

		// アリーナでの透明化処理
		public virtual void SetLayerForArena(ChangeLayer.eLAYER model, ChangeLayer.eLAYER shadow) { }

		public virtual void CheckBreakStat(){}
		
		public bool IsWeakStat()
		{
			// True for FATAL, VITAL or WEAK; any other weakness state counts as not weak.
			return
			(
				Param.NowWeakStat == eWEAKNESSSTAT.FATAL ||  Param.NowWeakStat == eWEAKNESSSTAT.VITAL ||  Param.NowWeakStat == eWEAKNESSSTAT.WEAK
			);
		}
		
		// マスクを取得
		public abstract CharacterMaskEffect CheckMask(bool isTurnStart);

		//。。＊。゜。。＊．゜＊。。＊。゜。。＊．゜＊。。＊。゜
		// このクラスを継承するクラスが必ず実装を求められるメンバたち。
		//＊．゜。。＊．゜＊。。＊。゜。。＊．゜＊。。＊。゜。。

		// 戦闘中かどうか
		public abstract bool IsFighting();
		// 通常motionかどうか
		public abstract bool IsNormalMotion();
		// アイドルタームのモーションを設定する
		public abstract void SetIdleMotion(eUNITMOTION motionid);
		// アイドルモーション取得
		public abstract eUNITMOTION GetIdleMotion();
		// 影セット
		public abstract void SetShadow();

		// 各モデルの識別ノードを決めるために使用
		protected abstract void Prepare();
		// モデル情報取得
		protected abstract void Spawn();
		// 出現処理
		public abstract void Birth();
		// 戦闘モーションをくわえる処理
		public abstract void Fighting();
		// 死亡モーション開始処理
		public abstract void Dying();
		//初期状態に戻す。
		protected abstract void Die();
		// ダメージ
		public abstract uint Damaged(uint damage);
		// 回復
		public abstract void Healed(uint healpoint);
		// 持続ダメージ計算
		public abstract uint Dot(uint damage);
		// 持続回復計算
		public abstract void Hot(uint healpoint);
		// 防御バフ
		public abstract void AddBuff(eEFFECTTYPE effect, byte turn, bool isTarget, bool uncancel);
		// 攻撃バフ
		public abstract void AddDeBuff(eEFFECTTYPE effect, byte turn, bool isTarget, bool uncancel);
		// 防御バフ解除
		public abstract void BuffOff(List<CommandSkillShieldInfo> buffs);
		// 攻撃バフ解除
		public abstract void DeBuffOff(eEFFECTTYPE effect);
		// 防御ステータス更新
		public abstract void UpdateBuff();
		// 攻撃ステータス更新
		public abstract void UpdateDeBuff();
		// 防御ステータスターンチェック
		public abstract void CheckBuff(List<Buff> buffs);
		// 攻撃ステータスターンチェック
		public abstract void CheckDeBuff(List<DeBuff> debuffs);
		// 攻撃終了処理
		public abstract void FinishBlow();
		// 状態を更新
		public abstract void LateUpdate();
		// シールド解除
		public abstract void ShieldOff(eEFFECTTYPE effect);
		// シールド追加
		public abstract void AddShield(eEFFECTTYPE effect, byte turn, bool uncancel);
	}
}
