using UnityEngine;

/// <summary>
/// Plays the game's sounds by ID: 0 placing a block, 1 deleting one, 2 an enemy attack and
/// UIAudioID selecting an enemy. Muted follows the "MuteAudio" option.
/// </summary>
public class CustomAudioManager : MonoBehaviour
{
    public AudioSource[] Sounds;
    public int UIAudioID = 3;
    public bool Muted;

    void Awake()
    {
        Muted = PlayerPrefs.GetInt("MuteAudio") == 1;
    }

    public void SpawnAudio(int ID)
    {
        if (!Muted)
        {
            Sounds[ID].Play();
        }
    }
}
