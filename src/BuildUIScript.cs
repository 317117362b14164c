/*
 * Switches the drawer panels in Holders. Open shows one panel and hides the rest, Add shows one
 * more without hiding others, and the hide and show methods fire the listeners of two buttons as
 * if they were clicked.
 */
using UnityEngine;
using UnityEngine.UI;

/* 

    Goal: SHOW THE CORRECT DRAWER

*/

public class BuildUIScript : MonoBehaviour
{
    public GameObject[] Holders;
    public Button HideButton;
    public Button ShowButton;

    public void CloseAll()
    {
        for (int i = 0; i < Holders.Length; i++)
        {
            Holders[i].SetActive(false);
        }
    }

    public void Open(int ID)
    {
        CloseAll();
        Holders[ID].SetActive(true);
    }

    public void Add(int ID)
    {
        Holders[ID].SetActive(true);
    }

    public void HideDrawer()
    {
        HideButton.onClick.Invoke();
    }

    public void ShowDrawer()
    {
        ShowButton.onClick.Invoke();
    }
}
