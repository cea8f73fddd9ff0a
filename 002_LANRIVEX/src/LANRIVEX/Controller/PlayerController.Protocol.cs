/*
 * Applies server data to this player: protocol skill sets are converted and passed to the
 * dictionary overload of setSkills, and turn-start party state overwrites the matching character
 * models.
 */
using System.Collections.Generic;
using LANRIVEX.Protocol;
using LANRIVEX.Units;

namespace LANRIVEX.Controller
{
	public partial class PlayerController
	{
		public void setSkills(ProtocolCommandInfo commandInfo)
		{
			setSkills(JoinRoomInfo.CreateSkills(commandInfo));
		}

		/// <summary>
		/// 最初のターンの始めに届いたパーティのHP・バリア・バフに合わせる
		/// </summary>
		public void UpdatePartyHp(List<ProtoCharacterForTurnEnd> party)
		{
			foreach (ProtoCharacterForTurnEnd character in party)
			{
				PlayerModel model;
				// Entries whose localNpcId is not among this player's characters are ignored.
				if (!characters.TryGetValue(character.localNpcId, out model))
				{
					continue;
				}
				model.Param.Attributes.max_hp = character.maxHp;
				model.Param.Hp = character.hp;
				model.Param.HpBarrier.Set(character.hpBarrier);
				model.SetBuffs(character.buffs);
				model.SetDebuffs(character.debuffs);
			}
		}
	}
}
