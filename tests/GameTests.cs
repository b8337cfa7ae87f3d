/*
 * Plays the game through Scene's text commands and checks the screen text, the log lines that
 * sounds, ads, social calls and opened URLs leave in it, and fields of Scene.Save and Scene.Map.
 * Scene.Game with no argument starts fresh; given a save folder, a second call resumes what the
 * first left there. Waste and Scene.Solution supply key sequences that either spend moves or clear
 * the map.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
    /// <summary>
    /// Each pair costs one move, because stepping back onto the previous cell undoes without a
    /// charge, so Waste(7) gives 14 keys that spend all 7 moves of a new game.
    /// </summary>
    static string[] Waste(int moves)
    {
        return Enumerable.Repeat(new[] { "right", "left" }, moves).SelectMany(k => k).ToArray();
    }

    [Fact]
    public void NewGameDrawsStageZeroWithTheCharacterOnH()
    {
        string screen = Scene.Game();

        // A new game opens at stage index 1 with one 3 x 3 layout, seven moves and three full
        // lives.
        Assert.Equal(1, Scene.Save.curStageIndex);
        Assert.Equal("NNNHONNNN", Scene.Map.curMapContextList.Single());
        Assert.Contains("label_moveCount: 7", screen);
        Assert.Contains("label_BestLevel: 1", screen);
        Assert.Contains("HP: 1 1 1", screen);
        Assert.Contains("  NNN\n  NON\n  NHN\n", screen);

        Scene.Map.curMapContextList.Clear();
        Scene.Run("click MapManager.RenewalRandomMapData 9961");
        Assert.Equal("NNNHONNNN", Scene.Map.curMapContextList.Single());
    }

    [Fact]
    public void ArrowsStepUndoAndRefuse()
    {
        Scene.Game();
        string screen = Scene.Run("right");
        Assert.Contains("Sound: sound_move", screen);
        Assert.Contains("label_moveCount: 6", screen);
        Assert.Contains("  NSH\n", screen);

        // Stepping back left returns H to the middle with no sound and the count still at 6, so
        // undoing costs nothing but refunds nothing.
        screen = Scene.Run("left");
        Assert.Contains("  NHN\n", screen);
        Assert.Contains("label_moveCount: 6", screen);
        Assert.DoesNotContain("sound_move", screen);

        Scene.Run("up", "down");
        // Up followed by down undoes itself, leaving passblockList with only its first entry.
        Assert.Single(Scene.Map.passblockList);

        Scene.Map.curMapContextList[0] = "HNNNNNNNN";
        // With H in the corner and the stage re-initialised, four different moves in a loop record
        // four entries.
        Scene.Map.OnInitStage();
        Scene.Run("right", "up", "left", "down");
        Assert.Equal(4, Scene.Map.passblockList.Count);
    }

    [Fact]
    public void SwipeOverThirtyUnitsMovesOnce()
    {
        Scene.Game();
        // A 20 by 10 swipe leaves the path alone, while 40 by 0 moves right once.
        Scene.Run("swipe 20 10");
        Assert.Single(Scene.Map.passblockList);
        Assert.Contains("  NSH\n", Scene.Run("swipe 40 0"));
    }

    [Fact]
    public void ClearStartsTheNextStageWithUnusedMovesCarried()
    {
        Scene.Game();
        Scene.Run("click UnityAdsExample_1.ShowRewardedAd_Bottom");
        string screen = Scene.ClearMap();

        Assert.Contains("Sound: sound_congratulation", screen);
        // Clearing the first stage reports 2 and moves on to stage index 2, whose data is named
        // stage_1 and holds three layouts.
        Assert.Contains("score 2 reported", screen);
        Assert.Equal(2, Scene.Save.curStageIndex);
        Assert.Equal(3, Scene.Map.curMapContextList.Count);
        Assert.Equal("stage_1", Scene.Map.curMapData.name);
        Assert.Contains("label_moveCount: 53", screen);
        Assert.Contains("label_BestLevel: 2", screen);
    }

    [Fact]
    public void LastStageClearedOpensSuccessAndItStartsOver()
    {
        string save = Scene.NewFolder();
        Scene.Game(save);
        Scene.Save.curStageIndex = 4;
        Scene.Save.curMapIndex = 29;
        Scene.Save.maxMoveCount = 100;
        // The edited save fields have to reach the save folder through pause, since the restart
        // below must reopen at stage_3.
        Scene.Run("pause");
        Scene.Game(save);
        Assert.Equal("stage_3", Scene.Map.curMapData.name);

        Assert.Contains("popup: popup_success", Scene.ClearMap());
        string screen = Scene.Run("click PopupSuccess.OnSuccessClick");
        Assert.Contains("popup: none", screen);
        Assert.Equal("stage_0", Scene.Map.curMapData.name);
        Assert.Contains("label_moveCount: 7", screen);
    }

    [Fact]
    public void OutOfMovesCostsALifeAndBelowZeroOpensContinue()
    {
        Scene.Game();
        // Spending all seven moves costs one life and refills the count to 15; the timer may
        // already read 14:59 because a second can pass.
        string screen = Scene.Run(Waste(7));
        Assert.Contains("Sound: sound_block_decrease", screen);
        Assert.Contains("HP: 1 1 0", screen);
        Assert.Contains("label_moveCount: 15", screen);
        Assert.Matches("label_hpTime: (15:00|14:59)", screen);

        Scene.Save.curHPCount = 0;
        // With no lives left, spending the 15 refilled moves opens the continue popup instead of
        // taking a life; HP stays at 0 and further moves are refused with sound_dont_move.
        Assert.Contains("popup: popup_continue", Scene.Run(Waste(15)));
        Assert.Equal(0, Scene.Save.curHPCount);
        Assert.Contains("Sound: sound_dont_move", Scene.Run("right"));
    }

    [Fact]
    public void ContinueYesShowsTheAdThatRestoresLivesAndMoves()
    {
        Scene.Game();
        Scene.Save.curHPCount = 0;
        Scene.Run(Waste(7));
        string screen = Scene.Run("click PopupContinue.OnYesClick");
        Assert.Contains("Ad shown: rewardedVideo", screen);
        Assert.Contains("popup: none", screen);
        Assert.Contains("label_moveCount: 15", screen);
        Assert.Equal(2, Scene.Save.curHPCount);

        Scene.Save.curHPCount = 0;
        Assert.Contains("popup: popup_continue", Scene.Run(new[] { "left" }.Concat(Waste(15)).ToArray()));
        Assert.Contains("popup: none", Scene.Run("click PopupContinue.OnNoClick"));
    }

    [Fact]
    public void ResetReplaysTheMapButNotOnceCleared()
    {
        Scene.Game();
        // Reset puts H back but keeps the move count at 6, so a reset refunds nothing.
        string screen = Scene.Run("right", "click UIManager.OnInitClick");
        Assert.Contains("  NHN\n", screen);
        Assert.Contains("label_moveCount: 6", screen);

        var keys = Scene.Solution();
        Scene.Run(keys.Take(keys.Length - 1).ToArray());
        // The last key is pressed by hand and a single 0.03-second frame is run, so OnInitClick
        // comes right after the clearing move; for example, "right" becomes KeyCode.RightArrow.
        // The path staying at clearMoveCount shows the reset was ignored.
        Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), char.ToUpper(keys.Last()[0]) + keys.Last().Substring(1) + "Arrow"));
        Engine.Frame(0.03f);
        UIManager.Instance.OnInitClick();
        Assert.Equal(Scene.Save.clearMoveCount, Scene.Map.passblockList.Count);
    }

    [Fact]
    public void LivesComeBackOnce900SecondsHavePassed()
    {
        Scene.Game();
        Scene.Run(Waste(7));
        // Moving curTick back 899 seconds keeps the life lost; two more, 901 in all, pass the
        // 900-second refill, which shows FULL and resets curTick to 0.
        Scene.Save.curTick -= 899;
        Assert.Contains("HP: 1 1 0", Scene.Run("wait 0.1"));

        Scene.Save.curTick -= 2;
        string screen = Scene.Run("wait 0.1");
        Assert.Contains("label_hpTime: FULL", screen);
        Assert.Contains("HP: 1 1 1", screen);
        Assert.Contains("label_moveCount: 45", screen);
        Assert.Equal(0, Scene.Save.curTick);
    }

    [Fact]
    public void OptionPopupHandlers()
    {
        Scene.Game();
        Assert.Contains("popup: popup_option", Scene.Run("escape"));
        Assert.Contains("popup: none", Scene.Run("escape"));
        Assert.Contains("popup: none", Scene.Run("click UIManager.OnMenuClick", "click PopupOption.OnResumeClick"));
        Assert.Contains("popup: none", Scene.Run("click UIManager.OnMenuClick", "click PopupOption.OnTutorialClick"));

        string screen = Scene.Run("click UIManager.OnMenuClick", "click PopupOption.OnSoundClick", "click PopupOption.OnFaceBookClick");
        Assert.Contains("option popup's sound_off", screen);
        Assert.True(Scene.Save.SoundMute);
        Assert.Contains("OpenURL: http://www.facebook.com/sharer", screen);

        Scene.Run("right");
        Scene.Save.curHPCount = 1;
        // New game raises HP from 1 to 3 and puts H back at the start.
        screen = Scene.Run("click PopupOption.OnNewGameClick");
        Assert.Contains("popup: none", screen);
        Assert.Contains("  NHN\n", screen);
        Assert.Equal(3, Scene.Save.curHPCount);

        Scene.Run("click UIManager.OnMenuClick", "click PopupOption.OnQuitClick");
        // The stub's Application.Quit only sets Engine.QuitRequested, which is what this assertion
        // reads.
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void FailStageWithAdsShowsAnInterstitialEverySecondCall()
    {
        Scene.Game();
        Assert.DoesNotContain("Ad shown", Scene.Run("click MapManager.OnFailStage true"));
        Assert.Contains("Ad shown: video", Scene.Run("click MapManager.OnFailStage true"));
        Assert.DoesNotContain("Ad shown", Scene.Run("click MapManager.OnFailStage false", "click MapManager.OnFailStage true"));
    }

    [Fact]
    public void HudSoundButtonMutesEverySound()
    {
        Scene.Game();
        string screen = Scene.Run("click UIManager.OnSoundClick", "right");
        Assert.Contains("sound icon: sound_off", screen);
        Assert.Contains("Sound: sound_move (muted)", screen);
        Assert.Contains("sound icon: sound_on", Scene.Run("click UIManager.OnSoundClick"));
        Assert.False(Scene.Save.SoundMute);

        Engine.Reset();
        var placed = new GameObject { name = "SoundManager" }.AddComponent<SoundManager>();
        SoundManager.Instance.LoadSound();
        // After Engine.Reset, LoadSound has to reuse the placed SoundManager object for the
        // one-shot source.
        Assert.Same(placed.gameObject, SoundManager.audioSourceOneShot.gameObject);
    }

    [Fact]
    public void SecondStartResumesTheSavedGame()
    {
        string save = Scene.NewFolder();
        Scene.Game(save);
        Scene.ClearMap();
        Scene.Run(Scene.Solution()[0], "click UIManager.OnSoundClick", "quit");
        Engine.Quit();

        string screen = Scene.Game(save);
        Assert.Equal(2, Scene.Save.curStageIndex);
        Assert.Equal(0, Scene.Save.curMapIndex);
        Assert.Equal(1, Scene.Save.curMoveCount);
        Assert.Equal(2, Scene.Save.bestRoundCount);
        Assert.Contains("label_moveCount: 7", screen);
        Assert.Contains("sound icon: sound_off", screen);
    }

    [Fact]
    public void ReviewAsksAtRound15Once()
    {
        Scene.Game();
        Scene.Save.bestRoundCount = 13;
        // Starting from 13, each clear adds a round: 14 shows nothing and 15 asks for a review.
        // Once answered with Yes or No, isReview stops a later 15 from asking again.
        Assert.Contains("popup: none", Scene.ClearMap());
        Assert.Contains("popup: popup_review", Scene.ClearMap());
        string screen = Scene.Run("click PopupReview.OnYesClick");
        Assert.Contains("OpenURL: market://", screen);
        Assert.Contains("popup: none", screen);
        Assert.True(Scene.Save.isReview);
        Scene.Save.bestRoundCount = 14;
        Assert.Contains("popup: none", Scene.ClearMap());

        Scene.Game();
        Scene.Save.bestRoundCount = 14;
        Scene.ClearMap();
        Assert.Contains("popup: none", Scene.Run("click PopupReview.OnNoClick"));
        Assert.True(Scene.Save.isReview);
    }

    [Fact]
    public void RewardedAdsGrantThreeLivesAndSave()
    {
        Scene.Game();
        Scene.Run(Waste(7));
        string screen = Scene.Run("escape", "click UnityAdsExample_1.ShowRewardedAd");
        Assert.Contains("HP: 1 1 1", screen);
        // ShowRewardedAd refills lives and sets moves to 45; the bottom ad then adds 45 more for
        // 90, keeps the option popup open and rewrites the save in PlayerPrefs.
        Assert.Contains("label_moveCount: 45", screen);
        Assert.Contains("label_hpTime: FULL", screen);
        Assert.Contains("popup: none", screen);

        screen = Scene.Run("escape", "click UnityAdsExample_1.ShowRewardedAd_Bottom");
        Assert.Contains("label_moveCount: 90", screen);
        Assert.Contains("popup: popup_option", screen);
        Assert.Contains("\"maxMoveCount\": 82", PlayerPrefs.GetString("save_data_key"));
    }

    [Fact]
    public void LeaderboardTakesOnlyAHigherScore()
    {
        Scene.Game();
        string log = Scene.Run("click GameCenterController.Post_BestRound 5", "click GameCenterController.Post_BestRound 3",
            "click GameCenter.OnShowLoaderBoardUI", "click GameCenterController.UnlockAchievement first", "click GameCenterController.Open_Achievement");
        Assert.Contains("score 5 reported", log);
        // The stub's ReportScore logs every score it receives, so a missing "score 3" line means
        // the game sent only the score above its best.
        Assert.DoesNotContain("score 3 reported", log);
        Assert.Contains("YOUR_LEADERBOARD_ID = 5", log);
        Assert.Contains("first = 100%", log);

        int best = 0;
        // After LogOut a score of 9 is not sent, showing the board signs in again, and the best
        // loaded back is still 5.
        log = Scene.Run("click GameCenterController.LogOut", "click GameCenterController.Post_BestRound 9", "click GameCenter.OnShowLoaderBoardUI");
        Assert.DoesNotContain("score 9", log);
        Assert.Contains("signed in", log);
        GameCenterController.LogIn_and_LoadBestRound(v => best = v);
        Assert.Equal(5, best);
    }
}
