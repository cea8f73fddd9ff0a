using System.Collections;

namespace LANRIVEX.Api
{
	/// <summary>
	/// API：キャラクター全兵科一覧
	/// </summary>
	public class ApiCharacterList : ApiBase
	{
		#region フィールド
		#endregion

		#region プロパティ
		#endregion

		#region メソッド

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ApiCharacterList()
		{
			Url = "character/list";
		}

		/// <summary>
		/// API：キャラクター全兵科一覧：リクエストのシリアライズ
		/// </summary>
		/// <returns></returns>
		public override byte[] Serialize()
		{
			// Listing characters needs no parameters, so null means no body is sent.
			return null;
		}

		/// <summary>
		/// API：キャラクター全兵科一覧：レスポンスのデシリアライズ
		/// </summary>
		public override void Deserialize(byte[] bytes)
		{
			Belterio.Serialization.MsgPackSerializer tf_serializer = new Belterio.Serialization.MsgPackSerializer();
			// ApiResponse casts Response to CharacterListResponse, so the two types must stay the
			// same.
			Response = tf_serializer.Deserialize<CharacterListResponse>(bytes);
		}

		/// <summary>
		/// API：キャラクター全兵科一覧：API レスポンス
		/// </summary>
		public CharacterListResponse ApiResponse => (CharacterListResponse)Response;

		/// <summary>
		/// コールバック：受信データからAPIのプロパティ値を設定
		/// </summary>
		protected override void onSetParameter(IDictionary response)
		{
		}

		#endregion
	}
}
