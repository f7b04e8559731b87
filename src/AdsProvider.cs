/*
 * Maps the two ad kinds to Unity Ads placements, skipablevideo to "video" and the other to
 * "rewardedVideo", and turns the show result into a bool for the caller; a null callback is
 * allowed.
 */
using UnityEngine.Advertisements;

public class AdsProvider
{
    public enum AdType { skipablevideo, unskipablevideo }

    static string Placement(AdType type)
    {
        return type == AdType.skipablevideo ? "video" : "rewardedVideo";
    }

    public bool IsAdReady(AdType type)
    {
        return Advertisement.IsReady(Placement(type));
    }

    // The callback gets true only for an ad watched to the end.
    public void ShowAd(AdType type, System.Action<bool> callback)
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = result =>
        {
            if (callback != null) callback(result == ShowResult.Finished);
        };
        Advertisement.Show(Placement(type), options);
    }
}
