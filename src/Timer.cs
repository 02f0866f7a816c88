using UnityEngine;
using TMPro;

// simple speedrun style timer that can be placed anywhere

public class Timer : MonoBehaviour
{

    /// <summary>
    /// Counts scaled time, so it stops while paused.
    /// </summary>
    private float time; //sets the current time to zero
    private TextMeshProUGUI timerUI; //variable to call timer

    private string seconds;//holds the seconds in a string
    private string minutes;//holds the minutes in a string

    void Start()
    {
        timerUI = GetComponent<TextMeshProUGUI>();
        time = 0f; //initalises the timer to 0
    }

    // Update is called once per frame
    void Update()
    {
        {
            time += 1 * Time.deltaTime; //increases the timer by the time passed inbetween frames

            // 125.5 s shows as minutes 02 and seconds 05.50.
            seconds = (time % 60).ToString("00.00"); //displays the seconds formated to 2 decimal places
            minutes = ((int)(time / 60)).ToString("00"); //displays the minutes

            timerUI.text = "TIME - " + minutes + " : " + seconds; //combines the strings together to display the time
        }
    }
}
