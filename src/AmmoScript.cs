/*
 * A player-touched ammo pickup: it rolls a random amount at start and, while the global magazine
 * count is below its maximum, spawns the pickUpAmmo object, adds the amount to the current gun's
 * ShootScript magazine, then destroys itself.
 */
using System;
using UnityEngine;

[Serializable]
public class AmmoScript : MonoBehaviour
{
    public int weaponAmmo;
    public GameObject pickUpAmmo;

    public virtual void Start()
    {
        // The integer Range excludes its upper bound, so this yields 1 to 5.
        this.weaponAmmo = UnityEngine.Random.Range(1, 6);
    }

    // Update is called once per frame
    public virtual void Update() {}

    public virtual void OnCollisionEnter(Collision collider)
    {
        if (collider.transform.tag == "Player" && GlobalVars.magazineAmmo != GlobalVars.maxMagazineAmmo)
        {
            UnityEngine.Object.Instantiate(pickUpAmmo, transform.position, transform.rotation);
            GameObject currentGun = ((PlayerHealthScript) collider.gameObject.GetComponent(typeof(PlayerHealthScript))).currentGun;
            ((ShootScript) currentGun.GetComponent(typeof(ShootScript))).magazineAmmo += weaponAmmo;
            UnityEngine.Object.Destroy(this.gameObject);
        }
    }

    public virtual void Main() {}
}
