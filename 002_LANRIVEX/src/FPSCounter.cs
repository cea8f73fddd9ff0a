/*
 * Counts each LateUpdate call as a frame over windows just over one second, so call it once per
 * frame.
 */
using UnityEngine;

public class FPSCounter {
	private float elapsedTime;
	private int accumulateFrames;
	private int fps;
	
	public FPSCounter() {
		elapsedTime = 0;
		accumulateFrames = 0;
		fps = Application.targetFrameRate;
	}
	
	public int LateUpdate() {
		elapsedTime += Time.deltaTime;
		accumulateFrames ++;
		if ( elapsedTime > 1.0f ) {
			fps = accumulateFrames;
			elapsedTime = 0f;
			accumulateFrames = 0;
		}
		
		return fps;
	}
}
