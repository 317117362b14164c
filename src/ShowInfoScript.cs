/*
 * Shows the description text and image for a block index, taken from either the current ChosenType
 * or a given ID. It hides every image, then activates the one at that index. Indices at or past
 * the end of Descriptions are ignored, and null images are skipped. Images must be at least as
 * long as Descriptions.
 */
using UnityEngine;
using UnityEngine.UI;

/* 

    Goal: SHOW THE CORRECT DESCRIPTION OF THE BLOCK AND ITS IMAGE

*/

public class ShowInfoScript : MonoBehaviour
{
    private InputScript BuildingInput;
    public string[] Descriptions;
    public Text ShowText;
    public GameObject[] Images;

    void Start()
    {
        BuildingInput = FindObjectOfType<InputScript>();
    }

    public void ShowInfo()
    {
        int Index = BuildingInput.ChosenType;

        if (Index < Descriptions.Length)
        {
            ShowText.text = Descriptions[Index];

            foreach (GameObject IMG in Images)
            {
                if (IMG != null)
                {
                    IMG.SetActive(false);
                }
            }

            if (Images[Index] != null)
            {
                Images[Index].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Same as the overload above, but with an explicit ID instead of InputScript's ChosenType.
    /// </summary>
    public void ShowInfo(int ID)
    {
        if (ID < Descriptions.Length)
        {
            ShowText.text = Descriptions[ID];

            foreach (GameObject IMG in Images)
            {
                if (IMG != null)
                {
                    IMG.SetActive(false);
                }
            }

            if (Images[ID] != null)
            {
                Images[ID].SetActive(true);
            }
        }
    }
}
