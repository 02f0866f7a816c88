/*
 * At start, waits, triggers a screen-shake animation, then waits out the rest of the cutscene and
 * loads the main menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class endCutscene : MonoBehaviour
{
    public Animator shakeAnim;
    public float waitToScreenShake;
    public float cutSceneLength;
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine("waitToNextScene");
    }

    IEnumerator waitToNextScene(){
        yield return new WaitForSeconds(waitToScreenShake);
        shakeAnim.SetTrigger("takeDamage");
        // The first wait is subtracted so the menu loads cutSceneLength seconds after start;
        // lengths 10 and 2 give waits of 2 s and then 8 s.
        yield return new WaitForSeconds(cutSceneLength - waitToScreenShake);
        SceneManager.LoadScene("MainMenu");
    }
}
