/*
 * Builds the level list from saved progress, adding one row per entry in levelScores with the
 * level number, score and time. Pressing a row stores that level minus one as lastPlayedLevel, so
 * the menu's play button then offers that level.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ListManager : MonoBehaviour {

    public Transform listElement;
    public Transform listParent;
    public Transform newElementPos;

    Transform newElement;

    // Use this for initialization
    void Start () {

        foreach (KeyValuePair<int, int> level in GameManager.instance.playerInfo.levelScores)
        {
            newElement = Instantiate(listElement, newElementPos.position, Quaternion.identity);
            newElement.SetParent(listParent);
            // SetParent keeps the world scale by changing localScale, so it is reset to 1 to match
            // the row template.
            newElement.localScale = new Vector3(1,1,1);

            newElement.GetChild(0).GetComponent<Text>().text = level.Key.ToString();
            newElement.GetChild(1).GetComponent<Text>().text = level.Value.ToString();
            // Requires levelTimes to hold every key of levelScores; a missing key throws
            // KeyNotFoundException.
            newElement.GetChild(2).GetComponent<Text>().text = (GameManager.instance.playerInfo.levelTimes[level.Key]).ToString();
        }
    }

    // Update is called once per frame
    void Update () {

        if (Input.GetKey(KeyCode.Escape))
        {
            SceneManager.LoadScene("MainMenu");
        }
    }

    public void levelButtonClicked(Button button)
    {
        // A row showing "5" sets lastPlayedLevel to 4, from which ButtonManager computes nextLevel
        // 5.
        GameManager.instance.playerInfo.lastPlayedLevel = int.Parse((button.gameObject.transform.GetChild(0)).GetComponent<Text>().text) - 1;
        SceneManager.LoadScene("MainMenu");
    }
}
