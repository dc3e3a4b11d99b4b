/*
 * Runs menu and match flow from UI buttons: loading scenes, pausing through Time.timeScale, muting
 * through the AudioListener, and showing the end screen. Go starts a match by enabling traffic,
 * the game panel and one random skin from each array. EndGame freezes time and hides those same
 * skins, so Go must run before EndGame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuController : MonoBehaviour
{
    public AudioListener listener;
    public GameObject traffic;
    public Text endText;

    public GameObject GamePanel;
    public GameObject EndPanel;
    public GameObject SettingsPanel;

    public GameObject[] skins1;
    public GameObject[] skins2;
    int random1;
    int random2;

    public void StartGame()
    {
        Application.LoadLevel(1);
        // Time stays frozen after the load until Go sets it back to 1.
        Time.timeScale = 0;

    }

    public void ExitGame()
    {
        Application.Quit();
    }

    public void Settings()
    {
        SettingsPanel.SetActive(!SettingsPanel.activeSelf);
    }

    public void ReloadGame()
    {
        Application.LoadLevel(1);
    }

    public void Go()
    {
        Time.timeScale = 1;
        traffic.SetActive(true);
        GamePanel.SetActive(true);
        random1 = Random.Range(0, skins1.Length);
        // Redraws until the two indices differ; with three skins each and a first pick of 2, every
        // draw of 2 repeats the loop.
        do
            random2 = Random.Range(0, skins2.Length);
        while (random1 == random2);
        skins1[random1].SetActive(true);
        skins2[random2].SetActive(true);
    }

    public void PauseGame()
    {
        Time.timeScale = 0;
    }

    public void UnpauseGame()
    {
        Time.timeScale = 1;
    }

    public void SoundOff()
    {
        listener.enabled = false;
    }

    public void SoundOn()
    {
        listener.enabled = true;
    }

    public void ToMenu()
    {
        Application.LoadLevel(0);
    }

    public void EndGame(string winner)
    {
        Time.timeScale = 0;
        EndPanel.SetActive(true);
        GamePanel.SetActive(false);
        endText.text = winner;
        skins1[random1].SetActive(false);
        skins2[random2].SetActive(false);
    }
}
