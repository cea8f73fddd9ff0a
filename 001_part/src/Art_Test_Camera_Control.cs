/*
 * Rotates the object each frame from the vertical and horizontal input axes, and by mouse movement
 * while the left button is held.
 */
using UnityEngine;
using System;

[Serializable]
public partial class Art_Test_Camera_Control : MonoBehaviour {
	public void Update() {

		this.gameObject.transform.Rotate(Input.GetAxis("Vertical") * keyDistance, 
		                                 Input.GetAxis("Horizontal") * keyDistance,
		                                 0);

		if (Input.GetMouseButtonDown(0) || isDrag) {
						
			// The press frame only records the position, so the first rotation uses movement since
			// the press.
			if (isDrag) {
		        var delta = Input.mousePosition - oldPos;
				this.gameObject.transform.Rotate(delta.y * mouseDistance, delta.x * mouseDistance, 0);
			}
			
			oldPos = Input.mousePosition;
			
			isDrag = true;
		}

	    if (Input.GetMouseButtonUp(0))
			isDrag = false;
	}

	public void Main() {}
}
