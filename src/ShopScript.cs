/*
 * Decides which shop buttons can be pressed, using the stored money and ProgressionScript's
 * unlocked blocks, then shows the stored money and SP. Start is public because the purchase
 * handler calls it again after the currency, slot and no-ads purchases to refresh the page.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopScript : MonoBehaviour
{
    public Button TriangleWall, IronGate, Cannon, FlameThrower, SPPlus100, ArmoredWall, ArmoredTriangleWall, NoAds, FiveSlots;
    public Text Currency, SP;

    // Start is called before the first frame update
    public void Start()
    {
        print("Started");
        ProgressionScript ProgScript = FindObjectOfType<ProgressionScript>();
        int Money = PlayerPrefs.GetInt("Money");

        // Each block button needs the block not yet unlocked and money strictly above its price.
        // With 250 money, the triangle wall stays disabled.
        TriangleWall.interactable = !ProgScript.CheckBlockUnlocked(2) && Money > 250 ? true : false;
        IronGate.interactable = !ProgScript.CheckBlockUnlocked(14) && Money > 550 ? true : false;
        Cannon.interactable = !ProgScript.CheckBlockUnlocked(15) && Money > 600 ? true : false;
        FlameThrower.interactable = !ProgScript.CheckBlockUnlocked(20) && Money > 400 ? true : false;
        ArmoredWall.interactable = !ProgScript.CheckBlockUnlocked(29) && Money > 500 ? true : false;
        ArmoredTriangleWall.interactable = !ProgScript.CheckBlockUnlocked(30) && Money > 500 ? true : false;
        SPPlus100.interactable = Money > 1000 ? true : false;

        // NoAds and FiveSlots are only ever switched off here, never back on.
        if (PlayerPrefs.GetInt("NoAds") == 1)
        {
            NoAds.interactable = false;
        }

        if (PlayerPrefs.GetInt("UnlockedSlot") == 5)
        {
            FiveSlots.interactable = false;
        }

        UpdateCurrency();
        UpdateSP();
    }

    public void UpdateCurrency()
    {
        Currency.text = PlayerPrefs.GetInt("Money").ToString();
    }

    public void UpdateSP()
    {
        SP.text = PlayerPrefs.GetInt("SP").ToString();
    }    
}
