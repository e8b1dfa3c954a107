/*
 * Counts down a number of seconds, showing the time left as m:ss text and as a radial fill. It
 * calls a callback once the time runs out. ChangeTime adjusts the remaining time while the
 * countdown runs, and replays a bang animation whenever time is taken away.
 */
using game;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class CountDownTimer : MonoBehaviour
{
    public delegate void doAfter();
    Image timer;
    Image timerRed;
    float time;
    Animator bang;
    public void StartTimer(float second, doAfter func)
    {
        var Images = GetComponentsInChildren<Image>(true);
        // The images are chosen by their order among the children, inactive ones included.
        timer = Images[2];
        timerRed = Images[1];
        bang = GetComponentInChildren<Animator>(true);
        StartCoroutine(countDown(second, GetComponentInChildren<Text>(), func));
    }
    public void ChangeTime(float delta) {
        time += delta;
        if (delta < 0) {
            bang.gameObject.SetActive(false);
            // Turning the object off and on again restarts its animation from the beginning.
            bang.gameObject.SetActive(true);
        }
    }
    System.Collections.IEnumerator countDown(float _time,Text text, doAfter func)
    {
        // Any ChangeTime made before this point is overwritten.
        time = _time;
        while (time > 0)
        {
            timer.fillAmount = time / _time;
            // For example, 100.7 seconds shows as 1:40.
            text.text = string.Format("{0}:{1:00}", (int)time / 60,(int) time % 60);
            yield return null;
            // The red fill trails the main fill by one frame, which shows a sudden drop for a
            // moment.
            timerRed.fillAmount = timer.fillAmount;
            time -= Time.deltaTime;
            
        }
        text.text = "0:00";
        timer.fillAmount = 0;

        
        // The callback runs once, after the text and fill are forced to zero.
        func();
    }
}
