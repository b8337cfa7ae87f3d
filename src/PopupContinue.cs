using UnityEngine;

public class PopupContinue : BasePopup
{
	/// <summary>
	/// Does nothing, so only No closes this pop-up.
	/// </summary>
	public void OnYesClick()
    {
        
    }

    public void OnNoClick()
    {
        PopupManager.Instance.ClosePopup();
    }
}
