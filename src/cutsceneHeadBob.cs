/*
 * Plays a continuous head and weapon bob for cutscenes, with the same figure-eight target as the
 * player controller but a phase that advances every frame regardless of input.
 */
using UnityEngine;

public class cutsceneHeadBob : MonoBehaviour
{
     [Header("Headbob")]
    public Transform headBobHolder;
	public Transform weaponBobHolder;
    private Vector3 headBobHolderOrigin;
    private Vector3 targetHeadBobPos;

    private float moveCount;
    private float idleCount;
    /// <summary>
    /// Set to raise the amplitude from 0.015 to 0.02 and the phase rate from 2 to 2.5 per second.
    /// </summary>
    public bool faster;

    void Start(){

        // Targets are offsets from this starting local position.
        headBobHolderOrigin = headBobHolder.localPosition;
    }

    // Update is called once per frame
    void Update()
    {
        if(!faster){
            TargetHeadBob(moveCount, 0.015f, 0.015f);
            moveCount += Time.deltaTime * 2;
        }
        else{
            TargetHeadBob(moveCount, 0.02f, 0.02f);
            moveCount += Time.deltaTime * 2.5f;
        }

        HeadBob(headBobHolder, weaponBobHolder, targetHeadBobPos, 6f, 6f);
    }

    /// <summary>
    /// At z=π/4 with strength 0.015, x is about 0.0106 and y is sin(π/2)×0.015 = 0.015.
    /// </summary>
    public void TargetHeadBob(float z, float xStrength, float yStrength) {
        targetHeadBobPos = headBobHolderOrigin + 
        new Vector3(Mathf.Cos(z) * xStrength, Mathf.Sin(z * 2) * yStrength, 0);
    }
    /// <summary>
    /// Both holders ease toward the same target, each with its own smoothing rate.
    /// </summary>
    public void HeadBob(Transform headBobHolder, Transform weaponBobHolder, Vector3 targetHeadBobPos, float headSmooth, float weaponSmooth){
        headBobHolder.localPosition = Vector3.Lerp(headBobHolder.localPosition, targetHeadBobPos, Time.deltaTime * headSmooth);
        weaponBobHolder.localPosition = Vector3.Lerp(weaponBobHolder.localPosition, targetHeadBobPos, Time.deltaTime * weaponSmooth);
    }
}
