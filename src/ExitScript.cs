/*
 * Exit closes the application; Application.Quit does nothing in the editor.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExitScript : MonoBehaviour {

	public void Exit () {
        Application.Quit();
    }
}
