using System.Collections;
using System.Collections.Generic;

namespace LANRIVEX.Api
{
	/// <summary>
	/// API 通信の基底クラス。派生クラスが Url とリクエストの Serialize、レスポンスの Deserialize を持ち、
	/// WebRequestManager が G.WebApiUrl + Url へ送信して、完了またはエラーのコールバックを呼ぶ。
	/// </summary>
	public abstract class ApiBase
	{
		/// <summary>
		/// RequestSync で待つもの。通信が終わると IsDone になる。
		/// </summary>
		public class WaitObject
		{
			bool m_isDone;
			bool m_isError;

			public bool IsDone()
			{
				return m_isDone;
			}

			public bool IsError()
			{
				return m_isError;
			}

			internal void Finish(bool isError)
			{
				m_isError = isError;
				m_isDone = true;
			}
		}

		/// <summary>
		/// エラー設定を引く画面ID
		/// </summary>
		public Tables.ApiErrorConfig.eSCREENID m_screenId;

		/// <summary>
		/// サーバーのエラーコード（0 は成功）
		/// </summary>
		public int m_errorCode;

		ApiCompleteCallback m_onComplete;
		ApiErrorCallback m_onError;
		WaitObject m_waitObject = new WaitObject();
		Dictionary<string, string> m_postData = new Dictionary<string, string>();

		/// <summary>
		/// G.WebApiUrl からの相対パス
		/// </summary>
		public string Url { get; protected set; }

		/// <summary>
		/// Deserialize したレスポンス。エラーで読めるレスポンスが無いときはエラーコードだけを持つ。
		/// </summary>
		public ApiResponseBase Response { get; protected internal set; }

		/// <summary>
		/// 送信前に画面IDとコールバックを設定する
		/// </summary>
		public void Initialize(Tables.ApiErrorConfig.eSCREENID screenId, ApiCompleteCallback onComplete = null, ApiErrorCallback onError = null)
		{
			m_screenId = screenId;
			m_onComplete = onComplete;
			m_onError = onError;
		}

		public abstract byte[] Serialize();

		public abstract void Deserialize(byte[] bytes);

		/// <summary>
		/// コールバック：受信データからAPIのプロパティ値を設定
		/// </summary>
		protected abstract void onSetParameter(IDictionary response);

		/// <summary>
		/// ボディと別に送るポストデータ（URL のクエリに付く）
		/// </summary>
		public void addPostData(string key, string value)
		{
			m_postData[key] = value;
		}

		internal Dictionary<string, string> PostData
		{
			get { return m_postData; }
		}

		/// <summary>
		/// 送信して、終わるまで待つコルーチン
		/// </summary>
		public IEnumerator RequestSync()
		{
			WebRequestManager.WebRequest(this);
			while (!m_waitObject.IsDone())
			{
				yield return null;
			}
		}

		public WaitObject GetWaitObject()
		{
			return m_waitObject;
		}

		/// <summary>
		/// 受信したボディを読む。onSetParameter には同じボディを辞書で渡す。
		/// </summary>
		internal void ReadResponse(byte[] bytes)
		{
			Deserialize(bytes);
			onSetParameter(MessagePack.MessagePackSerializer.Deserialize<object>(bytes) as IDictionary);
		}

		internal void Complete()
		{
			m_waitObject.Finish(false);
			if (m_onComplete != null)
			{
				m_onComplete(this);
			}
		}

		internal void Error(Tables.ApiErrorConfig.eACTION action)
		{
			m_waitObject.Finish(true);
			if (m_onError != null)
			{
				m_onError(this, action);
			}
		}
	}
}
