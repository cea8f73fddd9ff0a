/*
 * Activates each item's object once AllDelay plus that item's delay has passed after Play, and
 * starts any child Animation and ParticleSystem. LateUpdate checks Time.time against the absolute
 * start times stored on each DelayData.
 */
using System;
using UnityEngine;

[System.Serializable]
public class DelayData{
	public GameObject obj;
	public float delay;
	[HideInInspector][SerializeField]public float startTime;
}

[System.Serializable]
public class Ny_DelayAnimations : MonoBehaviour {
	/// <summary>
	/// These fields are static, so every Ny_DelayAnimations instance shares them. The schedule
	/// itself is kept in each item's startTime.
	/// </summary>
	static float time;
	static float mStartTime;

	public float AllDelay;
	public DelayData[] item;
	public bool testPlay = false;

	public void Play () {
		time = Time.time;
		mStartTime = AllDelay + time;
		if (item.Length != 0 ) {
			for (int i = 0; i < item.Length; i++) {
				item[i].startTime = item[i].delay + mStartTime;
			}
		}
	}

	/// <summary>
	/// Returns the largest delay plus clip length among items that have an Animation, without
	/// AllDelay. Delays 0.2 and 1 with clips of 1.5 and 0.3 give 1.7.
	/// </summary>
	public float PlayTime () {
		float maxTime = 0;
		for (int i = 0; i < item.Length; i++) {
			Animation anim = item[i].obj.GetComponentInChildren<Animation>();
			if (anim != null){
				float lTime = item[i].delay + anim.clip.length;
				if (maxTime < lTime) {maxTime = lTime;}
			}
		}
		return maxTime;
	}

	public void LateUpdate(){
		if (testPlay){
			Play();
			testPlay = false;
		}
		time = Time.time;
		if (item.Length != 0 ) {
			for (int i = 0; i < item.Length; i++) {
				if (item[i].obj != null && item[i].startTime > -1 && time > item[i].startTime) {
					item[i].startTime = -1;
					item[i].obj.SetActive(true);
					Animation anim = item[i].obj.GetComponentInChildren<Animation>();
					if (anim != null){anim.Play();}
					ParticleSystem par = item[i].obj.GetComponentInChildren<ParticleSystem>();
					if (par != null){par.Play(true);}
				}
			}
		}
	}
}
