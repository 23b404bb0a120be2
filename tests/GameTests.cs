/*
 * The tests drive the game only as a player would, through Program.Start and Program.Do, and check
 * what Program.Screen shows, the loaded PlayerInfo and the console lines caught in a StringWriter.
 * The constructor routes console output to that writer and replaces the rewarded-video singleton,
 * so handlers added to an earlier instance are no longer called. The fake ad and sign-in services
 * are steered by their static noFill counters and the playerDeclines flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GoogleMobileAds.Api;
using GooglePlayGames;
using UnityEngine.SceneManagement;
using Xunit;

// Each test runs the game anew in a new save folder, through the scenes as the start builds them. The tests
// share the game's singletons: one class runs them one at a time.
public class GameTests : IDisposable
{
    /// <summary>
    /// The folder is created only by Program.Start, so each test calls Run before Dispose deletes
    /// it.
    /// </summary>
    readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    readonly StringWriter output = new();

    public GameTests()
    {
        RewardBasedVideoAd.Instance = new RewardBasedVideoAd();
        Console.SetOut(output);
    }

    public void Dispose() => Directory.Delete(folder, true);

    PlayerInfo Player => GameManager.instance.playerInfo;

    void Run()
    {
        // The static instance outlives a run and a test, so it is cleared before every start.
        GameManager.instance = null;
        Program.Start(folder);
    }

    /// <summary>
    /// Whole lines are compared, so "Skip" does not match "SkipText: Skip".
    /// </summary>
    static bool Shows(string line) => Program.Screen().Split('\n').Contains(line);

    // The player plays the offered level, and the level's own scripts end it.
    static void PlayLevel(bool succeeded)
    {
        Program.Do("click Play");
        GameManager.instance.isLevelSucceded = succeeded;
        Program.Do("end");
        // Three seconds of frames cover either outcome: the menu returns one second after a failed
        // level and three after a successful one.
        Program.Do("wait 3");
    }

    void AddLevel(int level, int score, float time)
    {
        Player.levelScores[level] = score;
        Player.levelTimes[level] = time;
    }

    [Fact]
    public void ProgressIsCreatedThenLoaded()
    {
        Run();
        Assert.True(File.Exists(Path.Combine(folder, "playerInfo.dat")) && Player.fileCreatedBefore);
        Assert.Empty(Player.levelScores);
        Player.lastPlayedLevel = 2;
        // Saved here, then read back by the fresh start below.
        GameManager.instance.Save();
        Run();
        Assert.Equal(2, Player.lastPlayedLevel);
    }

    [Fact]
    public void MenuShowsNextLevelScoresSoundAndOnceTheLevelsMessages()
    {
        Run();
        Player.lastPlayedLevel = 1;
        Player.totalpoint = 70;
        AddLevel(2, 40, 9);
        PlayLevel(true);
        Assert.True(Shows("Play: Play 2") && Shows("Success: Level succeeded!") && Shows("Skip"));
        Assert.True(Shows("TotalScore: Total Score: 70") && Shows("LevelScore: Level 2 Score:40"));
        Assert.True(Shows("SoundOff") && !Shows("SoundOn") && GameManager.instance.audioSource.isPlaying);
        Program.Do("click Levels");
        Program.Do("escape");
        // The menu rebuilt after the trip to the level list shows neither the success message nor
        // the skip button.
        Assert.False(Shows("Success: Level succeeded!") || Shows("Skip"));
        Player.lastPlayedLevel = 2;
        PlayLevel(false);
        // Level 3 has no score entry, so it is shown with 0.
        Assert.True(Shows("LevelScore: Level 3 Score:0"));
        // All levels finished: level 1 again, and no success message.
        Player.lastPlayedLevel = 3;
        PlayLevel(true);
        Assert.True(Shows("Play: Play 1") && Shows("Finished: All levels finished!") && !Shows("Success: Level succeeded!"));
    }

    [Fact]
    public void PlayLoadsTheNextLevel()
    {
        Run();
        Player.lastPlayedLevel = 1;
        Program.Do("click Levels");
        Program.Do("escape");
        // After a trip through the level list, lastPlayedLevel 1 still makes Play load the scene
        // named "2".
        Program.Do("click Play");
        Assert.Equal("2", SceneManager.activeScene);
    }

    [Fact]
    public void LevelEndSavesAndReturnsToTheMenuAfterOneOrThreeSeconds()
    {
        Run();
        string save = Path.Combine(folder, "playerInfo.dat");
        foreach (bool succeeded in new[] { false, true })
        {
            Program.Do("click Play");
            // Deleted after Play, so a file found after "end" was written when the level ended.
            File.Delete(save);
            GameManager.instance.isLevelSucceded = succeeded;
            Program.Do("end");
            Assert.True(File.Exists(save));
            // At 1/32 s a frame, "end" runs 1 frame and "wait 2.9" runs 93 plus 1, so after 95
            // frames (2.96875 s) the level still shows; "wait 0.1" adds 5 more, reaching 3.125 s,
            // and the menu is back.
            Program.Do(succeeded ? "wait 2.9" : "wait 0.9");
            Assert.True(SceneManager.activeScene == "1" && GameManager.instance.isGameOver);
            Program.Do("wait 0.1");
            Assert.True(SceneManager.activeScene == "MainMenu" && !GameManager.instance.isGameOver);
        }
    }

    [Fact]
    public void SoundToggleStopsTheMusicAndIsSaved()
    {
        Run();
        Program.Do("click SoundOff");
        Assert.True(Shows("SoundOn") && !Shows("SoundOff") && !GameManager.instance.audioSource.isPlaying);
        Run();
        Assert.False(Player.isSoundOn);
        Program.Do("click SoundOn");
        Assert.True(Shows("SoundOff") && GameManager.instance.audioSource.isPlaying);
    }

    [Fact]
    public void SkipShowsTheRewardedAdOnTheSecondPressAndAddsTheNextLevel()
    {
        Run();
        AdManager.instance.rewarAdReady = false;
        PlayLevel(false);
        // With no rewarded ad ready, the skip button stays hidden after a failed level.
        Assert.False(Shows("Skip"));
        AdManager.instance.rewarAdReady = true;
        PlayLevel(false);
        Program.Do("click Skip");
        Assert.True(Shows("SkipText:  Skip level by watching ad") && Player.lastPlayedLevel == 0);
        // The stub's Show raises OnAdRewarded and OnAdClosed inside the call, so the second press
        // records level 1 with score 0 and time 0 within this command.
        Program.Do("click Skip");
        Assert.True(Player.lastPlayedLevel == 1 && Player.levelScores[1] == 0 && Player.levelTimes[1] == 0);
        Program.Do("wait 1");
        Assert.True(Shows("Play: Play 2"));
        Run();
        Assert.Equal(1, Player.lastPlayedLevel);
    }

    [Fact]
    public void AdsLoadShowAndAreAskedAgainAfterAFailedLoad()
    {
        List<bool> readyWhenLoaded = new();
        // Subscribed before Run, this handler is invoked ahead of any handler the game adds later,
        // so it reads rewarAdReady before those run.
        RewardBasedVideoAd.Instance.OnAdLoaded += (sender, args) => readyWhenLoaded.Add(AdManager.instance.rewarAdReady);
        BannerView.noFill = 1;
        Run();
        // The failed first banner load was retried: the counter is spent and the banner line was
        // printed.
        Assert.Equal(0, BannerView.noFill);
        Assert.Contains("Ad: banner", output.ToString());
        // The interstitial is due but not loaded: the counter goes back to 7, where it loads, failing once first.
        GameManager.instance.intestialAdCounter = 10;
        Program.Do("wait 0");
        Assert.Equal(7, GameManager.instance.intestialAdCounter);
        InterstitialAd.noFill = 1;
        Program.Do("wait 0");
        GameManager.instance.intestialAdCounter = 10;
        Program.Do("wait 0");
        // Once loaded, the due interstitial is shown and the counter drops to 0.
        Assert.Equal(0, GameManager.instance.intestialAdCounter);
        Assert.Contains("Ad: interstitial", output.ToString());
        // The closed rewarded ad loads again, failing once first.
        RewardBasedVideoAd.noFill = 1;
        // Show closes the ad at once, so the failed reload and the later load that fills both
        // happen within this call.
        AdManager.instance.ShowRewarAd();
        Assert.Equal(new[] { true, false }, readyWhenLoaded);
        Assert.True(AdManager.instance.rewarAdReady && RewardBasedVideoAd.Instance.IsLoaded());
    }

    [Fact]
    public void LevelPointsListEachLevelAndEscapeReturnsToTheMenu()
    {
        Run();
        AddLevel(1, 30, 12.5f);
        AddLevel(2, 45, 20);
        foreach (string answering in new[] { "Leaderboard", "Rows" })
        {
            Program.Do("click Levels");
            // Only the two copied rows count, because the template sits under the hidden Prefabs
            // object.
            Assert.Equal(2, Program.Screen().Split('\n').Count(line => line == "Row"));
            Assert.True(Shows("Level: 2") && Shows("Score: 45") && Shows("Time: 12.5"));
            // The other screen's script alone is left to answer Escape.
            SceneManager.objects.Find(o => o.name == answering).SetActive(false);
            Program.Do("escape");
            Assert.Equal("MainMenu", SceneManager.activeScene);
        }
    }

    [Fact]
    public void PickedLevelIsOfferedByThePlayButton()
    {
        Run();
        AddLevel(1, 30, 12.5f);
        Player.lastPlayedLevel = 2;
        Program.Do("click Levels");
        Program.Do("click 1");
        Assert.True(Shows("Play: Play 1"));
    }

    [Fact]
    public void LeaderboardShowsTheReportedTotalScoreOnlyAfterSignIn()
    {
        Run();
        Player.totalpoint = 12.7f;
        Program.Do("click Levels");
        PlayGamesPlatform.Instance.playerDeclines = true;
        Program.Do("click Leaderboard");
        Assert.DoesNotContain("Leaderboard", output.ToString());
        PlayGamesPlatform.Instance.playerDeclines = false;
        Program.Do("click Leaderboard");
        // The stub keeps scores as longs, so the total 12.7 appears as 12.
        Assert.Contains("Leaderboard YOUR_LEADERBOARD_ID: 12", output.ToString());
    }

    [Fact]
    public void LinksOpenTwoStoreAddresses()
    {
        Run();
        Program.Do("click OtherGames");
        Program.Do("click RateUs");
        Assert.Equal(2, output.ToString().Split('\n').Where(line => line.StartsWith("Open http")).Distinct().Count());
    }
}
