/*
 * Handles the options pop-up buttons, each closing through the manager so that it forgets this
 * pop-up, and keeps the sound button's sprite in step with the mute state.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupOption : BasePopup
{
    public Image sprite_Sound;
    public Sprite onSoundSprite;
    public Sprite offSoundSprite;
    public override void OnEnter()
    {
        base.OnEnter();

        // The icon is set on every enter as well as after each toggle, so it shows the mute state
        // the pop-up finds when it opens.
        RenewalSoundIcon();
    }
    public void OnResumeClick()
    {
        PopupManager.Instance.ClosePopup();
    }

    public void OnNewGameClick()
    {
        // Ends the stage through the fail path with false, then closes the pop-up.
        MapManager.Instance.OnFailStage(false);
        PopupManager.Instance.ClosePopup();

    }

    public void OnTutorialClick()
    {
        PopupManager.Instance.ClosePopup();

    }

    public void OnQuitClick()
    {
        Application.Quit();
    }

    public void OnSoundClick()
    {
        SoundManager.Instance.OnToggleSound();
        RenewalSoundIcon();
    }
    void RenewalSoundIcon()
    {
        if (SoundManager.Instance.IsMute())
            sprite_Sound.sprite = offSoundSprite;
        else
            sprite_Sound.sprite = onSoundSprite;
    }

    public void OnFaceBookClick()
    {
        Application.OpenURL("http://www.facebook.com/sharer/sharer.php?u=https://play.google.com/store/apps/details?id=com.example.allblock");
    }
}
