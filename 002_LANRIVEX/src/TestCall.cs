/*
 * Runs a manual test. A Slash button starts the Ny_DelayAnimations on obj and the player's
 * "pm_3_02" clip, and a Pause button pauses the editor. Update puts the player back on "pm_3_00"
 * whenever no clip is playing.
 */
using UnityEngine;

public class TestCall : MonoBehaviour
{
    public GameObject obj;
    public GameObject PlayerObj;
    public bool myDebug = false;
    private Animation PlayerAnim;

	private Ny_DelayAnimations playAnim;

	void Start ()
	{
	    if (PlayerObj == null)
	    {
	        PlayerObj = GameObject.Find("Player1Sample");
	    }
        if (PlayerObj != null) { PlayerAnim = PlayerObj.GetComponent<Animation>(); }

	    if (obj != null)
	    {
	        playAnim = (Ny_DelayAnimations)obj.GetComponent("Ny_DelayAnimations");
	    }
	}

    void OnGUI()
    {
        // Buttons are 40% of the screen width and one fifth as tall as they are wide.
        float w = Screen.width * 0.4f;
        float h = w * 0.2f;

        if (GUILayout.Button("Slash 1", GUILayout.Width(w), GUILayout.Height(h))) {
            if (playAnim != null) {playAnim.Play();}
            if (PlayerAnim != null) {PlayerAnim.GetComponent<Animation>().Play("pm_3_02");}
        }
        if (GUILayout.Button("Pause", GUILayout.Width(w), GUILayout.Height(h))){
			Debug.Break();
        }
    }

    void Update()
    {
        if (PlayerAnim != null) {
            if (!PlayerAnim.GetComponent<Animation>().isPlaying) {
                PlayerAnim.GetComponent<Animation>().Play("pm_3_00");
            }
        }

        // myDebug is a one-shot trigger that is cleared after one Play.
        if (myDebug && playAnim != null) {
            playAnim.Play();
            myDebug = false;
        }
    }
}
