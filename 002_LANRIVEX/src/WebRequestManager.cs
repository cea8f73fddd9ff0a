/*
 * Sends queued APIs strictly one at a time: WebRequest only enqueues, and each LateUpdate either
 * finishes the API in flight or dequeues and posts the next through the WebRequester added by
 * Setup. Before Setup, LateUpdate does nothing and requests wait. Receive turns a missing or
 * unreadable reply into error -1, completes successes and routes errors through the error table.
 * While an error dialog is open, s_current stays set, so the whole queue waits for the player.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using LANRIVEX.Api;
using LANRIVEX.Tables;
using UnityEngine;

/// <summary>
/// API の送受信。WebRequest で受けた API を一つずつ G.WebApiUrl + Url へ POST し、返事を
/// LateUpdate（メインスレッドのフレーム）で読んで完了かエラーのコールバックを呼ぶ。
/// エラーは API の画面ID の ApiErrorConfig の行で決まる：文言があれば表示し、閉じたら行のアクションで
/// エラーコールバックを呼ぶ。GOTO_TITLE は致命的エラーで、タイトルへ戻す。
/// ゲーム側（URL、エラー表、ダイアログ、タイトル遷移、ミッション通知）は WebRequestManager.Game.cs。
/// </summary>
public static partial class WebRequestManager
{
	/// <summary>
	/// 返事が無い、または読めないときのエラーコード
	/// </summary>
	public const int ERROR_CODE_NETWORK = -1;

	static WebRequester s_requester;
	static readonly Queue<ApiBase> s_queue = new Queue<ApiBase>();
	static readonly Dictionary<string, string> s_headers = new Dictionary<string, string>();
	/// <summary>
	/// The API in flight; while it is set, no other API is dequeued, and it is cleared on success
	/// or when the error is closed.
	/// </summary>
	static ApiBase s_current;
	/// <summary>
	/// True while an error dialog is open, so LateUpdate does not read the same reply again on each
	/// frame.
	/// </summary>
	static bool s_waitingErrorDialog;
	/// <summary>
	/// The table read from CSV once, used only when the game side supplies none.
	/// </summary>
	static Dictionary<ApiErrorConfig.eSCREENID, List<ApiErrorConfig>> s_errorConfig;

	/// <summary>
	/// 致命的エラー（GOTO_TITLE）が起きてから次のログイン（ClearHeaders）まで true
	/// </summary>
	public static bool IsEmergenceFatalApiError { get; private set; }

	/// <summary>
	/// 送受信役を付ける。それまでの送信待ち・返事待ちは捨てる（前の送受信役には届かない）
	/// </summary>
	public static void Setup(GameObject obj)
	{
		s_requester = obj.AddComponent<WebRequester>();
		s_queue.Clear();
		s_current = null;
		s_waitingErrorDialog = false;
	}

	public static bool IsReady()
	{
		return s_requester != null;
	}

	/// <summary>
	/// 送信の順番待ちに入れる
	/// </summary>
	public static void WebRequest(ApiBase api)
	{
		s_queue.Enqueue(api);
	}

	public static void SetHeaderKeyValue(string key, string value)
	{
		s_headers[key] = value;
	}

	/// <summary>
	/// ヘッダーを消す（ログインのたび）。致命的エラーの状態もここで終わる。
	/// </summary>
	public static void ClearHeaders()
	{
		s_headers.Clear();
		IsEmergenceFatalApiError = false;
	}

	public static string SHA256(string text)
	{
		using (SHA256 sha = System.Security.Cryptography.SHA256.Create())
		{
			return Hex(sha.ComputeHash(Encoding.UTF8.GetBytes(text)));
		}
	}

	public static string Md5(string text)
	{
		using (MD5 md5 = MD5.Create())
		{
			return Hex(md5.ComputeHash(Encoding.UTF8.GetBytes(text)));
		}
	}

	static string Hex(byte[] hash)
	{
		StringBuilder sb = new StringBuilder(hash.Length * 2);
		foreach (byte b in hash)
		{
			// Two lowercase hex digits per byte: SHA-256's 32 bytes give 64 characters, and MD5's
			// 16 give 32.
			sb.Append(b.ToString("x2"));
		}
		return sb.ToString();
	}

	/// <summary>
	/// 毎フレーム：返事が来ていれば処理し、空いていれば次を送る
	/// </summary>
	public static void LateUpdate()
	{
		if (s_requester == null)
		{
			return;
		}
		if (s_current != null)
		{
			if (s_requester.IsDone && !s_waitingErrorDialog)
			{
				Receive(s_current);
			}
			return;
		}
		if (s_queue.Count == 0)
		{
			return;
		}

		s_current = s_queue.Dequeue();
		string url = string.Empty;
		GetWebApiUrl(ref url);
		url += s_current.Url;
		string query = string.Empty;
		foreach (KeyValuePair<string, string> data in s_current.PostData)
		{
			// Post data goes into the query string with each key and value escaped, the first pair
			// after '?' and the rest after '&': {a:"1", b:null} gives "?a=1&b=".
			query += (query.Length == 0 ? "?" : "&") + Uri.EscapeDataString(data.Key) + "=" + Uri.EscapeDataString(data.Value ?? string.Empty);
		}
		// The headers are copied, so a later SetHeaderKeyValue does not change a request already
		// sent.
		s_requester.Send(url + query, s_current.Serialize(), new Dictionary<string, string>(s_headers));
	}

	static void Receive(ApiBase api)
	{
		byte[] bytes = s_requester.Bytes;
		if (bytes != null)
		{
			try
			{
				api.ReadResponse(bytes);
			}
			catch (Exception e)
			{
				Debug.LogError("API " + api.Url + ": the reply cannot be read: " + e.Message);
				// A reply that cannot be read is treated as no reply at all.
				bytes = null;
			}
		}
		else
		{
			Debug.LogWarning("API " + api.Url + ": " + s_requester.Error);
		}
		if (bytes == null)
		{
			api.Response = new ApiResponseBase();
			api.Response.ErrorCode = ERROR_CODE_NETWORK;
		}
		api.m_errorCode = api.Response.ErrorCode;

		if (api.m_errorCode == 0)
		{
			// Cleared before the callbacks, so the next queued API goes out on the next
			// LateUpdate.
			s_current = null;
			if (api.Response.Notifications != null)
			{
				OnNotifications(api.Response.Notifications);
			}
			api.Complete();
			return;
		}

		Dictionary<ApiErrorConfig.eSCREENID, List<ApiErrorConfig>> holder = null;
		GetErrorConfig(ref holder);
		if (holder == null)
		{
			if (s_errorConfig == null)
			{
				s_errorConfig = ApiErrorConfig.LoadFromCsv();
			}
			holder = s_errorConfig;
		}
		ApiErrorConfig config = ApiErrorConfig.Find(holder, api.m_screenId, api.m_errorCode);
		// An error code with no row for this screen counts as fatal and goes to the title.
		ApiErrorConfig.eACTION action = config != null ? config.Action : ApiErrorConfig.eACTION.GOTO_TITLE;
		Debug.LogWarning("API " + api.Url + ": error " + api.m_errorCode + " on " + api.m_screenId + " -> " + action);
		if (action == ApiErrorConfig.eACTION.GOTO_TITLE)
		{
			IsEmergenceFatalApiError = true;
		}

		Action onClose = () =>
		{
			s_waitingErrorDialog = false;
			s_current = null;
			api.Error(action);
			if (action == ApiErrorConfig.eACTION.GOTO_TITLE)
			{
				GotoTitle();
			}
		};
		bool shown = false;
		// The flag is raised before the dialog opens; onClose lowers it and releases s_current.
		if (config != null && config.MessageId != 0)
		{
			s_waitingErrorDialog = true;
			ShowErrorDialog(config.MessageId, onClose, ref shown);
		}
		// With no message ID, or when the game side shows no dialog (for example, no CommonUI
		// task), the error callback runs at once.
		if (!shown)
		{
			onClose();
		}
	}

	/// <summary>G.WebApiUrl</summary>
	static partial void GetWebApiUrl(ref string url);

	/// <summary>G.apiErrorConfigHolder (TitleTask loads it); without it the table is read here.</summary>
	static partial void GetErrorConfig(ref Dictionary<ApiErrorConfig.eSCREENID, List<ApiErrorConfig>> holder);

	/// <summary>Shows the message; onClose runs when it is closed.</summary>
	static partial void ShowErrorDialog(uint messageId, Action onClose, ref bool shown);

	static partial void GotoTitle();

	/// <summary>Hands the cleared missions to MissionClearTask.</summary>
	static partial void OnNotifications(Notifications notifications);
}
