/*
 * Moves the player's CharacterController each frame from raw axis input, applies gravity and a
 * sphere ground check, chooses walk, run or crouch speed using static flags from other components,
 * and drives a procedural head and weapon bob. Horizontal velocity eases toward input times the
 * current speed, and a second Move call applies vertical velocity. The bob target traces a
 * figure-eight around the holder's starting local position, and the head and weapon holders each
 * ease toward it at their own rate.
 */
using UnityEngine;


public class controllerMovement : MonoBehaviour
{
    public CharacterController characterController;

    [Header("Cameras")]
    public Camera playerCamera;
    public Camera itemCamera;

    [Header("Animators")]
    public Animator itemAnim;
    public Animator cameraAnim;
    public Animator itemHolderAnim;

    /// <summary>
    /// Read by the zoom component, which refuses to zoom while this is true.
    /// </summary>
    public bool isRunning = false;

    /// <summary>
    /// Chosen near the end of Update, so each frame moves with the previous frame's speed; on the
    /// first frame it is zero.
    /// </summary>
    private float speed;

    [Header("Speed")]
	public float crouchSpeed = 3;
	public float walkSpeed = 6;
	public float runSpeed = 12;
    public float acceleration = 1;
	public float deceleration = 2;

    /// <summary>
    /// Raw input direction with components in -1..1, scaled by speed only when it is used.
    /// </summary>
    private Vector3 desiredVelocity;
    public Vector3 velocity;

    [Header("Headbob")]
    public Transform headBobHolder;
	public Transform weaponBobHolder;
    /// <summary>
    /// Captured in Start, and every bob target is an offset from it.
    /// </summary>
    private Vector3 headBobHolderOrigin;
    private Vector3 targetHeadBobPos;

    /// <summary>
    /// Separate phase accumulators for moving and idle bob, so each keeps its own place in the
    /// cycle.
    /// </summary>
    private float moveCount;
    private float idleCount;

    [Header("Jumping")]
    public AudioSource jumpSFX;
    public Transform groundCheck;
    public float jumpStrength = 1;
    private Vector3 currentVelocity;

    /// <summary>
    /// Also read by the crouch component, which only allows crouching while this is true.
    /// </summary>
    public bool Grounded;
    public float gravity = -25;
    public float groundCheckDistance = .4f;
    public LayerMask groundMask;

    public bool hasShotgun = true;
    
    void Start(){
       
        headBobHolderOrigin = headBobHolder.localPosition;
    }

    // Update is called once per frame
    void Update()
    {
        //movement
        float horizontalMove = Input.GetAxisRaw("Horizontal");
        float verticalMove = Input.GetAxisRaw("Vertical");

        desiredVelocity = new Vector3(horizontalMove, 0, verticalMove);

        // Any non-zero axis uses the acceleration rate, and no input uses deceleration;
        // acceleration 1 at 60 fps closes about 1/60 of the gap each frame.
        if(horizontalMove > 0 || verticalMove > 0 || horizontalMove < 0 || verticalMove < 0){
            velocity = Vector3.Lerp(velocity, desiredVelocity * speed,acceleration * Time.deltaTime);
        }
        else {
            velocity = Vector3.Lerp(velocity, desiredVelocity * speed,deceleration * Time.deltaTime);
        }
            
            // ClampMagnitude keeps diagonal input from going faster: (1,0,1) times 6 has length
            // about 8.49 and is cut to 6.
            if(characterController.enabled && !PlayerManager.isInteracting)
                characterController.Move(transform.TransformDirection(Vector3.ClampMagnitude(velocity, speed)) * Time.deltaTime);

        //falling

        Grounded = Physics.CheckSphere(groundCheck.position, groundCheckDistance, groundMask);

        // The small negative value keeps the controller pressed to the ground, and it is applied
        // only when y is already negative, so upward velocity is left alone.
        if(Grounded && currentVelocity.y < 0)
        {
            currentVelocity.y = -4f;
        }
        // Hitting something overhead replaces any upward velocity with a small downward one.
        if((characterController.collisionFlags & CollisionFlags.Above) != 0){
            currentVelocity.y = -2f;
        }

            if(characterController.enabled)
                characterController.Move(currentVelocity * Time.deltaTime);

        // gravity is added, so the default negative value pulls downward and a positive value
        // pushes upward.
        currentVelocity.y += gravity * Time.deltaTime;

        
            //running
            if (Input.GetKey(KeyCode.LeftShift) && !crouch.isCrouching && staminaBar.canRun && staminaCount.canRun)
            {
                // Run speed needs some movement input; holding shift while standing still keeps
                // the previous speed and isRunning unchanged.
                if(horizontalMove > 0 || verticalMove < 0 || verticalMove > 0 || -horizontalMove > 0){

                    speed = runSpeed;
                    isRunning = true;
                }
            }
            else if(!crouch.isCrouching) {
                // Walk is the fallback whenever shift, stamina or the crouch state does not allow
                // a run.
                speed = walkSpeed;
                isRunning = false;
            }

        //crouching
        if(crouch.isCrouching){
           
            // Crouching overrides whatever speed was chosen above.
            speed = crouchSpeed;

            isRunning = false;
        }

        if(Grounded){
            // HeadBob, Ground camera:


            if(PlayerManager.isInteracting){
                // While interacting, the small idle bob plays even on the ground.
                TargetHeadBob(idleCount, 0.0075f, 0.0125f);
                idleCount += Time.deltaTime;

                HeadBob(headBobHolder, weaponBobHolder, targetHeadBobPos, 2f, 4f);
            }

            else {
                if(horizontalMove == 0 && verticalMove == 0){
                        TargetHeadBob(idleCount, 0.0075f, 0.0125f);
                        idleCount += Time.deltaTime;

                        HeadBob(headBobHolder, weaponBobHolder, targetHeadBobPos, 2f, 4f);
                        // Ends Update here so the moving branches below are skipped.
                        return;
                }
                    
                if(isRunning){

                    // Holding the shotgun gives a smaller, slower bob than running without it.
                    if(hasShotgun){
                        TargetHeadBob(moveCount, 0.065f, 0.065f);
                        // At 6.5 phase per second one vertical bob (a period of π in z) takes
                        // about 0.48 s, and one sideways sway about 0.97 s.
                        moveCount += Time.deltaTime * 6.5f; 
                    }
                    else{
                        TargetHeadBob(moveCount, 0.08f, 0.08f);
                        moveCount += Time.deltaTime * 7.5f;   
                    }

                    // Moving bob uses faster smoothing (6) than the idle and airborne cases (2 and
                    // 4).
                    HeadBob(headBobHolder, weaponBobHolder, targetHeadBobPos, 6f, 6f);
                }
                else if(crouch.isCrouching){
                    TargetHeadBob(moveCount, 0.03f, 0.03f);
                    moveCount += Time.deltaTime * 3;

                    HeadBob(headBobHolder, weaponBobHolder, targetHeadBobPos, 6f, 6f);
                }
                else {

                    if(hasShotgun){
                        TargetHeadBob(moveCount, 0.03f, 0.03f);
                        // Walking uses the same phase rate with either weapon state; only the
                        // amplitude differs.
                        moveCount += Time.deltaTime * (7f/2f);
                    }
                    else {
                        TargetHeadBob(moveCount, 0.045f, 0.045f);
                        moveCount += Time.deltaTime * (7f/2f);
                    }

                    HeadBob(headBobHolder, weaponBobHolder, targetHeadBobPos, 6f, 6f);
                }
            }
        }
        // Airborne camera:
        else {
            // In the air the sideways amplitude is double the vertical one, on the idle phase.
            TargetHeadBob(idleCount, 0.025f, 0.0125f);
            idleCount += Time.deltaTime;

            HeadBob(headBobHolder, weaponBobHolder, targetHeadBobPos, 2f, 4f);
        }
    }


    /// <summary>
    /// Cos drives x and Sin(2z) drives y, so there are two vertical cycles per sideways cycle, a
    /// figure-eight; at z=0 the offset is (xStrength, 0, 0).
    /// </summary>
    public void TargetHeadBob(float z, float xStrength, float yStrength) {
        targetHeadBobPos = headBobHolderOrigin + 
        new Vector3(Mathf.Cos(z) * xStrength, Mathf.Sin(z * 2) * yStrength, 0);
    }
    /// <summary>
    /// The parameters shadow the fields of the same names; headSmooth 6 at 60 fps closes about 10%
    /// of the gap per frame.
    /// </summary>
    public void HeadBob(Transform headBobHolder, Transform weaponBobHolder, Vector3 targetHeadBobPos, float headSmooth, float weaponSmooth){
        headBobHolder.localPosition = Vector3.Lerp(headBobHolder.localPosition, targetHeadBobPos, Time.deltaTime * headSmooth);
        weaponBobHolder.localPosition = Vector3.Lerp(weaponBobHolder.localPosition, targetHeadBobPos, Time.deltaTime * weaponSmooth);
    }
}
