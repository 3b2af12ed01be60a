/*
 * Asset, created from the Create menu, holding Appodeal app keys per platform and label.
 * AdsManager loads it from Resources/AdsSettings/AdsSettingsAppodeal.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(menuName = "AdsSettingsAppodeal", fileName = "AdsSettingsAppodeal", order = 1)]
public class AdsSettingsAppodeal : ScriptableObject
{
    /// <summary>
    /// Passed to Appodeal.initialize by AdsManager.
    /// </summary>
    public string currentAndroidId;
    public string currentIOSId;

    [Header("Mimemex Appodeal IDs")]
    public string MimemexAndroidId;

    public string MimemexIOSId;

    [Header("Norromex Appodeal IDs")]
    public string NorromexAndroidId;
    public string NorromexIOSId;
}
