/*
 * Shows Unity Ads placements and rewards a finished rewarded view. ShowAd plays the "video"
 * placement only when it is ready. Each rewarded method shows its own placement when ready and
 * otherwise only initializes the SDK if needed. A finished view calls RenewalAddHPCount three
 * times, uses up one life if the stage has failed, refreshes the timer label and saves. The main
 * handler always refreshes the timer and closes the open popup, while the bottom handler refreshes
 * the timer only in the fail branch and leaves popups open.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsExample_1 : MonoBehaviour 
{
    public static void ShowAd()
    {    
        // Check if UnityAds ready before calling Show method:
        if (Advertisement.IsReady("video"))
        {
            Advertisement.Show("video");
        }
    }


    // Implement a function for showing a rewarded video ad:
    public void ShowRewardedAd()
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            if (!Advertisement.isInitialized)
            {
                Advertisement.Initialize(Advertisement.gameId, false);
            }
            
            // The result callback runs once the ad ends and alone decides whether a reward is
            // given.
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        } 
        else
        {
            // When the placement isn't ready, this call shows nothing and at most starts
            // initialization with test mode off.
            if (!Advertisement.isInitialized)
            {
                Advertisement.Initialize(Advertisement.gameId, false);
            }
        }
    }
    
    public void ShowRewardedAd_Bottom()
    {
        Debug.Log(Advertisement.gameId);
        
        if (Advertisement.IsReady("rewardedVideo_bottom"))
        {
            if (!Advertisement.isInitialized)
            {
                Advertisement.Initialize(Advertisement.gameId, false);
            }

            var options = new ShowOptions { resultCallback = HandleShowResult_Bottom };
            Advertisement.Show("rewardedVideo_bottom", options);
        } 
        else
        {
            if (!Advertisement.isInitialized)
            {
                Advertisement.Initialize(Advertisement.gameId, false);
            }
        }
    }

    // Implement a function for showing an ad and handling the result:
    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                // Each grant is checked against the cap when it is made, so lives at max-1 yield
                // one life plus 30 moves.
                for (int i = 0; i < 3; i++)
                {
                    SingletonMono_Destroyable<UIManager>.Instance.RenewalAddHPCount();
                }
            
                // 게임의 목숨이 1남았는데 실패했을 때.. 
                if (SingletonMono_Destroyable<MapManager>.Instance.IsFail())
                {
                    // curCharacter must be set here, since its Cor_EndDecreaseHP is passed as the
                    // HP callback.
                    SingletonMono_Destroyable<MapManager>.Instance.saveData.curHPCount--;
                    SingletonMono_Destroyable<UIManager>.Instance.hp.RenewalHP(SingletonMono_Destroyable<MapManager>.Instance.saveData.curHPCount, SingletonMono_Destroyable<UIManager>.Instance.curCharacter.Cor_EndDecreaseHP);
                }

                // If the refill window has also run out, this refresh makes its own three grants
                // on top of the ad reward.
                SingletonMono_Destroyable<UIManager>.Instance.RenewalHpTime();
                
                // Data Json
                SingletonMono_Destroyable<MapManager>.Instance.SaveData();
      
                // Closes the popup that is open at that moment, after the save.
                SingletonMono_Destroyable<PopupManager>.Instance.ClosePopup();
                break;
            
            // Skipped and failed views grant nothing.
            case ShowResult.Skipped:
                break;
            
            case ShowResult.Failed:
                break;
        }
    }
    
    void HandleShowResult_Bottom(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                for (int i = 0; i < 3; i++)
                {
                    SingletonMono_Destroyable<UIManager>.Instance.RenewalAddHPCount();
                }
            
                // 게임의 목숨이 1남았는데 실패했을 때.. 
                if (SingletonMono_Destroyable<MapManager>.Instance.IsFail())
                {
                    SingletonMono_Destroyable<MapManager>.Instance.saveData.curHPCount--;
                    SingletonMono_Destroyable<UIManager>.Instance.hp.RenewalHP(SingletonMono_Destroyable<MapManager>.Instance.saveData.curHPCount, SingletonMono_Destroyable<UIManager>.Instance.curCharacter.Cor_EndDecreaseHP);
                    // Here the timer label is refreshed only when a life was used up for a failed
                    // stage.
                    SingletonMono_Destroyable<UIManager>.Instance.RenewalHpTime();
                }

                // Data Json
                SingletonMono_Destroyable<MapManager>.Instance.SaveData();
                break;
            
            case ShowResult.Skipped:
                break;
            
            case ShowResult.Failed:
                break;
        }
    }
}
