/*
 * Runs one enemy each frame as a small state machine built around the player found at Start. While
 * the player is undetected and within distanceToPlayer, the enemy halts and turns toward the
 * player; after 1.5 s it walks at the player until timeCounter runs out and raises the shared
 * GlobalVars.playerDetected flag. Once that flag is set and the player is within
 * distanceToPlayerDetected, it closes in and fires raycast bursts paced by timeCounter. Otherwise
 * it wanders. isMoving scales the speed passed to CharacterController.SimpleMove.
 */
using System;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(CharacterController))]
public class BasicEnemyScript : MonoBehaviour
{
    public GameObject hitSound;
    public GameObject playSounds;
    public float speed = 1;
    public float rotateSpeed = 30;
    public float changeTime = 0.5f;
    public float distanceToPlayer = 5f;
    public float distanceToPlayerDetected = 40f;
    public float distanceForShooting = 15f;
    public float enemyHealth = 100;
    public float enemyDamage = 10f;
    /// <summary>
    /// isMoving is a speed multiplier, not a flag: 0 means standing, 2 the wander walk and 3 the
    /// approach walk. With speed 1, an approaching enemy moves 3 units per second.
    /// </summary>
    public int isMoving;
    public Vector3 forward;
    public float curSpeed;
    public int damp = 5;
    public Transform enemyRagdoll;
    public Transform enemyWeapon;
    public Transform blood;
    /// <summary>
    /// counter is shared by the stare delay in Update and the wander timer in SetRandomMovement, so
    /// its value carries over when the state changes.
    /// </summary>
    private float counter;
    private float directionCounter;
    private GameObject playerObject;
    private int turnDirection = 1;
    [HideInInspector]
    public float soundCounter;
    /// <summary>
    /// timeCounter starts at 5 s, which is the first detection delay. After that, ShootingFunction
    /// uses it to hold the wait before the next shot.
    /// </summary>
    private float timeCounter = 5f;
    public Transform shootArea;
    public GameObject muzzleFlash;
    public GameObject shootingSound;
    public Transform bullet;
    public int numberOfShots;
    public int randomShots;
    public int randomShotsMoving;
    [HideInInspector]
    public Vector3 spreadDirection;
    public float spread = 0.11f;
    public GameObject impactSound;
    [HideInInspector]
    public GameObject bulletDecal;
    public GameObject bulletWoodHit;
    public GameObject bulletConcreteHit;

    public virtual void Start()
    {
        animation["walk"].speed = 7;
        animation.CrossFade("idle_normal");
        soundCounter = 0;
        playerObject = GameObject.FindWithTag("Player");
    }

    public virtual void Update()
    {
        CharacterController characterController = (CharacterController)GetComponent(typeof(CharacterController));
        CheckHealth();
        PlaySounds();
        // On an exact score of five kills, every enemy switches to detected behaviour, because the
        // flag is global.
        if (GlobalVars.score == 5)
            GlobalVars.playerDetected = true;
        if (playerObject)
        {
            // While undetected and close, counter keeps rising. After 1.5 s the enemy also walks
            // forward and drains timeCounter toward raising the alarm.
            if (!GlobalVars.playerDetected && Vector3.Distance(transform.position, playerObject.transform.position) < distanceToPlayer)
            {
                animation.CrossFade("stop_pose");
                Quaternion targetRotation = Quaternion.LookRotation(playerObject.transform.position - transform.position);
                transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * damp);
                counter += Time.deltaTime;
                isMoving = 0;
                if (counter >= 1.5f)
                {
                    isMoving = 3;
                    animation.CrossFade("walk");
                    animation["walk"].speed = 8;
                    timeCounter -= Time.deltaTime;
                    if (timeCounter <= 0)
                        GlobalVars.playerDetected = true;
                }
            }
            else if (GlobalVars.playerDetected && Vector3.Distance(transform.position, playerObject.transform.position) < distanceToPlayerDetected)
            {
                LookAtPlayer();
                isMoving = 3;
                animation.CrossFade("walk");
                animation["walk"].speed = 8;
                timeCounter -= Time.deltaTime;
                if (timeCounter <= 0)
                    ShootingFunction();
                if (Vector3.Distance(transform.position, playerObject.transform.position) < distanceForShooting)
                {
                    isMoving = 0;
                    animation.CrossFade("idle_aim");
                }
                else
                {
                    isMoving = 3;
                    animation.CrossFade("walk");
                }
            }
            else
            {
                SetRandomDirection();
                SetRandomMovement();
                animation["walk"].speed = 7;
            }
            forward = transform.TransformDirection(Vector3.forward);
            // SimpleMove ignores the vertical part of the vector and applies gravity, so heading
            // and isMoving alone set the ground speed.
            curSpeed = speed * isMoving;
            characterController.SimpleMove(forward * curSpeed);
        }
        else
        {
            isMoving = 0;
            animation.CrossFade("idle_normal");
        }
        // paneteDead removes every enemy, just as it removes spawners.
        if (GlobalVars.paneteDead)
            Destroy(gameObject);
    }

    /// <summary>
    /// Only lowers health and spawns blood and a hit sound; CheckHealth handles death on the next
    /// Update.
    /// </summary>
    public virtual void ApplyDamage(int weaponDamage)
    {
        enemyHealth -= weaponDamage;
        Instantiate(blood, transform.position, transform.rotation);
        // The hit sound is parented so it follows the enemy.
        GameObject hitSoundObject = (GameObject)Instantiate(hitSound, transform.position, transform.rotation);
        hitSoundObject.transform.parent = transform;
    }

    public virtual void LookAtPlayer()
    {
        if (playerObject)
        {
            Quaternion targetRotation = Quaternion.LookRotation(playerObject.transform.position - transform.position);
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * damp);
        }
    }

    public virtual void PlaySounds()
    {
        soundCounter -= Time.deltaTime;
        if (soundCounter > 0)
            return;
        soundCounter = UnityEngine.Random.Range(3f, 10f);
        GameObject soundObject = (GameObject)Instantiate(playSounds, transform.position, transform.rotation);
        soundObject.transform.parent = transform;
    }

    /// <summary>
    /// Once at least a second has passed, a roll in 0–4 picks idle (≥2) or a walk with multiplier 2
    /// (&lt;2), each about equally likely.
    /// </summary>
    public virtual void SetRandomMovement()
    {
        counter += Time.deltaTime;
        if (counter < 1)
            return;
        float randomNumber = UnityEngine.Random.Range(0f, 4f);
        if (randomNumber >= 2)
        {
            counter = 0;
            isMoving = 0;
            animation.CrossFade("idle_normal");
        }
        else
        {
            counter = 0;
            isMoving = 2;
            animation.CrossFade("walk");
        }
    }

    /// <summary>
    /// Every 5 s or more, a roll in 0–6 picks straight ahead (≥4), a negative turn (&lt;2) or a
    /// positive turn, each about a third of the time. The turn applies every frame, so rotateSpeed
    /// 30 gives 30 degrees per second.
    /// </summary>
    public virtual void SetRandomDirection()
    {
        directionCounter += Time.deltaTime;
        if (directionCounter >= 5)
        {
            float randomNumber = UnityEngine.Random.Range(0f, 6f);
            if (randomNumber >= 4)
            {
                turnDirection = 0;
                directionCounter = 0;
            }
            else if (randomNumber < 2)
            {
                turnDirection = -1;
                directionCounter = 0;
            }
            else
            {
                turnDirection = 1;
                directionCounter = 0;
            }
        }
        transform.Rotate(0, turnDirection * rotateSpeed * Time.deltaTime, 0);
    }

    public virtual void CheckHealth()
    {
        // A ragdoll replaces the enemy, and its weapon drops 2 units ahead with a push. The score
        // increase feeds the five-kill check in Update. Destroy takes effect after the frame, so
        // the rest of this Update still runs.
        if (enemyHealth <= 0)
        {
            Instantiate(enemyRagdoll, transform.position, transform.rotation);
            Transform weapon = (Transform)Instantiate(enemyWeapon, transform.position + transform.forward * 2, transform.rotation);
            weapon.rigidbody.AddForce(transform.forward * 80 + transform.right * 30);
            GlobalVars.score++;
            Destroy(gameObject);
        }
    }

    public virtual void ShootingFunction()
    {
        RaycastHit hit;
        // Each axis of the unit forward vector is shifted by up to ±spread, e.g. at most 0.11 per
        // axis, before the 100-unit raycast.
        spreadDirection = shootArea.forward;
        spreadDirection.x += UnityEngine.Random.Range(-spread, spread);
        spreadDirection.y += UnityEngine.Random.Range(-spread, spread);
        spreadDirection.z += UnityEngine.Random.Range(-spread, spread);
        if (Physics.Raycast(shootArea.position, spreadDirection, out hit, 100))
        {
            // A player hit subtracts a fixed 2 from GlobalVars.playerHealth, sets the
            // PlayerHealthScript hit flag and attaches the impact sound to the player.
            if (hit.transform.tag == "Player")
            {
                GlobalVars.playerHealth -= 2;
                ((PlayerHealthScript)hit.transform.gameObject.GetComponent(typeof(PlayerHealthScript))).hit = true;
                GameObject impactEffect = (GameObject)Instantiate(impactSound, hit.transform.position, hit.transform.rotation);
                impactEffect.transform.parent = hit.transform;
            }
            else if (hit.transform.tag != "DeathLimit" && hit.transform.tag != "CollisionSphere")
            {
                // DeathLimit and CollisionSphere hits leave no mark. Destructible objects receive
                // DestroyYourself with 2, and other rigidbodies are pushed along the shot.
                if (hit.transform.tag == "Destructible")
                    hit.transform.SendMessage("DestroyYourself", 2, SendMessageOptions.DontRequireReceiver);
                else if (hit.rigidbody)
                    hit.rigidbody.AddForce(spreadDirection * 500);
                if (hit.transform.GetComponent(typeof(MaterialScript)))
                {
                    // Surfaces whose MaterialScript says "Wood" get the wood decal; everything
                    // else gets the concrete one. The small normal offset lifts the decal off the
                    // surface, and parenting makes it follow the hit object.
                    if (((MaterialScript)hit.transform.GetComponent(typeof(MaterialScript))).material == "Wood")
                        bulletDecal = (GameObject)Instantiate(bulletWoodHit, hit.point + hit.normal * 0.00005f, Quaternion.LookRotation(hit.normal));
                    else
                        bulletDecal = (GameObject)Instantiate(bulletConcreteHit, hit.point + hit.normal * 0.00005f, Quaternion.LookRotation(hit.normal));
                }
                else
                    bulletDecal = (GameObject)Instantiate(bulletConcreteHit, hit.point + hit.normal * 0.00005f, Quaternion.LookRotation(hit.normal));
                bulletDecal.transform.parent = hit.transform;
            }
        }
        GameObject muzzle = (GameObject)Instantiate(muzzleFlash, shootArea.position, shootArea.rotation);
        GameObject shootNoise = (GameObject)Instantiate(shootingSound, shootArea.position, shootArea.rotation);
        // Each shot rerolls the burst size, so a burst ends at the first shot whose count reaches
        // the new roll. Up close the roll is 3–8, with 0.15 s between shots and then a 1–5 s
        // pause. Farther out the roll is 1–4, with 0.25 s between shots and a 1.5–6.5 s pause.
        numberOfShots++;
        randomShots = UnityEngine.Random.Range(3, 9);
        randomShotsMoving = UnityEngine.Random.Range(1, 5);
        if (muzzle)
            muzzle.transform.parent = shootArea;
        if (shootNoise)
            shootNoise.transform.parent = shootArea;
        if (Vector3.Distance(transform.position, playerObject.transform.position) < distanceForShooting)
        {
            if (numberOfShots >= randomShots)
            {
                numberOfShots = 0;
                timeCounter = UnityEngine.Random.Range(1f, 5f);
            }
            else
                timeCounter = 0.15f;
        }
        else
        {
            if (numberOfShots >= randomShotsMoving)
            {
                numberOfShots = 0;
                timeCounter = UnityEngine.Random.Range(1.5f, 6.5f);
            }
            else
                timeCounter = 0.25f;
        }
    }

    public virtual void OnCollisionEnter(Collision collider)
    {
        // Touching DeathLimit or Water removes the enemy without a ragdoll or a score increase.
        if (collider.gameObject.tag == "DeathLimit")
            Destroy(gameObject);
        if (collider.gameObject.tag == "Water")
            Destroy(gameObject);
    }

    public virtual void Main()
    {
    }
}
