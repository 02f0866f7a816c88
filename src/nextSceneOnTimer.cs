/*
 * Each time the object is enabled, a coroutine waits waitLength seconds and then loads either the
 * next scene in build order or the scene named MainMenu, depending on returnToMainMenu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class nextSceneOnTimer : MonoBehaviour
{
    public float waitLength;
    public bool returnToMainMenu;

    void OnEnable()
    {
        StartCoroutine("waitToNextScene");
    }

    IEnumerator waitToNextScene()
    {
        yield return new WaitForSeconds(waitLength);
        if (!returnToMainMenu)
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
        }
        else
        {
            SceneManager.LoadScene("MainMenu");
        }
    }
}
