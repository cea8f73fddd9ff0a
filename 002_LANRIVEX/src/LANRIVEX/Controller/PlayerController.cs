/*
 * Holds one lane's player state: characters keyed by local NPC ID, left/right skills per
 * character, reserved commands, cost and bets. Skills come from the server through setSkills or,
 * in local play, are dealt each turn by addRandSkill from skillPool. Reservations are read back as
 * a copy until clearCommands or ShuffleStart empties them. Bets are recorded only on a successful
 * ResponseBet.
 */
using System.Collections.Generic;
using LANRIVEX.Tables;
using LANRIVEX.Task;
using LANRIVEX.Units;

namespace LANRIVEX.Controller
{
	/// <summary>
	/// 1レーン分のプレイヤー (ユーザー情報・キャラクタ・スキル・コスト・ターゲット・コマンド)
	/// </summary>
	public partial class PlayerController
	{
		public UserInfo						userinfo	= new UserInfo();
		public Dictionary<byte, PlayerModel>	characters	= new Dictionary<byte, PlayerModel>();
		public byte							m_target;
		public byte							NowCost;
		public bool							IsSendBet;

		/// <summary>
		/// キャラクタ毎の左右のスキル
		/// </summary>
		public Dictionary<byte, Dictionary<Damage.eSKILL_POSITION, PlayerSkill>> skills = new Dictionary<byte, Dictionary<Damage.eSKILL_POSITION, PlayerSkill>>();

		// 予約・決定したコマンド
		private Dictionary<byte, Damage.eSKILL_POSITION> reservedCommands = new Dictionary<byte, Damage.eSKILL_POSITION>();

		// ベットしたレーン
		private List<eLANETYPE> bets = new List<eLANETYPE>();

		/// <summary>
		/// リーダーのキャラクタ
		/// </summary>
		public PlayerModel character
		{
			get
			{
				// Falls back to the first character in dictionary order when none has the leader's
				// class, and to null when there are no characters.
				PlayerModel leader = GetCharacterForClass(userinfo.leader);
				if (leader != null)
				{
					return leader;
				}
				foreach (PlayerModel model in characters.Values)
				{
					return model;
				}
				return null;
			}
		}

		public PlayerModel GetCharacterForClass(eCLASS classCode)
		{
			foreach (PlayerModel model in characters.Values)
			{
				if (model.Param.ClassCode == classCode)
				{
					return model;
				}
			}
			return null;
		}

		/// <summary>
		/// 全キャラクタのモデルの準備ができていれば、読み込みを終えて待っているモデルを出してtrue
		/// </summary>
		public bool initModel()
		{
			// Uses two passes so that no waiting model is born until every model is in game. A
			// single unready model returns false with nothing born.
			foreach (PlayerModel model in characters.Values)
			{
				if (!model.IsInGame())
				{
					return false;
				}
			}
			foreach (PlayerModel model in characters.Values)
			{
				if (model.State == eUNITSTATE.WAITING)
				{
					model.Birth();
				}
			}
			return true;
		}

		/// <summary>
		/// 自分のレーンから見た画面上のレーンを決める (自分が中央、右回りに左・右。eLANETYPE_Ext.AbsolutePosと同じ)
		/// </summary>
		public void InitializeUILane(eLANETYPE myLane)
		{
			if (userinfo.lane < eLANETYPE.CENTER || userinfo.lane > eLANETYPE.RIGHT || myLane < eLANETYPE.CENTER || myLane > eLANETYPE.RIGHT)
			{
				userinfo.uilane = eUILANE.CENTER;
				return;
			}
			// Assumes CENTER to RIGHT are three consecutive values; adding 3 keeps the operand
			// non-negative, because C# % keeps the sign. Example: a lane one step after mine gives
			// 1, LEFT; one step before gives (-1+3)%3 = 2, RIGHT; the same lane gives 0, CENTER.
			switch (((int)userinfo.lane - (int)myLane + 3) % 3)
			{
				case 1:
					userinfo.uilane = eUILANE.LEFT;
					break;
				case 2:
					userinfo.uilane = eUILANE.RIGHT;
					break;
				default:
					userinfo.uilane = eUILANE.CENTER;
					break;
			}
		}

		public void setTarget(byte localNpcId)
		{
			m_target = localNpcId;
		}

		public void setSkills(Dictionary<byte, Dictionary<Damage.eSKILL_POSITION, PlayerSkill>> nextSkills)
		{
			// Copies only the outer dictionary; the position dictionaries are still shared with
			// the caller.
			skills = new Dictionary<byte, Dictionary<Damage.eSKILL_POSITION, PlayerSkill>>(nextSkills);
		}

		public PlayerSkill getSkill(byte localNpcId, Damage.eSKILL_POSITION position)
		{
			// Throws KeyNotFoundException when the character or position has no skill.
			return skills[localNpcId][position];
		}

		/// <summary>
		/// キャラクタのスキルを予約する (同じキャラクタは選び直し)
		/// </summary>
		public void ReservedCommand(byte localNpcId, Damage.eSKILL_POSITION position)
		{
			reservedCommands[localNpcId] = position;
		}

		/// <summary>
		/// 予約したスキル (予約がなければnull)
		/// </summary>
		public Dictionary<byte, Damage.eSKILL_POSITION> GetDeciedSkill()
		{
			if (reservedCommands.Count <= 0)
			{
				return null;
			}
			// Returns a copy, so the caller cannot change the reservations.
			return new Dictionary<byte, Damage.eSKILL_POSITION>(reservedCommands);
		}

		public void clearCommands()
		{
			reservedCommands.Clear();
		}

		/// <summary>
		/// キャラクタが全員行動できる (倒れていず、スタン・睡眠でもない) ならtrue
		/// </summary>
		public bool IsAllCharacterAction()
		{
			foreach (PlayerModel model in characters.Values)
			{
				if (model.IsDead() || model.Param.IsDeBuff(eEFFECTTYPE.STUN_ON) || model.Param.IsDeBuff(eEFFECTTYPE.SLEEP_ON))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// キャラクタ毎の配られるスキル (ローカルで戦う時だけ)
		/// </summary>
		public Dictionary<byte, List<PlayerSkill>> skillPool = new Dictionary<byte, List<PlayerSkill>>();

		/// <summary>
		/// ターンの始めに、スキルの候補があるキャラクタの左右のスキルを候補から無作為に配る
		/// </summary>
		public void addRandSkill()
		{
			foreach (KeyValuePair<byte, List<PlayerSkill>> pool in skillPool)
			{
				if (pool.Value.Count == 0)
				{
					continue;
				}
				// Draws without replacement, so left and right differ when the pool holds two or
				// more skills. A one-skill pool is refilled after the left draw and deals the same
				// skill to both sides.
				List<PlayerSkill> rest = new List<PlayerSkill>(pool.Value);
				Dictionary<Damage.eSKILL_POSITION, PlayerSkill> dealt = new Dictionary<Damage.eSKILL_POSITION, PlayerSkill>();
				foreach (Damage.eSKILL_POSITION position in new Damage.eSKILL_POSITION[] { Damage.eSKILL_POSITION.LEFT, Damage.eSKILL_POSITION.RIGHT })
				{
					if (rest.Count == 0)
					{
						rest.AddRange(pool.Value);
					}
					// The index stays below rest.Count only while rand() returns less than 1.
					int index = (int)(Damage.CompatibleRandom.rand() * rest.Count);
					dealt.Add(position, rest[index]);
					rest.RemoveAt(index);
				}
				// Replaces the character's whole left/right set. Characters with an empty pool or
				// no pool keep their previous skills.
				skills[pool.Key] = dealt;
			}
		}

		public void UseCost(byte cost)
		{
			// Clamps at zero instead of letting the byte wrap: with NowCost 3, a cost of 5 leaves
			// 0 and a cost of 2 leaves 1.
			NowCost = cost > NowCost ? (byte)0 : (byte)(NowCost - cost);
		}

		public void SupplementationCost(byte cost)
		{
			NowCost = cost;
		}

		public void ResponseBet(eLANETYPE lane, bool success)
		{
			// A lane is recorded once, however many successes arrive. The pending flag clears on
			// every response, failed ones included.
			if (success && !bets.Contains(lane))
			{
				bets.Add(lane);
			}
			IsSendBet = false;
		}

		public bool IsBet(eUILANE uilane)
		{
			foreach (eLANETYPE lane in bets)
			{
				PlayerController player = G.g_stageTask.GetPlayerFromLane(lane);
				if (player != null && player.userinfo.uilane == uilane)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// シャッフル開始: 予約とベットを取り消す
		/// </summary>
		public void ShuffleStart()
		{
			reservedCommands.Clear();
			bets.Clear();
		}
	}
}
