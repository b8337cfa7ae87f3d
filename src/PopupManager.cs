/*
 * Tracks the one open pop-up. Each Open method assigns a pop-up to currentPopup, and the setter
 * stores it and calls its OnEnter. ClosePopup starts that pop-up's closing tween and clears the
 * reference, so IsOpenPopup returns false while the shrink is still playing.
 */
using UnityEngine;


public class PopupManager : SingletonMono_Destroyable<PopupManager>
{
    BasePopup mCurrentPopup;

    public PopupOption popup_option;
    public PopupContinue popup_continue;
    public PopupReview popup_review;
    public PopupSuccess popup_success;
    

    void Awake()
    {

    }

    void Start()
    {
    }



    public BasePopup currentPopup
    {
        get { return mCurrentPopup; }

        set
        {
            // Assigning does not close the pop-up held before, so that one stays on screen.
            mCurrentPopup = value;

            if (mCurrentPopup == null)
            {
                Debug.LogError("UIBasePopup Is null");
                return;
            }
            mCurrentPopup.OnEnter();
        }
    }

    public void OpenOptionPopup()
    {
        currentPopup = popup_option;
    }

    public void OpenContinuePopup()
    {
        currentPopup = popup_continue;
    }
    public void OpenReviewPopup()
    {
        currentPopup = popup_review;
    }
    public void OpenSuccessPopup()
    {
        currentPopup = popup_success;
    }
    public void ClosePopup()
    {
        if (mCurrentPopup != null)
        {
            mCurrentPopup.ClosePopup();
            mCurrentPopup = null;
        }
    }

    public bool IsOpenPopup()
    {
        if (mCurrentPopup != null)
            return true;

        return false;
    }
}
