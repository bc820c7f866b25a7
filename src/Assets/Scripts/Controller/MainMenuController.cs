/*
 * Runs the main menu: on start it restores the saved music setting, then either plays the menu
 * background or stops all sounds depending on GameController's flag. Escape shows or hides the
 * exit panel, whose buttons quit or close it. Other buttons open the rate link and toggle music.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenuController : MonoBehaviour
{
    public GameObject exitPanel;

    [Space]
    public Button musicOnOffButton;

    [Header("Music On/Off Sprite")]
    public Sprite MusicOnSprite;
    public Sprite MusicOffSprite;

    void Start()
    {
        // Runs before the GameController check, so the mute state is set before playback starts.
        MusicButtonInitialize();

        if (GameController.instance.isMusicOn)
            MusicController.instance.PlayMainMenuBg();

        else
            MusicController.instance.StopAllSounds();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!exitPanel.activeInHierarchy)
                exitPanel.SetActive(true);
            else
                exitPanel.SetActive(false);
        }
    }

    public void YesButton()
    {
        Application.Quit();
    }

    public void NoButton()
    {
        exitPanel.SetActive(false);
    }

    void MusicButtonInitialize()
    {
        // A missing key defaults to 0, so music starts unmuted.
        var statusIndex = PlayerPrefs.GetInt("MusicStatus", 0);

        if (statusIndex == 0)//ON
        {
            // While music plays the button shows the off sprite, and while muted the on sprite.
            musicOnOffButton.GetComponent<Image>().sprite = MusicOffSprite;
            MusicController.instance.audioSource.mute = false;
            DataManager.MusicON_OFF = true;
        }
        else // off
        {
            musicOnOffButton.GetComponent<Image>().sprite = MusicOnSprite;
            MusicController.instance.audioSource.mute = true;
            DataManager.MusicON_OFF = false;
        }
    }

    public void RateButton()
    {
        Application.OpenURL(DataManager.GameUrl);
    }

    public void OnOrOffMusicButton()
    {
        // Flips the flag, mute and sprite together, then saves 1 for off or 0 for on, the values
        // MusicButtonInitialize reads.
        if (DataManager.MusicON_OFF)
        {
            DataManager.MusicON_OFF = false;
            MusicController.instance.audioSource.mute = true;
            musicOnOffButton.GetComponent<Image>().sprite = MusicOnSprite;
            PlayerPrefs.SetInt("MusicStatus", 1);
        }
        else
        {
            DataManager.MusicON_OFF = true;
            MusicController.instance.audioSource.mute = false;
            musicOnOffButton.GetComponent<Image>().sprite = MusicOffSprite;
            PlayerPrefs.SetInt("MusicStatus", 0);
        }
    }
}
