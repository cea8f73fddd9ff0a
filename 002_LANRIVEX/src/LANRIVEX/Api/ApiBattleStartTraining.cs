/*
 * Wraps the "battle/start_training" call. The constructor stores the request and route. Serialize
 * turns the request into MessagePack bytes. Deserialize turns the reply bytes into a
 * BattleStartTrainingResponse, which is kept in the inherited Response so ApiResponse can hand it
 * back typed.
 */
using System.Collections;

namespace LANRIVEX.Api
{
	/// <summary>
	/// API：バトル開始（訓練）
	/// </summary>
	public class ApiBattleStartTraining : ApiBase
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
		public ApiBattleStartTraining(BattleStartTrainingRequest request)
		{
			// Kept for Serialize to encode later; its master_stage_id selects the stage to start.
			Request = request;
			Url = "battle/start_training";
		}

		/// <summary>
		/// リクエスト
		/// </summary>
		public BattleStartTrainingRequest Request { get; private set; }

		/// <summary>
		/// API：バトル開始（訓練）：リクエストのシリアライズ
		/// </summary>
		/// <returns></returns>
		public override byte[] Serialize()
		{
			Belterio.Serialization.MsgPackSerializer tf_serializer = new Belterio.Serialization.MsgPackSerializer();
			// The stored request is encoded at call time, so edits made to it after construction
			// are included.
			return tf_serializer.Serialize(this.Request);
		}

		/// <summary>
		/// API：バトル開始（訓練）：レスポンスのデシリアライズ
		/// </summary>
		public override void Deserialize(byte[] bytes)
		{
			Belterio.Serialization.MsgPackSerializer tf_serializer = new Belterio.Serialization.MsgPackSerializer();
			// The reply's payload sits under the "response" key and carries the battle_start_boss
			// details.
			Response = tf_serializer.Deserialize<BattleStartTrainingResponse>(bytes);
		}

		/// <summary>
		/// API：バトル開始（訓練）：API レスポンス
		/// </summary>
		public BattleStartTrainingResponse ApiResponse => (BattleStartTrainingResponse)Response;

		/// <summary>
		/// コールバック：受信データからAPIのプロパティ値を設定
		/// </summary>
		protected override void onSetParameter(IDictionary response)
		{
		}

		#endregion
	}
}
