using UnityEngine;

//Delegate変数
public delegate void OnChangeTarget(byte localNpcID);

//通常バトル時のMissionButtonで使用するクリックイベント受け取りオブジェクト
public class PartsButtonComponent : MonoBehaviour
{
	//デリゲート
	public OnChangeTarget	Delegate;

	//防衛対象を管理するインデックス
	public byte				LocalNpcID;

	//インスタンス生成
	void Awake()
	{
		//パラメータ初期化
		LocalNpcID = 0;
		// Reset in Awake, so values must be assigned after the object is created.
		Delegate = null;
	}

	//更新
	public void Update()
	{

	}

	//クリックイベントのコールバック
	public void onClickEvent()
	{
		//デリゲートチェック
		if(Delegate == null) return;

		//デリゲート
		this.Delegate(LocalNpcID);
	}

}
