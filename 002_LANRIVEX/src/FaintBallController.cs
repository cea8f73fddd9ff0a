/*
 * Keeps a pool of thirty faint-ball effect objects and scatters inactive ones from a start point
 * toward a target in batches of up to ten. Each batch is laid out on a fixed ten-slot grid with
 * random jitter. MakeFaintBalls must run first: it builds the pool under one root object, the grid
 * offsets and the index list that DropBalls shuffles. The clearance calls send every active ball
 * to a point beside a unit's head, then a coroutine hosted on G.dataloadManager waits frame by
 * frame until none is active. For the boss it then passes the tired ratio and a heavy-faint flag
 * to G.g_stageTask.m_enemies.UpdateBossTired.
 */
using UnityEngine;
using LANRIVEX.Task;
using System.Collections;
using System.Collections.Generic;
using System;

using Object = UnityEngine.Object;
using LANRIVEX.Units;
public class FaintBallController {

	/// <summary>
	/// Parent of every ball holder, so destroying it in OnRelease removes the whole pool.
	/// </summary>
	private GameObject faintBallRoot;

	/// <summary>
	/// Fixed pool filled once by MakeFaintBalls; DropBalls treats a ball as free whenever its
	/// IsActive is false.
	/// </summary>
	private List<FaintBallComponent> balls = new List<FaintBallComponent> ();

	/// <summary>
	/// Largest batch one DropBalls call sends, and also the number of grid slots in offsets and
	/// randomIndexList.
	/// </summary>
	private static readonly byte LineFaintBallMax = 10;
	/// <summary>
	/// Pool size of 10 * 3 = 30, so up to three full batches can be out at once.
	/// </summary>
	private static readonly byte FaintBallMax = (byte)(LineFaintBallMax * 3);

	private static readonly string faintBallPath = "System/faintBall";

	private static readonly float BallSize = 0.5f;
	/// <summary>
	/// 0.25, used as the grid's row step and as the base of the jitter range in DropBalls.
	/// </summary>
	private static readonly float BallSizeHalf = BallSize * 0.5f;

	/// <summary>
	/// Ten grid positions in the drop's local frame, where +z points toward the target; filled by
	/// MakeBallTargetPositions.
	/// </summary>
	private List<Vector3> offsets = new List<Vector3> (LineFaintBallMax);

	/// <summary>
	/// Added to a unit's head position to get the point the balls are gathered to on clearance.
	/// </summary>
	private static readonly Vector3 FaintIconOffset = new Vector3 (-1.2f, -0.7f, 0.0f);

	/// <summary>
	/// Permutation of 0..9 that maps batch order to grid slot. It persists between calls, so each
	/// DropBalls reshuffles the previous order.
	/// </summary>
	private int[] randomIndexList = new int[LineFaintBallMax];

	/// <summary>
	/// Active-ball count at or above which the boss clearance reports a heavy faint.
	/// </summary>
	private static readonly byte HeavyBlowBallCount = 10;

	#region public method

	public void MakeFaintBalls () {
		GameMainObject gmo = GameMainObject.GetInstance ();
		this.faintBallRoot = new GameObject ("FaintBalls");
		this.faintBallRoot.transform.SetParentAndReset (gmo.transform);

		Transform root = this.faintBallRoot.transform;

		// Without the prefab nothing is built and balls stays empty, so later calls have nothing
		// to act on.
		GameObject model = (GameObject)Resources.Load (faintBallPath);
		if (model == null) {
			return;
		}
			
		// Each ball gets its own holder, named faintball00 to faintball29, and its own copy of the
		// effect prefab.
		for (var i = 0; i < FaintBallMax; ++i) {
			// オブジェクト生成
			GameObject ballRoot = new GameObject ("faintball" + i.ToString ("00"));
			ballRoot.transform.SetParentAndReset (root);
			// コンポーネント追加
			FaintBallComponent ballComponent = ballRoot.AddComponent<FaintBallComponent> ();
			// エフェクトモデルを読み込んで設定
			GameObject effect = Object.Instantiate<GameObject> (model);
			ballComponent.SetEffectObject (effect);

			this.balls.Add (ballComponent);
		}
		// The grid and the index list are only set up here, so DropBalls relies on MakeFaintBalls
		// having completed.
		MakeBallTargetPositions ();

		// Identity start for the permutation that DropBalls shuffles in place.
		for (int i = 0; i < LineFaintBallMax; ++i) {
			randomIndexList [i] = i;
		}
	}
		

	public void OnRelease () {
		Object.Destroy (faintBallRoot);
	}

	public void DropBalls (Vector3 startPosition, Vector3 targetPosition, byte ballCount) {
		// A request for zero drops nothing, and larger requests are clamped to 10 because only ten
		// grid slots exist.
		if (ballCount == 0) {
			return;
		}
		if (LineFaintBallMax < ballCount) {
			ballCount = LineFaintBallMax;
		}

		// シャッフル
		for (int i = 0; i < LineFaintBallMax - 1; ++i) {
			// The int overload of Random.Range excludes its max, so j runs from i + 1 to 9 and
			// each slot swaps with a strictly later one.
			int j = UnityEngine.Random.Range (i + 1, LineFaintBallMax);
			int temp = randomIndexList [i];
			randomIndexList [i] = randomIndexList [j];
			randomIndexList [j] = temp;
		}

		// The heading is flattened to the ground plane, and its length before normalizing becomes
		// the forward distance; start (0,0,0) and target (3,2,4) give direction (3,0,4) and
		// targetOffset (0,0,5).
		Vector3 direction = targetPosition - startPosition;
		direction.y = 0.0f;
		Vector3 targetOffset = new Vector3 (0.0f, 0.0f, direction.magnitude);
		direction.Normalize ();
		// Turns the local grid so its +z axis runs along the flattened start-to-target heading.
		Quaternion rotation = Quaternion.LookRotation (direction);

		// ボールをばら撒く範囲
		float area = BallSizeHalf - 0.1f;
		// Jitter stays within ±(0.25 - 0.1) = ±0.15 per axis, so a ball stays near its slot.
		// batchIndex counts the balls sent and picks their grid slots.
		int batchIndex = 0;
		float delay = 0.0f;
		// Only inactive balls are used, so if fewer than ballCount are free the batch is simply
		// smaller.
		foreach (FaintBallComponent ball in balls) {
			if (!ball.IsActive) {
				// ランダムな位置を生成
				Vector3 randomPosition = new Vector3 (
					UnityEngine.Random.Range (-area, area),
					0.0f,
					UnityEngine.Random.Range (-area, area));

				// Slot, jitter and forward distance are summed in the local frame and then
				// rotated. batchIndex stays below ballCount (at most 10), so randomIndexList is
				// never overrun.
				Vector3 endOffset = rotation * (offsets [randomIndexList [batchIndex]] + randomPosition + targetOffset);
				// Start delays grow by 0.05 per ball, so a batch of 4 starts at 0, 0.05, 0.10 and
				// 0.15.
				ball.Drop (startPosition, endOffset, delay);
				++batchIndex;
				delay += 0.05f;  // 開始を遅らせる

				if (ballCount <= batchIndex) {
					break;
				}
			}
		}
	}
		
	/// <summary>
	/// ドロップ中のボールが在るか判定
	/// </summary>
	/// <returns><c>true</c>, if available balls was dropeded, <c>false</c> otherwise.</returns>
	public bool IsDropedBall () {
		return this.balls.Exists ((FaintBallComponent item) => {
			return item.IsActive;
		});
	}

	// ボス撃破
	public void ClearanceBallForBoss () {
		// Needs a boss stage with the main target still in m_units; otherwise nothing happens.
		if (!G.g_stageTask.IsBoss || !G.g_stageTask.m_units.ContainsKey (G.g_stageTask.m_mainTarget)) {
			return;
		}

		UnitModel unitModel = G.g_stageTask.m_units [G.g_stageTask.m_mainTarget];
		// The gather point and the tired ratio are read at call time, and the coroutine uses those
		// captured values.
		Vector3 position = unitModel.GetNodeTransform (eMODELNODES.HEAD).position + FaintIconOffset;
		float leftTiredRatio = unitModel.Param.LeftTiredRatio ();

		// This class is not a MonoBehaviour, so the coroutine is started on G.dataloadManager.
		G.dataloadManager.StartCoroutine (ClearanceBallAction (position, leftTiredRatio));
	}

	private IEnumerator ClearanceBallAction (Vector3 targetPosition, float leftTiredRatio) {
		// The check is on how many balls are active, not on the pool size (30).
		bool isHeavyFaint = this.balls.FindAll ((FaintBallComponent item) => item.IsActive).Count >= HeavyBlowBallCount;
		// The heavy flag is taken before clearance is issued: 12 active balls give true, 9 give
		// false.
		ClearanceBall (targetPosition);

		bool isActiveClearanceAction = true;

		// Polls once per frame, and yields at least one frame even when no ball is active.
		while (isActiveClearanceAction) {
			isActiveClearanceAction = false;

			foreach (FaintBallComponent ball in this.balls) {
				if (ball.IsActive) {
					isActiveClearanceAction = true;
					break;
				}
			}

			yield return null;
		}


		// Reports only after every ball has gone inactive, using the ratio captured at the start.
		G.g_stageTask.m_enemies.UpdateBossTired (leftTiredRatio, isHeavyFaint);
	}

	public void ClearanceBall (Vector3 targetPosition) {
		foreach (FaintBallComponent item in this.balls) {
			// Only active balls are redirected, and idle pool entries are left alone.
			if (item.IsActive) {
				item.Clearance (targetPosition);
			}
		}
	}

	// 自然消滅
	public void EvaporateBall () {
		foreach (FaintBallComponent item in this.balls) {
			if (item.IsActive) {
				item.Evaporate ();
			}
		}
	}

	// アリーナでの撃破処理
	public void ClearanceBallForArena (byte target) {
		// Arena counterpart: the target is the given unit id, which must be in m_units on an arena
		// stage.
		if (!G.g_stageTask.IsArena || !G.g_stageTask.m_units.ContainsKey(target)) {
			return;
		}

		Transform TargetNode = G.g_stageTask.m_units [target].GetNodeTransform (eMODELNODES.HEAD);
		Vector3 position = TargetNode.position + FaintIconOffset;
		float leftTiredRatio = G.g_stageTask.m_units [target].Param.LeftTiredRatio();

		G.dataloadManager.StartCoroutine (ClearanceBallActionForArena (position, leftTiredRatio));
	}

	private IEnumerator ClearanceBallActionForArena (Vector3 targetPosition, float leftTiredRatio) {
		// Same wait-until-idle loop as the boss version, but nothing is reported when it ends.
		ClearanceBall (targetPosition);

		bool isActiveClearanceAction = true;

		while (isActiveClearanceAction) {
			isActiveClearanceAction = false;

			foreach (FaintBallComponent ball in this.balls) {
				if (ball.IsActive) {
					isActiveClearanceAction = true;
					break;
				}
			}

			yield return null;
		}
	}
	#endregion


	#region private method

	/// <summary>
	/// ランダムなボール目標位置作成
	/// </summary>
	private void MakeBallTargetPositions () {
		// 初期位置はz座標には影響無いので計算しない
		// 設置する位置に疎密を付けるため、rangeを大きく設定している
		// ball sizeは100x100で作られているので各スケールの半分の値
		float rangeZ = BallSizeHalf;
		// 最初のズレは左右の中心のみズラせば良い
		float firstX = -BallSize;
		// 2列目のみズラせば良いので幅のみ保持
		float secondX = BallSize;
		float rangeSecondX = secondX * 0.5f;
		// 3列目もズラせば良いので幅のみ保持
		float thirdX = BallSize * 3.0f;
		float rangeThirdX = thirdX * 0.5f;

		// Five rows at z = -0.5, -0.25, 0, 0.25 and 0.5, each adding two slots, so offsets ends
		// with exactly ten entries to match LineFaintBallMax.
		for (int i = 0; i < 5; ++i) {
			float z = i * rangeZ + firstX;

			// 2列生成
			if ((i & 1) == 0) {
				for (int j = 0; j < 2; ++j) {
					// Even rows put x at 0 * 0.5 - 0.25 = -0.25 and 1 * 0.5 - 0.25 = 0.25.
					Vector3 position = new Vector3 (j * secondX - rangeSecondX, 0.0f, z);
					offsets.Add (position);
				}
			}
			// 3列生成
			else {
				for (int j = 0; j < 2; ++j) {
					// Odd rows spread wider, at 0 * 1.5 - 0.75 = -0.75 and 1 * 1.5 - 0.75 = 0.75.
					Vector3 position = new Vector3 (j * thirdX - rangeThirdX, 0.0f, z);
					offsets.Add (position);
				}
			}
		}
	}
	#endregion
}
