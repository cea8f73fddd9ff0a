/*
 * Shows one shared loading panel for many simultaneous callers, tracking each caller as one bit of
 * a 32-bit mask. Show hands out a flag from 1 to 32, and Hide clears that caller's bit. The panel
 * hides only when no bits remain, so overlapping loads keep it visible. The panel is built in
 * OnAddTask, so the static calls fall back to flag 0 while the task is absent.
 */
using UnityEngine;
using LANRIVEX.Tables;

namespace LANRIVEX.Task
{
	/// <summary>
	/// ローディングUI Task.
	/// </summary>
	public class LoadingUITask : TaskBase
	{

		/// <summary>
		/// Flag 0 is never allocated, so it doubles as "no task" and "no free bit", and Hide
		/// ignores it.
		/// </summary>
		public const byte INVALID_SHOWING_FLAG = 0;
		UIManager uiManager;
		ushort loadingPanelId;
		LoadingUIComponent loadingPanel;

		/// <summary>
		/// 管理可能なフラグ種別の「数値」
		/// </summary>
		uint showFlags;

		public LoadingUITask()
			: base(TaskType.LoadingUITask)
		{
		}

		public override void OnAddTask()
		{
			base.OnAddTask();

			uiManager = new UIManager();

			loadingPanelId = uiManager.addPanel( LoadingUIComponent.panelPath );
			loadingPanel = uiManager.getTransform( loadingPanelId ).gameObject.AddComponent<LoadingUIComponent>() ;

			//初期状態は非表示
			loadingPanel.gameObject.SetActive( false );
		}

		public override void OnInitialize()
		{
			base.OnInitialize();
		}

		public override void OnRelease()
		{
			base.OnRelease();

			uiManager.cleanUp();
		}


		/// <summary>
		/// Loadingを表示
		/// </summary>
		/// <returns>allocated flag.</returns>
		static public byte Show()
		{
			LoadingUITask loadingUITask = G.taskScheduler.GetTask(TaskType.LoadingUITask) as LoadingUITask;
			if( loadingUITask == null )
			{
				return INVALID_SHOWING_FLAG;
			}

			return loadingUITask.ShowLoadingUI();
		}

		/// <summary>
		/// Loadingを消滅
		/// </summary>
		/// <param name="flag">Loading表示させる時のフラグ</param>
		/// <returns>INVALID_SHOWING_FLAG</returns>
		static public byte Hide(byte flag)
		{
			LoadingUITask loadingUITask = G.taskScheduler.GetTask(TaskType.LoadingUITask) as LoadingUITask;
			if( loadingUITask == null || flag==INVALID_SHOWING_FLAG )
			{
				return INVALID_SHOWING_FLAG;
			}

			loadingUITask.HideLoadingUI(flag);

			return INVALID_SHOWING_FLAG;
		}


		/// <summary>
		/// Loadingを表示(実装側)
		/// </summary>
		/// <returns>割り当てられたフラグ(非アクティブにする時に必要)</returns>
		public byte ShowLoadingUI()
		{
			byte showingFlag = GetUnusedFlag();
			if (showingFlag == INVALID_SHOWING_FLAG)
			{
				TriLogger.LogError("LoadingUITask : showing flag overflow");
				return INVALID_SHOWING_FLAG;
			}

			//nextアニメなどの呼び出し側が頻繁にコールすると、1つのLoadingUIを消滅させただけで表示されなくなるので注意
			SetUsedFlag(showingFlag);

			loadingPanel.gameObject.SetActive(true);

			return showingFlag;
		}

		/// <summary>
		/// Loadingを非表示(実装側)
		/// </summary>
		/// <param name="flag">Showing flag.</param>
		public void HideLoadingUI(byte flag)
		{
			// Flag n maps to bit n-1. Hiding flag 2 when showFlags is 0b111 leaves 0b101, and the
			// panel stays visible.
			uint cleanFlag = ~( 0x01u << (flag-1));

			//指定フラグだけ抹消
			showFlags &= cleanFlag;

			//0なら終了
			if (showFlags==0)
			{
				loadingPanel.gameObject.SetActive(false);
			}
		}


		/// <summary>
		/// 未使用のindex番目のフラグを1つ見つける
		/// </summary>
		/// <returns>フラグ番号。全消費していた場合は、INVALID_SHOWING_FLAG</returns>
		byte GetUnusedFlag()
		{
			// The count of bits in a uint is 32, so at most 32 overlapping Show calls can hold a
			// flag at once.
			const byte MAX_FLAG_COUNT_PER_VALUE = sizeof(uint) * 8;

			//変数表現可能ビット数繰り返す
			for( byte i=0; i<MAX_FLAG_COUNT_PER_VALUE; i++ )
			{
				if( ((0x01u<<i) & showFlags) == 0x00 )
				{
					// The lowest clear bit wins. With showFlags 0b011, bit 2 is free and flag 3 is
					// returned.
					return (byte)(i+1);
				}
			}

			//見つからなかったので枠オーバー
			return INVALID_SHOWING_FLAG;
		}

		/// <summary>
		/// 指定したフラグを消費済みにする
		/// </summary>
		/// <param name="flag"></param>
		void SetUsedFlag(byte flag)
		{
			showFlags |= ((0x01u)<<(flag-1));
		}
	}

}
