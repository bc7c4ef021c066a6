/*
 * Holds the five purchasable upgrades: click money and damage, missile damage, missile spawn
 * interval, offline earning and ship fire interval. Start loads each level from PlayerPrefs and
 * derives stats and prices. Each Upgrade method checks the coins, charges a negative AddCoins,
 * raises the level, recomputes the stats and saves. Other scripts read the derived fields through
 * the static instance, which Awake sets.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One upgrade's UI row and its current price, which the matching Set method rewrites after each
/// purchase.
/// </summary>
public class UpgradeObject : MonoBehaviour
{
    public Text levelText;
    public Text priceText;
    public int price;
}

public class Upgrades : MonoBehaviour
{ 
    public static Upgrades _instance;
    CurrencyManager cm;


    [Header("Click Upgrade")]
    public float moneyPerClick;
    public float damagePerClick;
    int clickLevel;
    public UpgradeObject clickUpgrade;


    [Header("Missile Damage")]
    public float missileDamage;
    int missileDamageLevel;
    public UpgradeObject missileDamageUpgrade;


    [Header("Missile Spawn Rate")]
    public float secondsToSpawnMissile;
    int missileSpawnRateLevel;
    public UpgradeObject missileSpawnRateUpgrade;


    [Header("Offline Earning")]
    public float offlinePercent;
    int offlineEarningLevel;
    public UpgradeObject offlineUpgrade;


    [Header("Ship Fire Rate")]
    public float secondsToShoot;
    int shipFireRateLevel;
    public UpgradeObject shipFireRateUpgrade;


    private void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        cm = CurrencyManager._instance;

        // A missing key yields level 1, so a new game starts every upgrade at level 1.
        clickLevel = PlayerPrefs.GetInt("CLICK_LEVEL", 1);
        missileDamageLevel = PlayerPrefs.GetInt("MISSILE_DAMAGE_LEVEL", 1);
        missileSpawnRateLevel = PlayerPrefs.GetInt("MISSILE_SPAWN_RATE_LEVEL", 1);
        offlineEarningLevel = PlayerPrefs.GetInt("OFFLINE_EARNING_LEVEL", 1);
        shipFireRateLevel = PlayerPrefs.GetInt("SHIP_FIRE_RATE_LEVEL", 1);

        // The stat methods must run after the levels are loaded, since each one reads its level
        // field.
        SetMissileDamageStats();
        SetMissileSpawnRateStats();
        SetClickStats();
        SetOfflineEarningStats();
        SetShipFireRateStats();
    }

    void Update()
    {
    }

    public void UpgradeClicks()
    {
        // If coins fall short nothing changes and nothing is saved.
        if (cm.coins >= clickUpgrade.price)
        {
            cm.AddCoins(-clickUpgrade.price);
            clickLevel++;
            SetClickStats();
            PlayerPrefs.SetInt("CLICK_LEVEL", clickLevel);
        }
    }

    void SetClickStats()
    {
        // Level 1 costs 30 + 18 + 2.35 = 50.35, truncated to 50; level 2 costs 75.
        clickUpgrade.price = GetPrice(30, clickLevel * 2.35f, 18, clickLevel);
        clickUpgrade.priceText.text = CurrencyManager.GetSuffix(clickUpgrade.price);
        moneyPerClick = clickLevel / 2f;
        // Level 1 gives 0.75 damage and 0.5 money per click.
        damagePerClick = .5f + clickLevel / 4f;
        clickUpgrade.levelText.text = "LVL " + clickLevel;
    }

    public void UpgradeMissileDamage()
    {
        if (cm.coins >= missileDamageUpgrade.price)
        {
            cm.AddCoins(-missileDamageUpgrade.price);
            missileDamageLevel++;
            SetMissileDamageStats();
            PlayerPrefs.SetInt("MISSILE_DAMAGE_LEVEL", missileDamageLevel);
        }
    }

    void SetMissileDamageStats()
    {
        missileDamageUpgrade.price = GetPrice(20, missileDamageLevel * 2.5f, 18, missileDamageLevel);
        missileDamageUpgrade.priceText.text = CurrencyManager.GetSuffix(missileDamageUpgrade.price);
        // Missile damage equals the level; each rocket multiplies it by its own damage modifier.
        missileDamage = missileDamageLevel * 1;
        missileDamageUpgrade.levelText.text = "LVL " + missileDamageLevel;
    }

    public void UpgradeMissileSpawnRate()
    {
        if (cm.coins >= missileSpawnRateUpgrade.price)
        {
            cm.AddCoins(-missileSpawnRateUpgrade.price);
            missileSpawnRateLevel++;
            SetMissileSpawnRateStats(); PlayerPrefs.SetInt("MISSILE_SPAWN_RATE_LEVEL", missileSpawnRateLevel);
        }
    }

    void SetMissileSpawnRateStats()
    {
        missileSpawnRateUpgrade.price = GetPrice(30, missileSpawnRateLevel * 2.5f, 16, missileSpawnRateLevel);
        missileSpawnRateUpgrade.priceText.text = CurrencyManager.GetSuffix(missileSpawnRateUpgrade.price);
        // Starts at 2.16 seconds at level 1 and falls 0.04 per level to the 0.4 floor, reached
        // around level 45; Rocket also scales its damage cap by this value.
        secondsToSpawnMissile = Mathf.Max(2.2f - (missileSpawnRateLevel * 0.04f), 0.4f);
        missileSpawnRateUpgrade.levelText.text = "LVL " + missileSpawnRateLevel;
    }

    public void UpgradeOfflineEarning()
    {
        if (cm.coins >= offlineUpgrade.price)
        {
            cm.AddCoins(-offlineUpgrade.price);
            offlineEarningLevel++;
            SetOfflineEarningStats();
            PlayerPrefs.SetInt("OFFLINE_EARNING_LEVEL", offlineEarningLevel);
        }
    }

    void SetOfflineEarningStats()
    {
        offlineUpgrade.price = GetPrice(70, offlineEarningLevel * 2, 16, offlineEarningLevel);
        offlineUpgrade.priceText.text = CurrencyManager.GetSuffix(offlineUpgrade.price);
        // offlinePercent is the level plus one, so level 1 gives 2.
        offlinePercent = 1 + offlineEarningLevel;
        offlineUpgrade.levelText.text = "LVL " + offlineEarningLevel;
    }

    public void UpgradeShipFireRate()
    {
        if (cm.coins >= shipFireRateUpgrade.price)
        {
            cm.AddCoins(-shipFireRateUpgrade.price);
            shipFireRateLevel++;
            SetShipFireRateStats();
            PlayerPrefs.SetInt("SHIP_FIRE_RATE_LEVEL", shipFireRateLevel);
        }
    }

    void SetShipFireRateStats()
    {
        shipFireRateUpgrade.price = GetPrice(75, shipFireRateLevel * 4, 27, shipFireRateLevel);
        shipFireRateUpgrade.priceText.text = CurrencyManager.GetSuffix(shipFireRateUpgrade.price);
        // Starts at 2.45 seconds at level 1 and drops 0.05 per level to the 0.2 floor, reached
        // around level 46.
        secondsToShoot = Mathf.Max(2.5f - (shipFireRateLevel * 0.05f), 0.2f);
        shipFireRateUpgrade.levelText.text = "LVL " + shipFireRateLevel;
    }

    /// <summary>
    /// Adds baseGrowAmount + scaleFactor once per level, and callers pass scaleFactor as level × k,
    /// so the price is basePrice + level × baseGrowAmount + k × level², truncated; fire rate at
    /// level 1 costs 75 + 27 + 4 = 106.
    /// </summary>
    int GetPrice(int basePrice, float scaleFactor, int baseGrowAmount, int level)
    {
        float p = basePrice;
        for (int i = 1; i <= level; i++)
        {
            p += baseGrowAmount + scaleFactor;
        }

        return (int)p;
    }
}
