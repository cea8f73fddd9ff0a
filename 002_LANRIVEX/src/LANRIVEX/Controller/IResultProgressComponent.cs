namespace LANRIVEX.Controller
{
	/// <summary>
	/// Same shape as IArenaResultProgressComponent, but Open takes UIBattleResultData.
	/// </summary>
	public interface IResultProgressComponent
	{
		/// <summary>
		/// クローザーリスト入力.
		/// </summary>
		void SetCloser(
			  ushort uiid
			, UIManager uiManager
			);

		/// <summary>
		/// ステージクリア演出開始.
		/// </summary>
		void Open(UIBattleResultData resultData);

		/// <summary>
		/// 画面をタップされた場合の処理.
		/// </summary>
		void OnTap();

		/// <summary>
		/// 画面の全ての演出が完了しているか.
		/// </summary>
		bool IsDone { get; }

		/// <summary>
		/// 閉じる.
		/// </summary>
		void Close();
	}
}
