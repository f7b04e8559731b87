/*
 * Forwards ad checks and show requests to its own AdsProvider; Instance() gives the last awoken
 * AdsController, or null before any Awake has run.
 */
using UnityEngine;

public class AdsController : MonoBehaviour
{
    private static AdsController instance;
    private AdsProvider provider = new AdsProvider();

    public static AdsController Instance()
    {
        return instance;
    }

    void Awake()
    {
        instance = this;
    }

    public bool IsAdReady(AdsProvider.AdType type)
    {
        return provider.IsAdReady(type);
    }

    public void ShowAd(AdsProvider.AdType type, System.Action<bool> callback)
    {
        provider.ShowAd(type, callback);
    }
}
