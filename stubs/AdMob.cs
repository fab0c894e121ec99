// Stand-in for the ad service's plug-in, which cannot run here: it loads no ad.
using UnityEngine;

public class AdMob : MonoBehaviour
{
    public static AdMob Instance;

    void Awake()
    {
        Instance = this;
    }

    public void ShowInterstitialBanner()
    {
        Debug.Log("AdMob stand-in: no ad here; the interstitial would be shown now");
    }
}
