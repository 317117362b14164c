/*
 * Opens the error window for the code left in the ErrorMsg preference by PlayerBaseScript's base
 * checks before it loaded the menu: 1 for core count, 2 for locked blocks, 3 for structure points
 * and 4 for unconnected blocks.
 */
using UnityEngine;
using UnityEngine.UI;

public class ErrorScript : MonoBehaviour {

    public GameObject ErrorWindow;
    public Text ErrorText;

	// Use this for initialization
	void Start () {
        if (PlayerPrefs.GetInt("ErrorMsg") != 0) {
            ErrorWindow.SetActive(true);

            switch (PlayerPrefs.GetInt("ErrorMsg")) {
                case 1:
                    ErrorText.text = "Error:\nYour base must have exactly one core.";
                    break;
                case 2:
                    ErrorText.text = "Error:\nYour base contains locked blocks.";
                    break;
                case 3:
                    ErrorText.text = "Error:\nYour base exceeded your maximum SP.";
                    break;
                case 4:
                    ErrorText.text = "Error:\nYour base contains unconnected blocks, please recheck your base.";
                    break;
            }
            // Resetting the code to 0 makes each message appear only once.
            PlayerPrefs.SetInt("ErrorMsg", 0);
        }
    }
}
