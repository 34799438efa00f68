/*
 * The first time the player enters this trigger, it activates its listed enemies and raises the
 * shared GlobalVars.playerDetected flag; used makes later entries do nothing.
 */
using System;
using UnityEngine;

[Serializable]
public class lvl2trigger1Script : MonoBehaviour
{
    public GameObject[] enemies;
    [HideInInspector]
    public bool used;

    public virtual void Start()
    {
        used = false;
    }

    public virtual void Update()
    {
    }

    public virtual void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.tag == "Player" && !used)
        {
            for (int i = 0; i < enemies.Length; i++)
                enemies[i].SetActive(true);
            GlobalVars.playerDetected = true;
            used = true;
        }
    }

    public virtual void Main()
    {
    }
}
