/*
 * A UI item that MatchingLineGameCtrl sets up through Init, which caches its RectTransform and the
 * child Image and hides the fill image. PlayFinalAnim shows that image and tweens its fill from 0
 * to 1, and ResetAnimState hides it and kills any tween started.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
public class MatchingLineGameItem : MonoBehaviour {
    private MatchingLineGameCtrl mCtrl;
    public MatchingLineGameCtrl.LineType type;
    public bool isMain;
    public int LineGrou;
    public RectTransform rectTrans;
    private Image mImage;
    public int animIndex;
    public Image animImage;
    public float animTime;
    private Tween animTween;
    public void Init(MatchingLineGameCtrl ctrl) {
        mCtrl = ctrl;
        rectTrans = transform.GetComponent<RectTransform>();
        mImage = transform.Find("Image").GetComponent<Image>();
        if (animImage == null) {
            animImage = transform.Find("animImage").GetComponent<Image>();
        }
        animImage.gameObject.SetActive(false);
    }
    public void PlayFinalAnim() {
        animImage.fillAmount = 0;
        animImage.gameObject.SetActive(true);
        animTween = animImage.DOFillAmount(1, animTime);
        // Staggers items by their index: with animTime 0.5 and animIndex 2, the fill starts after
        // 1 second.
        animTween.SetDelay(animTime * animIndex);
    }
    public void ResetAnimState() {
        animImage.gameObject.SetActive(false);
        if (animTween != null) {
            animTween.Kill();
        }
    }
}
