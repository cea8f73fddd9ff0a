/*
 * Wraps the "debug/battle_start" call. The request picks a master_stage_id and a group_id, and
 * Serialize encodes both with MessagePack. Deserialize decodes the reply into a
 * DebugBattleStartResponse carrying battle_start_info. It is stored in the inherited Response for
 * ApiResponse.
 */
using System.Collections;

namespace LANRIVEX.Api
{
	/// <summary>
	/// API：デバッグバトルスタート
	/// </summary>
	public class ApiDebugBattleStart : ApiBase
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
		public ApiDebugBattleStart(DebugBattleStartRequest request)
		{
			// Both ids are ints read at serialize time; neither is validated here.
			Request = request;
			Url = "debug/battle_start";
		}

		/// <summary>
		/// リクエスト
		/// </summary>
		public DebugBattleStartRequest Request { get; private set; }

		/// <summary>
		/// API：デバッグバトルスタート：リクエストのシリアライズ
		/// </summary>
		/// <returns></returns>
		public override byte[] Serialize()
		{
			Belterio.Serialization.MsgPackSerializer tf_serializer = new Belterio.Serialization.MsgPackSerializer();
			// Encodes "master_stage_id" and "group_id" in one message.
			return tf_serializer.Serialize(this.Request);
		}

		/// <summary>
		/// API：デバッグバトルスタート：レスポンスのデシリアライズ
		/// </summary>
		public override void Deserialize(byte[] bytes)
		{
			Belterio.Serialization.MsgPackSerializer tf_serializer = new Belterio.Serialization.MsgPackSerializer();
			// The battle setup arrives at Value.BattleStartInfo, under the same key the roulette
			// battle reply uses.
			Response = tf_serializer.Deserialize<DebugBattleStartResponse>(bytes);
		}

		/// <summary>
		/// API：デバッグバトルスタート：API レスポンス
		/// </summary>
		public DebugBattleStartResponse ApiResponse => (DebugBattleStartResponse)Response;

		/// <summary>
		/// コールバック：受信データからAPIのプロパティ値を設定
		/// </summary>
		protected override void onSetParameter(IDictionary response)
		{
		}

		#endregion
	}
}
