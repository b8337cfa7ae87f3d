/*
 * Handles the review request: both answers set isReview and save, and Yes also calls
 * RenewalAddHPCount three times and opens the store page.
 */
using UnityEngine;
using DG.Tweening;


public class PopupReview : BasePopup
{
    


    public void OnYesClick()
    {
        for (int i = 0; i < 3; ++i)
            UIManager.Instance.RenewalAddHPCount();

        if(MapManager.Instance.IsFail())
        {

            // On a failed stage one HP is then taken off and the HP display is redrawn from the
            // saved count.
            MapManager.Instance.saveData.curHPCount--;
            UIManager.Instance.hp.RenewalHP(MapManager.Instance.saveData.curHPCount, UIManager.Instance.curCharacter.Cor_EndDecreaseHP); 
        }
           
        UIManager.Instance.RenewalHpTime();
        MapManager.Instance.SaveData();
        PopupManager.Instance.ClosePopup();
        Application.OpenURL("market://details?id=com.example.allblock");
        MapManager.Instance.saveData.isReview = true;
        MapManager.Instance.SaveData();
    }

    public void OnNoClick()
    {
        MapManager.Instance.saveData.isReview = true;
        MapManager.Instance.SaveData();
        PopupManager.Instance.ClosePopup();
    }
}
