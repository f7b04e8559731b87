/*
 * ScriptableObject holding Unity Ads game IDs plus test-mode and log-level switches; the
 * constructor starts both IDs at the placeholder constants.
 */
using UnityEngine;
using UnityEditor;

public class UnityAdsSettings : ScriptableObject {
    public const string defaultIosGameId = "YOUR_IOS_GAME_ID";
    public const string defaultAndroidGameId = "YOUR_ANDROID_GAME_ID";

    public string iosGameId;
    public string androidGameId;

	public bool showInfoLogs = false;

	public bool enableTestMode = true;
    public bool showDebugLogs = false;
    public bool showWarningLogs = true;
    public bool showErrorLogs = true;

	public UnityAdsSettings() {
		iosGameId = defaultIosGameId;
		androidGameId = defaultAndroidGameId;
	}
}
