/*
 * Holds the win flags and both obelisk HP ratios; outside code can only write them through the two
 * Set overloads.
 */
namespace LANRIVEX.Task
{
	/// <summary>
	/// アリーナの勝敗と、終わった時のオベリスクの残りHP
	/// </summary>
	public class ArenaResultInfo
	{
		public bool IsWin { get; private set; }
		public bool IsPerfectWin { get; private set; }
		public float FriendObeliskHpRatio { get; private set; }
		public float EnemyObeliskHpRatio { get; private set; }

		public void Set(float friendObeliskHpRatio, float enemyObeliskHpRatio, bool isWin, bool isPerfectWin)
		{
			FriendObeliskHpRatio = friendObeliskHpRatio;
			EnemyObeliskHpRatio = enemyObeliskHpRatio;
			IsWin = isWin;
			IsPerfectWin = isPerfectWin;
		}

		/// <summary>
		/// 勝敗だけが分かっている時 (未読の結果)
		/// </summary>
		public void Set(bool isWin)
		{
			// Only IsWin changes; IsPerfectWin and both HP ratios keep their earlier values, which
			// are false and 0 on a new instance.
			IsWin = isWin;
		}
	}
}
