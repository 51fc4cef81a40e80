/*
 * Drives a level's pit stop. At start it marks which tasks the current level requires and sets the
 * icons of the other tasks to Not Ready. SetNextTask then picks a TaskIndex, and after two seconds
 * ActivateTask starts the matching child component. Each child reports back through TaskComplete,
 * which marks its icon done and moves on, until the level's last index arrives and
 * AllTaskCompleted arms the race button. GoRace then sends any required but unfinished task to the
 * game manager. ShowTaskStatus and ShowTimerStatus are the shared feedback calls used by the task
 * components, and the second one also adds penalty seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Serializable, so that the icons and logic references can be assigned in the inspector. The
/// Required flags are written from code in SetRequiredTasks, and the Status flags are written in
/// TaskComplete.
/// </summary>
[System.Serializable]
public class Tasks //All Types of Task
{
    [HideInInspector]
    public Pitstop CurrentTask;
    //For Fuel
    [Header("Task States")]
    [Header("Fuel")]
    public bool FuelRequired;
    /// <summary>
    /// Set to true only by TaskComplete. GoRace compares it with FuelRequired, and the other task
    /// pairs work the same way.
    /// </summary>
    public bool FuelStatus;
    public Fuel FuelLoginc;
    public Image Fuel;
    //For Tire
    [Header("Tires")]
    public bool TiresRequired;
    public bool TireStatus;
    public Tires TireLogic;
    public Image Tires;
    //For Windshield
    [Header("Windshield")]
    public bool WindshieldRequired;
    public bool WindshieldStatus;
    public Image Windshield;
    //For Radiator
    [Header("Radiator")]
    public bool RadiatorRequired;
    public bool RadiatorStatus;
    public Image Radiator;
}

public class TaskManager : MonoBehaviour
{   
    public Tasks PitstopTasks;
    public Animator TaskStatus;
    public Text TaskStatus_text;
    public Animator TimerStatus;
    public Text TimerStatus_text;
    /// <summary>
    /// The index order matters throughout TaskManager. Finished tasks are given index 0 (Complete) and
    /// tasks left out of a level are given index 2 (Not Ready).
    /// </summary>
    public Sprite[] TaskStates; //0 - Complete, 1 - Ready, 2 - Not Ready
    public AudioClip[] Clips; //0 - Task complete, 1 - Live Feedback from Pitwall

    AudioSource Audio;
    LookAtCamera Cam;
    /// <summary>
    /// Used only by ShowTimerStatus, to add penalty time.
    /// </summary>
    GSF_GameController gc; 

    public Image RaceButton;
    public Sprite GoRaceImg;

    /// <summary>
    /// TaskIndex maps to tasks in GetNextTask as 1 Fuel, 2 Tires, 3 Windshield and 4 Radiator. In
    /// levels 1 and 2 SetNextTask increments it from its starting value, so with the default 0 the
    /// first task is fuel.
    /// </summary>
    public int TaskIndex;
    public bool TasksCompleted = false;

    /// <summary>
    /// Marks that the first SetNextTask call in levels 2–6 has already applied that level's
    /// one-time setup of starting index and wheel count.
    /// </summary>
    bool init;
    
    // Start is called before the first frame update
    void Start()
    {
        Cam = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<LookAtCamera>();
        gc = GameObject.FindGameObjectWithTag("GameController").GetComponent<GSF_GameController>();
        Audio = GetComponent<AudioSource>();
        // Required flags and icons are set before the first task is chosen. SetNextTask's first
        // call also configures the Wheel and Tires components, two seconds before either of them
        // is started.
        SetRequiredTasks();
        GetNextTask();
    
    }

    /// <summary>
    /// Every call advances the sequence, so each task component must report exactly once. A Pitstop
    /// value other than the four listed only plays the sound and moves on.
    /// </summary>
    public void TaskComplete(Pitstop task)
    {
        //Fuel Task
        if (task == Pitstop.Fuel)
        {
            PitstopTasks.FuelStatus = true;
            PitstopTasks.Fuel.sprite = TaskStates[0];
        }

        //Tires Task
        else if (task == Pitstop.Tires)
        {
            PitstopTasks.TireStatus = true;
            PitstopTasks.Tires.sprite = TaskStates[0];
        }

        else if (task == Pitstop.Windshield)
        {
            PitstopTasks.WindshieldStatus = true;
            PitstopTasks.Windshield.sprite = TaskStates[0];
        }

        else if (task == Pitstop.Radiator)
        {
            PitstopTasks.RadiatorStatus = true;
            PitstopTasks.Radiator.sprite = TaskStates[0];
        }

        Audio.PlayOneShot(Clips[0]);
        GetNextTask();
    }

    public void GetNextTask()
    {
        // SetNextTask may call AllTaskCompleted, which sets TasksCompleted; in that case no
        // further task is scheduled.
        SetNextTask();
        if (!TasksCompleted)
        {
            //Pitstop Following Tasks
            switch (TaskIndex)
            {
                //Fuel Task
                case 1:
                    PitstopTasks.CurrentTask = Pitstop.Fuel;
                    break;

                //Tires Task
                case 2:
                    PitstopTasks.CurrentTask = Pitstop.Tires;
                    break;

                //Windshield Task
                case 3:
                    PitstopTasks.CurrentTask = Pitstop.Windshield;
                    break;

                //Radiator Task
                case 4:
                    PitstopTasks.CurrentTask = Pitstop.Radiator;
                    break;
            }
            StartCoroutine(ActivateTask());
        }
           
    }

    IEnumerator ActivateTask()
    {
        // After the delay, the first matching component found among this object's children is
        // started. GetComponentInChildren skips inactive objects by default.
        yield return new WaitForSeconds(2);
        if (PitstopTasks.CurrentTask == Pitstop.Fuel)
        {
            gameObject.GetComponentInChildren<Fuel>().ActivateFuelTask();
        }

        else if (PitstopTasks.CurrentTask == Pitstop.Tires)
        {
            gameObject.GetComponentInChildren<Tires>().ActivateTireTask();
        }

        else if (PitstopTasks.CurrentTask == Pitstop.Windshield)
        {
            gameObject.GetComponentInChildren<Windshield>().ActivateWindshieldTask();
        }

        else if (PitstopTasks.CurrentTask == Pitstop.Radiator)
        {
            gameObject.GetComponentInChildren<Radiator>().ActivateRadiatorTask();
        }
    }

    // Setting Required Tasks for Each Level
    void SetRequiredTasks()
    {
        // Requirements build up from level to level: level 1 needs fuel only, levels 2–3 add
        // tires, levels 4–5 add the windshield, and level 6 needs all four. Icons of tasks a level
        // leaves out get TaskStates[2]. A level number outside 1–6 marks nothing as required.
        switch (GameManager.Instance.CurrentLevel)
        {
            case 1:
                PitstopTasks.FuelRequired = true;
                PitstopTasks.Tires.sprite = TaskStates[2];
                PitstopTasks.Windshield.sprite = TaskStates[2];
                PitstopTasks.Radiator.sprite = TaskStates[2];
                break;
            case 2:
                PitstopTasks.FuelRequired = true;
                PitstopTasks.TiresRequired = true;
                PitstopTasks.Windshield.sprite = TaskStates[2];
                PitstopTasks.Radiator.sprite = TaskStates[2];
                break;
            case 3:
                PitstopTasks.FuelRequired = true;
                PitstopTasks.TiresRequired = true;
                PitstopTasks.Windshield.sprite = TaskStates[2];
                PitstopTasks.Radiator.sprite = TaskStates[2];
                break;
            case 4:
                PitstopTasks.FuelRequired = true;
                PitstopTasks.TiresRequired = true;
                PitstopTasks.WindshieldRequired = true;
                PitstopTasks.Radiator.sprite = TaskStates[2];
                break;
            case 5:
                PitstopTasks.FuelRequired = true;
                PitstopTasks.TiresRequired = true;
                PitstopTasks.WindshieldRequired = true;
                PitstopTasks.Radiator.sprite = TaskStates[2];
                break;
            case 6:
                PitstopTasks.FuelRequired = true;
                PitstopTasks.TiresRequired = true;
                PitstopTasks.WindshieldRequired = true;
                PitstopTasks.RadiatorRequired = true;
                break;
        }
    }

    /// <summary>
    /// Sets the same three Not Ready icons as level 1 but leaves every Required and Status flag
    /// unchanged.
    /// </summary>
    public void CacheTasks()
    {
        //To check if tasks is ready for game start
        PitstopTasks.Tires.sprite = TaskStates[2];
        PitstopTasks.Windshield.sprite = TaskStates[2];
        PitstopTasks.Radiator.sprite = TaskStates[2];
    }

    /// <summary>
    /// Each level walks a fixed chain of indices, one step per call, and a call that finds the
    /// chain's last index calls AllTaskCompleted instead of moving on. Traced orders, starting from
    /// 0: level 1 goes 1 then done, level 2 goes 1, 2, done, level 3 goes 2, 1, done, level 4 goes
    /// 3, 1, 2, done, level 5 goes 2, 1, 3, done, and level 6 goes 4, 1, 2, 3, done.
    /// </summary>
    void SetNextTask()
    {

        switch (GameManager.Instance.CurrentLevel)
        {
            case 1:
                if (TaskIndex == 1)
                {
                    AllTaskCompleted();
                }
                else
                    TaskIndex++;
                break;
            case 2:
                if (!init)
                {
                    init = true;
                    FindObjectOfType<Wheel>().TotalWheels = 2;
                }
                if (TaskIndex == 2)
                {
                    AllTaskCompleted();
                }
                else
                    TaskIndex++;
                break;
            case 3:
                if (!init)
                {
                    init = true;
                    TaskIndex = 2;
                    FindObjectOfType<Wheel>().TotalWheels = 4;
                }
                else
                {
                    if(TaskIndex == 1)
                    {
                        AllTaskCompleted();
                    }else if(TaskIndex == 2)
                    {
                        TaskIndex = 1;
                    }
                }
                break;
            case 4:
                if (!init)
                {
                    init = true;
                    TaskIndex = 3;
                    // Level 4 changes only the two right wheels. Wheel starts at index 2, and
                    // Tires starts at wheelIndex 2 with the jack on the right, so Tires goes
                    // straight to its right-side branch and finishes after wheel index 3.
                    FindObjectOfType<Wheel>().TotalWheels = 2;
                    FindObjectOfType<Wheel>().index = 2;
                    FindObjectOfType<Tires>().wheelIndex = 2;
                    FindObjectOfType<Tires>().JackRight = true;
                }
                else
                {
                    if (TaskIndex == 2)
                    {
                        AllTaskCompleted();
                    }
                    else if (TaskIndex == 3)
                    {
                        TaskIndex = 1;
                    }else if(TaskIndex == 1)
                    {
                        TaskIndex = 2;
                    }
                }
                break;
            case 5:
                if (!init)
                {
                    init = true;
                    TaskIndex = 2;
                    FindObjectOfType<Wheel>().TotalWheels = 4;
                }
                else
                {
                    if (TaskIndex == 3)
                    {
                        AllTaskCompleted();
                    }
                    else if (TaskIndex == 2)
                    {
                        TaskIndex = 1;
                    }else if(TaskIndex == 1)
                    {
                        TaskIndex = 3;
                    }
                }
                break;
            case 6:
                if (!init)
                {
                    init = true;
                    TaskIndex = 4;
                    FindObjectOfType<Wheel>().TotalWheels = 4;
                }
                else
                {
                    if (TaskIndex == 3)
                    {
                        AllTaskCompleted();
                    }
                    else if (TaskIndex == 4)
                    {
                        TaskIndex = 1;
                    }else if(TaskIndex == 1)
                    {
                        TaskIndex = 2;
                    }else if(TaskIndex == 2)
                    {
                        TaskIndex = 3;
                    }
                }
                break;
        }
    }

    public void GoRace()
    {
        // The four checks don't return early, so one call can report several missing tasks. Their
        // codes 0–3 match fuel, tires, windshield and radiator.
        if (PitstopTasks.FuelRequired && !PitstopTasks.FuelStatus)
        {
            GameManager.Instance.GameLoose(0);
        }

        if (PitstopTasks.TiresRequired && !PitstopTasks.TireStatus)
        {
            GameManager.Instance.GameLoose(1);
        }

        if (PitstopTasks.WindshieldRequired && !PitstopTasks.WindshieldStatus)
        {
            GameManager.Instance.GameLoose(2);
        }

        if (PitstopTasks.RadiatorRequired && !PitstopTasks.RadiatorStatus)
        {
            GameManager.Instance.GameLoose(3);
        }

        if (TasksCompleted)
        {
            GameManager.Instance.TaskComplete();
        }
        // Stops the button animation that AllTaskCompleted started.
        RaceButton.gameObject.GetComponent<Animator>().enabled = false;

    }

    public void AllTaskCompleted()
    {
        // Setting TasksCompleted stops GetNextTask from scheduling further tasks. Camera target 0
        // moves the view off the last task.
        RaceButton.sprite = GoRaceImg;
        TasksCompleted = true;
        RaceButton.gameObject.GetComponent<Animator>().enabled = true;
        Cam.ForceChangeTarget(0);
    }

    public void ShowTaskStatus(string status)
    {
        TaskStatus_text.text = status;
        TaskStatus.SetTrigger("Task");
        Audio.PlayOneShot(Clips[1]);
    }

    public void ShowTimerStatus(string status, float penalty)
    {
        // Penalties add directly to the controller's level time. For example, an over-filled fuel
        // bar passes 2, so LevelTime grows by 2 seconds. Callers repeat the same number in the
        // text they show.
        gc.LevelTime = gc.LevelTime + penalty;
        TimerStatus_text.text = status;
        TimerStatus.SetTrigger("Time");
        Audio.PlayOneShot(Clips[1]);
    }

}
