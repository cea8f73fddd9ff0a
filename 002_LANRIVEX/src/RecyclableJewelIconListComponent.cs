/*
 * Drives a fixed number of recyclable jewel icon holders that display a changing list of jewels.
 * Setup clears the root and starts a coroutine that creates the holders in batches over several
 * frames, then calls onComplete. UpdateItemList shows the first jewels and hides the unused
 * holders. Other methods find holders by jewel to redraw or hide them. OnPreOpen and OnRelease
 * reattach and return the pooled icon objects. Two static helpers size and center a grid inside a
 * scroll view rectangle.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// RecyclableJewelIconComponentをリスト表示する場合は、
/// このコンポーネントを通して、表示を更新する事
/// </summary>
public class RecyclableJewelIconListComponent : GameObjectListComponentBase
{
	/// <summary>
	/// Entry n shows the n-th jewel passed to UpdateItemList. After creation finishes, the list
	/// holds DisplayIconMax entries.
	/// </summary>
	List<RecyclableJewelIconComponent> iconList;

	Transform iconRoot;
	int DisplayIconMax;
	int currentInfoCount;
	Func<RecyclableJewelIconComponent> IconGenerateFunction;
	public Action<JewelInfo> OnIconClick;

	/// <summary>
	/// 一度に生成するアイコンの数（多すぎるとFPSが落ちて、カクカクになるので注意）
	/// </summary>
	int onceMakeIconCount = 10;


	public List<RecyclableJewelIconComponent> IconList
	{
		get
		{
			return iconList;
		}
	}

	/// <summary>
	/// 現在生成されているIconの数
	/// </summary>
	public int ViewedItemCount
	{
		get
		{
			return iconList.Count;
		}
	}


	/// <summary>
	/// 最大表示数分のアイコンを生成
	/// </summary>
	public void Setup( Transform iconRoot, Func<RecyclableJewelIconComponent> iconGenerateFunction, int count, Action onComplete )
	{
		// Existing children are removed first, so holders from an earlier Setup do not remain next
		// to the new ones.
		iconRoot.gameObject.DestroyAllChildren();

		this.iconRoot = iconRoot;
		this.IconGenerateFunction = iconGenerateFunction;

		DisplayIconMax = count;

		// リストを生成する
		iconList = new List<RecyclableJewelIconComponent>( DisplayIconMax );

		// The coroutine is started on G.dataloadManager, so it is tied to that object instead of
		// this component.
		G.dataloadManager.StartCoroutine( MakeItemListIcons( onComplete ) );
	}

	IEnumerator MakeItemListIcons( Action onComplete )
	{
		// Creates onceMakeIconCount holders per frame. For example, with 25 holders frames create
		// 10, 10 and 5, and onComplete runs after the third yield. A count of 0 calls onComplete
		// without creating anything.
		int makeCount = DisplayIconMax;

		// 空のアイコンを最大表示数分生成しておく
		while ( makeCount != 0 )
		{
			int createCount = onceMakeIconCount;
			while ( createCount != 0 && makeCount != 0 )
			{
				var iconObject = IconGenerateFunction();
				iconObject.transform.SetParentAndReset( iconRoot );
				// Holders start hidden until UpdateItemList gives them a jewel.
				iconObject.gameObject.SetActive( false );

				iconList.Add( iconObject );

				createCount--;
				makeCount--;
			}
			yield return null;
		}

		if ( onComplete != null )
		{
			onComplete();
		}
	}


	/// <summary>
	/// 表示内容を更新する
	/// </summary>
	public void UpdateItemList( List<JewelInfo> infos )
	{
		// The root is hidden while the holders are refilled and shown again afterwards.
		iconRoot.gameObject.SetActive( false );

		UpdateItemListIcons( infos );

		iconRoot.gameObject.SetActive( true );
	}

	void UpdateItemListIcons( List<JewelInfo> infos )
	{
		// Stored for SetActiveIcons, which keeps holders from this index onward hidden.
		currentInfoCount = infos.Count;
		// Indexes iconList up to DisplayIconMax, so this must run after creation finishes. For
		// example, with 20 holders, 25 jewels drop the last 5, and 12 jewels hide holders 12 to
		// 19.
		for ( int n = 0; n < DisplayIconMax; n++ )
		{
			// 表示対象がない場合は、non-activeで無視
			iconList[n].gameObject.SetActive( ( n < infos.Count ) );

			if ( n < infos.Count )
			{
				iconList[n].Initialize( infos[n] );
			}
		}
	}
	
	/// <summary>
	/// カーソルを未選択状態に
	/// </summary>
	public void ClearCursor()
	{
		for ( int a = 0; a < iconList.Count; ++a )
		{
			iconList[a].ClearCursor();
		}
	}

	/// <summary>
	/// 指定したアイコンだけ更新する
	/// </summary>
	public void UpdateIcon( JewelInfo jewel )
	{
		var target = iconList.Find
			( ( RecyclableJewelIconComponent icon ) =>
				  icon.CurrentInfo != null && icon.CurrentInfo.Id == jewel.Id
			);

		if ( target != null )
		{
			target.Initialize( jewel );
		}
	}

	/// <summary>
	/// イベントなどを使用して、条件を明示する事を想定した定義
	/// Func内部で非同期処理などを持つと、タイミングがずれて表示バグがあるので注意する事
	/// </summary>
	public void SetActiveIcons( Func<JewelInfo, bool> isActive )
	{
		for ( int a = 0; a < iconList.Count; ++a )
		{
			// Holders beyond the last UpdateItemList count are hidden without calling isActive.
			// isActive runs once for each filled holder.
			if ( a < currentInfoCount && iconList[a].CurrentInfo != null )
			{
				iconList[a].gameObject.SetActive( isActive( iconList[a].CurrentInfo ) );
			}
			else
			{
				iconList[a].gameObject.SetActive( false );
			}
		}
	}

	/// <summary>
	/// 指定したアイテムのアイコンを更新する
	/// 部分ソート用にRankだけ変えた時とか
	/// </summary>
	public void RefreshItemIcon( JewelInfo info )
	{
		if ( info == null )
		{
			return;
		}

		var target = iconList.Find
		(
			icon => icon.Icon != null && icon.CurrentInfo == info
		);

		if ( target != null )
		{
			target.Refresh();
		}
	}

	/// <summary>
	/// リストUI表示前の事前処理
	/// </summary>
	public void OnPreOpen()
	{
		// Iconの再アタッチ / リソース配置を行う
		for ( int a = 0; a < iconList.Count; ++a )
		{
			// Holders with a saved jewel take an icon from the pool again and redraw it. Holders
			// that were never filled are skipped.
			iconList[a].ReplaceIcon();
		}
	}

	/// <summary>
	/// リストUI解放時の事前処理
	/// </summary>
	public void OnRelease()
	{
		// アイコンを外してプールへ返却する
		for ( int a = 0; a < iconList.Count; ++a )
		{
			// Each holder saves its jewel before giving its icon back, so OnPreOpen can restore
			// the display later.
			iconList[a].DetachItemIcon();
		}
	}

	/// <summary>
	/// uiGridを使ったオブジェクト群で、ScrollViewの矩形内に表示される個数を計算する
	/// </summary>
	public static int CalcGridInItemCount( UIGrid listGrid, UIWidget rectWidget )
	{
		int cellCountInLine = listGrid.maxPerLine;

		// ここを正しく設定できていないと、リストを開いたときに使用するアイコンの個数が変わる
		int cellCountInColumn = (int)( rectWidget.height / listGrid.cellHeight );

		// For example, maxPerLine 4, height 500 and cellHeight 120 give 4 whole rows, so 16 cells.
		// A maxPerLine of 0 gives 0.
		return cellCountInColumn * cellCountInLine;
	}

	/// <summary>
	/// リストの真ん中に位置する為のPosition
	/// ScrollView矩形の高さを、grid高さ
	/// </summary>
	public static Vector3 CalcGridCenterPositionForVertical( UIGrid listGrid, UIWidget rectWidget )
	{
		int cellCountInColumn = (int)( rectWidget.height / listGrid.cellHeight );

		float gridHeight = listGrid.cellHeight * cellCountInColumn;

		var localPosition = listGrid.transform.localPosition;
		// The grid moves down by half the leftover height. With height 500 and cellHeight 120, 4
		// rows span 480, so y becomes -10. x and z are kept.
		localPosition.y = ( rectWidget.height - gridHeight ) * -0.5f;

		return localPosition;
	}
}
