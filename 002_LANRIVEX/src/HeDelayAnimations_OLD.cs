/*
 * Hides the listed objects at Start by setting their scale to zero. After Play, it reveals each
 * one at its own time, restores the saved scale and starts any child Animation and ParticleSystem.
 * Play turns AllDelay and the per-object delays into absolute times, which Update compares with
 * Time.time.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeDelayAnimations_OLD : MonoBehaviour {
  public float AllDelay;
  public GameObject[] obj;
  public float[] delay;
  public List<Product> pros = new List<Product>();
  public class Product{
    private string _name;

    public Product(string name){
      _name = name;
    }
    public string Name{
      get { return _name;}
    }
  }

  /// <summary>
  /// These fields hold this instance's own timings and scales.
  /// </summary>
  float time;
  float mStartTime;
  bool mStartFlag;
  /// <summary>
  /// Holds the absolute reveal time for each obj entry. It is set to -1 once that entry has fired,
  /// so the entry is not revealed again.
  /// </summary>
  float[] oStartTimes;
  Vector3[] oScale;

  public bool testPlay = false;

  public void Play () {
    string debugStr = string.Empty;
    time = Time.time;
    mStartTime = AllDelay + time;
    debugStr = "[He] Time:" + time + " / StartTime:" + mStartTime + "\n";

    oStartTimes = new float[obj.Length];
    for (int i = 0; i < obj.Length; i++) {
      // Objects past the end of delay get no extra delay. For example, Time.time 10, AllDelay 1,
      // delay {0.5} and two objects give start times 11.5 and 11.
      if (i >= delay.Length) {
        oStartTimes[i] = mStartTime;
      } else {
        oStartTimes[i] = delay[i] + mStartTime;
      }
      debugStr = debugStr + "Object:" + (obj[i] != null ? obj[i].name : "null") + " / StartTime:" + oStartTimes[i] + "\n";
    }

    // Each call appends another "0000" entry, so the log grows by one line per Play.
    Product _pro = new Product("0000");
    pros.Add(_pro);
    foreach (var item in pros)
    {
      TriLogger.Log(item.Name);
    }
  }

  void Start () {
    oScale = new Vector3[obj.Length];

    for (int i = 0; i < obj.Length; i++) {
      if (obj[i] != null) {
        oScale[i] = obj[i].transform.localScale;
        obj[i].transform.localScale = new Vector3(0,0,0);
      }
    }
  }
	
	void Update () {
    if (testPlay){
      Play();
      testPlay = false;
    }
	  time = Time.time;

    if (oStartTimes != null) {
      for (int i = 0; i < obj.Length; i++) {
        if (obj[i] != null && oStartTimes[i] > -1 && time > oStartTimes[i]) {
          oStartTimes[i] = -1;
          obj[i].transform.localScale = oScale[i];
          Animation anim = obj[i].GetComponentInChildren<Animation>();
          if (anim != null) {anim.Play();}
          ParticleSystem par = obj[i].GetComponentInChildren<ParticleSystem>();
          if (par != null) {par.Play(true);}
        }
      }
    }
	}
}
