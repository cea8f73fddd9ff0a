/*
 * Bundles one arena result for the result screen: the server's result response, win and obelisk
 * data, both teams' end-of-battle data and the reward items. The live constructor starts with a
 * blank ArenaResultInfo that SetInfo later replaces. The unread constructor takes the info up
 * front and fills both teams with empty battle-end objects.
 */
using LANRIVEX.Api;
using LANRIVEX.Protocol;

namespace LANRIVEX.Task
{
	/// <summary>
	/// アリーナの結果 (レートとランクの変化、チーム毎の撃破数、勝敗と報酬)
	/// </summary>
	public class ArenaResultData
	{
		public ArenaResultResponseData Result { get; private set; }
		public ArenaResultInfo Info { get; private set; }
		public ProtocolTeamBattleEnd friend { get; private set; }
		public ProtocolTeamBattleEnd enemy { get; private set; }

		// 報酬 (もらえなかったものはnull)
		public AbstractItem Entry { get; set; }
		public AbstractItem Win { get; set; }
		public AbstractItem DamageMVP { get; set; }
		public AbstractItem KillMVP { get; set; }
		public AbstractItem RecoveryMVP { get; set; }
		public AbstractItem GuardMVP { get; set; }

		/// <summary>
		/// バトルの終わりに届いた結果
		/// </summary>
		public ArenaResultData(ArenaResultResponseData result, ProtocolTeamBattleEnd friend, ProtocolTeamBattleEnd enemy)
		{
			Result = result;
			this.friend = friend;
			this.enemy = enemy;
			// Until SetInfo runs, IsWin and IsPerfectWin read false and both HP ratios read 0.
			Info = new ArenaResultInfo();
		}

		/// <summary>
		/// まだ見ていない結果 (勝敗だけ: 撃破数は数えられず、レートの変化は無い)
		/// </summary>
		public ArenaResultData(UnreadArenaResult unread, ArenaResultInfo info)
		{
			// Result is never assigned on this path, so it stays null for unread results.
			Info = info;
			friend = new ProtocolTeamBattleEnd();
			enemy = new ProtocolTeamBattleEnd();
		}

		public void SetInfo(ArenaResultInfo info)
		{
			Info = info;
		}
	}
}
