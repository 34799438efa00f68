/*
 * On Escape while paused, restores normal time scale, clears the pause flag and destroys its own
 * object.
 */
using UnityEngine;

public class PauseScript : MonoBehaviour {
	
	void Start () {
	}
	
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape) && GlobalVars.isPaused == true)
		{
			Time.timeScale = 1;
			GlobalVars.isPaused = false;
			Destroy(this.gameObject);
		}
	}
}
