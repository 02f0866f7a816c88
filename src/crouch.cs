/*
 * Toggles crouching with Left Control while grounded and not interacting, shrinking the
 * CharacterController, moving the ground-check point and firing animator triggers. Standing, by
 * Control or Jump, needs 1.5 units of clear space straight up. Static flags share the crouch state
 * with other components, and short coroutines give a 0.25 s cooldown after standing and clear
 * justCrouched 0.1 s after crouching.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class crouch : MonoBehaviour
{
    private CharacterController characterCollider;
    private controllerMovement controllerScript;
    /// <summary>
    /// Static, so the movement component reads it to pick crouch speed and bob.
    /// </summary>
    public static bool isCrouching;
    public static bool justCrouched;

    public Animator Anim;
    public static bool canCrouch;

    private Coroutine coroutine;
    public Transform groundCheckObj;
    public Transform groundCheckNormal;
    public Transform groundCheckCrouched;

    // Start is called before the first frame update
    void Start()
    {
        isCrouching = false;
        justCrouched = false;
        characterCollider = gameObject.GetComponent<CharacterController>();
        controllerScript = gameObject.GetComponent<controllerMovement>();
        canCrouch = true;
        // The handle is stored so a later stand can stop this wait before starting a fresh one.
        coroutine = StartCoroutine("waitBeforeCrouchingAgain");
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.LeftControl) && canCrouch && !PlayerManager.isInteracting && controllerScript.Grounded)
        {
            if(isCrouching){
                // A hit within 1.5 units above means a ceiling, and the player stays crouched.
                if(!Physics.Raycast(new Ray(transform.position, Vector3.up), 1.5f)){
                    characterCollider.height = 1.8f;
                    Anim.SetTrigger("stand");
                    groundCheckObj.position = groundCheckNormal.position;
                    isCrouching = false;
                    canCrouch = false;
                    // Stopping the earlier wait means only the latest 0.25 s timer restores
                    // canCrouch.
                    if(coroutine != null){
                        StopCoroutine(coroutine);
                    }
                    coroutine = StartCoroutine("waitBeforeCrouchingAgain");
                }
            }

            else {
                // Crouching starts no cooldown, so canCrouch stays true and standing is possible
                // right away.
                Anim.SetTrigger("crouch");
                characterCollider.height = 0.5f;
                groundCheckObj.position = groundCheckCrouched.position;
                isCrouching = true;
                justCrouched = true;
                StartCoroutine("stopJustCrouched");
            }
        }

        // Jump also stands the player up, without the canCrouch, interaction or grounded checks.
        if(Input.GetButtonDown("Jump") && isCrouching){
            if(!Physics.Raycast(new Ray(transform.position, Vector3.up), 1.5f)){
                Anim.SetTrigger("stand");
                characterCollider.height = 1.8f;
                groundCheckObj.position = groundCheckNormal.position;
                isCrouching = false;
                canCrouch = false;
                if(coroutine != null){
                    StopCoroutine(coroutine);
                }
                coroutine = StartCoroutine("waitBeforeCrouchingAgain");
            }
        }
    }

    IEnumerator waitBeforeCrouchingAgain(){
        yield return new WaitForSeconds(0.25f);
        canCrouch = true;
    }

    IEnumerator stopJustCrouched(){
        yield return new WaitForSeconds(0.1f);
        justCrouched = false;
    }
}
