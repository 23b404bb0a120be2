/*
 * Keeps one persistent object holding the player's saved progress and the flags scenes pass to
 * each other. Awake makes it the singleton and loads PlayerInfo from a binary file under
 * persistentDataPath. On first run, it creates empty score and time dictionaries and writes the
 * file. Update watches intestialAdCounter: at 7 it asks AdManager to load an interstitial, and
 * above 9 it resets the counter and shows one. Scenes change through LoadLevel or the delayed
 * LoadMainMenu coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public static GameManager instance;

    [HideInInspector]
    public bool isGameOver = false;

    [HideInInspector]
    public bool isLevelSucceded = false;

    [HideInInspector]
    public bool isLevelPlayedBefore = false;

    [HideInInspector]
    public float intestialAdCounter = 0;

    [HideInInspector]
    public PlayerInfo playerInfo;

    public int totalLevelsOfGame;

    public AudioSource audioSource;

    public bool canSkip = false;

    // Use this for initialization
    void Awake()
    {
        MakeSingleton();
        // A fresh object keeps playerInfo non-null when no save file exists; Load replaces it when
        // one does.
        playerInfo = new PlayerInfo();
        this.Load();
        // Without the flag the dictionaries are created and saved, so later launches load them
        // instead of rebuilding.
        if(!playerInfo.fileCreatedBefore)
        {
            playerInfo.levelScores = new Dictionary<int, int>();
            playerInfo.levelTimes = new Dictionary<int, float>();
            playerInfo.fileCreatedBefore = true;
            this.Save();
        }  
    }
    void Start()
    {
        AdManager.instance.ShowBanner();
    }

    // Update is called once per frame
    void Update()
    {
        //so videoAds can be loaded late.
        if (intestialAdCounter == 7)
        {
            AdManager.instance.LoadInterstialAd();
        }

        //if counter more than 9 show ad.
        if (intestialAdCounter > 9)
        {
            intestialAdCounter = 0;
            AdManager.instance.ShowVideoAd();
        }
    }

    public void Save()
    {
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Open(Application.persistentDataPath + "/playerInfo.dat", FileMode.OpenOrCreate);
        bf.Serialize(file, playerInfo);
        file.Close();
    }


    public void Load()
    {
        if (File.Exists(Application.persistentDataPath + "/playerInfo.dat"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Open(Application.persistentDataPath + "/playerInfo.dat", FileMode.Open);
            this.playerInfo = (PlayerInfo)bf.Deserialize(file);
            file.Close();
        }
    }

    void MakeSingleton()
    {
        // A copy created when a scene reloads destroys itself, so the first instance and its
        // loaded data survive scene changes.
        if(instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if(instance != this)
        {
            Destroy(gameObject);
        }
    }

    public void LoadMainMenu()
    {
        StartCoroutine(loadNext());
    }

    public void LoadLevel(int levelIndex)
    {
        // Level scenes are named by number, so LoadLevel(5) loads the scene "5".
        SceneManager.LoadScene(levelIndex.ToString());
    }

    public void GameOver()
    {
        this.isGameOver = true;
        this.Save();

        LoadMainMenu();
    }

    /// <summary>
    /// Waits 3 seconds after a success and 1 second otherwise, then loads MainMenu and clears
    /// isGameOver.
    /// </summary>
    IEnumerator loadNext()
    {
        if (isLevelSucceded)
        {
            yield return new WaitForSeconds(3f);
        }
        else
        {
            yield return new WaitForSeconds(1f);
        }
        SceneManager.LoadScene("MainMenu");
        isGameOver = false;
    }


}
