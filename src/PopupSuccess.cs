/*
 * Closes the success pop-up after calling OnFailStage with false.
 */
using UnityEngine;

public class PopupSuccess : BasePopup
{
    public void OnSuccessClick()
    {
        MapManager.Instance.OnFailStage(false);
        PopupManager.Instance.ClosePopup();
    }

}
