/*
 * Runs the options menu with two stored flags, MuteMusic and MuteAudio. The toggle methods flip
 * each flag and apply it, either to the music source's volume or to the audio manager's Muted
 * field. A toggle image is shown while its flag is 1. ResetTutorial sets the Tutorial key back to
 * 0, so the tutorial with ID 0 shows again.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionScript : MonoBehaviour
{
    GameObject MusicObj;
    GameObject AudioManagerObj;
    public Image MusicToggle, AudioToggle;

    void Awake()
    {
        // Expects one MusicScript and one CustomAudioManager in the scene when this wakes; both
        // toggles act on these cached objects.
        MusicObj = FindObjectOfType<MusicScript>().gameObject;
        AudioManagerObj = FindObjectOfType<CustomAudioManager>().gameObject;

        if (PlayerPrefs.GetInt("MuteMusic") == 1)
        {
            MusicToggle.gameObject.SetActive(true);
        }
        if (PlayerPrefs.GetInt("MuteAudio") == 1)
        {
            AudioToggle.gameObject.SetActive(true);
        }
    }

    public void ToggleMuteMusic()
    {
        if (PlayerPrefs.GetInt("MuteMusic") == 1)
        {
            PlayerPrefs.SetInt("MuteMusic", 0);
            MusicObj.GetComponent<AudioSource>().volume = 0.26f;
            MusicToggle.gameObject.SetActive(false);
        } 
        else
        {
            PlayerPrefs.SetInt("MuteMusic", 1);
            MusicObj.GetComponent<AudioSource>().volume = 0f;
            MusicToggle.gameObject.SetActive(true);
        }
    }

    public void ToggleMuteAudio()
    {
        if (PlayerPrefs.GetInt("MuteAudio") == 1)
        {
            PlayerPrefs.SetInt("MuteAudio", 0);
            AudioManagerObj.GetComponent<CustomAudioManager>().Muted = false;
            AudioToggle.gameObject.SetActive(false);
            // Unmuting sound effects restores the music volume only when music is not muted on its
            // own. Muting them leaves the music volume alone.
            if (PlayerPrefs.GetInt("MuteMusic") == 0)
            {
                MusicObj.GetComponent<AudioSource>().volume = 0.26f;
            }
        }
        else
        {
            PlayerPrefs.SetInt("MuteAudio", 1);
            AudioManagerObj.GetComponent<CustomAudioManager>().Muted = true;
            AudioToggle.gameObject.SetActive(true);
        }
    }

    public void ResetTutorial()
    {
        PlayerPrefs.SetInt("Tutorial", 0);
    }
}
