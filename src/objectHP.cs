/*
 * dealDamage lowers hp and calls Dead at zero or below. Dead spawns spawn01 at explodePoint or at
 * the object, optionally adds a fixed and/or random pickup 0.5 units up, then destroys the object.
 * For example, with hp 50, hits of 30 and 30 leave 20 and then -10, which triggers Dead.
 */
using System.Collections.Generic;
using UnityEngine;

public class objectHP : MonoBehaviour
{
    public float hp = 50;
    public GameObject spawn01;
    private float NextSpawn = 1;
    public bool spawnAtTransform;
    public Transform explodePoint;
    public bool spawnPickup;
    public GameObject singlePickup;
    public bool spawnRandomPickup;
    public List<GameObject> randomSpawn = new List<GameObject>();
    public Transform spawnPoint;
    private float Timeto;
    public void dealDamage(float damageAmount)
    {
        hp -= damageAmount;
        if (hp <= 0)
        {
            Dead();
        }
    }

    void Dead()
    {
        // Timeto starts at 0 and is set to 1 on the first death with nothing counting it down, so
        // extra hits before Destroy takes effect at the end of the frame spawn nothing more.
        if (Timeto <= 0)
        {
            Timeto = NextSpawn;
            if (spawnAtTransform)
            {
                Instantiate(spawn01, explodePoint.position, explodePoint.rotation);
            }
            else
            {
                Instantiate(spawn01, transform.position, transform.rotation);
            }
            if (spawnPickup)
            {
                Vector3 offSet = new Vector3(0, 0.5f, 0);
                Instantiate(singlePickup, transform.position + offSet, transform.rotation);
            }

            if (spawnRandomPickup)
            {
                // The int form of Random.Range never returns Count, so any entry can be picked; an
                // empty list throws.
                GameObject g = randomSpawn[Random.Range(0, randomSpawn.Count)];
                Vector3 offSet = new Vector3(0, 0.5f, 0);
                Instantiate(g, transform.position + offSet, transform.rotation);
            }
            Destroy(gameObject);
        }
    }
}
