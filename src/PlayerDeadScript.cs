/*
 * Shows a death text, then restarts the level either on holding R or after a ten-second countdown,
 * resetting the shared game state first. Escape loads the menu scene instead.
 */
using UnityEngine;

public class PlayerDeadScript : MonoBehaviour {
	
	public GameObject deadText;
	
	[HideInInspector] public Vector3 textPosition;
	[HideInInspector] public float counter;
	
	void Start () {
		textPosition.x = 0.5f;
		textPosition.y = 0.5f;
		textPosition.z = 0;
		
		Instantiate(deadText, textPosition, transform.rotation);
		
		// Counts down in seconds of frame time; at zero the same reset and reload as the R key
		// runs.
		counter = 10;
	}
	
	void Update () {
		if(Input.GetKey("r"))
		{
			GlobalVars.score = 0;
			GlobalVars.playerHealth = 100;
			GlobalVars.playerDetected = false;
			GlobalVars.enemiesCreated = 0;
			GlobalVars.paneteDead = false;
			// Reloads the scene that is currently loaded.
			Application.LoadLevel(Application.loadedLevel);
		}
		else if(Input.GetKey(KeyCode.Escape))
			Application.LoadLevel("menu");
		
		counter -= Time.deltaTime;
		if(counter <= 0)
			{
				GlobalVars.score = 0;
				GlobalVars.playerHealth = 100;
				GlobalVars.playerDetected = false;
				GlobalVars.enemiesCreated = 0;
				GlobalVars.paneteDead = false;
				Application.LoadLevel(Application.loadedLevel);
			}
	}
}
