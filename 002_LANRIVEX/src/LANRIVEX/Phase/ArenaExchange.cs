/*
 * Applies the front-line swap in Awake and finishes at once, leaving the current phase value
 * unchanged.
 */
namespace LANRIVEX.Phase
{
	/// <summary>
	/// 前衛の入れ替えを反映する
	/// </summary>
	public class ArenaExchange : PhaseBase
	{
		public void Awake()
		{
			// アリーナ専用のため、フェーズの値は前のフェーズのまま
			G.g_stageTask.Exchange();
		}

		public void LateUpdate()
		{
		}

		public bool IsFinished()
		{
			return true;
		}
	}
}
