/*
 * Checks its Button once a second and dims TargetCanvasGroup to 30% opacity while the button is
 * not interactable, so a change can take up to a second to show.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ButtonDisplayScript : MonoBehaviour {

    private Button ThisButton;

    public CanvasGroup TargetCanvasGroup;

	// Use this for initialization
	void Start () {
        ThisButton = gameObject.GetComponent<Button>();
        StartCoroutine(CheckLoop());
    }

	IEnumerator CheckLoop () {
        while(true) {
            if (!ThisButton.interactable) {
                TargetCanvasGroup.alpha = 0.3f;
            } else {
                TargetCanvasGroup.alpha = 1f;
            }
            yield return new WaitForSeconds(1);
        }
    }
}
