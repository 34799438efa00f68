/*
 * Removes a player bullet after counter seconds (5 by default), once it is farther than
 * destroyDistance from the main camera, or when it hits an object named "Terrain".
 */
using System;
using UnityEngine;

[Serializable]
public class BasicBulletScript : MonoBehaviour
{
    public float destroyDistance = 1000f;
    /// <summary>
    /// Nothing here reads bulletDamage; BasicSpawnerScript takes it from the bullet that hits it.
    /// </summary>
    public float bulletDamage = 50f;
    public float counter = 5f;

    public virtual void Start()
    {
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
        if (Vector3.Distance(transform.position, Camera.main.transform.position) > destroyDistance)
            Destroy(gameObject);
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
    }

    public virtual void Main()
    {
    }
}
