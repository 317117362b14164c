/*
 * Runs the base selection menu. Each unlocked slot shows its saved screenshot or a placeholder
 * sprite. The mode methods keep exactly one of Edit, Campaign and Survival true, and show
 * placeholder slots only in edit mode, so an empty slot can be picked only for editing. LoadScene
 * stores the chosen base and opens the scene that matches the mode.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class BaseChoosingScript : MonoBehaviour
{

    public bool Edit;
    public bool Campaign;
    public bool Survival;


    public Image[] BaseUIs;
    public Sprite NewBaseSprite;

    int AvailableSlots;

    public Button CampaignButton;
    public int CampaignLimit = 6;

    void Awake()
    {
        // For example, with CampaignLimit 6, reaching LatestLevel 7 disables the campaign button,
        // and LoadScene refuses campaign play as well.
        if (PlayerPrefs.GetInt("LatestLevel") > CampaignLimit)
        {
            CampaignButton.interactable = false;
        }
    }

    // Use this for initialization
    void Start()
    {
        UpdateBasesImages();

    }

    public void UpdateBasesImages()
    {
        // Slot indexes at or past CurSlots are hidden. With 3 slots, only images 0 to 2 stay
        // visible.
        AvailableSlots = FindObjectOfType<ProgressionScript>().CurSlots;

        for (int i = 0; i < BaseUIs.Length; i++)
        {
            if (i < AvailableSlots)
            {
                // The screenshot for slot i is the file named after its index, the same index
                // later stored as CurBase.
                if (File.Exists(Application.persistentDataPath + "/" + i.ToString() + ".png"))
                {
                    Texture2D texture;
                    byte[] fileData = File.ReadAllBytes(Application.persistentDataPath + "/" + i.ToString() + ".png");
                    texture = new Texture2D(2, 2); // Create an empty Texture, it's width and height values will be replaced by the Width and Height of the Screenshot
                    // If decoding fails, the image keeps whatever sprite it already had.
                    if (texture.LoadImage(fileData))
                    {
                        BaseUIs[i].sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
                    }
                }
                else
                {
                    BaseUIs[i].sprite = NewBaseSprite;
                }
            }
            else
            {
                BaseUIs[i].gameObject.SetActive(false);
            }
        }
    }

    public void EditMode()
    {
        Edit = true;
        Campaign = false;
        Survival = false;
        // Only the placeholder images are toggled, so slots showing a screenshot stay visible in
        // every mode.
        foreach (Image TempImg in BaseUIs)
        {
            if (TempImg.sprite == NewBaseSprite)
            {
                TempImg.gameObject.SetActive(true);
            }
        }
    }

    public void CampaignMode()
    {
        Edit = false;
        Campaign = true;
        Survival = false;
        foreach (Image TempImg in BaseUIs)
        {
            if (TempImg.sprite == NewBaseSprite)
            {
                TempImg.gameObject.SetActive(false);
            }
        }

    }

    public void SurvivalMode()
    {
        Edit = false;
        Campaign = false;
        Survival = true;
        foreach (Image TempImg in BaseUIs)
        {
            if (TempImg.sprite == NewBaseSprite)
            {
                TempImg.gameObject.SetActive(false);
            }
        }

    }

    public void LoadScene(int BaseID)
    {
        PlayerPrefs.SetInt("CurBase", BaseID);
        // Snapshots the current money so that CurrencyAnimation can later show any difference as a
        // gain.
        PlayerPrefs.SetInt("PreviousMoney", PlayerPrefs.GetInt("Money"));

        if (Edit)
        {
            SceneManager.LoadScene("BuildingScene");
        }
        else if (Campaign)
        {
            // Campaign plays the latest unlocked level. Past CampaignLimit, nothing loads,
            // although CurBase and PreviousMoney are already stored.
            if (PlayerPrefs.GetInt("LatestLevel") <= CampaignLimit)
            {
                PlayerPrefs.SetInt("CurLevel", PlayerPrefs.GetInt("LatestLevel"));
                SceneManager.LoadScene("GameScene");
            }

        }
        else if (Survival)
        {
            // Survival always starts with CurLevel 0.
            PlayerPrefs.SetInt("CurLevel", 0);
            SceneManager.LoadScene("GameScene");
        }
    }


}
