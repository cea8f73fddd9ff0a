using LANRIVEX.Task;
using LANRIVEX.Tables;

namespace LANRIVEX.Phase
{
	/// <summary>
	/// ダミーフェーズ.
	/// </summary>
	public class DummyPhase : PhaseBase
	{
		/// <summary>
		/// 一種の演出などをスキップするフラグ.
		/// </summary>
		public static bool skipFlag = false;
		/// <summary>
		/// 初期代入用(変わらない).
		/// waitTimeが変更するこのtimeは基本変更されない.
		/// </summary>
		float waitTimeConst = 0.0f;
		/// <summary>
		/// フェーズが終了するまでの待機時間.
		/// </summary>
		float waitTime = 0.0f;


		/// <summary>
		/// 簡易ダミー作ったから初期化できるように.
		/// </summary>
		public DummyPhase(float _waitTime)
		{
			// Stored apart from waitTime so every Awake restarts the countdown from the same
			// value.
			waitTimeConst = _waitTime;
		}

		/// <summary>
		/// 初期化.
		/// </summary>
		public void Awake()
		{
			//待機時間を保存
			waitTime = waitTimeConst;
			//(ラストアタック時に演出スキップしないフラグ用)
			skipFlag = false;
		}
		/// <summary>
		/// 毎フレーム判定処理.
		/// </summary>
		public void LateUpdate()
		{
			//更新してwaitTimeかskipFlagが影響すると終わるフェーズ
			waitTime -= UnityEngine.Time.deltaTime;


			//フラグ判定.
			if (skipFlag)
			{
				// skipFlag is static and shared by all DummyPhase instances; Awake clears it, so a
				// skip set before Awake has no effect.
				waitTime = 0.0f;
			}
		}
		/// <summary>
		/// 終了チェック.
		/// </summary>
		/// <returns>終了フラグ</returns>
		public bool IsFinished()
		{
			//タイムが経過していたら終了
			if (waitTime <= 0.0f)
			{
				return true;
			}
			return false;
		}
	}
}
