/*
 * Runs the tyre change. The jack slider must be pumped fully up and down six times, and then the
 * Wheel component handles one wheel at a time. Each finished wheel calls SingleWheelCompleted,
 * which starts the second wheel on the same side, moves the jack to the right side, or reports the
 * task done. wheelIndex, JackRight and Wheel.TotalWheels, set per level by TaskManager, decide
 * which of these paths runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Tires : MonoBehaviour
{
    public GameObject TireControls;
    [Header("Jack")]
    public GameObject Jack;
    public Slider JackSlider;
    public Animator StockBody;
    /// <summary>
    /// These two counters force the slider to go fully up and then fully down for each pump. Six
    /// full up strokes finish the jacking and start the wheel.
    /// </summary>
    public int jackValue = 0;
    public int prevJackValue = 0;
    public bool JackRight;

    public AudioSource JackSound;

    /// <summary>
    /// Increased one second after each DeactivateJack, when a wheel starts, so during a wheel it
    /// counts the wheels started so far.
    /// </summary>
    public int wheelIndex = 0;

    LookAtCamera Cam;
    TaskManager TM;

    bool LeftWheel;
   

    public void ActivateTireTask()
    {
        TireControls.SetActive(true);
        LeftWheel = true;
        ActivateJack();
    }

    public void ActivateJack()
    {
        if (!JackRight)
        {
            Cam.ForceChangeTarget(2);
        }else if (JackRight)
        {
            Cam.ForceChangeTarget(5);
        }
        Jack.SetActive(true);
        // Only jackValue is cleared here. Both counters are zeroed together when the sixth stroke
        // completes in GetJackValue.
        jackValue = 0;
    }

    public void DeactivateJack()
    {
        Jack.SetActive(false);
        // Both coroutines start together: the wheel starts after 1 s, and the body animator runs
        // from 2 s to 4 s.
        StartCoroutine(ActivateWheelTask());
        StartCoroutine(JackAnim());
    }

    IEnumerator ActivateWheelTask()
    {
        yield return new WaitForSeconds(1);
        Debug.Log(JackRight);
        gameObject.GetComponentInChildren<Wheel>().ActivateWheel(JackRight);
        wheelIndex++;
    }


    public void SingleWheelCompleted()
    {

        // Four-wheel trace: wheel 1 finishes, so the wheel sequence restarts for wheel 2 with no
        // new pumping. After wheel 2 the body lowers on the left and, because TotalWheels is 4,
        // the jack moves right for a fresh six strokes. Wheels 3 and 4 follow the same way, and
        // after wheel 4 the task completes. With TotalWheels at 2 the task ends after wheel 2.
        if (wheelIndex == 1)
        {
            DeactivateJack();
        }

        else if(wheelIndex == 2)
        {
            StockBody.enabled = true;
            StockBody.Play("Jack-Down-Left");
            gameObject.GetComponentInChildren<Wheel>().ResetWheelTask();

            if (gameObject.GetComponentInChildren<Wheel>().TotalWheels == 2)
            {
                TiresComplete();
            }
            else
            {
                JackRight = true;
                Debug.Log("Body Down");
                ActivateJack();
            }
        }
        else if (wheelIndex == 3)
        {
            DeactivateJack();
        }

        else if(wheelIndex == 4)
        {
            StockBody.enabled = true;
            StockBody.Play("Jack-Down-Right");
            TiresComplete();
            gameObject.GetComponentInChildren<Wheel>().ResetWheelTask();
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        TM = gameObject.GetComponentInParent<TaskManager>();
        Cam = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<LookAtCamera>();
    }

    /// <summary>
    /// Example: pushing the slider to 0.9 with both counters at 0 makes jackValue 1. Pulling it
    /// down to 0.2 or below then makes prevJackValue 1, so the next up stroke can count. Pushing up
    /// twice in a row counts only once.
    /// </summary>
    public void GetJackValue()
    {
        if (JackSlider.value >= 0.8f && jackValue == prevJackValue)
        {
            JackSound.Play();
            jackValue = jackValue + 1;
            if (jackValue == 6)
            {
                // 0.5 lies between both thresholds, so the reset position counts as neither
                // stroke. JackLift below still plays for this sixth stroke.
                JackSlider.value = 0.5f;
                jackValue = 0;
                prevJackValue = 0;
                DeactivateJack();
            }
            StartCoroutine(JackLift());
            return;
        }
        if (JackSlider.value <= 0.2f && jackValue == prevJackValue + 1)
        {
            prevJackValue = prevJackValue + 1;
            StartCoroutine(JackLift());
            return;

        }
    }
    IEnumerator JackLift()
    {
        // Plays the lift clip for the side in use. After 0.2 s it stops the jack sound and
        // disables the animator again.
        if (!JackRight)
        {
            StockBody.enabled = true;
            StockBody.Play("Jack-Lift-Left");
        }
        else if (JackRight)
        {
            StockBody.enabled = true;
            StockBody.Play("Jack-Lift-Right");
        }
        yield return new WaitForSeconds(0.2f);
        JackSound.Stop();
        StockBody.enabled = false;
    }

    void TiresComplete()
    {
        JackSound.Stop();
        TM.TaskComplete(Pitstop.Tires);
        TireControls.SetActive(false);
    }

    /// <summary>
    /// The body animator is enabled for two seconds, starting two seconds after the jack is
    /// removed.
    /// </summary>
    IEnumerator JackAnim()
    {
        yield return new WaitForSeconds(2);
        StockBody.enabled = true;
        yield return new WaitForSeconds(2);
        StockBody.enabled = false;
    }
}
