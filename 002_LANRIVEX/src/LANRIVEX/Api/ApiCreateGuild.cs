/*
 * Drives "guild/create". The constructor keeps a request holding the new guild's name, and
 * Serialize encodes it with MessagePack. Deserialize decodes the reply into a CreateGuildResponse
 * whose payload returns the created guild. It is stored in the inherited Response, where
 * ApiResponse exposes it typed.
 */
using System.Collections;

namespace LANRIVEX.Api
{
	/// <summary>
	/// API：ギルド生成
	/// </summary>
	public class ApiCreateGuild : ApiBase
	{
		#region フィールド
		#endregion

		#region プロパティ
		#endregion

		#region メソッド

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="request">リクエストデータ</param>
		public ApiCreateGuild(CreateGuildRequest request)
		{
			// The name string is passed through unchecked; null or empty values reach the
			// serializer as they are.
			Request = request;
			Url = "guild/create";
		}

		/// <summary>
		/// リクエスト
		/// </summary>
		public CreateGuildRequest Request { get; private set; }

		/// <summary>
		/// API：ギルド生成：リクエストのシリアライズ
		/// </summary>
		/// <returns></returns>
		public override byte[] Serialize()
		{
			Belterio.Serialization.MsgPackSerializer tf_serializer = new Belterio.Serialization.MsgPackSerializer();
			// Encodes the request as a map with the single "name" entry.
			return tf_serializer.Serialize(this.Request);
		}

		/// <summary>
		/// API：ギルド生成：レスポンスのデシリアライズ
		/// </summary>
		public override void Deserialize(byte[] bytes)
		{
			Belterio.Serialization.MsgPackSerializer tf_serializer = new Belterio.Serialization.MsgPackSerializer();
			// The created Guild is found at Value.Guild in the reply.
			Response = tf_serializer.Deserialize<CreateGuildResponse>(bytes);
		}

		/// <summary>
		/// API：ギルド生成：API レスポンス
		/// </summary>
		public CreateGuildResponse ApiResponse => (CreateGuildResponse)Response;

		/// <summary>
		/// コールバック：受信データからAPIのプロパティ値を設定
		/// </summary>
		protected override void onSetParameter(IDictionary response)
		{
		}

		#endregion
	}
}
