using UnityEngine;

/// <summary>
/// Marks the music object; its AudioSource starts at the volume the "MuteMusic" option stored.
/// </summary>
public class MusicScript : MonoBehaviour
{
    void Start()
    {
        if (PlayerPrefs.GetInt("MuteMusic") == 1)
        {
            GetComponent<AudioSource>().volume = 0f;
        }
        else
        {
            GetComponent<AudioSource>().volume = 0.26f;
        }
    }
}
