/*
 * Handles an enemy bullet's lifetime and hits. It expires after counter seconds, once it is beyond
 * destroyDistance from the player, or when it touches terrain or an enemy. When it hits the player
 * it lowers the shared GlobalVars.playerHealth by bulletDamage, sets the player's
 * PlayerHealthScript hit flag and leaves an impact sound attached to the player.
 */
using System;
using UnityEngine;

[Serializable]
public class BasicEnemyBulletScript : MonoBehaviour
{
    public float destroyDistance = 1000f;
    public float bulletDamage = 3f;
    public float counter = 5f;
    [HideInInspector]
    public GameObject playerObject;
    public GameObject impactSound;

    public virtual void Start()
    {
        // The player is looked up once. If no object is tagged "Player", the distance check is
        // skipped and only the timer and collisions remove the bullet.
        playerObject = GameObject.FindWithTag("Player");
    }

    public virtual void Update()
    {
        CheckBulletDistance();
        counter -= Time.deltaTime;
        if (counter < 0)
            Destroy(gameObject);
    }

    public virtual void CheckBulletDistance()
    {
        if (playerObject)
        {
            if (Vector3.Distance(transform.position, playerObject.transform.position) > destroyDistance)
                Destroy(gameObject);
        }
    }

    public virtual void CreateDecal()
    {
    }

    public virtual void CreateWaterDecal()
    {
    }

    public virtual void OnCollisionEnter(Collision collider)
    {
        if (collider.gameObject.name == "Terrain")
            Destroy(gameObject);
        if (collider.gameObject.tag == "Enemy")
            Destroy(gameObject);
        if (collider.gameObject.tag == "Player")
        {
            GlobalVars.playerHealth -= bulletDamage;
            ((PlayerHealthScript)collider.gameObject.GetComponent(typeof(PlayerHealthScript))).hit = true;
            GameObject impact = (GameObject)Instantiate(impactSound, collider.transform.position, collider.transform.rotation);
            impact.transform.parent = collider.transform;
            Destroy(gameObject);
        }
    }

    public virtual void Main()
    {
    }
}
