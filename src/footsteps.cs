/*
 * Plays footstep sounds for the player, spacing steps with a countdown whose length depends on
 * running, crouching or walking. Each frame lowers the countdown. A step plays only when the
 * player is grounded, not interacting, not paused and moving faster than 0.5, the source is silent
 * and the countdown has run out.
 */
using UnityEngine;

public class footsteps : MonoBehaviour
{
    public AudioSource audioSource;

    public AudioClip[] clips;
    public AudioClip[] runningClips;

    public float nextStepRun = 0.4f;
    public float nextStepWalk = 0.7f;
    public float nextStepCrouch = 1f;

    public controllerMovement controller;
    public CharacterController charController;

    /// <summary>
    /// Holds the clip played most recently; the next random pick is compared against it to make
    /// back-to-back repeats less likely.
    /// </summary>
    public AudioClip lastPlayedClip;

    private float curNextStepTime;
    private float nextStep;

    // Update is called once per frame
    void Update()
    {
        // Counts down even while paused or interacting, so a step can play as soon as play
        // resumes.
        curNextStepTime -= Time.deltaTime;

        if (PlayerManager.isInteracting || !controller.Grounded || Pause.isPaused)
        {
            return;
        }

        // Running wins over crouching, which wins over walking. Example: walking gives a 0.7 s
        // interval.
        if (controller.isRunning)
        {
            nextStep = nextStepRun;

        } else if (crouch.isCrouching)
        {
            nextStep = nextStepCrouch;
        } else
        {
            nextStep = nextStepWalk;
        }

        if (controller.velocity.magnitude > 0.5f)
        {
            // A new step also waits for the previous clip to finish, so the real spacing is
            // whichever is longer, the clip or the interval.
            if (!audioSource.isPlaying)
            {
                if (curNextStepTime <= 0)
                {
                    if (controller.isRunning)
                {
                    int clipIndex = UnityEngine.Random.Range(0, runningClips.Length);
                        audioSource.clip = runningClips[clipIndex];
                        if (lastPlayedClip != null)
                        {
                            if (audioSource.clip != lastPlayedClip)
                            {
                                audioSource.Play();
                                lastPlayedClip = audioSource.clip;
                            }
                            else
                            {
                                // When the pick matches the last clip, one more random pick is
                                // made, and that pick can still land on the same clip.
                                clipIndex = UnityEngine.Random.Range(0, runningClips.Length);
                                audioSource.clip = runningClips[clipIndex];
                                audioSource.Play();
                                lastPlayedClip = audioSource.clip;
                            }
                        }
                        else
                        {
                            audioSource.Play();
                            lastPlayedClip = audioSource.clip;
                        }
                    }
                else
                {
                    int clipIndex = UnityEngine.Random.Range(0, clips.Length);
                    audioSource.clip = clips[clipIndex];
                    if(lastPlayedClip != null)
                    {
                        if (audioSource.clip != lastPlayedClip)
                        {
                            audioSource.Play();
                            lastPlayedClip = audioSource.clip;
                        }
                        else
                        {
                            // Uses the same single retry as the running branch.
                            clipIndex = UnityEngine.Random.Range(0, clips.Length);
                            audioSource.clip = clips[clipIndex];
                            audioSource.Play();
                            lastPlayedClip = audioSource.clip;
                        }
                    } else
                    {
                        audioSource.Play();
                        lastPlayedClip = audioSource.clip;
                    }
                    }
                    // Reset only after a clip has started, so the next step is timed from this
                    // one.
                    curNextStepTime = nextStep;
                }

            }
        }
    }

}
