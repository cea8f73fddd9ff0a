/*
 * Builds AnimationClip objects in code from linear AnimationCurves that drive a Transform's
 * localPosition, localRotation or localScale. Curves use path "" so the clip animates the object
 * it is played on, except in the relativePath overloads. Each curve has a first key at delayTime
 * (or 0) and a second key at time costTime, so costTime is the end time on the clip's timeline
 * rather than a duration. The position and rotation builders create two temporary GameObjects only
 * so Transform can compute a rotation, and destroy them before returning.
 */
using UnityEngine;


/// <summary>
/// AnimationClip を自動生成して返すクラスです。
/// </summary>
public static class AnimationClipCreator
{
	/// <summary>
	/// ポジション変更アニメーションのクリップを返す。
	/// </summary>
	/// <returns>The create animation clip.</returns>
	/// <param name="srcPosition">元のポジション。</param>
	/// <param name="dstPosition">目標のポジション。</param>
	/// <param name="delayTime">最初の待ち時間。</param>
	/// <param name="costTime">アニメーションの長さ。</param>
	public static AnimationClip CreateLinearAnimationClip(Vector3 srcPosition, Vector3 dstPosition, float delayTime, float costTime, bool lookForward)
	{
		// The two helper objects are used only for their Transforms: placing them lets LookAt
		// compute the rotation that faces from srcPosition toward dstPosition.
		GameObject srcObj = new GameObject("_src");
		GameObject dstObj = new GameObject("_dst");
		
		//オブジェクトを移動させます。
		srcObj.transform.position = srcPosition;
		dstObj.transform.position = dstPosition;

		srcObj.transform.LookAt(dstObj.transform);
		
		// Each axis gets keys (delayTime, source value) and (costTime, target value). For
		// delayTime 0.5, costTime 2 and x going from 0 to 4, x stays 0 up to 0.5 s, is 2 at 1.25 s
		// and reaches 4 at 2 s.
		AnimationCurve curveX = AnimationCurve.Linear(delayTime, srcPosition.x, costTime, dstPosition.x);
		AnimationCurve curveY = AnimationCurve.Linear(delayTime, srcPosition.y, costTime, dstPosition.y);
		AnimationCurve curveZ = AnimationCurve.Linear(delayTime, srcPosition.z, costTime, dstPosition.z);

		AnimationClip newClip = new AnimationClip();
		
		//new AnimationClip に作った AnimationCurve を設定
		newClip.SetCurve("", typeof(Transform), "localPosition.x", curveX);
		newClip.SetCurve("", typeof(Transform), "localPosition.y", curveY);
		newClip.SetCurve("", typeof(Transform), "localPosition.z", curveZ);
		
		//もし向きも変えたいなら
		if( lookForward )
		{
			// Start and end values are the same, so the rotation is held at the LookAt result for
			// the whole clip. Each quaternion component goes to the localRotation channel with the
			// same name.
			AnimationCurve rotX = AnimationCurve.Linear(delayTime, srcObj.transform.rotation.w, costTime, srcObj.transform.rotation.w);
			AnimationCurve rotY = AnimationCurve.Linear(delayTime, srcObj.transform.rotation.x, costTime, srcObj.transform.rotation.x);
			AnimationCurve rotZ = AnimationCurve.Linear(delayTime, srcObj.transform.rotation.y, costTime, srcObj.transform.rotation.y);
			AnimationCurve rotW = AnimationCurve.Linear(delayTime, srcObj.transform.rotation.z, costTime, srcObj.transform.rotation.z);
		
			//new AnimationClip に作った AnimationCurve を設定
			newClip.SetCurve("", typeof(Transform), "localRotation.w", rotX);
			newClip.SetCurve("", typeof(Transform), "localRotation.x", rotY);
			newClip.SetCurve("", typeof(Transform), "localRotation.y", rotZ);
			newClip.SetCurve("", typeof(Transform), "localRotation.z", rotW);
		}
		
		// GameObject.Destroy takes effect only at the end of the frame, but the rotation values
		// have already been copied into the curves, so the clip does not depend on the helpers.
		GameObject.Destroy(srcObj);
		GameObject.Destroy(dstObj);
		
		return newClip;
	}
	
	public static AnimationClip CreateRotateAnimationClip(Vector3 srcEulerAngles, Vector3 dstEulerAngles, float delayTime, float costTime)
	{
		GameObject srcObj = new GameObject("_src");
		GameObject dstObj = new GameObject("_dst");
		
		//オブジェクトを移動させます。
		srcObj.transform.localEulerAngles = srcEulerAngles;
		dstObj.transform.localEulerAngles = dstEulerAngles;
		
		// Setting localEulerAngles on a parentless object makes its rotation equal its local
		// rotation, so the helpers turn the Euler input into quaternion components, and each
		// component is then interpolated on its own.
		AnimationCurve curveX = AnimationCurve.Linear(delayTime, srcObj.transform.rotation.w, costTime, dstObj.transform.rotation.w);
		AnimationCurve curveY = AnimationCurve.Linear(delayTime, srcObj.transform.rotation.x, costTime, dstObj.transform.rotation.x);
		AnimationCurve curveZ = AnimationCurve.Linear(delayTime, srcObj.transform.rotation.y, costTime, dstObj.transform.rotation.y);
		AnimationCurve curveW = AnimationCurve.Linear(delayTime, srcObj.transform.rotation.z, costTime, dstObj.transform.rotation.z);

		AnimationClip newClip = new AnimationClip();
		
		//new AnimationClip に作った AnimationCurve を設定
		newClip.SetCurve("", typeof(Transform), "localRotation.w", curveX);
		newClip.SetCurve("", typeof(Transform), "localRotation.x", curveY);
		newClip.SetCurve("", typeof(Transform), "localRotation.y", curveZ);
		newClip.SetCurve("", typeof(Transform), "localRotation.z", curveW);
		
		GameObject.Destroy(srcObj);
		GameObject.Destroy(dstObj);
		
		return newClip;
	}

	public static AnimationClip CreateScaleAnimationClip(Vector3 srcScale, Vector3 dstScale, float delayTime, float costTime)
	{
		AnimationCurve curveX = AnimationCurve.Linear(delayTime, srcScale.x, costTime, dstScale.x);
		AnimationCurve curveY = AnimationCurve.Linear(delayTime, srcScale.y, costTime, dstScale.y);
		AnimationCurve curveZ = AnimationCurve.Linear(delayTime, srcScale.z, costTime, dstScale.z);

		AnimationClip newClip = new AnimationClip();

		//new AnimationClip に作った AnimationCurve を設定
		newClip.SetCurve("", typeof(Transform), "localScale.x", curveX);
		newClip.SetCurve("", typeof(Transform), "localScale.y", curveY);
		newClip.SetCurve("", typeof(Transform), "localScale.z", curveZ);

		return newClip;
	}

	/// <summary>
	/// Builds a clip that holds position src on the object at relativePath from 0 to costTime. Loop
	/// repeats the clip, and Once plays it a single time.
	/// </summary>
	public static AnimationClip CreateNonAnimationClip(string relativePath, Vector3 src, float costTime, bool isLoop )
	{
		AnimationCurve curveX = AnimationCurve.Linear(0f, src.x, costTime, src.x);
		AnimationCurve curveY = AnimationCurve.Linear(0f, src.y, costTime, src.y);
		AnimationCurve curveZ = AnimationCurve.Linear(0f, src.z, costTime, src.z);

		AnimationClip newClip = new AnimationClip();
		if( isLoop ){newClip.wrapMode = WrapMode.Loop;}
		else{newClip.wrapMode = WrapMode.Once;}

		//new AnimationClip に作った AnimationCurve を設定
		newClip.SetCurve(relativePath, typeof(Transform), "localPosition.x", curveX);
		newClip.SetCurve(relativePath, typeof(Transform), "localPosition.y", curveY);
		newClip.SetCurve(relativePath, typeof(Transform), "localPosition.z", curveZ);
		
		return newClip;
	}
	
	public static AnimationClip CreateNonAnimationClip( string relativePath, Vector3 src, float costTime )
	{
		return CreateNonAnimationClip(relativePath, src, costTime, false);
	}
	
	public static AnimationClip CreateNonAnimationClip( string relativePath )
	{
		// Defaults to holding the origin for 1/30 s (about 0.033 s), without looping.
		return CreateNonAnimationClip(relativePath, Vector3.zero, 1/30f );
	}
}
