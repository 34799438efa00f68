/*
 * Per-gun weapon logic; the player script picks which gun is held by setting isHolding each frame.
 * A held gun follows the camera with smoothed rotation and bobbing, and handles aiming, raycast
 * firing (automatic or one shot per press) and reloading. It also copies its ammo counts into
 * GlobalVars. A gun that is not held is parked at its start position. ReloadFunction runs as a
 * coroutine and uses the reloading flag to block firing, aiming and (in PlayerHealthScript) weapon
 * switching while it waits.
 */
using UnityEngine;
using System.Collections;

public class ShootScript : MonoBehaviour {
	
	public GameObject cameraObject;
	
	public int weaponDamage;
	
	//Aiming and Spread
	[HideInInspector] public Vector3 gunPosition;
	/// <summary>
	/// Set every held frame by CheckAiming to spreadAim or spreadNoAim, and used as the random
	/// range added to each component of the shot direction.
	/// </summary>
	[HideInInspector] public float spread;
	public float spreadNoAim;
	public float spreadAim;
	public float smoothDamp = 8;
	public float smoothDampAim = 8;
	//Position Holding
	public float holdHeight = -0.1f;
	public float holdSide = 0.1f;
	public float holdForward = 0.5f;
	public float holdHeightAim = -0.1f;
	public float holdForwardAim = 0.4f;
	public float aimingFieldOfView = 40;
	//Ammo
	public int currentAmmo;
	public int maxCurrentAmmo;
	public int magazineAmmo;
	public int maxMagazineAmmo;
	public float Speed;
	
	public Transform shootArea;
	public GameObject muzzleFlash;
	public GameObject shootingSound;
	public GameObject reloadingSound;
	public GameObject noAmmoSound;
	
	public bool automaticWeapon;
	public bool isHolding;
	/// <summary>
	/// Seconds between automatic shots while Fire1 is held.
	/// </summary>
	public float fireRate;
	[HideInInspector] public Vector3 spreadDirection;
	[HideInInspector] public float timerFireRate;
	
	public GameObject reloadGUI;
	/// <summary>
	/// True for the whole reload wait. While it is set, firing, aiming and weapon switching are
	/// refused.
	/// </summary>
	[HideInInspector] public bool reloading;
	public float reloadTime;
	
	[HideInInspector] public Transform newBullet;
	[HideInInspector] public GameObject holdMuzzleFlash;
	[HideInInspector] public GameObject holdShootingSound;
	[HideInInspector] public GameObject holdNoAmmoSound;
	[HideInInspector] public GameObject holdReloadingSound;
	[HideInInspector] public Vector3 positionGUI;
	[HideInInspector] public PlayerHealthScript playerScript;
	/// <summary>
	/// Captured in Start and restored every frame that the gun is not held.
	/// </summary>
	[HideInInspector] public Vector3 initialPosition;
	
	public GameObject bulletWoodHit;
	public GameObject bulletConcreteHit;
	[HideInInspector] public GameObject bulletDecal; 
	
	//Smooth Follow
	[HideInInspector] public float targetYRotation;
	[HideInInspector] public float targetYRotationV;
	[HideInInspector] public float targetXRotation;
	[HideInInspector] public float targetXRotationV;
	public float rotateSpeed = 0.3f;
	//Diferente Bobbing
	public float gunbobAmountX = 0.5f;
	public float gunbobAmountY = 0.5f;
	[HideInInspector] public float currentGunbobX;
	[HideInInspector] public float currentGunbobY;
	
	void Start () {
		initialPosition = transform.position;
		
		// Reload indicator spot, just under screen centre.
		positionGUI.x = 0.5f;
		positionGUI.y = 0.48f;
		positionGUI.z = 0;
	}
	
	void Update () {
		// Looked up lazily by tag; the Unity null check also catches destroyed objects.
		if(!playerScript)
			playerScript = (PlayerHealthScript) GameObject.FindWithTag("Player").GetComponent(typeof(PlayerHealthScript));
		if(!cameraObject)
			cameraObject = GameObject.FindWithTag("MainCamera");
		
		// Everything below runs only for the held gun; otherwise the gun is put back at
		// initialPosition.
		if(isHolding)
		{
			RaycastHit hit;
			
			CheckAiming();
			
			// Only the held gun writes these, so the shared HUD values follow whichever gun is
			// active.
			GlobalVars.currentAmmo = currentAmmo;
			GlobalVars.maxCurrentAmmo = maxCurrentAmmo;
			GlobalVars.magazineAmmo = magazineAmmo;
			GlobalVars.maxMagazineAmmo = maxMagazineAmmo;
			
			//Gun Bobbing
			if(cameraObject)
			{
				// X follows the sine of the camera step counter; Y follows the negated cosine at
				// twice that rate. At step 0, X is 0 and Y is -gunbobAmountY. At π/2, X is
				// +gunbobAmountX and Y is +gunbobAmountY.
				currentGunbobX = Mathf.Sin(((MouseLookScript) cameraObject.GetComponent(typeof(MouseLookScript))).headbobStepCounter)*gunbobAmountX;
				currentGunbobY = Mathf.Cos(((MouseLookScript) cameraObject.GetComponent(typeof(MouseLookScript))).headbobStepCounter*2) * -1 * gunbobAmountY;
				
				if(!GlobalVars.aiming)
				{
					// Position uses the rotation smoothed in the previous frame, and the targets
					// are updated after it, so the gun trails the view slightly.
					transform.position = cameraObject.transform.position + Quaternion.Euler(targetXRotation, targetYRotation, 0) * new Vector3(holdSide + currentGunbobX, holdHeight + currentGunbobY, holdForward);
					// Eases toward the mouse-look angles over roughly rotateSpeed seconds.
					targetXRotation = Mathf.SmoothDamp (targetXRotation, ((MouseLookScript) cameraObject.GetComponent(typeof(MouseLookScript))).xRotation, ref targetXRotationV, rotateSpeed);
					targetYRotation = Mathf.SmoothDamp (targetYRotation, ((MouseLookScript) cameraObject.GetComponent(typeof(MouseLookScript))).yRotation, ref targetYRotationV, rotateSpeed);
					transform.rotation = Quaternion.Euler (targetXRotation, targetYRotation, 0);
				}
				else
				{
					// Aiming centres the gun and drops bobbing, using only the aim height and
					// forward offsets.
					transform.position = cameraObject.transform.position + Quaternion.Euler(targetXRotation, targetYRotation, 0) * new Vector3(0, holdHeightAim, holdForwardAim);
					targetXRotation = Mathf.SmoothDamp (targetXRotation, ((MouseLookScript) cameraObject.GetComponent(typeof(MouseLookScript))).xRotation, ref targetXRotationV, rotateSpeed);
					targetYRotation = Mathf.SmoothDamp (targetYRotation, ((MouseLookScript) cameraObject.GetComponent(typeof(MouseLookScript))).yRotation, ref targetYRotationV, rotateSpeed);
					transform.rotation = Quaternion.Euler (targetXRotation, targetYRotation, 0);
				}
			}
			
			//Check for automatic weapon
			if(automaticWeapon)
			{
				if(Input.GetButton("Fire1") && !reloading)
				{
					// The timer only runs while the trigger is held. It starts at 0, so the first
					// shot is immediate, and each shot resets it to fireRate; with 0.1 that is
					// about ten shots per second and never more than one per frame.
					timerFireRate -= Time.deltaTime;
					// An empty gun starts a reload instead, and the timer is still reset.
					if(timerFireRate <= 0)
					{
						if(currentAmmo > 0)
						{
							
							//Spread
							spreadDirection = shootArea.forward;
							// Adds uniform noise in [-spread, spread] to each axis of the forward
							// vector; for example, spread 0.05 can move each component by up to
							// 0.05.
							spreadDirection.x += Random.Range(-spread, spread);
							spreadDirection.y += Random.Range(-spread, spread);
							spreadDirection.z += Random.Range(-spread, spread);
							
							// Hits are checked up to 100 units.
							if(Physics.Raycast(shootArea.position, spreadDirection, out hit, 100))
							{
								// Enemies get an ApplyDamage message and no decal. DeathLimit and
								// CollisionSphere hits are ignored. Other hits either destroy a
								// Destructible or push a rigidbody, and then get a decal.
								if(hit.transform.tag == "Enemy")
									hit.transform.SendMessage("ApplyDamage", weaponDamage, SendMessageOptions.DontRequireReceiver);
								else if (hit.transform.tag != "DeathLimit" && hit.transform.tag != "CollisionSphere")
								{
									if(hit.transform.tag == "Destructible")
										hit.transform.SendMessage("DestroyYourself", weaponDamage, SendMessageOptions.DontRequireReceiver);
									else if (hit.rigidbody)
										hit.rigidbody.AddForce(spreadDirection*500);
									
									// A MaterialScript saying Wood gets the wood decal; any other
									// material, or no MaterialScript, gets concrete. The tiny
									// offset along the normal lifts the decal just off the
									// surface.
									if(hit.transform.GetComponent(typeof(MaterialScript)))
									{
										if(((MaterialScript) hit.transform.GetComponent(typeof(MaterialScript))).material == "Wood")
											bulletDecal=(GameObject) Instantiate(bulletWoodHit, hit.point + hit.normal * 0.00005f, Quaternion.LookRotation(hit.normal));
										else
											bulletDecal=(GameObject) Instantiate(bulletConcreteHit, hit.point + hit.normal * 0.00005f, Quaternion.LookRotation(hit.normal));
									}
									else
										bulletDecal=(GameObject) Instantiate(bulletConcreteHit, hit.point + hit.normal * 0.00005f, Quaternion.LookRotation(hit.normal));
									// Parenting makes the decal move with the object it hit.
									bulletDecal.transform.parent = hit.transform;
								}
								
							}
							
								// Kicks the gun back along the shot; the hold position set next
								// frame overwrites it, so the kick lasts one frame.
								transform.position = transform.position - spreadDirection * 0.1F;
							
							// Flash and sound are parented to shootArea near the end of Update.
							holdMuzzleFlash = (GameObject) Instantiate(muzzleFlash, shootArea.position, shootArea.rotation);
							holdShootingSound = (GameObject) Instantiate(shootingSound, shootArea.position, shootArea.rotation);
							currentAmmo -= 1;
						}
						else
							StartCoroutine(ReloadFunction());
						
						timerFireRate = fireRate;
					}
				}
			}
			else
			{
				// Semi-automatic: one shot per button press and no fire-rate timer; hit handling
				// matches the automatic branch.
				if(Input.GetButtonDown("Fire1") && !reloading)
				{
					if(currentAmmo > 0)
						{
							
							//Spread
							spreadDirection = shootArea.forward;
							spreadDirection.x += Random.Range(-spread, spread);
							spreadDirection.y += Random.Range(-spread, spread);
							spreadDirection.z += Random.Range(-spread, spread);
							
							if(Physics.Raycast(shootArea.position, spreadDirection, out hit, 100))
							{
								if(hit.transform.tag == "Enemy")
									hit.transform.SendMessage("ApplyDamage", weaponDamage, SendMessageOptions.DontRequireReceiver);
								else if (hit.transform.tag != "DeathLimit" && hit.transform.tag != "CollisionSphere")
								{
									if(hit.transform.tag == "Destructible")
										hit.transform.SendMessage("DestroyYourself", weaponDamage, SendMessageOptions.DontRequireReceiver);
									else if (hit.rigidbody)
										hit.rigidbody.AddForce(spreadDirection*500);
									
									if(hit.transform.GetComponent(typeof(MaterialScript)))
									{
										if(((MaterialScript) hit.transform.GetComponent(typeof(MaterialScript))).material == "Wood")
											bulletDecal=(GameObject) Instantiate(bulletWoodHit, hit.point + hit.normal * 0.00005f, Quaternion.LookRotation(hit.normal));
										else
											bulletDecal=(GameObject) Instantiate(bulletConcreteHit, hit.point + hit.normal * 0.00005f, Quaternion.LookRotation(hit.normal));
									}
									else
										bulletDecal=(GameObject) Instantiate(bulletConcreteHit, hit.point + hit.normal * 0.00005f, Quaternion.LookRotation(hit.normal));
									bulletDecal.transform.parent = hit.transform;
								}
							}
							
								transform.position = transform.position - spreadDirection * 0.1F;
							
							holdMuzzleFlash = (GameObject) Instantiate(muzzleFlash, shootArea.position, shootArea.rotation);
							holdShootingSound = (GameObject) Instantiate(shootingSound, shootArea.position, shootArea.rotation);
							currentAmmo -= 1;
						}
						else
							StartCoroutine(ReloadFunction());
				}
			}
			
			// Manual reload; ReloadFunction itself does nothing when already reloading or full.
			if(Input.GetKeyDown("r"))
				StartCoroutine(ReloadFunction());
			
			// The reserve cap is applied before any excess loaded rounds are returned. For
			// example, 35 loaded with a cap of 30 sets loaded to 30 and adds 5 to the reserve,
			// which is clamped on the next frame.
			if(magazineAmmo > maxMagazineAmmo)
				magazineAmmo = maxMagazineAmmo;
			if(currentAmmo > maxCurrentAmmo)
			{
				magazineAmmo += currentAmmo - maxCurrentAmmo;
				currentAmmo = maxCurrentAmmo;
			}
			
			// Only the most recent flash and sound are tracked, so only they are made to follow
			// the muzzle.
			if(holdMuzzleFlash)
				holdMuzzleFlash.transform.parent = shootArea;
			
			if(holdShootingSound)
				holdShootingSound.transform.parent = shootArea;
		}
		else
			transform.position = initialPosition;
	}
	
	/// <summary>
	/// Sets the shared aiming flag, the camera field of view (40 by default when aiming, 60
	/// otherwise) and the spread. Reloading forces the hip values.
	/// </summary>
	public void CheckAiming()
	{
		if (Input.GetButton("Fire2") && !reloading)
		{
			GlobalVars.aiming = true;
			cameraObject.camera.fieldOfView = aimingFieldOfView;
			spread = spreadAim;
		}
		else
		{
			GlobalVars.aiming = false;
			cameraObject.camera.fieldOfView = 60;
			spread = spreadNoAim;
		}
	}
	
	/// <summary>
	/// Coroutine with two outcomes after the guard. If the rounds needed are strictly fewer than
	/// the reserve, it fully refills. For example, 5 of 30 loaded with a reserve of 40 gives 30
	/// loaded and 15 left after reloadTime. Otherwise it loads whatever reserve is left. An empty
	/// reserve only plays the no-ammo sound.
	/// </summary>
	public IEnumerator ReloadFunction()
	{
		GameObject holdGUI = null;
		
		// Prevents overlapping reloads and reloading a full gun.
		if(!reloading && currentAmmo != maxCurrentAmmo)
		{
			if((maxCurrentAmmo - currentAmmo) < magazineAmmo)
			{
				holdReloadingSound = (GameObject) Instantiate(reloadingSound, shootArea.position, shootArea.rotation);
				if(holdReloadingSound)
					holdReloadingSound.transform.parent = shootArea;
				
				// Set before the wait so firing, aiming and switching stay blocked for reloadTime;
				// the counts are read after the wait.
				reloading = true;
				
				// Only the full-reload path shows the reload indicator.
				holdGUI = (GameObject) Instantiate(reloadGUI, positionGUI, transform.rotation);
				yield return new WaitForSeconds(reloadTime);
				magazineAmmo -= maxCurrentAmmo - currentAmmo;
				currentAmmo = maxCurrentAmmo;
				reloading = false;
				Destroy(holdGUI);
			}
			else
			{
				// Needing exactly the reserve also lands in this branch. For example, 25 needed
				// with 25 in reserve loads to 30 and leaves 0.
				if(magazineAmmo == 0)
				{
					holdNoAmmoSound = (GameObject) Instantiate(noAmmoSound, shootArea.position, shootArea.rotation);
					
					if(holdNoAmmoSound)
					holdNoAmmoSound.transform.parent = shootArea;
				}
				else
				{
					holdReloadingSound = (GameObject) Instantiate(reloadingSound, shootArea.position, shootArea.rotation);
					if(holdReloadingSound)
						holdReloadingSound.transform.parent = shootArea;
					
					reloading = true;
					
					yield return new WaitForSeconds(reloadTime);
					// Partial reload adds this gun's whole reserve, then empties it.
					currentAmmo += magazineAmmo;
					magazineAmmo = 0;
					reloading = false;
					Destroy(holdGUI);
				}
			}
		}
	}
}
