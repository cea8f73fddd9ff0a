/*
 * Exposes the path of a generic loading panel prefab, and loads that prefab from Resources each
 * time loadingUIPrefab is read.
 */
using UnityEngine;

/// <summary>ロード画面のコンポーネント.</summary>
public class LoadingUIComponent : GameObjectListComponentBase
{
	/// <summary>Prefabパス.</summary>
	public static string panelPath = "UI/Common/Component/pre_Pnl_genericLoading";

	/// <summary>ロード画面Prefab公開用.</summary>
	public static GameObject loadingUIPrefab
	{
		get
		{
			return Resources.Load("UI/Common/Component/pre_Pnl_genericLoading") as GameObject;
		}
	}
}
