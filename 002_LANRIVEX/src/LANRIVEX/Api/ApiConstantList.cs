using System.Collections;

namespace LANRIVEX.Api
{
	/// <summary>
	/// API：各種サーバー情報
	/// </summary>
	public class ApiConstantList : ApiBase
	{
		#region フィールド
		#endregion

		#region プロパティ
		#endregion

		#region メソッド

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ApiConstantList()
		{
			Url = "constant/list";
		}

		/// <summary>
		/// API：各種サーバー情報：リクエストのシリアライズ
		/// </summary>
		/// <returns></returns>
		public override byte[] Serialize()
		{
			// Fetching the constants takes no parameters, so null means no body is sent.
			return null;
		}

		/// <summary>
		/// API：各種サーバー情報：レスポンスのデシリアライズ
		/// </summary>
		public override void Deserialize(byte[] bytes)
		{
			Belterio.Serialization.MsgPackSerializer tf_serializer = new Belterio.Serialization.MsgPackSerializer();
			// The reply holds separate string and integer constant lists, and ApiResponse casts
			// Response to this type.
			Response = tf_serializer.Deserialize<ConstantListResponse>(bytes);
		}

		/// <summary>
		/// API：各種サーバー情報：API レスポンス
		/// </summary>
		public ConstantListResponse ApiResponse => (ConstantListResponse)Response;

		/// <summary>
		/// コールバック：受信データからAPIのプロパティ値を設定
		/// </summary>
		protected override void onSetParameter(IDictionary response)
		{
		}

		#endregion
	}
}
