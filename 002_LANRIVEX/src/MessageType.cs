/// <summary>
/// タスクへ送るメッセージID（SendMessage / PostMessage の id）
/// </summary>
public static class MessageType
{
	public static class COMMON
	{
		/// <summary>
		/// ユーザーデータ（スタミナなど）が変わった：表示を更新する
		/// （HeaderFooterTask.MessageID_RefreshHeaderFooter と同じ値）
		/// </summary>
		public const ushort REQEST_USERDATA_CHANGED = 20001;
	}

	public static class TRANSITION
	{
		/// <summary>
		/// 画面遷移中のキャンセル音の抑止を解く
		/// </summary>
		public const ushort SE_CANCEL_FLAG_OFF = 10000;
	}
}
