/*
 * Player controller that tracks health, blood-screen feedback, pausing and weapon selection among
 * three gun objects. Each frame it first checks for death, then for a pending hit, then for
 * Escape, and then marks the current gun as held and the previous one as not held. ShootScript
 * reads the held flag to decide which gun fires, aims and publishes ammo. A switch only happens
 * while the current gun is not reloading.
 */
using UnityEngine;

public class PlayerHealthScript : MonoBehaviour {
	
	public GameObject m92fs;
	public GameObject ak47;
	public GameObject revolver;
	
	[HideInInspector] public GameObject auxiliarGun;
	[HideInInspector] public GameObject previousGun;
	[HideInInspector] public GameObject currentGun;
	
	public GameObject deathCamera;
	public GameObject cameraObject;
	
	/// <summary>
	/// bloodCreated counts blood screens shown since the last quiet spell, capped at 15 by
	/// CheckPlayerHit; bloodCounter is the seconds left before that count resets.
	/// </summary>
	[HideInInspector] public int bloodCreated = 5;
	[HideInInspector] public float bloodCounter = 3;
	public GameObject bloodScreen;
	
	[HideInInspector] public Vector3 textPosition;
	[HideInInspector] public Vector3 statsPosition;
	
	[HideInInspector] public PaneteGearScript panete;
	[HideInInspector] public bool hit;
	
	public GameObject pauseGUI;
	public Quaternion pauseRotation;
	public GameObject statScreen;
	
	void Start () {
		// Health lives in GlobalVars, so enemies and other scripts read and change it there.
		GlobalVars.playerHealth = 100;
		
		cameraObject = GameObject.FindWithTag("MainCamera");
		
		textPosition.x = 0.5f;
		textPosition.y = 0.5f;
		textPosition.z = 0;
		
		pauseRotation.x = 0;
		pauseRotation.y = 0;
		pauseRotation.z = 0;
		pauseRotation.w = 0;
		
		statsPosition.x = 0.05f;
		statsPosition.y = 0.20f;
		statsPosition.z = 0;
		// The stat screen is spawned once, near the lower-left of the screen.
		Instantiate(statScreen, statsPosition, transform.rotation);
		
		Screen.showCursor = false;
		// Starts holding m92fs with ak47 as the gun that Q swaps back to; the revolver is only
		// reached with key 3.
		currentGun = m92fs;
		previousGun = ak47;
	}
	
	void Update () 
	{
		CheckPlayersHealth();
		CheckPlayerHit();
		
		if(Input.GetKeyDown(KeyCode.Escape) && !GlobalVars.isPaused)
		{
			// A time scale of zero freezes time-scaled updates until PauseScript restores it to
			// one.
			Time.timeScale = 0;
			GlobalVars.isPaused = true;
			Instantiate(pauseGUI, textPosition, pauseRotation);
		}
		
		// Exact equality, so detection triggers only when the score is exactly 5.
		if(GlobalVars.score == 5)
			GlobalVars.playerDetected = true;
		
		((ShootScript) currentGun.GetComponent(typeof(ShootScript))).isHolding = true;
		((ShootScript) previousGun.GetComponent(typeof(ShootScript))).isHolding = false;
		
		// Each number key swaps the chosen gun in and pushes the old one into previousGun. The new
		// gun is placed two units below the camera, with the camera's rotation.
		if (Input.GetKeyDown("1") && (currentGun != m92fs) &&  ((ShootScript) currentGun.GetComponent(typeof(ShootScript))).reloading == false)
		{
			previousGun = currentGun;
			currentGun = m92fs;
			m92fs.transform.position = cameraObject.transform.position - Vector3.up * 2;
			m92fs.transform.rotation = cameraObject.transform.rotation;
		}
		else if (Input.GetKeyDown("2") && (currentGun != ak47) &&  ((ShootScript) currentGun.GetComponent(typeof(ShootScript))).reloading == false)
		{
			previousGun = currentGun;
			currentGun = ak47;
			ak47.transform.position = cameraObject.transform.position - Vector3.up * 2;
			ak47.transform.rotation = cameraObject.transform.rotation;
		}
		else if (Input.GetKeyDown("3") &&  (currentGun != revolver) && ((ShootScript) currentGun.GetComponent(typeof(ShootScript))).reloading == false)
		{
			previousGun = currentGun;
			currentGun = revolver;
			revolver.transform.position = cameraObject.transform.position - Vector3.up * 2;
			revolver.transform.rotation = cameraObject.transform.rotation;
		}
		else if (Input.GetKeyDown("q") && ((ShootScript) currentGun.GetComponent(typeof(ShootScript))).reloading == false)
		{
			// Q swaps current and previous through auxiliarGun, so pressing it twice returns to
			// the starting gun.
			auxiliarGun = previousGun;
			previousGun = currentGun;
			currentGun = auxiliarGun;
			currentGun.transform.position = cameraObject.transform.position - Vector3.up * 2;
			currentGun.transform.rotation = cameraObject.transform.rotation;
		}
	}
	
	/// <summary>
	/// At zero or less, health is clamped to zero, the high score is updated, a death camera is
	/// spawned and the player object is destroyed. Unity delays Destroy to the end of the frame, so
	/// the rest of this Update still runs.
	/// </summary>
	public void CheckPlayersHealth()
	{
		if(GlobalVars.playerHealth <= 0)
		{
			GlobalVars.playerHealth = 0;
			
			if(GlobalVars.score > GlobalVars.highScore)
				GlobalVars.highScore = GlobalVars.score;
			
			Instantiate(deathCamera, transform.position, transform.rotation);
			Destroy(this.gameObject);
		}
	}
	
	/// <summary>
	/// The public hit flag is set elsewhere and consumed here. Each hit shows a blood screen and
	/// restarts a 4-second window, up to 15 per window. For example, three hits one second apart
	/// give three screens, and bloodCreated returns to 0 four seconds after the last one.
	/// </summary>
	public void CheckPlayerHit()
	{
		if(bloodCreated < 15 && hit)
		{
			Instantiate(bloodScreen, textPosition, transform.rotation);
			bloodCounter = 4;
			bloodCreated++;
			hit = false;
		}
		
		// The counter keeps falling below zero, so bloodCreated is reset to 0 every frame until a
		// new hit.
		bloodCounter -= Time.deltaTime;
		
		if(bloodCounter <= 0)
			bloodCreated = 0;
	}
}
