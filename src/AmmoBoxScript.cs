/*
 * Refills the colliding player's current gun when a "Player" touches this box while the global
 * magazine count is below its maximum, and spawns pickUpAmmo at the box.
 */
using System;
using UnityEngine;

[Serializable]
public class AmmoBoxScript : MonoBehaviour
{
    public GameObject pickUpAmmo;

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }

    public virtual void OnCollisionEnter(Collision collider)
    {
        // If the global magazine count is already at its maximum, touching the box does nothing.
        if (collider.transform.tag == "Player" && GlobalVars.magazineAmmo != GlobalVars.maxMagazineAmmo)
        {
            Instantiate(pickUpAmmo, transform.position, transform.rotation);
            ((ShootScript)((PlayerHealthScript)collider.gameObject.GetComponent(typeof(PlayerHealthScript))).currentGun.GetComponent(typeof(ShootScript))).magazineAmmo = GlobalVars.maxMagazineAmmo;
        }
    }

    public virtual void Main()
    {
    }
}
