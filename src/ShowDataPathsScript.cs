using UnityEngine;
using UnityEngine.UI;

public class ShowDataPathsScript : MonoBehaviour
{
    public Text FirstText, SecondText;

    // Start is called before the first frame update
    void Start()
    {
        // Shows the install data path and the folder where save files and images are written.
        FirstText.text = Application.dataPath;
        SecondText.text = Application.persistentDataPath;
    }
}
