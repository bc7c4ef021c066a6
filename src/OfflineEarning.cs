/*
 * Keeps two saved UTC moments as DateTime binary values in strings. FIRST_TIME is written once, by
 * the first Awake, and measured from on every launch; LAST_TIME is written on quit. Start pays for
 * the gap since LAST_TIME, so nothing is paid until a quit has saved it.
 */
using UnityEngine;

public class OfflineEarning : MonoBehaviour
{
    public static OfflineEarning _instance;

    public System.TimeSpan allTimeSinceFirstTime;

    private void Awake()
    {
        _instance = this;
        if (!PlayerPrefs.HasKey("FIRST_TIME"))
        {
            SaveNow("FIRST_TIME");
        }
        allTimeSinceFirstTime = System.DateTime.UtcNow - LoadTime("FIRST_TIME");
    }

    /// <summary>
    /// Runs after Upgrades has set its stats. The time away pays offlinePercent per cent of one coin a second.
    /// </summary>
    void Start()
    {
        if (PlayerPrefs.HasKey("LAST_TIME"))
        {
            // For example, an hour away at offlinePercent 10 pays 3600 × 10 / 100 = 360 coins.
            double secondsAway = (System.DateTime.UtcNow - LoadTime("LAST_TIME")).TotalSeconds;
            CurrencyManager._instance.AddCoins((float)(secondsAway * Upgrades._instance.offlinePercent / 100));
        }
    }

    private void OnApplicationQuit()
    {
        SaveNow("LAST_TIME");
    }

    static void SaveNow(string key)
    {
        PlayerPrefs.SetString(key, System.DateTime.UtcNow.ToBinary().ToString());
    }

    static System.DateTime LoadTime(string key)
    {
        return System.DateTime.FromBinary(long.Parse(PlayerPrefs.GetString(key)));
    }
}
