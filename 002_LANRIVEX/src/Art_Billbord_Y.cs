/*
 * Each frame, sets this transform's uniform scale and, while a target object is set, turns the
 * transform to face it, with world up as the up axis and a small extra pitch added afterwards.
 * With ExecuteInEditMode it also runs in the editor.
 */
using UnityEngine;

[AddComponentMenu("Transform/Art_Billbord_Y")]
[ExecuteInEditMode]
public class Art_Billbord_Y : MonoBehaviour
{
	/// <summary>
	/// カメラが付いているオブジェクト
	/// </summary>
	public GameObject targetObject;
	/// <summary>
	/// オフセット
	/// </summary>
	public float offset;
	
	/// <summary>
	/// 逆回転
	/// </summary>
    public bool invRotate;
	
	/// <summary>
	/// 回転してしまうのを防ぐための変数
	/// </summary>
	public float rollPower = 0.5f;
	
	/// <summary>
	/// キャラクターの大きさを変えたい場合に使用する用
	/// </summary>
	public float charactorSize = 1.0f;
	
	/// <summary>
	/// 自分自身
	/// </summary>
	private Transform mTrans;
	
    //==============================================================
    // MonoBehavior: Initializer
    //--------------------------------------------------------------
	void Start ()
	{
		// Caches the own transform; Update does nothing until this is set.
		if(mTrans == null) {
			mTrans = transform;
		}
	}
	//====================================================
	// MonoBehavior: Update
	//----------------------------------------------------
	void Update ()
	{
		
		if(mTrans!=null){
			Vector3 scale;
			// The scale is rewritten every frame, so any scale set elsewhere is overridden by
			// charactorSize. For example, 2.0 gives (2, 2, 2).
			scale.x = charactorSize;
			scale.y = charactorSize;
			scale.z = charactorSize;
			mTrans.localScale = scale;
		
			if(targetObject != null) {
				/// カメラのいる方向へ回転
            	Vector3 tv;
	            tv.x = 0;
				tv.y = 1;
				tv.z = 0; 
				// LookAt points the local +Z axis at the target, with world Y as up.
				mTrans.LookAt (targetObject.transform, tv);
                /// カメラの固定と回転を固定させない
                scale = mTrans.transform.localEulerAngles;
                // LookAt rebuilds the whole rotation each frame, so this pitch does not build up
                // over frames. With rollPower 0.5 the object always sits 0.5 degrees further
                // around its local X axis than a pure LookAt.
                scale.x = mTrans.transform.localEulerAngles.x + rollPower;
                scale.y = mTrans.transform.localEulerAngles.y;
                scale.z = mTrans.transform.localEulerAngles.z;
                mTrans.transform.localEulerAngles = scale;
			}
		}
	}
}
