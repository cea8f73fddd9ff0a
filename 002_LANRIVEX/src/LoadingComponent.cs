/*
 * Runs a loading screen made of open and close tweens, a tips label, a decoration root, a stage
 * progress display and a collision object. Setup maps named children to these fields. Open turns
 * the collision object on before its tween, and Close turns it off only after its tween ends, so
 * it stays active for the whole time the screen is up. UpdateTips only changes the text.
 * ShowLoadingItems and ShowAndSetupProgress control visibility on their own.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Loading処理コンポーネント.</summary>
public class LoadingComponent : GameObjectListComponentBase
{
	/// <summary>アニメーション種別.</summary>
	public enum eANIMATION : byte
	{
		/// <summary>開くアニメーション.</summary>
		OPEN = 1,
		/// <summary>閉じるアニメーション.</summary>
		CLOSE
	}

	/// <summary>アニメーションの公開用.</summary>
	readonly Dictionary<eANIMATION, Art_UIPlayTweens> animations = new Dictionary<eANIMATION, Art_UIPlayTweens>();

	/// <summary>Tips表示テキスト公開用.</summary>
	UILabel tips;

	/// <summary>Tips表示コンテナ公開用.</summary>
	GameObject tipsRoot;

	/// <summary>砂草表示コンテナ公開用.</summary>
	GameObject sandGrassRoot;

	/// <summary>足跡表示コンポーネント公開用.</summary>
	StageProgressComponent stageProgress;

	/// <summary>UI衝突判定コンポーネント公開用.</summary>
	GameObject uiCollision;

	/// <summary>静的プロパティからの設定.</summary>
	/// <param name="obj">GameObjectData.</param>
	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		string name = obj.name;
		if (name != null)
		{
			if (!(name == "text0"))
			{
				if (name == "tween0")
				{
					animations.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
				}
				else if (name == "tween1")
				{
					animations.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
				}
				else if (name == "node0")
				{
					sandGrassRoot = obj.obj;
				}
				else if (name == "node1")
				{
					tipsRoot = obj.obj;
				}
				else if (name == "node2")
				{
					// The old children are removed first, so only the progress component made here
					// remains under this node.
					obj.obj.DestroyAllChildren();
					stageProgress = StageProgressComponent.MakeProgressComponent(obj.obj.transform);
				}
				else if (name == "collision")
				{
					uiCollision = obj.obj;
				}
			}
			else
			{
				tips = obj.obj.GetComponent<UILabel>();
			}
		}
	}

	/// <summary>開くアニメーション.</summary>
	/// <returns>コルーチン用.</returns>
	public IEnumerator Open()
	{
		bool waitTweenEnd = true;
		// The collision object is turned on before the tween starts and stays on until Close has
		// finished.
		uiCollision.SetActive(true);
		animations[eANIMATION.OPEN].Play(delegate
		{
			waitTweenEnd = false;
		});
		// The completion delegate clears the captured flag, and this coroutine ends on the first
		// frame after that.
		while (waitTweenEnd)
		{
			yield return null;
		}
	}

	/// <summary>閉じるアニメーション.</summary>
	/// <returns>コルーチン用.</returns>
	public IEnumerator Close()
	{
		bool waitTweenEnd = true;
		animations[eANIMATION.CLOSE].Play(delegate
		{
			waitTweenEnd = false;
		});
		while (waitTweenEnd)
		{
			yield return null;
		}
		// This runs only after the close tween's callback, so the collision object stays active
		// through the whole closing animation.
		uiCollision.SetActive(false);
	}

	/// <summary>Tipsを更新する(表示はしない).</summary>
	/// <param name="newTips">アップデート後のTips.</param>
	public void UpdateTips(string newTips)
	{
		tips.text = newTips;
	}

	/// <summary>InstantQuestボードの表示、初期化.</summary>
	/// <param name="isShow">表示か非表示.</param>
	/// <param name="nowStageId">ロード先StageID.</param>
	public void ShowAndSetupProgress(bool isShow, ushort nowStageId)
	{
		LANRIVEX.Tables.StageData stageData = LANRIVEX.Tables.StageData.Get(nowStageId);
		// Progress is shown only when it is requested and the stage table has an entry for the id.
		// For example, isShow true with the tutorial master stage id still ends false, so the
		// object is hidden and ShowAndSetup is skipped.
		bool showProgress = isShow && !stageData.IsNull;
		if (nowStageId == Constants.TUTORIAL_MASTER_STAGE_ID)
		{
			showProgress = false;
		}
		stageProgress.gameObject.SetActive(showProgress);
		if (showProgress)
		{
			// Passes every stage in the current stage's group, together with the current stage
			// itself.
			stageProgress.ShowAndSetup(LANRIVEX.Tables.StageData.GetGroupStages(stageData), stageData);
		}
	}

	/// <summary>砂草、Tipsの表示、非表示.</summary>
	/// <param name="isShow">表示か非表示.</param>
	public void ShowLoadingItems(bool isShow)
	{
		// The label component and both containers all follow the same flag.
		tips.enabled = isShow;
		sandGrassRoot.SetActive(isShow);
		tipsRoot.SetActive(isShow);
	}
}
