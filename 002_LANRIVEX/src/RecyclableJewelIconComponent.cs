/*
 * Keeps a light holder for a jewel icon borrowed from JewelIconPoolTask, so a list can keep many
 * holders while their icon objects go back to the pool. Initialize attaches a pooled icon on first
 * use, wires swipe and tap forwarding, shows the jewel and remembers it. DetachItemIcon saves that
 * jewel, unhooks the icon and returns it to the pool. ReplaceIcon later reattaches and redraws
 * from the saved jewel. Cursor and icon flags live on the holder, so they outlast a detach and are
 * applied again.
 */
using UnityEngine;

/// <summary>
/// JewelIconWithParamComponentを再利用するためのコンポーネント
/// </summary>
public class RecyclableJewelIconComponent : GameObjectListComponentBase
{
	JewelInfo info;

	UIDragScrollView iconDragScrollView;
	UISwipeComponent iconSwipe;

	public System.Action OnSwipePrevious;
	public System.Action OnSwipeNext;
	public System.Action<JewelInfo> OnIconClick;

	/// <summary>
	/// Both default to true and are applied to the icon on every Initialize.
	/// </summary>
	bool IsCursorEnabled = true;
	bool IsIconEnabled = true;

	public JewelIconWithParamComponent Icon { get; private set; }

	public static RecyclableJewelIconComponent GenerateIcon()
	{
		// アイコンを入れておくオブジェクトを作る
		var obj = new GameObject(
			"RecyclableJewelIcon"
		);
		ChangeLayer.Change( obj, ChangeLayer.eLAYER.GUI, false );

		var recycle = obj.AddComponent<RecyclableJewelIconComponent>();
		return recycle;
	}

	
	/// <summary>
	/// Attach処理を待つ必要があるので、Awakeではなく任意のタイミングでできるようにする
	/// </summary>
	void AttachItemIcon()
	{
		// An attached icon is kept, so repeated Initialize calls reuse it.
		if ( Icon != null )
		{
			return;
		}

		Icon = JewelIconPoolTask.GetIconObject();
		Icon.transform.SetParentAndReset( transform );
		Icon.gameObject.SetActive( true );

		// A pooled icon can already carry these components, so each one is added only when
		// missing.
		iconDragScrollView = Icon.gameObject.GetComponent<UIDragScrollView>();
		if ( iconDragScrollView == null )
		{
			iconDragScrollView = Icon.gameObject.AddComponent<UIDragScrollView>(); 
		}
		iconSwipe = Icon.gameObject.GetComponent<UISwipeComponent>();
		if ( iconSwipe == null )
		{
			iconSwipe = Icon.gameObject.AddComponent<UISwipeComponent>(); 
		}
		iconSwipe.Setup( UISwipeComponent.eMODE.HORIZONAL );
		// The forwarders check for null when a swipe happens, so handlers may be set or cleared
		// after attaching.
		iconSwipe.OnSwipePrevious = () =>
		{
			if ( OnSwipePrevious != null )
			{
				OnSwipePrevious();
			}
		};

		iconSwipe.OnSwipeNext = () =>
		{
			if ( OnSwipeNext != null )
			{
				OnSwipeNext();
			}
		};

		Icon.OnTapItemButton = ( JewelInfo info ) =>
		{
			if ( OnIconClick != null )
			{
				OnIconClick( info );
			}
		};
	}

	public void DetachItemIcon()
	{
		// Does nothing when no icon is attached, which makes repeated detaches harmless.
		if ( Icon == null || gameObject == null || G.taskScheduler == null )
		{
			return;
		}

		// 再アタッチ用に現在の情報を保存しておく
		SaveIconData();

		// The scroll view link and swipe handlers are cleared before pooling, so the returned icon
		// no longer calls into this holder.
		iconDragScrollView.scrollView = null;
		iconDragScrollView = null;
		iconSwipe.OnSwipePrevious = null;
		iconSwipe.OnSwipeNext = null;
		iconSwipe = null;

		var oldIcon = Icon;
		Icon = null;
		JewelIconPoolTask.PoolIconObject( oldIcon );
	}

	/// <summary>
	/// アイコン画像を初期化する
	/// </summary>
	public virtual void Initialize( JewelInfo info )
	{
		AttachItemIcon();

		Icon.Initialize( info );
		Icon.SetEnableCursor( IsCursorEnabled );
		Icon.SetEnableIcon( IsIconEnabled );
		
		// info mirrors the icon's current jewel, so CurrentInfo and ReplaceIcon still work after a
		// detach.
		SaveIconData();
	}

	public void ReplaceIcon()
	{
		// A holder that was never filled has no saved jewel and stays empty.
		if ( info != null )
		{
			Initialize( info );
		}
	}

	public void Refresh()
	{
		if ( Icon != null )
		{
			// Redraws from the icon's own current jewel, for example after its rank changed, and
			// leaves the saved info as it is.
			Icon.Initialize( Icon.currentInfo );
		}
	}
	
	void SaveIconData()
	{
		info = Icon.currentInfo;
	}

	/// <summary>
	/// Iconオブジェクトのpropertyに依存しないJewelInfoの取得
	/// Detach後も参照できるよう、独立した変数で保持しておく
	/// </summary>
	public JewelInfo CurrentInfo
	{
		get
		{
			// Reads the attached icon only while nothing has been saved yet.
			if ( info == null && Icon != null )
			{
				info = Icon.currentInfo;
			}
			return info;
		}
	}

	/// <summary>
	/// カーソルを未選択状態にします
	/// </summary>
	public void ClearCursor()
	{
		if ( Icon != null )
		{
			Icon.ClearCursor();
		}
	}

	public void SetEnableCursor( bool enable )
	{
		// The flag is stored first, so an icon attached later gets the same setting.
		IsCursorEnabled = enable;
		if ( Icon != null )
		{
			Icon.SetEnableCursor( IsCursorEnabled );
		}
	}

	public void SetEnableIcon( bool enable )
	{
		IsIconEnabled = enable;
		if ( Icon != null )
		{
			Icon.SetEnableIcon( IsIconEnabled );
		}
	}
}
