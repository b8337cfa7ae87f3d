using UnityEngine;

using GooglePlayGames;
using GooglePlayGames.BasicApi;

using UnityEngine.SocialPlatforms;
using UnityEngine.Advertisements;

public class GameCenter_IOS : GameCenter_Abstract
{
    #region Abstract
    /// <summary>
    /// Initialize and LogOut do nothing here; the inline comments leave these to the iOS SDK.
    /// </summary>
    public override void Initialize()
    {
        //IOS는 IOS SDK로 진행
    }

    public override void LogOut()
    {
         //IOS는 IOS SDK로 진행
    }
    #endregion
}
