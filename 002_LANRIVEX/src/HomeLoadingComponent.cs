/*
 * Plays the open and close tweens of a loading panel as coroutines. During setup, children named
 * "tween0" and "tween1" are stored as the open and close tweens. Open and Close each start their
 * tween and yield once per frame until its completion callback fires, so a caller can yield on
 * either one to wait for the animation to end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>ホーム読み込み画面コンポーネント.</summary>
public class HomeLoadingComponent : GameObjectListComponentBase
{
	/// <summary>アニメーションの公開用.</summary>
	readonly Dictionary<eANIMATION, Art_UIPlayTweens> anim = new Dictionary<eANIMATION, Art_UIPlayTweens>();

	/// <summary>静的プロパティからの設定.</summary>
	/// <param name="obj">GameObjectData</param>
	protected override void SetupByGameObjectData(GameObjectData obj)
	{
		base.SetupByGameObjectData(obj);
		string name = obj.name;
		if (name != null)
		{
			// Other child names are ignored here; a second child with a tween name would make
			// Dictionary.Add throw.
			if (!(name == "tween0"))
			{
				if (name == "tween1")
				{
					anim.Add(eANIMATION.CLOSE, obj.obj.GetComponent<Art_UIPlayTweens>());
				}
			}
			else
			{
				anim.Add(eANIMATION.OPEN, obj.obj.GetComponent<Art_UIPlayTweens>());
			}
		}
	}

	/// <summary>開くアニメーション.</summary>
	/// <returns>コルーチンのポインタ.</returns>
	public IEnumerator Open()
	{
		bool waitTweenEnd = true;
		anim[eANIMATION.OPEN].Play(delegate
		{
			waitTweenEnd = false;
		});
		// The delegate clears the captured flag, so the loop runs only until Play calls back.
		while (waitTweenEnd)
		{
			yield return null;
		}
	}

	/// <summary>閉じるアニメーション.</summary>
	/// <returns>コルーチンのポインタ.</returns>
	public IEnumerator Close()
	{
		bool waitTweenEnd = true;
		anim[eANIMATION.CLOSE].Play(delegate
		{
			waitTweenEnd = false;
		});
		while (waitTweenEnd)
		{
			yield return null;
		}
	}

	/// <summary>アニメーション種別.</summary>
	public enum eANIMATION : byte
	{
		/// <summary>開くアニメーション.</summary>
		OPEN = 1,
		/// <summary>閉じるアニメーション.</summary>
		CLOSE
	}
}
