// The start: plays Unity's part for the game's scripts on the stand-ins in stubs/. It sets up the game's
// scene in code, with the fields set as the editor would have saved them (art is blank), runs its frames,
// and turns typed commands into the player's touches and button presses.
// Usage: dotnet run --project example [-- PREFS_FILE], then one command a line (see Help).
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Destructible2D;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Holds the built scene and turns each command into touches, button presses and frames. The
/// constructor sets every script's fields and registers each button under the words that press it.
/// Run carries out one command and returns View's or Status's text, which only read the scripts'
/// singletons and the active objects and play no frame.
/// </summary>
public class GameScene
{
    /// <summary>
    /// Run returns it for an unknown command or for words that name no registered button. Main
    /// prints it when a number will not parse or an argument is left out.
    /// </summary>
    public const string Help = "commands: wait S | tap [X Y] | drag X S | upgrade click|damage|rate|offline|fire | special N | ships | ship N | coinshop | reward | collect | status | quit";

    /// <summary>
    /// Keyed by the whole command, such as "upgrade click" or "ship 2". Run joins the typed words
    /// with single spaces before the lookup, so extra spaces between words still match.
    /// </summary>
    readonly Dictionary<string, Button> buttons = new Dictionary<string, Button>();
    readonly GameObject prefabs = new GameObject("Prefabs");
    /// <summary>
    /// Set before MakeBullet and MakeRocket run, because both copy this reference into their
    /// prefabs.
    /// </summary>
    readonly GameObject explosion;
    /// <summary>
    /// Must exist before MakeShip runs, because every ship button is made under it.
    /// </summary>
    readonly GameObject shipShopPanel;
    readonly GameObject coinShopPanel;
    public readonly BonusReward bonusReward;

    public GameScene(string prefsPath)
    {
        // Must come before the scene is woken, because LevelManager.Awake and OfflineEarning.Awake
        // read saved values as soon as they wake.
        PlayerPrefs.UseFile(prefsPath);
        // A portrait screen, so Camera.aspect is 1080 / 1920 = 0.5625. The screen-to-world
        // conversions in tap and drag use these sizes.
        Screen.width = 1080;
        Screen.height = 1920;
        // Prefabs sit under an object that is never active, so they are not in play.
        prefabs.SetActive(false);
        // The scene is built inactive and then woken at once, as Unity loads a scene.
        GameObject scene = new GameObject("Scene");
        scene.SetActive(false);

        explosion = Make("Explosion", prefabs);
        explosion.AddComponent<DestroyOnTime>().time = 1f;
        GameObject crater = Make("Crater", prefabs);
        crater.AddComponent<D2dExplosion>();
        crater.AddComponent<DestroyOnTime>().time = 0.1f;

        // At z = -10, WorldToScreenPoint gives objects at z 0 a depth of 0 - (-10) = 10.
        GameObject cameraObject = Make("Main Camera", scene, 0, 0, -10);
        cameraObject.AddComponent<Camera>();
        cameraObject.AddComponent<CameraScaler>().adaptPosition = -1;
        GameObject canvas = Make("Canvas", scene);
        Lerpos topBar = Make("Top bar", canvas).AddComponent<Lerpos>();
        topBar.min = 4.5f;
        topBar.max = 4.1f;
        CurrencyManager currency = Make("Coins", topBar.gameObject).AddComponent<CurrencyManager>();
        currency.coinsText = currency.gameObject.AddComponent<Text>();

        Upgrades upgrades = Make("Upgrades", canvas).AddComponent<Upgrades>();
        // Each upgrade button calls the matching Upgrades method directly. MakeUpgrade registers
        // it as "upgrade " plus the name, which is what the upgrade command types.
        upgrades.clickUpgrade = MakeUpgrade("click", upgrades.gameObject, upgrades.UpgradeClicks);
        upgrades.missileDamageUpgrade = MakeUpgrade("damage", upgrades.gameObject, upgrades.UpgradeMissileDamage);
        upgrades.missileSpawnRateUpgrade = MakeUpgrade("rate", upgrades.gameObject, upgrades.UpgradeMissileSpawnRate);
        upgrades.offlineUpgrade = MakeUpgrade("offline", upgrades.gameObject, upgrades.UpgradeOfflineEarning);
        upgrades.shipFireRateUpgrade = MakeUpgrade("fire", upgrades.gameObject, upgrades.UpgradeShipFireRate);
        // After CurrencyManager and Upgrades, so that its Start pays with their coins and stats.
        Make("Offline earning", scene).AddComponent<OfflineEarning>();

        GameObject planet = Make("Planet", prefabs);
        planet.tag = "Planet";
        planet.AddComponent<Planet>().explosionPrefab = explosion;
        planet.AddComponent<Rotator>();
        planet.AddComponent<D2dDestructible>();
        // The collider fits the art: 128 pixels at 50 a unit.
        planet.AddComponent<D2dPolygonCollider>().radius = 1.28f;
        // CreatePlanet instantiates the planet under this object, and the copy keeps the prefab's
        // local position (0, 0, 0). So the planet's world position is (0, 1), which is where a tap
        // without coordinates aims.
        Make("Level manager", scene, 0, 1).AddComponent<LevelManager>().planetPrefab = planet;

        RocketSpawner spawner = Make("Rocket spawner", scene).AddComponent<RocketSpawner>();
        // Five spawn points are made as children of the spawner: four at x = ±3.3 on the rows y =
        // 3 and y = -1, and one at (0, 5.5).
        spawner.parentTransforms = new[] { new Vector2(-3.3f, 3), new Vector2(3.3f, 3), new Vector2(-3.3f, -1), new Vector2(3.3f, -1), new Vector2(0, 5.5f) }
            .Select(point => Make("Spawn point", spawner.gameObject, point.x, point.y).transform).ToArray();
        // Of the two ordinary rockets, the heavy one has twice the damage modifier and a wider
        // destruction radius (0.9 against 0.7).
        spawner.rocketPrefabs = new[] { MakeRocket("Rocket", false, 1, 0.7f, new Color(1, 0.6f, 0.2f)), MakeRocket("Heavy rocket", false, 2, 0.9f, new Color(1, 0.2f, 0.2f)) };
        spawner.destroyEffect = crater;
        // Rocket 0 gets level 1, a 10 second reload and one strong rocket; rocket 1 gets level 3,
        // a 20 second reload and a volley launcher. Their buttons are registered as "special 0"
        // and "special 1".
        spawner.specialRockets = new[]
        {
            MakeSpecialRocket(0, canvas, 1, 10, MakeRocket("Special rocket", true, 20, 1.2f, new Color(0.4f, 0.9f, 1)), false),
            MakeSpecialRocket(1, canvas, 3, 20, MakeRocket("Volley rocket", true, 5, 0.6f, new Color(0.4f, 0.9f, 1)), true),
        };

        Ship ship = Make("Ship", canvas, 0, -3.5f).AddComponent<Ship>();
        ship.gameObject.AddComponent<Image>();
        ship.xPosLimit = 1.2f;
        ship.fireTransform = Make("Fire point", ship.gameObject, 0, 0.5f).transform;
        ship.bulletPrefab = MakeBullet("Bullet", 0.2f);

        ClickAnimation clickAnimation = Make("Click animation", canvas).AddComponent<ClickAnimation>();
        // View lists the popups by finding active Text components whose parent is this transform.
        clickAnimation.parent = Make("Popups", canvas).transform;
        clickAnimation.poolObject = Make("Popup", prefabs);
        clickAnimation.poolObject.AddComponent<Text>();

        ShipShop shipShop = Make("Ship shop", canvas).AddComponent<ShipShop>();
        shipShopPanel = Make("Ship shop panel", shipShop.gameObject);
        // Ship 1 needs level 2 and brings its own faster bullet, ship 2 needs 1000 damage and ship
        // 3 two days of play. Ships 0, 2 and 3 are given null as their bullet prefab.
        shipShop.ships = new[]
        {
            MakeShip(0, ShipShop.ShipUnlockCondition.level, 0, "", "STARTER", null),
            MakeShip(1, ShipShop.ShipUnlockCondition.level, 2, "REACH LEVEL 2", "FAST SHOTS", MakeBullet("Fast bullet", 0.3f)),
            MakeShip(2, ShipShop.ShipUnlockCondition.damage, 1000, "", "HEAVY", null),
            MakeShip(3, ShipShop.ShipUnlockCondition.day, 2, "PLAY FOR 2 DAYS", "VETERAN", null),
        };
        // The panel is still inactive when the scene wakes, so the ship buttons' scripts are not
        // woken until the ships command opens it.
        shipShopPanel.SetActive(false);

        bonusReward = Make("Bonus reward", canvas).AddComponent<BonusReward>();
        bonusReward.rewardWindow = Make("Reward window", canvas);
        bonusReward.rewardText = Make("Reward", bonusReward.rewardWindow).AddComponent<Text>();
        // The collect command presses this button, which pays the reward and then hides the window
        // itself.
        MakeButton("collect", bonusReward.rewardWindow, () => { bonusReward.CollectMoney(); bonusReward.rewardWindow.SetActive(false); });
        bonusReward.rewardWindow.SetActive(false);
        GameObject rewardShip = Make("Reward ship", prefabs);
        // RewardShip only finds a copy of this prefab that sits directly under the BonusReward
        // object's transform.
        rewardShip.AddComponent<Button>().onClick = bonusReward.OpenRewardWindow;
        // It flies by and is gone when not pressed.
        rewardShip.AddComponent<DestroyOnTime>().time = 10;
        bonusReward.rewardShips = new[] { rewardShip };
        bonusReward.dailyRewardObject = Make("Daily reward", canvas);
        bonusReward.dailyRewardObject.SetActive(false);

        coinShopPanel = Make("Coin shop", canvas);
        CoinShop coinShop = coinShopPanel.AddComponent<CoinShop>();
        // There is one Text per multiplier, in the same order, so pack i in the coinshop listing
        // shows multiplier i's text.
        coinShop.multipliers = new[] { 1, 5, 12 };
        coinShop.coinTexts = coinShop.multipliers.Select((multiplier, i) => Make("Pack " + i, coinShopPanel).AddComponent<Text>()).ToArray();
        coinShopPanel.SetActive(false);
        Make("Ads", scene).AddComponent<UnityAds>();

        scene.SetActive(true);
        // The first frame starts the scene's scripts; the second, the planet that LevelManager made.
        Play(2 * Time.deltaTime);
    }

    /// <summary>
    /// localPosition is set after SetParent, so (x, y, z) is an offset from the parent, wherever
    /// the parent is.
    /// </summary>
    static GameObject Make(string name, GameObject parent, float x = 0, float y = 0, float z = 0)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent.transform);
        gameObject.transform.localPosition = new Vector3(x, y, z);
        return gameObject;
    }

    /// <summary>
    /// A later button with the same command replaces the earlier one in the table.
    /// </summary>
    Button MakeButton(string command, GameObject parent, System.Action onClick)
    {
        Button button = Make(command, parent).AddComponent<Button>();
        button.onClick = onClick;
        buttons[command] = button;
        return button;
    }

    /// <summary>
    /// Status reads the level and price texts made here.
    /// </summary>
    UpgradeObject MakeUpgrade(string name, GameObject parent, System.Action onClick)
    {
        UpgradeObject upgrade = MakeButton("upgrade " + name, parent, onClick).gameObject.AddComponent<UpgradeObject>();
        upgrade.levelText = Make("Level", upgrade.gameObject).AddComponent<Text>();
        upgrade.priceText = Make("Price", upgrade.gameObject).AddComponent<Text>();
        return upgrade;
    }

    GameObject MakeBullet(string name, float speed)
    {
        Bullet bullet = Make(name, prefabs).AddComponent<Bullet>();
        bullet.speed = speed;
        bullet.explosionPrefab = explosion;
        bullet.gameObject.AddComponent<Collider2D>().radius = 0.05f;
        return bullet.gameObject;
    }

    GameObject MakeRocket(string name, bool special, float damageModifier, float destructionRadius, Color color)
    {
        Rocket rocket = Make(name, prefabs).AddComponent<Rocket>();
        rocket.specialRocket = special;
        rocket.damageModifier = damageModifier;
        rocket.destructionRadius = destructionRadius;
        rocket.color = color;
        rocket.explosionPrefab = explosion;
        rocket.gameObject.AddComponent<Collider2D>().radius = 0.15f;
        return rocket.gameObject;
    }

    /// <summary>
    /// The button is made with no click action, and its action is set once the SpecialRocket
    /// exists, since the launch method belongs to that component.
    /// </summary>
    SpecialRocket MakeSpecialRocket(int id, GameObject parent, int levelToUnlock, float reloadTime, GameObject rocketPrefab, bool volley)
    {
        Button button = MakeButton("special " + id, parent, null);
        SpecialRocket special = button.gameObject.AddComponent<SpecialRocket>();
        special.id = id;
        special.levelToUnlock = levelToUnlock;
        special.reloadTime = reloadTime;
        special.rocketPrefab = rocketPrefab;
        special.fillImage = Make("Fill", special.gameObject).AddComponent<Image>();
        button.onClick = volley ? special.LaunchMultipleRockets : special.LaunchRocket;
        return special;
    }

    /// <summary>
    /// The button starts non-interactable. The ships listing calls a ship locked while its button
    /// stays so, unless it is the current ship.
    /// </summary>
    ShipObject MakeShip(int id, ShipShop.ShipUnlockCondition condition, int conditionValue, string lockedText, string bonusString, GameObject bulletPrefab)
    {
        Button button = MakeButton("ship " + id, shipShopPanel, null);
        button.interactable = false;
        button.gameObject.AddComponent<Image>();
        ShipObject ship = button.gameObject.AddComponent<ShipObject>();
        button.onClick = () => ship.OnClick();
        ship.id = id;
        ship.condition = condition;
        ship.conditionValue = conditionValue;
        ship.bonusString = bonusString;
        ship.bulletPrefab = bulletPrefab;
        ship.bonusText = Make("Bonus", ship.gameObject).AddComponent<Text>();
        ship.bonusText.text = lockedText;
        ship.shipImage = Make("Ship image", ship.gameObject).AddComponent<Image>();
        // Status prints the sprite name of the player's Ship image, so naming each sprite "ship N"
        // shows which one it carries.
        ship.shipImage.sprite = new Sprite { name = "ship " + id };
        // A silhouette until unlocked.
        ship.shipImage.color = new Color(0, 0, 0);
        ship.questionMark = Make("Question mark", ship.gameObject);
        return ship;
    }

    /// <summary>
    /// Turns seconds into whole frames at the fixed step, rounding and never fewer than one. At
    /// 1/30 s a frame, wait 1 runs 30 frames, and wait 0.01 gives 0.3, rounds to 0 and still runs
    /// one frame.
    /// </summary>
    public void Play(float seconds)
    {
        int frames = System.Math.Max(1, (int)System.Math.Round(seconds / Time.deltaTime));
        for (int i = 0; i < frames; i++)
        {
            PlayerLoop.RunFrame();
        }
    }

    // A touch held for the given time (one frame at least); onDown runs as it begins.
    void Touch(Vector3 point, bool onButton, float seconds, System.Action onDown)
    {
        Input.mousePosition = point;
        // This also sets the pressed-this-frame flag, so GetMouseButtonDown is true during the
        // first frame that Play runs.
        Input.SetTouch(true);
        // Press passes true and tap and drag pass false, so IsPointerOverGameObject tells the
        // scripts whether this touch is on a button.
        EventSystem.current.pointerOverUI = onButton;
        onDown();
        Play(seconds);
        // The touch is released only after all the frames, so it is held through them, and the
        // next Touch counts as a fresh press.
        Input.SetTouch(false);
        EventSystem.current.pointerOverUI = false;
    }

    /// <summary>
    /// With 0 seconds Play still runs one frame. The touch stays where the last one was, and a null
    /// button (no reward ship) gives a frame with a touch but no click.
    /// </summary>
    void Press(Button button) => Touch(Input.mousePosition, true, 0, () => button?.OnPointerClick());

    /// <summary>
    /// Parsed in the invariant culture, so 0.5 reads the same on any machine. Bad text throws
    /// FormatException, which Main turns into Help.
    /// </summary>
    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    /// <summary>
    /// Null when no active Button is a direct child of the BonusReward object.
    /// </summary>
    Button RewardShip => Object.FindObjectsOfType<Button>().FirstOrDefault(button => button.transform.parent == bonusReward.transform);

    public string Run(string command)
    {
        string[] words = command.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
        // Read before the command runs, so tap tests and clicks the planet that is current at the
        // moment of the touch.
        Planet planet = LevelManager._instance.currentPlanet;
        switch (words.Length > 0 ? words[0] : "")
        {
            case "wait":
                // wait without a number throws IndexOutOfRangeException, which Main answers with
                // Help.
                Play(Number(words[1]));
                break;
            case "tap":
                // The planet's touch handler runs when the touch is on it.
                Vector3 point = words.Length > 2 ? new Vector3(Number(words[1]), Number(words[2]), 0) : Camera.main.WorldToScreenPoint(planet.transform.position);
                // Without coordinates the tap aims at the planet's centre. With the camera at (0,
                // 0, -10) and size 5, a planet at (0, 1) maps to the screen point (540, (1/5 + 1)
                // / 2 × 1920 = 1152).
                Touch(point, false, 0, () =>
                {
                    // A tap off the planet is still a touch for the frame but does not call
                    // OnClick. The test is made before the frame is played.
                    if (planet.GetComponent<Collider2D>().OverlapPoint(Camera.main.ScreenToWorldPoint(point)))
                    {
                        planet.OnClick();
                    }
                });
                break;
            case "drag":
                // The touch begins on the ship and slides to x, where it is held.
                Touch(Camera.main.WorldToScreenPoint(Ship._instance.transform.position), false, Number(words[2]), () =>
                {
                    // One frame is played with the touch on the ship, so the press begins there.
                    // Then the pointer moves to screen pixel column X, keeps its y, and is held
                    // for the remaining seconds.
                    PlayerLoop.RunFrame();
                    Input.mousePosition = new Vector3(Number(words[1]), Input.mousePosition.y, 0);
                });
                break;
            case "upgrade":
            case "special":
            case "ship":
            case "collect":
                // The whole command must match exactly, so "ship 9" or "collect now" gives Help
                // without playing a frame.
                if (!buttons.TryGetValue(string.Join(" ", words), out Button button))
                {
                    return Help;
                }
                Press(button);
                break;
            case "reward":
                // With no reward ship, Press gets null and only a frame is played.
                Press(RewardShip);
                break;
            case "ships":
                Open(shipShopPanel);
                // The chosen ship is ShipShop's current ship. Any other ship whose button is still
                // non-interactable is shown as locked.
                return string.Join("\n", ShipShop._instance.ships.Select(ship => $"ship {ship.id}: {ship.bonusText.text}"
                    + (ship == ShipShop._instance.currentShip ? " (chosen)" : ship.GetComponent<Button>().interactable ? "" : " (locked)")));
            case "coinshop":
                Open(coinShopPanel);
                return string.Join("\n", CoinShop._instance.coinTexts.Select((text, i) => $"pack {i}: {text.text}")) + "\nThe store is not here: nothing can be bought.";
            case "status":
                return Status();
            case "quit":
                // OnApplicationQuit lets OfflineEarning save LAST_TIME, and then every object is
                // gone, so Main runs this only as its last step.
                Application.Quit();
                return "The game has quit; progress is saved.";
            default:
                return Help;
        }
        return View();
    }

    /// <summary>
    /// Switching the panel off first makes SetActive(true) a real change, so the panel and its
    /// active children get OnEnable again even if it was already open. No frame is played before
    /// the texts are read.
    /// </summary>
    static void Open(GameObject panel)
    {
        panel.SetActive(false);
        panel.SetActive(true);
    }

    public string View()
    {
        Planet planet = LevelManager._instance.currentPlanet;
        string popups = string.Join(" ", Object.FindObjectsOfType<Text>().Where(text => text.transform.parent == ClickAnimation._instance.parent).Select(text => text.text));
        // Nulls are dropped, so shown is empty when none of the three is visible, and View then
        // leaves out the whole line.
        string shown = string.Join(", ", new[]
        {
            RewardShip != null ? "a reward ship ('reward')" : null,
            bonusReward.rewardWindow.activeSelf ? $"the reward window, {bonusReward.rewardText.text} coins ('collect')" : null,
            bonusReward.dailyRewardObject.activeSelf ? "the daily reward" : null,
        }.Where(item => item != null));
        return $"level {LevelManager._instance.currentLevel} | planet {planet.currentHp:0.##}/{planet.maxHp:0.##} HP, size {planet.transform.localScale.x:0.00}, craters {planet.GetComponent<D2dDestructible>().Damage} px"
            + $" | coins {CurrencyManager._instance.coinsText.text} | ship at x {Ship._instance.transform.localPosition.x:0.00}"
            + $" | bullets {Object.FindObjectsOfType<Bullet>().Length}, rockets {Object.FindObjectsOfType<Rocket>().Length} | popups: {popups}"
            + (shown == "" ? "" : "\nshown: " + shown);
    }

    public string Status()
    {
        Upgrades upgrades = Upgrades._instance;
        var upgradeObjects = new[] { ("click", upgrades.clickUpgrade), ("damage", upgrades.missileDamageUpgrade), ("rate", upgrades.missileSpawnRateUpgrade), ("offline", upgrades.offlineUpgrade), ("fire", upgrades.shipFireRateUpgrade) };
        return View()
            + "\nupgrades: " + string.Join(", ", upgradeObjects.Select(u => $"{u.Item1} {u.Item2.levelText.text} for {u.Item2.priceText.text}"))
            + $"\nship {ShipShop._instance.currentShip.id} ({Ship._instance.GetComponent<Image>().sprite.name})"
            + "\nspecial rockets: " + string.Join(", ", RocketSpawner._instance.specialRockets.Select(s =>
                $"{s.id} " + (s.gameObject.activeInHierarchy ? $"shown, {s.fillImage.fillAmount * 100:0}% loaded" : $"hidden until level {s.levelToUnlock}")))
            + $"\ncamera size {Camera.main.orthographicSize:0.##} at y {Camera.main.transform.position.y:0.##}";
    }
}

public static class Program
{
    public static void Main(string[] args)
    {
        // Makes the format strings in View and Status always print a point for decimals.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        GameScene game = new GameScene(args.Length > 0 ? args[0] : "game.prefs");
        System.Console.WriteLine(game.View());
        string line;
        // Stops at the end of input or at a quit line, even with spaces around it. Both ways reach
        // the single Run("quit") below.
        while ((line = System.Console.ReadLine()) != null && line.Trim() != "quit")
        {
            try
            {
                System.Console.WriteLine(game.Run(line));
            }
            catch (System.Exception e) when (e is System.FormatException || e is System.IndexOutOfRangeException)
            {
                System.Console.WriteLine(GameScene.Help);
            }
        }
        System.Console.WriteLine(game.Run("quit"));
    }
}
