/*
 * Relates world objects to the main camera, a lazily cached UI camera and the screen: it converts
 * positions between cameras, nudges widgets back into view, and tests whether an object's collider
 * is the nearest raycast hit from the camera that renders it.
 */
using UnityEngine;

public static class GUICameraUtils {
	private static Camera _guiCamera = null;
	public static Camera GUICamera {
		get {
			if( _guiCamera == null ) {
				// UIBase に保持している UICamera を使っても良いが、UIBase の初期化が
				// 終わっているとは限らないので、直接取得する。
				_guiCamera = GameObject.Find( "UICamera" ).GetComponent<Camera>();
			}
			return _guiCamera;
		}
	}
	
	
	// メインカメラの座標から、描画カメラの座標を計算する関数 
	// 戻り値:Vector3 => 座標
	public static Vector3 MainCameraPositionToGUICameraPosition( Transform target, float depth ){
		// Projects the target to screen pixels with the main camera, unprojects that pixel with
		// the UI camera, then replaces z with depth.
		var moveDist = Camera.main.WorldToScreenPoint( target.position ) ; 
		var converter = GUICamera.ScreenToWorldPoint( moveDist ) ; 
		converter.z = depth ; 
	
		return converter;
	}
	
	
	public static void LockInGUIScreen( UIWidget widget ) {
		var revise = Vector3.zero;
		var bottomLeft = widget.worldCorners[0];
		var topRight = widget.worldCorners[2];
		
		var vec0 = GUICamera.ViewportToWorldPoint ( Vector3.zero ) ;
		var vec1 = GUICamera.ViewportToWorldPoint ( new Vector3( 1.0f, 1.0f ) ) ;

		// Each offset pushes the widget back inside. For example, bottomLeft.x = -1.2 with vec0.x
		// = -1.0 gives revise.x = 0.2, which moves the widget right.
		if ( bottomLeft.x < vec0.x ) {
			revise.x = -( bottomLeft.x - vec0.x );
		}
		
		if ( bottomLeft.y < vec0.y ) {
			revise.y = -( bottomLeft.y - vec0.y );
		}
		
		if ( vec1.x < topRight.x ) {
			revise.x = -( topRight.x - vec1.x );
		}
		
		if ( vec1.y < topRight.y ) {
			revise.y = -( topRight.y - vec1.y );
		}
		
		widget.transform.position += revise;
	}
	
	public static Camera GetDrawingCamera( GameObject target ) {
		// An object on layer 5 gives mask 32. The first camera in Camera.allCameras whose culling
		// mask includes that bit is returned, or null if no camera matches.
		int targetCullingMask = 1 << target.gameObject.layer;
		Camera drawingCamera = null;
		
		foreach ( Camera camera in Camera.allCameras ) {
			if ( ( camera.cullingMask & targetCullingMask ) != 0 ) {
				drawingCamera = camera;
				break;
			}
		}
		
		return drawingCamera;
	}
	
	public static Vector3 GetScrenPosition( GameObject target, Camera drawingCamera ) {
		return drawingCamera.WorldToScreenPoint( target.transform.position );
	}
	
	public static bool InScreen( Vector3 screenPos ) {
		// Points lying exactly on a screen edge count as inside.
		if ( screenPos.x < 0 || Screen.width < screenPos.x ||
			 screenPos.y < 0 || Screen.height < screenPos.y ) {
			return false;
		}

		return true;
	}
	
	public static bool IsClearRaycastFromCamera( Collider collider, Camera drawingCamera, Vector3 screenPos ) {
		var ray = drawingCamera.ScreenPointToRay( screenPos );
		var hits = Physics.RaycastAll( ray );
		
		if ( hits.Length == 0 ) {
			return false;
		}
		
		System.Array.Sort( hits, SortRayHitObjects );
		
		return collider.Equals( hits[ 0 ].collider );
	}
	
	/// <summary>
	/// Orders hits by distance unless both colliders carry a UIWidget. In that case visible widgets
	/// come first, and among widgets with equal visibility the higher raycastDepth comes first,
	/// regardless of distance.
	/// </summary>
	private static int SortRayHitObjects( RaycastHit rh1, RaycastHit rh2 ) {
		int result = rh1.distance.CompareTo( rh2.distance );
		
		UIWidget uiWidget1 = rh1.collider.gameObject.GetComponent< UIWidget >();
		UIWidget uiWidget2 = rh2.collider.gameObject.GetComponent< UIWidget >();
		
		if ( ( uiWidget1 == null) || ( uiWidget2 == null ) ) {
			return result;
		}
		
		if ( ( uiWidget1.isVisible == false) && ( uiWidget2.isVisible == true ) ) {
			return 1;
		}
		
		if ( ( uiWidget1.isVisible == true) && ( uiWidget2.isVisible == false ) ) {
			return -1;
		}

		return uiWidget2.raycastDepth.CompareTo( uiWidget1.raycastDepth );
	}
}
