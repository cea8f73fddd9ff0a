/*
 * Turns a list of named child objects into a download progress display. During setup, "node0" gets
 * a left-to-right progress bar, while "text1" and "icon0" are cached as the percent label and the
 * message sprite. UpdateProgress divides nowCount by progressMax for the bar and rounds the
 * percentage up, so 1 of 3 gives 0.333 and "34%". Both update methods use these cached references,
 * so setup must have handled those names first.
 */
using UnityEngine;

/// <summary>
/// ダウンロード進捗バー用Component
/// </summary>
public class DownloadProgressBarComponent : GameObjectListComponentBase
{
	/// <summary>
	/// ダウンロードの進捗UIプログレスバー
	/// </summary>
	private UIProgressBar progressBar;

	/// <summary>
	/// ダウンロードの進捗%
	/// </summary>
	private UILabel percent;

	/// <summary>
	/// ダウンロード進捗メッセージ
	/// </summary>
	private UISprite progressMessage;

	/// <summary>
	/// ダウンロードの進捗状態表示用
	/// </summary>
	public enum eDOWNLOAD_PROGRESS : byte
	{
		CHECKING,
		DOWNLOADING,
		COMPLETE,
	}

	/// <summary>
	/// 個別の進捗データ構築
	/// </summary>
	/// <param name="obj">Object.</param>
	protected override void SetupByGameObjectData( GameObjectData obj )
	{
		base.SetupByGameObjectData( obj );

		// Names other than these three get only the base setup.
		switch( obj.name )
		{
		// 根底のノード
		case "node0":
		{
			progressBar = obj.obj.AddComponent<UIProgressBar>();
			progressBar.fillDirection = UIProgressBar.FillDirection.LeftToRight;
			// The node's own widget becomes the fill; a background is attached only when the named
			// child exists.
			progressBar.foregroundWidget = obj.obj.GetComponent<UIWidget>();
			if( obj.obj.FindChild("gage_downloadAll_bg") != null )
			{
				progressBar.backgroundWidget = obj.obj.FindChild("gage_downloadAll_bg").GetComponent<UIWidget>();
			}

		}
		break;

		// 進捗%ラベル
		case "text1":
		{
			percent = obj.obj.GetComponent<UILabel>();
		}
		break;

		// 進捗メッセージスプライト
		case "icon0":
		{
			progressMessage = obj.obj.GetComponent<UISprite>();
		}
		break;
		}
	}

	/// <summary>
	/// ゲームオブジェクトを表示状態を変更します。
	/// </summary>
	/// <param name="isActive">表示状態.</param>
	public void SetActive( bool isActive )
	{
		// Shows or hides the bar, label and message together.
		gameObject.SetActive( isActive );
	}

	/// <summary>
	/// プログレスバーを更新する
	/// </summary>
	/// <param name="nowCount">現在の進捗数.</param>
	/// <param name="progressMax">最大進捗数.</param>
	public void UpdateProgress( int nowCount, int progressMax )
	{
		// バー更新
		progressBar.value = (float)nowCount/(float)progressMax;

		// %ラベル
		percent.text = (Mathf.CeilToInt(progressBar.value*100.0f)).ToString()+"%";
	}

	/// <summary>
	/// ダウンロード進捗メッセージを更新する
	/// </summary>
	/// <param name="progress">進捗状態.</param>
	public void UpdateProgressMessage( eDOWNLOAD_PROGRESS progress )
	{
		// Sprite suffixes do not follow enum order: CHECKING uses 2 and DOWNLOADING uses 1; any
		// other value leaves the sprite as it was.
		switch( progress )
		{
			// ネットワークワン判定中
			case eDOWNLOAD_PROGRESS.CHECKING:
			{
				progressMessage.spriteName = "txt_assetHint2";
			}
			break;
				
			// アセットダウンロード中
			case eDOWNLOAD_PROGRESS.DOWNLOADING:
			{
				progressMessage.spriteName = "txt_assetHint1";
			}
			break;
				
			// 完了
			case eDOWNLOAD_PROGRESS.COMPLETE:
			{
				progressMessage.spriteName = "txt_assetHint3";
			}
			break;
		}
	}
}
