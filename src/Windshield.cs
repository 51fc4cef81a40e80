/*
 * Runs the windshield cleaning. The task manager's call switches the camera and shows the
 * controls, and the panel and wiper button then appear after 2 and 4 seconds. Each button press
 * plays the wiper animation and clears the next panel part. After the last part, a status is shown
 * and the task is reported complete 1.5 s later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Windshield : MonoBehaviour
{
    public GameObject WindshieldControls;
    public GameObject ShieldPanel;
    public GameObject ViperButton;
    public GameObject Viper;
    public AudioSource ViperSound;
    public Animator[] PanelParts;

    TaskManager TM;
    LookAtCamera Cam;

    /// <summary>
    /// Counts cleared panel parts and also names the wiper animator state to play, "0", "1" and so
    /// on. Nothing in this component resets it.
    /// </summary>
    int Index;

    // Start is called before the first frame update
    void Start()
    {
        TM = gameObject.GetComponentInParent<TaskManager>();
        Cam = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<LookAtCamera>();
    }

    public void ActivateWindshieldTask()
    {
        Cam.ForceChangeTarget(8);
        WindshieldControls.SetActive(true);
        StartCoroutine(ActivatePanel());
    }

    IEnumerator ActivatePanel()
    {
        yield return new WaitForSeconds(2);
        ShieldPanel.SetActive(true);
        yield return new WaitForSeconds(2);
        ViperButton.SetActive(true);
    }

    public void ActivateViper()
    {
        ViperSound.Play();
        // Presses after the last part only play the wiper sound. Completion starts once, on the
        // press that clears the last part.
        if(Index != PanelParts.Length)
        {
            Viper.SetActive(true);
            Viper.GetComponent<Animator>().Play(Index.ToString());
            PanelParts[Index].SetTrigger("Cleaned");
            Index++;
            if(Index == PanelParts.Length)
            {
                StartCoroutine(WindshieldComplete());
            }
        }
    }

    IEnumerator WindshieldComplete()
    {
        TM.ShowTaskStatus("<color=lime>" + "WINDSHIELD CLEANED" + "</color>");
        yield return new WaitForSeconds(1.5f);
        TM.TaskComplete(Pitstop.Windshield);
        WindshieldControls.SetActive(false);
    }
}
