/*
 * Activates Google Play Games as the social platform when the scene starts, and returns to
 * MainMenu while Escape is held. ToLeaderBoard authenticates first. It then reports totalpoint as
 * the score and opens the leaderboard UI only after that report succeeds. A failure at either step
 * simply returns without any message.
 */
using UnityEngine;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;
using UnityEngine.SceneManagement;

public class LeaderBoardScrren : MonoBehaviour {

	// Use this for initialization
	void Start () {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();
    }
	
	// Update is called once per frame
	void Update () {
        if (Input.GetKey(KeyCode.Escape))
        {
            SceneManager.LoadScene("MainMenu");
        }
    }

    public void ToLeaderBoard()
    {
        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                SaveScoreToGoogle();
            }
            else
            {
                return;
            }
                
        });
    }

    public void SaveScoreToGoogle()
    {
        int yourScore = (int)GameManager.instance.playerInfo.totalpoint;
        // The authentication check makes a direct call without signing in do nothing.
        if (PlayGamesPlatform.Instance.IsAuthenticated())
        {
            Social.ReportScore(yourScore, "YOUR_LEADERBOARD_ID", (bool success) =>
            {
                if (success)
                {
                    ShowLeaderboard();
                }
                else
                {
                    return;
                }
            });
        }
    }

    public void ShowLeaderboard()
    {
        PlayGamesPlatform.Instance.ShowLeaderboardUI("YOUR_LEADERBOARD_ID");
    }
}
