/*
 * Builds a NextTurnInfo from the next-turn push message. Scalars are copied, the enemy and skills
 * go through JoinRoomInfo helpers, and user summaries and party characters are keyed by lane.
 * CreateCharacterInfo is public and static so character entries can be converted on their own.
 */
using System.Collections.Generic;
using LANRIVEX.Protocol;
using LANRIVEX.Units;

namespace LANRIVEX.Task
{
	public partial class NextTurnInfo
	{
		/// <summary>
		/// 次のターンの通知から作る
		/// </summary>
		public NextTurnInfo(ProtocolPushNextTurn protocol)
		{
			// The cast keeps only the low 8 bits if the protocol field is wider than a byte.
			m_NextTurn = (byte)protocol.nextTurn;
			m_NextTierID = protocol.nextTierId;
			m_ChargeTurn = protocol.chargeTurn;
			m_NextSkillCost = protocol.nextSkillCost;
			m_EnemyInfo = JoinRoomInfo.CreateEnemyInfo(protocol.enemyInfo);

			foreach (KeyValuePair<eLANETYPE, ProtocolUserSummary> user in protocol.userSummaries)
			{
				UserTurnInfo info = new UserTurnInfo();
				info.Target = user.Value.targetLocalNpcId;
				info.UserName = user.Value.name;
				info.Cost = user.Value.cost;
				info.IsNpc = user.Value.isNpc;
				// Dictionary.Add throws if a lane key repeats. The dictionary starts empty from
				// its field initializer.
				m_NextUserInfos.Add(user.Key, info);
			}

			foreach (KeyValuePair<eLANETYPE, List<ProtoCharacterForTurnEnd>> party in protocol.characterInfo.characters)
			{
				List<CharacterInfo> characters = new List<CharacterInfo>();
				foreach (ProtoCharacterForTurnEnd character in party.Value)
				{
					characters.Add(CreateCharacterInfo(character));
				}
				// Each lane gets a new list in protocol order. A repeated lane would throw here as
				// well.
				m_PartyInfo.m_party.Add(party.Key, characters);
			}

			m_NextCommandInfo = JoinRoomInfo.CreateSkills(protocol.commandInfo);
			// Copies the list, so later changes to the protocol's list do not reach this object.
			SummonMonsters = new List<byte>(protocol.summonMonsters);
			// Actions caused by the tier change, converted with a null second argument.
			tierCommands = new DamageInfo(protocol.tierCommands, null);
		}

		public static CharacterInfo CreateCharacterInfo(ProtoCharacterForTurnEnd character)
		{
			CharacterInfo info = new CharacterInfo();
			info.m_id = character.localNpcId;
			info.m_hp = character.hp;
			info.m_maxhp = character.maxHp;
			info.hpBarrier = character.hpBarrier;
			// Buffs and debuffs are appended in protocol order to the empty lists that
			// CharacterInfo initializes.
			foreach (Damage.BuffAndDebuffParameter buff in character.buffs)
			{
				info.m_buffs.Add(new Buff(buff));
			}
			foreach (Damage.BuffAndDebuffParameter debuff in character.debuffs)
			{
				info.m_debuffs.Add(new DeBuff(debuff));
			}
			return info;
		}
	}
}
