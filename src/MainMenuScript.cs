/*
 * Menu and pause controller. StartGame and TitanMode choose which tag the player hunts, hide the
 * other side's characters, swap the menu for the in-game UI, start the player's animator and
 * schedule one ad a minute later. Pause switches between the in-game elements and the pause
 * buttons while freezing time, and Restart requests an ad and reloads the scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class MainMenuScript : MonoBehaviour {

    public bool pauseGame;
    public GameObject pouseButton;
    public GameObject mainMenu;
    public GameObject touchCamera;
    public GameObject[] pouseElements;
    public GameObject[] pouseButtons;
    public GameObject[] Victims;
    public GameObject coomingSoon;
    GameObject Player;
    PlayerScript playerScript;
    public GameObject objAds;
    ShowMyAds showMyAds;

    void Start()
    {
        // Time.timeScale carries over scene loads, and both pausing and the player's death leave
        // it at 0, so a reload must set it back to 1.
        Time.timeScale = 1;
        Player = GameObject.Find("Player");
        playerScript = Player.GetComponent<PlayerScript>();
    }
    
    public void StartGame()
    {
        // The player targets objects tagged "Victim" and every "Titan"-tagged object is switched
        // off; TitanMode does the reverse. FindGameObjectsWithTag returns only active objects.
        playerScript.tagString = "Victim";
        pouseButton.SetActive(true);
        for (int i = 0; i < pouseElements.Length; i++)
        {
            pouseElements[i].SetActive(true);
        }
        for (int v = 0; v < pouseButtons.Length; v++)
        {
            pouseButtons[v].SetActive(false);
        }
        Victims = GameObject.FindGameObjectsWithTag("Titan");
        for (int z = 0; z < Victims.Length; z++)
        {
            Victims[z].SetActive(false);
        }
        mainMenu.SetActive(false);
        playerScript.anim.SetBool("StartGame", true);
        StartCoroutine("ForceAds");        
    }

    public void Pause()
    {
        // pouseElements show while playing and pouseButtons show while paused. A timeScale of 0
        // also halts WaitForSeconds waits such as ForceAds.
        pauseGame = !pauseGame;
        if (pauseGame == false)
        {
            for (int j = 0; j < pouseElements.Length; j++)
            {
                pouseElements[j].SetActive(true);
            }
            for (int v = 0; v < pouseButtons.Length; v++)
            {
                pouseButtons[v].SetActive(false);
            }
            Time.timeScale = 1;            
        }
        if (pauseGame == true)
        {
            for (int g = 0; g < pouseElements.Length; g++)
            {
                pouseElements[g].SetActive(false);
            }
            for (int v = 0; v < pouseButtons.Length; v++)
            {
                pouseButtons[v].SetActive(true);
            }
            Time.timeScale = 0;
        }
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void Restart()
    {
        // Finds the ad object by name on each call, then requests an ad before the scene reload
        // replaces every object.
        objAds = GameObject.Find("Chartboost");
        showMyAds = objAds.GetComponent<ShowMyAds>();
        showMyAds.ShowAd();
        SceneManager.LoadScene("MainScene");       
    }

    public void Facebook()
    {
        // Opens a fixed external page in the system browser; the next three methods do the same.
        Application.OpenURL("https://www.facebook.com/GarvovioGames/");
    }

    public void Youtube()
    {
        Application.OpenURL("https://www.youtube.com/channel/UC0000000000000000000000/videos?view_as=subscriber");
    }

    public void VK()
    {
        Application.OpenURL("https://vk.com/garvoviogames");
    }

    public void Twitter()
    {
        Application.OpenURL("https://twitter.com/Garvovio_Games");
    }

    public void TitanMode()
    {
        playerScript.tagString = "Titan";
        Victims = GameObject.FindGameObjectsWithTag("Victim");
        for (int i = 0; i < Victims.Length; i++)
        {
            Victims[i].SetActive(false);
        }
        pouseButton.SetActive(true);
        for (int i = 0; i < pouseElements.Length; i++)
        {
            pouseElements[i].SetActive(true);
        }
        for (int v = 0; v < pouseButtons.Length; v++)
        {
            pouseButtons[v].SetActive(false);
        }
        mainMenu.SetActive(false);
        playerScript.anim.SetBool("StartGame", true);
        StartCoroutine("ForceAds");
    }

   
    /// <summary>
    /// Store shows only a placeholder panel in place of the menu; Cancel swaps the two back.
    /// </summary>
    public void Store()
    {
        coomingSoon.SetActive(true);
        mainMenu.SetActive(false);
    }

    public void Cancel()
    {
        coomingSoon.SetActive(false);
        mainMenu.SetActive(true);
    }

    IEnumerator ForceAds()
    {
        // One ad request sixty seconds of scaled time after a mode is chosen; it does not repeat.
        yield return new WaitForSeconds(60);
        showMyAds = objAds.GetComponent<ShowMyAds>();
        showMyAds.ShowAd();
    }
}
