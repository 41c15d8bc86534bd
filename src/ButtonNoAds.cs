/*
 * Shows the no-ads purchase button only when interstitial ads are enabled for the player and at
 * least one remote win or lose rate is above zero; otherwise the button turns invisible and stops
 * catching clicks.
 */
using UnityEngine;

public class ButtonNoAds : MonoBehaviour
{
    public CanvasGroup canvasGroup;

    void OnEnable()
    {
        Init();
    }

    public void Init()
    {
        // Without player settings the canvas group keeps whatever state it had.
        if(ApplicationManager.playerSettings == null) return;
        bool isAdsActive = ApplicationManager.playerSettings.isIntersitialAdsEnabled;
        bool isShowAdsRemote = AdsManager.unityRemoteShowIntersitialAfterLevelWinRate > 0 || AdsManager.unityRemoteShowIntersitialAfterLevelLoseRate > 0;
        if(isAdsActive && isShowAdsRemote)
        {
            canvasGroup.alpha = 1;
            canvasGroup.blocksRaycasts = true;
        } else {
            canvasGroup.alpha = 0;
            canvasGroup.blocksRaycasts = false;
        }
    }
    public void BuyNoads()
    {
        IAPManager.instance.BuyNoads();
    }
}
