/*
 * Animates a pop-up in and out: opening shows the backdrop and the object and grows it from 60% to
 * full size, and closing shrinks it back before hiding both.
 */
using UnityEngine;
using DG.Tweening;

public class BasePopup : MonoBehaviour
{
    public GameObject bg;
    private Vector3 originalScale = Vector3.one;

    public void Start()
    {
        originalScale = Vector3.one;

    }

    public virtual void OnEnter()
    {
        OpenPopup();
    }

    public virtual void OpenPopup()
    {
        if (bg != null)
            bg.SetActive(true);
        gameObject.SetActive(true);
        SoundManager.Instance.OnPlayOneShot("sound_popup_open");
        transform.localScale = originalScale * 0.6f;
        transform.DOScale(originalScale, 0.2f).SetEase(Ease.OutQuint);
    }

    public virtual void ClosePopup()
    {
        transform.localScale = originalScale;

        // ClosePopupEnd runs from OnComplete, so the object stays active until the 0.2 second
        // shrink has finished.
        transform.DOScale(originalScale * 0.6f, 0.2f).SetEase(Ease.InQuint).OnComplete(ClosePopupEnd);
    }

    public void ClosePopupEnd()
    {
        if (bg != null)
            bg.SetActive(false);
        gameObject.SetActive(false);
    }

}
