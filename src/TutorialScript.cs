/*
 * Shows a tutorial as a chain of step objects when the stored Tutorial key equals this script's
 * TutorialID. Finishing stores TutorialID + 1, so the next tutorial in order shows. With PauseTime
 * set, the game clock is stopped while a step is on screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialScript : MonoBehaviour
{
    public int CurStep;
    public GameObject[] TutorialObjs;
    public int TutorialID;
    public bool PauseTime;

    // Start is called before the first frame update
    void Start()
    {
        if (PlayerPrefs.GetInt("Tutorial") == TutorialID)
        {
            TutorialObjs[0].SetActive(true);
            if (PauseTime)
            {
                Time.timeScale = 0f;
            }
        }
    }

    public void NextStep()
    {
        // Shows only the object at the new index; stepping past the last index hides them all.
        CurStep++;
        for (int i = 0; i < TutorialObjs.Length; i++)
        {
            if (i == CurStep)
            {
                TutorialObjs[i].SetActive(true);
            }
            else
            {
                TutorialObjs[i].SetActive(false);
            }
        }
    }

    public void FinishTutorial()
    {
        PlayerPrefs.SetInt("Tutorial", TutorialID + 1);
        if (PauseTime)
        {
            Time.timeScale = 1f;
        }
        foreach (GameObject TutorialObj in TutorialObjs)
        {
            TutorialObj.SetActive(false);
        }
    }

    public void NextStepDelayed(float Seconds)
    {
        foreach (GameObject TutorialObj in TutorialObjs)
        {
            TutorialObj.SetActive(false);
        }

        StartCoroutine(NextStepDelayedActor(Seconds));
    }

    public IEnumerator NextStepDelayedActor(float Seconds)
    {
        // WaitForSeconds counts scaled time, so with timeScale 0 the wait would never end. Time
        // runs during the delay and stops again once the next step shows.
        if (PauseTime)
        {
            Time.timeScale = 1f;
        }
        yield return new WaitForSeconds(Seconds);
        NextStep();
        if (PauseTime)
        {
            Time.timeScale = 0f;
        }
    }
}
