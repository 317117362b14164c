/*
 * When Money differs from the stored PreviousMoney, shows the difference (100 to 150 shows "+50"),
 * plays the animation and syncs PreviousMoney so the gain shows once.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurrencyAnimation : MonoBehaviour {

    public GameObject CurrencyIncrementAnimation;
    public Text MoneyText;

	// Use this for initialization
	void Start () {
		if (PlayerPrefs.GetInt("PreviousMoney") != PlayerPrefs.GetInt("Money")) {
            MoneyText.text = "+" + (PlayerPrefs.GetInt("Money") - PlayerPrefs.GetInt("PreviousMoney")).ToString();
            CurrencyIncrementAnimation.SetActive(true);
            PlayerPrefs.SetInt("PreviousMoney", PlayerPrefs.GetInt("Money"));
        }
	}
}
