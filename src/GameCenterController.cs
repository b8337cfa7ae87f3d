/*
 * Forwards login, leaderboard and achievement calls to one shared GameCenter_Abstract. Initialize
 * must run first: until it does, _gamecenter is null and every other method throws
 * NullReferenceException.
 */
using UnityEngine;


public static class GameCenterController
{
    static GameCenter_Abstract _gamecenter;

    public static void Initialize()
    {
        // Creates the Google Play implementation on every platform and initializes it before any
        // forwarding call uses it.
        _gamecenter = new GameCenter_Android();
        _gamecenter.Initialize();
    }
    public static void LogIn( System.Action<bool> successCallback = null )
    {
        _gamecenter.LogIn( successCallback );
    }

    public static void LogOut()
    {
        _gamecenter.LogOut();
    }


    public static void Open_Leaderboard()
    {
        _gamecenter.Open_Leaderboard();
    }

    public static void Open_Achievement()
    {
        _gamecenter.Open_Achievement();
    }

    public static void Post_BestRound( int score )
    {
        _gamecenter.Post_BestRound( score );
    }

    public static void LoadBestRound( System.Action<int> successCallback = null )
    {
        _gamecenter.LoadBestRound( successCallback );
    }

    public static void LogIn_and_LoadBestRound( System.Action<int> successCallback = null )
    {
        _gamecenter.LogIn_and_LoadBestRound( successCallback );
    }

    public static void UnlockAchievement( string id, System.Action successCallback = null )
    {
        _gamecenter.UnlockAchievement( id, successCallback );
    }

}
