/*
 * Wraps Unity's Social API. LogIn authenticates the local user. The UI openers log in first when
 * needed and show the UI only if login succeeds. Post_BestRound loads the stored leaderboard score
 * and reports the new one only if it is higher. Achievements are unlocked at 100 percent progress.
 * Results arrive through callbacks, and subclasses supply only platform setup and logout.
 */
using UnityEngine;

using UnityEngine.Advertisements;
using UnityEngine.SocialPlatforms;

public abstract class GameCenter_Abstract
{
    public abstract void Initialize();
    public void LogIn( System.Action<bool> successCallback = null )
    {
        Social.localUser.Authenticate(
            ( bool success ) =>
            {
                // The callback is optional, and it gets the success flag from authentication.
                if(successCallback != null)
                    successCallback( success );
            } );
    }
    public abstract void LogOut();

    public void Open_Leaderboard()
    {
        if(Social.localUser.authenticated)
        {
            Social.ShowLeaderboardUI();
        }
        else
        {
            LogIn(
                b =>
                {
                    if(b)
                    {
                        Social.ShowLeaderboardUI();
                    }
                } );
        }
    }

    public void Open_Achievement()
    {
        if(Social.localUser.authenticated)
        {
            Social.ShowAchievementsUI();
        }
        else
        {
            LogIn( b =>
            {
                if(b)
                {
                    Social.ShowAchievementsUI();
                }
            } );
        }
    }

    public void Post_BestRound( int score )
    {
        // Does nothing if the user is not signed in; it doesn't try to log in.
        if(Social.localUser.authenticated)
        {
            LoadBestRound( v =>
            {
                // Example: a stored best of 12 with a score of 15 is reported; a score of 12 or
                // lower is skipped.
                if(score > v)
                {
                    ReportScore( score );
                }
            } );
        }
    }

    private void ReportScore( int score, System.Action successCallback = null )
    {
        Social.ReportScore( score, "YOUR_LEADERBOARD_ID",
            ( bool success ) =>
            {
                if(success && successCallback != null)
                    successCallback();
            } );
    }

    public void LoadBestRound( System.Action<int> successCallback = null )
    {
        ILeaderboard lb = Social.CreateLeaderboard();
        lb.id = "YOUR_LEADERBOARD_ID";
        lb.LoadScores( b =>
        {
            // Called only when loading succeeds; the long score value is cast to int.
            if(b && successCallback != null)
                successCallback( (int)lb.localUserScore.value );
        } );
    }

    public void LogIn_and_LoadBestRound( System.Action<int> successCallback )
    {
        if(Social.localUser.authenticated)
        {
            LoadBestRound( successCallback );
        }
        else
        {
            LogIn( b =>
            {
                if(b)
                {
                    LoadBestRound( successCallback );
                }
            } );
        }
    }

    public void UnlockAchievement( string id, System.Action successCallback = null )
    {
        if(Social.localUser.authenticated)
        {
            // 100.0f marks the achievement as fully complete. If the user is not signed in,
            // nothing is reported and the callback never runs.
            Social.ReportProgress( id, 100.0f,
                ( bool success ) =>
                {
                    if(success && successCallback != null)
                        successCallback();
                } );
        }
    }

}
