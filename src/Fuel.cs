/*
 * Runs the refuelling minigame. TaskManager calls ActivateFuelTask, then holding the UI button
 * fills a bar a little on every fixed step. Releasing grades the fill level. Releasing inside or
 * above the target band ends the task and reports it to TaskManager. Releasing below the band lets
 * the bar drain, so the player can try again.
 */
using UnityEngine;
using UnityEngine.UI;

public class Fuel : MonoBehaviour
{
    public GameObject FuelControls;
    public GameObject FuelButton;
    public GameObject FuelButtonHighlight;
    public GameObject FuelBar;
    public Image FuelFill;
    public AudioSource FuelSound;

    bool FillStarted;
    bool FillEnd;
    bool FuelFilled;
    bool OverFueled;

    TaskManager TM;
    LookAtCamera Cam;

    // Start is called before the first frame update
    void Start()
    {
        TM = gameObject.GetComponentInParent<TaskManager>();
        Cam = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<LookAtCamera>();
        FuelBar.SetActive(false);
        FuelButton.SetActive(false);
        FuelControls.SetActive(false);
    }

    public void ActivateFuelTask()
    {
        FuelControls.SetActive(true);
        FuelButton.SetActive(true);
        Cam.ForceChangeTarget(1);
    }

    void FixedUpdate()
    {
        // Filling and draining stop once a result is locked in through FillEnd. At 0.005 per step
        // under Unity's default 0.02 s fixed timestep, the bar fills 0.25 per second, so from
        // empty it reaches 0.65 after about 2.6 seconds of holding.
        if (FuelBar.activeSelf && !FillEnd)
        {
            if (FillStarted)
            {
                if (!FuelSound.isPlaying)
                    FuelSound.Play();
                FuelFill.fillAmount += 0.005f;
            }

            else if (!FillStarted)
            {
                FuelSound.Stop();
                // Image.fillAmount is clamped to 0–1, so repeated draining rests at empty.
                FuelFill.fillAmount -= 0.005f;
            }
        }
    }

    // For UI Button ref
    public void ActivateFuelBar()
    {
        FuelBar.SetActive(true);
        FuelButtonHighlight.SetActive(false);
        FillStarted = true;
    }

    // For UI Button ref
    public void DeactivateFuelBar()
    {
        // Grading happens only on release. If the release is too early, FillStarted is cleared and
        // the bar starts draining on the next fixed step.
        if (CheckFuelAmount())
            FuelComplete();

        FillStarted = false;
    }

    bool CheckFuelAmount()
    {
        // Worked examples: a release at 0.7 shows PERFECT. A release at 0.85 adds 2 seconds to the
        // level time and shows OVER FILLED. Both of these end the task. A release at 0.5 changes
        // nothing and leaves the bar draining. The value 0.8 itself still counts as perfect.
        if (FuelFill.fillAmount >= 0.65 && FuelFill.fillAmount <= 0.8)
        {
            FillEnd = true;
            TM.ShowTaskStatus("<color=lime>" + "PERFECT" + "</color>");
            return true;
        }
        else if (FuelFill.fillAmount > 0.8)
        {
            FillEnd = true;
            TM.ShowTimerStatus("<color=red>" + "+2 SEC" + "</color>", 2);
            TM.ShowTaskStatus("<color=red>" + "OVER FILLED" + "</color>");
            return true;
        }
        else
        {
            FillEnd = false;
            return false;
        }

    }

    void FuelComplete()
    {
        FuelSound.Stop();
        TM.TaskComplete(Pitstop.Fuel);
        FuelControls.SetActive(false);
    }

}
