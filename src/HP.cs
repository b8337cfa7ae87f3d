/*
 * Shows hit points as a row of Image fills. RenewalHP tweens the first count images to full and
 * the rest to empty, skips any image already at its target, and can then start a coroutine.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HP : MonoBehaviour
{

    public Image[] images = null;

    /// <summary>
    /// With five images and count 3, images 0–2 tween to 1 and images 3–4 tween to 0. The callback
    /// starts right away, while the 0.1-second tweens are still running.
    /// </summary>
    public void RenewalHP(int count, Method.FunctionCoroutine corutineCallback = null)
    {
        for (int i = 0, _ie = images.Length; i < _ie; ++i)
        {
            if (Util.OutOfRange(i, images))
            {
                Debug.LogError("OutOfRange Is // Index : " + i);

                break;
            }

            if (i < count)
            {
                if (images[i].fillAmount == 1f)
                    continue;

                RenewalHPEffect(images[i], 1f);
            }
            else
            {
                if (images[i].fillAmount == 0f)
                    continue;

                RenewalHPEffect(images[i], 0f);
            }
        }

        if (corutineCallback != null)
        {
            StartCoroutine(corutineCallback());
        }
    }
    public void RenewalHPEffect(Image image, float value)
    {
        DOTween.To((val) => image.fillAmount = val, image.fillAmount, value, 0.1f);
    }
}
