/*
 * Posts one request for WebRequestManager and exposes the pending task for polling. Send starts an
 * async POST of the body as msgpack, and IsDone, Bytes and Error read that task's state from the
 * main thread. The URL is redirected to the server named by LANRIVEX_SERVER. Without that variable
 * no task starts, so IsDone is true at once and only Error is set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

/// <summary>
/// 一つの HTTP POST を送って返事を待つ部品（WebRequestManager が一度に一つ使う）。
/// 送り先は環境変数 LANRIVEX_SERVER のサーバー：コードにあるホスト宛ての URL は、同じパスのまま
/// そのサーバーへ向く。LANRIVEX_SERVER が無ければ何も送らず、通信エラーで終わる。
/// </summary>
public class WebRequester : MonoBehaviour
{
	static readonly HttpClient s_client = new HttpClient();

	Task<byte[]> m_task;
	string m_error;

	/// <summary>
	/// 返事を待っていない
	/// </summary>
	public bool IsDone
	{
		get { return m_task == null || m_task.IsCompleted; }
	}

	/// <summary>
	/// 返事のボディ。通信エラーなら null
	/// </summary>
	public byte[] Bytes
	{
		// A faulted or cancelled task gives null, including one where EnsureSuccessStatusCode
		// threw for a non-success HTTP status.
		get { return m_task != null && m_task.Status == TaskStatus.RanToCompletion ? m_task.Result : null; }
	}

	/// <summary>
	/// 通信エラーの内容
	/// </summary>
	public string Error
	{
		get
		{
			if (m_error != null)
				return m_error;
			return m_task != null && m_task.IsFaulted ? m_task.Exception.GetBaseException().Message : null;
		}
	}

	public void Send(string url, byte[] body, Dictionary<string, string> headers)
	{
		m_error = null;
		m_task = null;
		string serverUrl = ServerUrl(url);
		if (serverUrl == null)
		{
			m_error = "LANRIVEX_SERVER is not set: " + url + " not sent";
			return;
		}

		HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, serverUrl);
		request.Content = new ByteArrayContent(body ?? new byte[0]);
		request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-msgpack");
		foreach (KeyValuePair<string, string> header in headers)
		{
			request.Headers.TryAddWithoutValidation(header.Key, header.Value);
		}
		m_task = Post(request);
	}

	static async Task<byte[]> Post(HttpRequestMessage request)
	{
		// ConfigureAwait(false) lets the continuation run off Unity's thread; nothing after it
		// touches Unity objects, and the result is only read by polling.
		using (HttpResponseMessage response = await s_client.SendAsync(request).ConfigureAwait(false))
		{
			response.EnsureSuccessStatusCode();
			return await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
		}
	}

	/// <summary>
	/// LANRIVEX_SERVER（例 http://127.0.0.1:8088）に同じパスとクエリを付けた URL（"/api/v1/..." はパスのまま）。設定が無ければ null
	/// </summary>
	public static string ServerUrl(string url)
	{
		string server = Environment.GetEnvironmentVariable("LANRIVEX_SERVER");
		if (string.IsNullOrEmpty(server))
		{
			return null;
		}
		Uri uri;
		string path = Uri.TryCreate(url, UriKind.Absolute, out uri) && !uri.IsFile ? uri.PathAndQuery : "/" + url.TrimStart('/');
		return server.TrimEnd('/') + path;
	}

	/// <summary>
	/// 端末ID：初回に作って persistentDataPath に残す
	/// </summary>
	public static string GetDeviceId()
	{
		string path = Path.Combine(Application.persistentDataPath, "device_id");
		if (!File.Exists(path))
		{
			File.WriteAllText(path, Guid.NewGuid().ToString("N"));
		}
		return File.ReadAllText(path).Trim();
	}
}
