using System.Collections;

namespace LANRIVEX.Api
{
	/// <summary>
	/// API：ブロック一覧
	/// </summary>
	public class ApiBlockingList : ApiBase
	{
		#region フィールド
		#endregion

		#region プロパティ
		#endregion

		#region メソッド

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ApiBlockingList()
		{
			Url = "blocking/list";
		}

		/// <summary>
		/// API：ブロック一覧：リクエストのシリアライズ
		/// </summary>
		/// <returns></returns>
		public override byte[] Serialize()
		{
			// This call has no request body, so null is returned instead of an empty MessagePack
			// map.
			return null;
		}

		/// <summary>
		/// API：ブロック一覧：レスポンスのデシリアライズ
		/// </summary>
		public override void Deserialize(byte[] bytes)
		{
			Belterio.Serialization.MsgPackSerializer tf_serializer = new Belterio.Serialization.MsgPackSerializer();
			// ApiResponse casts Response to BlockingListResponse, so the two types must stay the
			// same.
			Response = tf_serializer.Deserialize<BlockingListResponse>(bytes);
		}

		/// <summary>
		/// API：ブロック一覧：API レスポンス
		/// </summary>
		public BlockingListResponse ApiResponse => (BlockingListResponse)Response;

		/// <summary>
		/// コールバック：受信データからAPIのプロパティ値を設定
		/// </summary>
		protected override void onSetParameter(IDictionary response)
		{
		}

		#endregion
	}
}
