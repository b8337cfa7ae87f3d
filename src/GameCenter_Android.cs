/*
 * Sets up Google Play Games as the Social platform. Initialize registers a default client
 * configuration, turns off plugin debug logging, and then calls Activate, so the base class's
 * Social calls reach Play Games. LogOut signs the user out.
 */
using UnityEngine;

using GooglePlayGames;
using GooglePlayGames.BasicApi;

using UnityEngine.SocialPlatforms;

public class GameCenter_Android : GameCenter_Abstract
{
    #region Abstract

    public override void Initialize()
    {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
        PlayGamesPlatform.InitializeInstance( config );
        PlayGamesPlatform.DebugLogEnabled = false;

        PlayGamesPlatform.Activate();
    }

    public override void LogOut() { PlayGamesPlatform.Instance.SignOut(); }

    #endregion
}
