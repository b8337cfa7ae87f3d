using UnityEngine;

public class PopupContinue : BasePopup
{
    public UnityAdsExample_1 unityAds;

	/// <summary>
	/// Offers the rewarded ad, whose finished result restores lives and moves and closes this pop-up.
	/// </summary>
	public void OnYesClick()
    {
        unityAds.ShowRewardedAd();
    }

    public void OnNoClick()
    {
        PopupManager.Instance.ClosePopup();
    }
}
