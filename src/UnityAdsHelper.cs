using UnityEngine;
using UnityEngine.Advertisements;

public static class UnityAdsHelper
{
    public static void Initialize()
    {
        UnityAdsSettings settings = Resources.Load<UnityAdsSettings>("UnityAdsSettings");
        if (settings == null)
        {
            Debug.LogWarning("UnityAdsSettings not found in Resources");
            return;
        }
#if UNITY_IOS
        string gameId = settings.iosGameId;
#else
        string gameId = settings.androidGameId;
#endif
        Advertisement.Initialize(gameId, settings.enableTestMode);
    }
}
