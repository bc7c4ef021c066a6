/*
 * Drives the game through GameScene's text commands and simulated time, then checks the singleton
 * managers, scene objects and PlayerPrefs that result. Each test gets its own temporary prefs file
 * in the constructor, and Dispose quits the scene and deletes that file. Relaunch and LaunchAfter
 * quit the running scene before building a new one on the same file, so saved values carry over.
 * Tests write keys such as LEVEL before constructing GameScene, so the scene's start reads them.
 */
using System.IO;
using System.Linq;
using Destructible2D;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

// The scripts keep _instance singletons: one scene at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each job through the scene as the start builds it, each test with its own PlayerPrefs file.
public class GameTests : System.IDisposable
{
    /// <summary>
    /// A fresh GUID name per instance keeps files apart. xUnit builds a new instance for every
    /// test, so each test starts on an empty prefs file.
    /// </summary>
    readonly string prefs = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid() + ".prefs");

    public GameTests()
    {
        // PlayerPrefs points at the file before any GameScene exists, so keys a test writes before
        // launching are the ones the start reads.
        PlayerPrefs.UseFile(prefs);
    }

    public void Dispose()
    {
        // The scene is ended before its prefs file is removed.
        Application.Quit();
        File.Delete(prefs);
    }

    GameScene Relaunch()
    {
        // The new GameScene opens the same prefs file, so whatever the quit scene saved is loaded
        // again.
        Application.Quit();
        return new GameScene(prefs);
    }

    GameScene LaunchAfter(double secondsAway)
    {
        Application.Quit();
        // UseFile is called again after Quit, so the backdated LAST_TIME goes into the file the
        // next scene reads.
        PlayerPrefs.UseFile(prefs);
        // The time is saved as DateTime.ToBinary in text form. For example, secondsAway 10000
        // makes the next launch see 10000 seconds since the last one.
        PlayerPrefs.SetString("LAST_TIME", System.DateTime.UtcNow.AddSeconds(-secondsAway).ToBinary().ToString());
        return new GameScene(prefs);
    }

    static Planet Planet => LevelManager._instance.currentPlanet;

    static float Coins => CurrencyManager._instance.coins;

    /// <summary>
    /// Popups are the Text objects parented under ClickAnimation's parent, read back as their
    /// strings.
    /// </summary>
    static string[] Popups() => Object.FindObjectsOfType<Text>().Where(t => t.transform.parent == ClickAnimation._instance.parent).Select(t => t.text).ToArray();

    [Fact]
    public void LaunchStartsANewSaveAndBringsBackASavedOne()
    {
        // With LEVEL seeded at 6, the planet starts at 790 hp, while the default level 0 starts at
        // 130.
        PlayerPrefs.SetInt("LEVEL", 6);
        GameScene game = new GameScene(prefs);
        Assert.Equal(50, Coins);
        Assert.Equal(790, Planet.currentHp);
        Assert.Equal(5, Camera.main.orthographicSize);
        Assert.Equal("YOUR_GAME_ID", Advertisement.gameId);
        game.Run("upgrade click");
        game.Run("ships");
        game.Run("ship 1");

        // Starting coins are 50 and the click upgrade costs 50, so 0 is left. Coins is a float,
        // hence the cast.
        Relaunch();
        Assert.Equal(0, (int)Coins);
        Assert.Equal(6, LevelManager._instance.currentLevel);
        Assert.Equal("LVL 2", Upgrades._instance.clickUpgrade.levelText.text);
        Assert.Equal(1, ShipShop._instance.currentShip.id);
    }

    [Fact]
    public void ATapFiresAndTheHitDamagesThePlanetForCoins()
    {
        GameScene game = new GameScene(prefs);
        game.Play(0.5f);
        game.Run("tap");
        Assert.Single(Object.FindObjectsOfType<Bullet>());
        Assert.NotEqual(1, Planet.transform.localScale.x);
        Assert.Contains("+0.75", Popups());

        game.Play(0.7f);
        // A tap deals 0.75, so hp goes 130 to 129.25 and the same 0.75 is paid as coins, 50 to
        // 50.75.
        Assert.Equal(130 - 0.75f, Planet.currentHp);
        Assert.Equal(50.75f, Coins);
        Assert.Contains(Object.FindObjectsOfType<DestroyOnTime>(), effect => effect.name == "Explosion");
        Assert.True(Planet.GetComponent<D2dDestructible>().Damage > 0);
    }

    [Fact]
    public void TheShipFiresByItselfAndAHeldTouchMovesItWithinItsLimits()
    {
        GameScene game = new GameScene(prefs);
        // The first automatic shot must land between 2.3 and 2.5 seconds of play.
        game.Play(2.3f);
        Assert.Empty(Object.FindObjectsOfType<Bullet>());
        game.Play(0.2f);
        Assert.Single(Object.FindObjectsOfType<Bullet>());

        game.Run("drag 1080 2");
        // The drag ends at x 1080, and the ship may go no further right than xPosLimit.
        Assert.InRange(Ship._instance.transform.localPosition.x, 1.19f, Ship._instance.xPosLimit);
    }

    [Fact]
    public void MissilesLaunchFromTheSpawnPointsAndEachHitIsCapped()
    {
        GameScene game = new GameScene(prefs);
        // A 1000 second shot interval keeps ship bullets out, so only the missile hits, and 50
        // damage is meant to exceed the cap.
        Upgrades._instance.secondsToShoot = 1000;
        Upgrades._instance.missileDamage = 50;
        game.Play(2.2f);
        Assert.Contains(Object.FindObjectsOfType<Rocket>().Single().transform.parent, RocketSpawner._instance.parentTransforms);

        // Zero-time frames are played, at most 120, until the missile's hit changes hp.
        for (int frame = 0; frame < 120 && Planet.currentHp == 130; frame++)
        {
            game.Play(0);
        }
        // A hit is capped at maxHp/20 times the missile spawn interval. If that interval were 2,
        // the cap would be 13, leaving hp 117 and coins 56.5, half the cap.
        float cap = 130 / 20f * Upgrades._instance.secondsToSpawnMissile;
        Assert.Equal(130 - cap, Planet.currentHp, 3);
        Assert.Equal(50 + cap / 2, Coins, 3);
        // The popup still shows the uncapped 50.
        Assert.Contains("50", Popups());
    }

    [Fact]
    public void SpecialRocketsLaunchOneOrAVolleyOnceReloaded()
    {
        // Level 3 makes the special rockets active. The next test shows them inactive at level 0.
        PlayerPrefs.SetInt("LEVEL", 3);
        GameScene game = new GameScene(prefs);
        Assert.All(RocketSpawner._instance.specialRockets, special => Assert.True(special.gameObject.activeInHierarchy));
        int Specials() => Object.FindObjectsOfType<Rocket>().Count(rocket => rocket.specialRocket);
        // Before reloading, a special launches nothing.
        game.Run("special 0");
        Assert.Equal(0, Specials());

        game.Play(20);
        game.Run("special 0");
        Assert.Equal(1, Specials());
        game.Run("special 1");
        game.Play(0.7f);
        // Special 1 fires a volley of six, which makes seven with the single one from special 0.
        Assert.Equal(7, Specials());
        game.Run("special 0");
        // Special 0 has just fired and is reloading again, so nothing new is launched.
        Assert.Equal(7, Specials());
    }

    [Fact]
    public void ABrokenPlanetGivesWayToTheNextLevelsPlanet()
    {
        GameScene game = new GameScene(prefs);
        game.Play(0.5f);
        Assert.False(RocketSpawner._instance.specialRockets[0].gameObject.activeInHierarchy);
        Planet broken = Planet;
        // At 0.5 hp, one 0.75 tap breaks the planet.
        broken.currentHp = 0.5f;
        game.Run("tap");
        game.Play(0.6f);
        Assert.True(RocketSpawner._instance.isPaused);
        Assert.InRange(broken.transform.localScale.x, 0.01f, 0.99f);
        Assert.Equal(1, PlayerPrefs.GetInt("LEVEL"));
        // ALL_DAMAGE counts the planet's full 130 max hp, not the 0.75 of the last tap.
        Assert.Equal(130, PlayerPrefs.GetFloat("ALL_DAMAGE"));

        game.Play(1);
        Assert.NotSame(broken, Planet);
        // The level 1 planet has 202.5 max hp.
        Assert.Equal(202.5f, Planet.maxHp);
        Assert.False(RocketSpawner._instance.isPaused);
        Assert.True(RocketSpawner._instance.specialRockets[0].gameObject.activeInHierarchy);
    }

    [Fact]
    public void CoinsShowWithTheirSuffixAndAreSavedOnEachChange()
    {
        GameScene game = new GameScene(prefs);
        // 50 + 12295 = 12345, shown as 12.3K.
        CurrencyManager._instance.AddCoins(12295);
        game.Play(0);
        Assert.Equal("12.3K", CurrencyManager._instance.coinsText.text);
        // Reopening the file reads what is on disk, so the coins must already have been saved.
        PlayerPrefs.UseFile(prefs);
        Assert.Equal(12345, PlayerPrefs.GetInt("COINS"));
    }

    [Fact]
    public void EachUpgradeCostsItsPriceAndRaisesItsEffectWhenAffordable()
    {
        GameScene game = new GameScene(prefs);
        Upgrades upgrades = Upgrades._instance;
        // The fire upgrade costs 106, and 50 coins can't pay it, so its level stays 1.
        game.Run("upgrade fire");
        Assert.Equal(50, Coins);
        Assert.Equal("LVL 1", upgrades.shipFireRateUpgrade.levelText.text);

        CurrencyManager._instance.AddCoins(950);
        string[] names = { "click", "damage", "rate", "offline", "fire" };
        foreach (string name in names)
        {
            game.Run("upgrade " + name);
        }
        // 1000 - 50 - 40 - 48 - 88 - 106 leaves 668.
        Assert.Equal(1000 - 50 - 40 - 48 - 88 - 106, Coins);
        // Values are rounded to two places because they are floats.
        Assert.Equal(new[] { 1, 2, 2.12, 3, 2.4 }, new[] { upgrades.damagePerClick, upgrades.missileDamage, upgrades.secondsToSpawnMissile, upgrades.offlinePercent, upgrades.secondsToShoot }.Select(v => System.Math.Round(v, 2)));
        UpgradeObject[] objects = { upgrades.clickUpgrade, upgrades.missileDamageUpgrade, upgrades.missileSpawnRateUpgrade, upgrades.offlineUpgrade, upgrades.shipFireRateUpgrade };
        Assert.Equal(new[] { "75", "66", "72", "110", "145" }, objects.Select(o => o.priceText.text));
        Assert.All(objects, o => Assert.Equal("LVL 2", o.levelText.text));
        Assert.All(new[] { "CLICK_LEVEL", "MISSILE_DAMAGE_LEVEL", "MISSILE_SPAWN_RATE_LEVEL", "OFFLINE_EARNING_LEVEL", "SHIP_FIRE_RATE_LEVEL" }, key => Assert.Equal(2, PlayerPrefs.GetInt(key)));
    }

    [Fact]
    public void ShipsUnlockByLevelOrDamageAndTheChoiceIsSaved()
    {
        // At level 2, ship 1 unlocks. Ship 2 needs 600 total damage, and 400 is short.
        PlayerPrefs.SetInt("LEVEL", 2);
        PlayerPrefs.SetFloat("ALL_DAMAGE", 400);
        GameScene game = new GameScene(prefs);
        string ships = game.Run("ships");
        Assert.Contains("ship 1: FAST SHOTS\n", ships);
        Assert.Contains("ship 2: DEAL 600 DAMAGE (locked)", ships);
        // Choosing a locked ship is ignored, so ship 0 stays current.
        game.Run("ship 2");
        Assert.Equal(0, ShipShop._instance.currentShip.id);

        game.Run("ship 1");
        ShipObject chosen = ShipShop._instance.ships[1];
        Assert.Same(chosen.shipImage.sprite, Ship._instance.GetComponent<Image>().sprite);
        // The chosen ship is tinted this colour, and the others go back to white.
        Assert.Equal(new Color(0.3725490f, 0.9019608f, 1f), chosen.GetComponent<Image>().color);
        Assert.Equal(Color.white, ShipShop._instance.ships[0].GetComponent<Image>().color);
        Assert.Equal(1, PlayerPrefs.GetInt("CURRENT_SHIP"));
        game.Run("tap");
        Assert.Equal("Fast bullet", Object.FindObjectsOfType<Bullet>().Single().name);
    }

    [Fact]
    public void ARewardShipEveryFiftySecondsPaysASixthOfMaxHp()
    {
        GameScene game = new GameScene(prefs);
        // Pausing the rockets means the coins come only from the reward.
        RocketSpawner._instance.isPaused = true;
        game.Play(50.5f);
        game.Run("reward");
        Assert.True(game.bonusReward.rewardWindow.activeSelf);
        // A sixth of 130 max hp is 21.67, shown as 21.
        Assert.Equal("21", game.bonusReward.rewardText.text);
        game.Run("collect");
        Assert.Equal(50 + 21, Coins);
        Assert.False(game.bonusReward.rewardWindow.activeSelf);
    }

    [Fact]
    public void TheDailyRewardObjectShowsAfterFifteenSecondsOnTheFirstLaunchOnly()
    {
        GameScene game = new GameScene(prefs);
        game.Play(14.5f);
        Assert.False(game.bonusReward.dailyRewardObject.activeSelf);
        game.Play(1);
        Assert.True(game.bonusReward.dailyRewardObject.activeSelf);

        // The second launch uses the same file, so the daily object stays hidden.
        game = Relaunch();
        game.Play(16);
        Assert.False(game.bonusReward.dailyRewardObject.activeSelf);
    }

    [Fact]
    public void TheCoinShopListsItsPacksAndTheStoresCallbackCreditsOne()
    {
        GameScene game = new GameScene(prefs);
        RocketSpawner._instance.isPaused = true;
        Assert.StartsWith("pack 0: 390 COINS\npack 1: 1950 COINS\npack 2: 4680 COINS", game.Run("coinshop"));
        // The store callback credits pack 1, worth 1950 coins.
        CoinShop._instance.BuyCoinSuccessful(1);
        Assert.Equal(50 + 1950, Coins);
    }

    [Fact]
    public void TimeAwayIsPaidAtOfflinePercentWhichTheUpgradeRaises()
    {
        GameScene game = LaunchAfter(10000);
        // 10000 seconds at 2 percent is 200 coins, for 250 in total. Precision 0 allows float
        // rounding.
        Assert.Equal(50 + 10000 * 2 / 100, Coins, 0);
        game.Run("upgrade offline");
        LaunchAfter(10000);
        // 250 - 88 for the offline upgrade leaves 162. Adding 3 percent of 10000, or 300, gives
        // 462.
        Assert.Equal(250 - 88 + 10000 * 3 / 100, Coins, 0);
    }

    // The rules the jobs rest on.

    [Fact]
    public void UpgradePricesGrowWithTheirOwnLevelOnly()
    {
        // At level 10, click costs 445 and spawn rate 440. Offline, left at its start level, still
        // costs 88.
        PlayerPrefs.SetInt("CLICK_LEVEL", 10);
        PlayerPrefs.SetInt("MISSILE_SPAWN_RATE_LEVEL", 10);
        new GameScene(prefs);
        Assert.Equal("445", Upgrades._instance.clickUpgrade.priceText.text);
        Assert.Equal("440", Upgrades._instance.missileSpawnRateUpgrade.priceText.text);
        Assert.Equal("88", Upgrades._instance.offlineUpgrade.priceText.text);
    }

    // Ship 3 wants 2 days since the first launch, less 12 hours of grace.
    [Theory]
    [InlineData(35, false)]
    [InlineData(37, true)]
    public void ADayShipCountsTheWholeHoursSinceTheFirstLaunch(int hours, bool unlocked)
    {
        // 48 hours less 12 hours of grace is 36. At 35 whole hours the ship stays locked, and at
        // 37 it is unlocked.
        PlayerPrefs.SetString("FIRST_TIME", System.DateTime.UtcNow.AddHours(-hours).ToBinary().ToString());
        new GameScene(prefs);
        Assert.Equal(unlocked, ShipShop._instance.ships[3].GetComponent<Button>().interactable);
    }

    [Theory]
    [InlineData(9999, "9999")]
    [InlineData(123456, "123K")]
    [InlineData(1999999, "1.99M")]
    [InlineData(2147483647, "2.14B")]
    public void GetSuffixShowsThreeDigitsCutWithTheirGroupsLetter(int coins, string shown)
    {
        // 9999 has no suffix. 1999999 shows as 1.99M, cut rather than rounded, and int.MaxValue
        // shows as 2.14B.
        Assert.Equal(shown, CurrencyManager.GetSuffix(coins));
    }
}
