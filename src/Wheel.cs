/*
 * Runs the nut minigame for one wheel. ActivateWheel brings the wheel in and shows the drill.
 * Pushing the drill slider to the end that matches the current pass starts the nut cycle: a
 * highlight sits on each nut in turn, and a counter raised every 0.1 s times the player's tap.
 * After every nut is loosened, the same cycle runs again to tighten them. The wheel then moves
 * out, index advances and Tires.SingleWheelCompleted is called. index, TotalWheels and Loose are
 * public state that TaskManager and Tires also set or read.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Wheel : MonoBehaviour
{
    [Header("Wheels")]
    public GameObject Wheels;
    public Transform[] CarWheels;
    RectTransform Wheels_T;
    public GameObject LoosenWheel;
    public GameObject TightenWheel;
    public GameObject HighlightNut;
    public GameObject[] Nuts;
    public Sprite[] NutStates;

    [Header("Drill Machine")]
    public GameObject Drill;
    public GameObject DrillLooseObj;
    public GameObject DrillTightObj;
    public GameObject MachineButton;
    public Slider DrillSlider;
    public bool DrillLoose;
    public bool DrillTight;
    public bool isLoose = false;
    public bool isTight = false;

    /// <summary>
    /// True for the loosening pass and false for tightening. It flips after the last nut is
    /// loosened and is set back to true when the wheel is finished.
    /// </summary>
    public bool Loose = true;
    /// <summary>
    /// Read by Tires to decide between two and four wheels. TaskManager overwrites it per level.
    /// </summary>
    public int TotalWheels = 2;

    LookAtCamera Cam;

    public int index = 0; // Which wheel is selected
    public int NutIndex = 0; // Which Nut is selected

    bool WheelActivated;

    public AudioSource NutChange;

    public float WheelAnimTime;

    TaskManager TM;

    float rotation;
    // Start is called before the first frame update
    void Start()
    {
        Cam = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<LookAtCamera>();
        Wheels_T = Wheels.GetComponent<RectTransform>();
        TM = gameObject.GetComponentInParent<TaskManager>();
        // Initializes DOTween with tween recycling off and logging limited to errors, before any
        // rotation tween is made.
        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);
    }

    /// <summary>
    /// On the left side, indices 0 and 1 use cameras 3 and 4; on the right side, indices 2 and 3
    /// use cameras 6 and 7. Any other index leaves the camera where it is.
    /// </summary>
    public void ActivateWheel(bool jackRight)
    {
        Wheels.SetActive(true);
        MoveWheeltoPos();
        ActivateDrill();
        if (!jackRight)
        {
            if(index == 0)
            {
                Cam.ForceChangeTarget(3);
            }else if(index == 1)
            {
                Cam.ForceChangeTarget(4);
            }
        }else if (jackRight)
        {
            if (index == 2)
            {
                Cam.ForceChangeTarget(6);
            }
            else if (index == 3)
            {
                Cam.ForceChangeTarget(7);
            }
        }
    }

    public void ActivateDrill()
    {
        MachineButton.SetActive(false);
        // Putting the slider at 0.5 and evaluating it at once shows the prompt for the current
        // pass, with the machine button hidden.
        DrillSlider.value = 0.5f;
        GetDrillValue();
        Drill.SetActive(true);
        if (Loose)
        {
            DrillLooseObj.SetActive(true);
        }else if (!Loose)
        {
            DrillTightObj.SetActive(true);
        }
    }

    /// <summary>
    /// The slider end must match the pass: 0.2 or below loosens, 0.8 or above tightens. For
    /// example, with Loose true a value of 0.1 hides the prompts, shows the machine button and
    /// starts the nut cycle, while 0.9 only hides the button. Values in between clear both drill
    /// flags and show the current pass's prompt again.
    /// </summary>
    public void GetDrillValue()
    {
        if(DrillSlider.value >= 0.8f)
        {
             DrillTight = true;
             if (!Loose)
             {
                DrillLooseObj.SetActive(false);
                DrillTightObj.SetActive(false);
                MachineButton.SetActive(true);
                // WheelActivated lets the drill start the nut cycle only once while it stays set.
                // ActivateNutState clears it after each tap.
                if (!WheelActivated)
                {
                    WheelActivated = true;
                    ActivateWheelTask();
                }
             }else
             MachineButton.SetActive(false);

        }else if (DrillSlider.value <= 0.2f)
        {
             DrillLoose = true;
             if (Loose)
             {
                DrillLooseObj.SetActive(false);
                DrillTightObj.SetActive(false);
                MachineButton.SetActive(true);
                if (!WheelActivated)
                {
                    WheelActivated = true;
                    ActivateWheelTask();
                }
             }else
                MachineButton.SetActive(false);

        }else
        {
            DrillLoose = false;
            DrillTight = false;
            MachineButton.SetActive(false);
            if (Loose)
            {
                DrillTightObj.SetActive(false);
                DrillLooseObj.SetActive(true);
            }
            else if (!Loose)
            {
                DrillTightObj.SetActive(true);
                DrillLooseObj.SetActive(false);
            }
        }
    }

    public void ResetWheelTask()
    {
        Wheels.SetActive(false);
        Drill.SetActive(false);
        MachineButton.SetActive(false);
    }

    public void ActivateWheelTask()
    {
        HighlightNut.transform.SetParent(Nuts[NutIndex].transform);
        HighlightNut.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        HighlightNut.SetActive(true);
        HighlightNut.GetComponent<Animator>().SetTrigger("Nut");
        // WheelAnimTime counts up by 1 every 0.1 s from the moment the highlight appears, so a
        // value of 10 means about one second has passed.
        InvokeRepeating("NutActivated", 0, 0.1f);
    }

    void NutActivated()
    {
        WheelAnimTime++;
    }

    public void ActivateNutState()
    {
        NutChange.Play();

        // Examples: a tap after about 0.8 s (8) is EARLY and adds 1 second, 1.0–1.2 s is PERFECT,
        // and 1.5 s (15) is LATE and adds 2 seconds.
        if (WheelAnimTime < 10)
        {
            TM.ShowTimerStatus("<color=red>" + "+1 SEC" + "</color>", 1);
            TM.ShowTaskStatus("<color=yellow>" + "EARLY" + "</color>");
        }else if (WheelAnimTime >= 10 && WheelAnimTime <= 12)
        {
            TM.ShowTaskStatus("<color=lime>" + "PERFECT" + "</color>");
        }else if (WheelAnimTime > 12)
        {
            TM.ShowTimerStatus("<color=red>" + "+2 SEC" + "</color>", 2);
            TM.ShowTaskStatus("<color=red>" + "LATE" + "</color>");
        }


        if (Loose)
        {
            // NutStates[0] marks a loosened nut, NutStates[1] a tightened one, and ResetNuts later
            // sets NutStates[2] on all of them.
            Nuts[NutIndex].gameObject.GetComponent<Image>().sprite = NutStates[0];
        }else if (!Loose)
        {
            Nuts[NutIndex].gameObject.GetComponent<Image>().sprite = NutStates[1];
        }
        WheelActivated = false;
        NutIndex++;
        HighlightNut.SetActive(false);
        WheelAnimTime = 0;
        RotateWheel();
        // CancelInvoke stops every Invoke on this component, including the timing counter, before
        // the next nut restarts it.
        CancelInvoke();
        if (NutIndex != Nuts.Length)
        {
            ActivateWheelTask();
        }else if(NutIndex == Nuts.Length)
        {
            // After the last nut, the wheel turns back to 0° and NutIndex restarts at 0 for the
            // next pass or wheel.
            Wheels_T.DORotate(new Vector3(0, 0, 0), 1);
            NutIndex = 0;
            if (Loose)
            {
                Loose = false;
                Debug.Log("Drill");
                ActivateDrill();
            }
            else if(!Loose)
            {
                // index is advanced before Tires is told. The next ActivateWheel, which Tires
                // schedules one second later, reads index to pick its camera, and ActivateDrill
                // reads the Loose value set just below.
                index++;
                MoveWheelOutPos();
                Debug.Log("Next Tire");
                gameObject.GetComponentInParent<Tires>().SingleWheelCompleted();
                // Nut sprites return to their starting state 1.5 s later, while the wheel animates
                // out.
                StartCoroutine(ResetNuts());
                Loose = true;
            }
        }
    }

    void MoveWheelOutPos()
    {
        MachineButton.SetActive(false);
        Wheels.GetComponent<Animator>().Play("MoveOut");
    }

    void MoveWheeltoPos()
    {
        Wheels.GetComponent<Animator>().Play("MoveIn");
    }

    void RotateWheel()
    {
        // Each tapped nut turns the wheel another 60°; after the third nut, NutIndex 3 gives 180°.
        rotation = NutIndex * 60;
        Wheels_T.DORotate(new Vector3(0, 0, rotation), 1);
    }

    IEnumerator ResetNuts()
    {
        yield return new WaitForSeconds(1.5f);
        for (int i = 0; i < Nuts.Length; i++)
        {
            Nuts[i].gameObject.GetComponent<Image>().sprite = NutStates[2];
        }
    }
}
