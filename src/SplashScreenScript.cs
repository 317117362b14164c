/*
 * Forces a 1440 by 900 fullscreen resolution, then loads MenuScene after four seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashScreenScript : MonoBehaviour
{
    void Start()
    {
        Screen.SetResolution(1440, 900, true);
        StartCoroutine(WaitSpashScreen());
    }

    IEnumerator WaitSpashScreen()
    {
        yield return new WaitForSeconds(4f);
        SceneManager.LoadScene("MenuScene");
    }
}
