/*
 * Shows the stored high score on menu load and plays at most one notice per load. A new high score
 * takes priority over a newly reached campaign level. Each notice copies the current value into
 * its "Previous" key right away, so the same change is not announced on the next load. The
 * animation itself starts three seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HighscoreScript : MonoBehaviour
{
    public GameObject NewHighscoreObj;
    public Text HighscoreText;
    public GameObject AnimationObject;
    string AnimationName;
    public Text OldResult;
    public Text NewResult;
    public Text Title;
    public BaseChoosingScript Script;
    // Start is called before the first frame update
    void Start()
    {
        HighscoreText.text = "Highscore: " + PlayerPrefs.GetInt("HighScore").ToString();
        // On a fresh install both keys read 0, so no notice appears until a score has been saved.
        if (PlayerPrefs.GetInt("PreviousHighScore") != PlayerPrefs.GetInt("HighScore"))
        {
            NewHighscoreObj.SetActive(true);
            AnimationObject.SetActive(true);
            AnimationName = "HighScoreAnimation";
            OldResult.text = PlayerPrefs.GetInt("PreviousHighScore").ToString();
            NewResult.text = PlayerPrefs.GetInt("HighScore").ToString();

            StartCoroutine(RunAnimation());
            PlayerPrefs.SetInt("PreviousHighScore", PlayerPrefs.GetInt("HighScore"));
        }
        // Both notices share one animation object, so a campaign notice waits for the next menu.
        else if (PlayerPrefs.GetInt("PreviousLevel") != PlayerPrefs.GetInt("LatestLevel"))
        {
            AnimationObject.SetActive(true);
            AnimationName = "CampaignAnimation";
            Title.text = "Campaign";
            // For example, with CampaignLimit 3, LatestLevel 4 picks the finished message and
            // LatestLevel 3 picks the unlocked one.
            if (PlayerPrefs.GetInt("LatestLevel") > Script.CampaignLimit)
            {
                OldResult.text = "You have finished all campaigns.";
            }
            else
            {
                OldResult.text = "You have unlocked a new campaign.";
            }
            StartCoroutine(RunAnimation());

            PlayerPrefs.SetInt("PreviousLevel", PlayerPrefs.GetInt("LatestLevel"));
        }
    }

    IEnumerator RunAnimation()
    {
        yield return new WaitForSeconds(3f);
        AnimationObject.GetComponent<Animator>().Play(AnimationName);
    }
}
