/*
 * Spawns copies of enemy near itself on a random timer and counts them in the shared
 * GlobalVars.enemiesCreated. While that count is at most 50 it waits 3–8 s between spawns, and
 * 6–12 s after that; it keeps spawning until it is destroyed. If destroyable is set, bullets drain
 * spawnerHealth until it explodes. GlobalVars.paneteDead also removes it.
 */
using System;
using UnityEngine;

[Serializable]
public class BasicSpawnerScript : MonoBehaviour
{
    public Transform explosionEffect;
    public Transform enemy;
    [HideInInspector]
    public float creationTime;
    public float height = 1;
    public float spawnerHealth = 500f;
    public Transform spawnerDestroyed;
    [HideInInspector]
    public int randomRightValue;
    [HideInInspector]
    public int randomForwardValue;
    public bool destroyable;
    private float counter;

    public virtual void Start()
    {
        creationTime = UnityEngine.Random.Range(3f, 8f);
    }

    public virtual void Update()
    {
        // The two branches differ only in the range for the next creationTime. The count is
        // checked before the increment, so the spawn that takes the count from 50 to 51 still
        // rolls a 3–8 s wait.
        if (GlobalVars.enemiesCreated <= 50)
        {
            CheckHealth();
            counter += Time.deltaTime;
            if (counter > creationTime)
            {
                // The integer Range excludes its upper bound, so an enemy appears 4 left to 3
                // right and 1 to 3 ahead, raised by height.
                randomRightValue = UnityEngine.Random.Range(-4, 4);
                randomForwardValue = UnityEngine.Random.Range(1, 4);
                Instantiate(enemy, transform.position + transform.right * randomRightValue + transform.forward * randomForwardValue + Vector3.up * height, transform.rotation);
                GlobalVars.enemiesCreated++;
                counter = 0;
                creationTime = UnityEngine.Random.Range(3f, 8f);
            }
        }
        else
        {
            CheckHealth();
            counter += Time.deltaTime;
            if (counter > creationTime)
            {
                randomRightValue = UnityEngine.Random.Range(-4, 4);
                randomForwardValue = UnityEngine.Random.Range(1, 4);
                Instantiate(enemy, transform.position + transform.right * randomRightValue + transform.forward * randomForwardValue + Vector3.up * height, transform.rotation);
                GlobalVars.enemiesCreated++;
                counter = 0;
                creationTime = UnityEngine.Random.Range(6f, 12f);
            }
        }
        if (GlobalVars.paneteDead)
            Destroy(gameObject);
    }

    public virtual void CheckHealth()
    {
        if (spawnerHealth <= 0)
        {
            Instantiate(explosionEffect, transform.position, transform.rotation);
            Destroy(gameObject);
        }
    }

    public virtual void OnCollisionEnter(Collision collider)
    {
        // Every Bullet-tagged hit removes the bullet, but only a destroyable spawner loses health,
        // by the bullet's BasicBulletScript bulletDamage.
        if (collider.gameObject.tag == "Bullet")
        {
            if (destroyable)
                spawnerHealth -= ((BasicBulletScript)collider.gameObject.GetComponent(typeof(BasicBulletScript))).bulletDamage;
            Destroy(collider.gameObject);
        }
    }

    public virtual void Main()
    {
    }
}
