using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Radiator : MonoBehaviour
{
    public GameObject RadiatorControls;
    public GameObject RadiatorPanel;
    public Animator Bolts;
    public GameObject RadiatorButton;
    public GameObject Blower;

    TaskManager TM;
    LookAtCamera Cam;

    // Start is called before the first frame update
    void Start()
    {
        TM = gameObject.GetComponentInParent<TaskManager>();
        Cam = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<LookAtCamera>();
    }

    /// <summary>
    /// The camera moves first, and the panel and button appear on timers after it. This keeps the
    /// blower button hidden until the panel has been shown, 5 seconds in.
    /// </summary>
    public void ActivateRadiatorTask()
    {
        Cam.ForceChangeTarget(9);
        RadiatorControls.SetActive(true);
        StartCoroutine(ActivatePanel());
    }

    IEnumerator ActivatePanel()
    {
        yield return new WaitForSeconds(3);
        RadiatorPanel.SetActive(true);
        yield return new WaitForSeconds(2);
        RadiatorButton.SetActive(true);
    }

    // For UI Button Ref
    public void ActivateBlower()
    {
        Blower.SetActive(true);
        RadiatorButton.SetActive(false);
        StartCoroutine(RadiatorComplete());
    }

    /// <summary>
    /// About 6.5 seconds pass between pressing the blower and the task completing. Nothing here
    /// guards against a second press during that time, because ActivateBlower hides the button.
    /// </summary>
    IEnumerator RadiatorComplete()
    {
        yield return new WaitForSeconds(2.5f);
        Bolts.SetTrigger("Cleaned");
        yield return new WaitForSeconds(2);
        TM.ShowTaskStatus("<color=lime>" + "RADIATOR CLEANED" + "</color>");
        yield return new WaitForSeconds(2);
        TM.TaskComplete(Pitstop.Radiator);
        RadiatorControls.SetActive(false);
    }
}
