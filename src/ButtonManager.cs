/*
 * Drives the main menu. Start reads GameManager's saved data and one-shot flags to set the sound
 * toggles, the skip button, the play label, the success or finished message and the score texts.
 * It resets isLevelPlayedBefore and isLevelSucceded so each message shows only once per finished
 * level. The button methods then load a level, open store pages, request a rewarded skip or flip
 * the sound setting.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ButtonManager : MonoBehaviour {
    public GameObject playBtn;
    public GameObject finishedMsg;
    public GameObject successMsg;

    public GameObject soundOnButton;
    public GameObject soundOffButton;

    public GameObject skipButton;
    public Text skipText;

    public Text totalScoreText;
    public Text levelScoreText;

    /// <summary>
    /// Chosen once in Start and used by both the score text and PlayButtonClicked.
    /// </summary>
    int nextLevel;

    int exitcount = 0;
    /// <summary>
    /// Counts SkipLevel presses; every second press shows the rewarded video and resets it.
    /// </summary>
    int skipcount = 0;
    // Use this for initialization
    void Start () {
		//If sound is On, deaktive soundON Button.
        if(GameManager.instance.playerInfo.isSoundOn)
        {
            soundOffButton.SetActive(true);
            soundOnButton.SetActive(false);
            if(!GameManager.instance.audioSource.isPlaying)
                GameManager.instance.audioSource.Play();
        }
        else
        {
            soundOffButton.SetActive(false);
            soundOnButton.SetActive(true);
        }
       //Level bittiiyse skip butonu gösterilir.   
        if(GameManager.instance.isLevelPlayedBefore)
        {
            if(AdManager.instance.rewarAdReady)
            {
                skipButton.SetActive(true);
            }
            // Resetting here limits the skip offer to the first menu visit after playing a level.
            GameManager.instance.isLevelPlayedBefore = false;
        }

        //Play Buttonunun text kısmında level bilgisi gösterilir.
        if (GameManager.instance.playerInfo.lastPlayedLevel + 1 <= GameManager.instance.totalLevelsOfGame)
        {
            Text btntext = playBtn.GetComponent<Text>();
            btntext.text = btntext.text + " " + (GameManager.instance.playerInfo.lastPlayedLevel + 1).ToString();
            nextLevel = GameManager.instance.playerInfo.lastPlayedLevel + 1;
        }
        //Bütün level oyun oynanmışsa level 1 oynanır.
        else
        {
            Text btntext = playBtn.GetComponent<Text>();
            btntext.text = btntext.text + " " + "1";
            finishedMsg.SetActive(true);
            nextLevel = 1;
        }

        // The success message is suppressed while the all-levels-finished message is showing.
        if(GameManager.instance.isLevelSucceded && !finishedMsg.activeInHierarchy)
        {
            successMsg.SetActive(true);

            GameManager.instance.isLevelSucceded = false;
        }

        //Total ve level skor bilgisi ekrana yazılır.
        totalScoreText.text = totalScoreText.text + " " + GameManager.instance.playerInfo.totalpoint.ToString();
        // A level with no stored score is shown with a score of 0.
        if (GameManager.instance.playerInfo.levelScores.ContainsKey(nextLevel))
        {
            levelScoreText.text = "Level " + nextLevel + " Score:" + GameManager.instance.playerInfo.levelScores[nextLevel];
        }
        else
        {
            levelScoreText.text = "Level " + nextLevel + " Score:" + 0;
        }
    }

    private void Update()
    {     
    }

    public void PlayButtonClicked()
    {
        GameManager.instance.LoadLevel(nextLevel);
    }

    public void OtherGamesLink()
    {
        Application.OpenURL("http://play.google.com/store/apps/developer?id=ExampleStudio");
    }
    public void RateUsLink()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.ExampleStudio.SpearIt");
    }
    public void LevelsButtonPressed()
    {
        SceneManager.LoadScene("LevelPoints");
    }
    public void SkipLevel()
    {
        skipcount++;
        // The first press only requests the ad and changes the prompt, giving it time to load
        // before the second press tries to show it.
        skipText.text = " Skip level by watching ad";
        AdManager.instance.LoadRewardAd();
        if (skipcount >= 2)
        {
            skipcount = 0;
            AdManager.instance.ShowRewarAd();
        }
            
    }

    /// <summary>
    /// Toggles sound in either direction, saves the setting, and reloads MainMenu so that Start
    /// sets the buttons again from the saved value.
    /// </summary>
    public void SoundOff()
    {
        if(GameManager.instance.playerInfo.isSoundOn)
        {
            GameManager.instance.playerInfo.isSoundOn = false;
            soundOffButton.SetActive(true);
            soundOnButton.SetActive(false);
            GameManager.instance.audioSource.Stop();
        }
        else
        {
            GameManager.instance.playerInfo.isSoundOn = true;
            soundOffButton.SetActive(false);
            soundOnButton.SetActive(true);
            GameManager.instance.audioSource.Play();
        }
        GameManager.instance.Save();
        SceneManager.LoadScene("MainMenu");
    }
}
