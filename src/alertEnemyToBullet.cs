/*
 * Forwards sound alerts to the enemy this collider belongs to: a gunSoundTrigger alerts any
 * EnemyControllerMelee and animalAi found in parents, a screamSoundTrigger only the melee enemy.
 */
using UnityEngine;

// simular to animals ai script for enemy instead
// when in "alert" collider, enemy alerted

public class alertEnemyToBullet : MonoBehaviour
{
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "gunSoundTrigger")
        {
            EnemyControllerMelee enemyScript = GetComponentInParent<EnemyControllerMelee>();
            animalAi animalScript = GetComponentInParent<animalAi>();

            if (enemyScript != null)
            {
                enemyScript.alertToSound();
            }

            if (animalScript != null)
            {
                animalScript.alertToSound();
            }
        }

        // Animals ignore screams; each parent lookup can return null, hence the checks.
        if (other.tag == "screamSoundTrigger")
        {
            EnemyControllerMelee enemyScript = GetComponentInParent<EnemyControllerMelee>();

            if (enemyScript != null)
            {
                enemyScript.alertToSound();
            }
        }
    }
}
