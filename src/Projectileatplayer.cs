/*
 * Moves a rigidbody projectile along a fixed line aimed at where the main camera stood at spawn,
 * and ends it on its first qualifying collision with an impact effect or, on an enemy body or head
 * collider, blood plus 25 damage.
 */
using UnityEngine;

public class Projectileatplayer : MonoBehaviour
{
    public float moveSpeed = 6f;
    private Rigidbody rb;
    private Camera target;
    private Vector3 moveDirection;

    public float rotationAmmount;

    public GameObject impact;

    public GameObject blood;


    private void Start()
    {
        rb = GetComponent<Rigidbody>();
        target = Camera.main;
        moveDirection = (target.transform.position - transform.position).normalized * moveSpeed;

        // With rotationAmmount 0 the shot aims straight at the camera; with 10 the path turns 10
        // degrees about world up.
        moveDirection = Quaternion.AngleAxis(rotationAmmount, Vector3.up) * moveDirection;

    }

    private void Update()
    {
        // Velocity is overwritten every frame, so gravity or bounces cannot bend the course.
        rb.velocity = moveDirection;
    }

    private void OnCollisionEnter(Collision collision)
    {

        // A collider tagged EnemyHitTrigger matches neither branch, so the projectile keeps flying
        // through it.
        if (collision.collider.tag != "EnemyColliderAlive" && collision.collider.tag != "EnemyColliderAliveHead" && collision.collider.tag != "EnemyHitTrigger")
        {

            Instantiate(impact, transform.position, transform.rotation * Quaternion.Euler(0, 180, 0));
            Destroy(gameObject);


        }

        if (collision.collider.tag == "EnemyColliderAlive" || collision.collider.tag == "EnemyColliderAliveHead")
        {

            Instantiate(blood, transform.position, transform.rotation * Quaternion.Euler(0, 180, 0));
            enemyHP enemyHealth = collision.transform.GetComponentInParent<enemyHP>();

            if (enemyHealth != null)
            {
                enemyHealth.dealDamage(25, collision.gameObject);
            }


            Destroy(gameObject);
        }
    }

}
