/*
 * ToLink opens the ExternalLink address with the system's default handler.
 */
using UnityEngine;

public class ExternalLinkScript : MonoBehaviour {

    public string ExternalLink = "https://studio.example/";

    public void ToLink() {
        Application.OpenURL(ExternalLink);
    }
	
}
