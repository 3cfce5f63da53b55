// The start's scene: it plays the Unity player's part and no more. Build lays out what the saved scene holds (objects,
// components, inspector values and wiring, prefabs kept inactive) and wakes it; Run turns one typed command into
// frames, touches, collisions and button clicks.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using Object = UnityEngine.Object;

/// <summary>
/// Build fills these fields so that Run and Status can reach the scene's main objects afterwards.
/// </summary>
public class GameScene
{
    /// <summary>
    /// Run prints this for an unknown command or for a command given too few numbers.
    /// </summary>
    public const string Usage = "usage: start | wait SECONDS | right | left | up | meteor | flower | pause | resume | onemore | end"
        + " | gun | gunleft | gunright | gunup | buy INDEX | restore | score N | achieve GROUP VALUE | achievements | leaderboard";

    public DataManager dataMgr;
    public UIManager uiMgr;
    public GameManager gameMgr;
    public IapManager iapMgr;
    public SocialPlatformManager socialMgr;
    public Camera mainCamera;
    public BlurOptimized blur;
    public Transform background;
    public EarthObject earth;
    public PlayerController player;
    public PlayerTrigger playerTrigger;
    public GameObject plusScoreText;
    public StoneLauncher stoneLauncher;
    public MachineGunController gun;
    public MeteorObject prMeteor;
    public FlowerObject prFlower;
    public Text moneyText;
    public Text messageText;
    public Transform planet;
    public SpriteRenderer animatedSprite;
    public Image animatedImage;

    public static GameScene Build(int characterId)
    {
        // Reset runs before any object is made, and layer 8 gets the name that the meteor prefab
        // and BulletObject look up with LayerMask.NameToLayer.
        Host.Reset();
        Host.layerNames[8] = "Meteor";

        var scene = new GameScene();
        // These two frames are shared by the UI image animator and the decoration's sprite
        // animator.
        var frames = new List<Sprite> { Resources.Load<Sprite>("Sprite/Character/1_0"), Resources.Load<Sprite>("Sprite/Character/1_1") };

        // Managers
        var data = Make("DataManager");
        scene.dataMgr = data.AddComponent<DataManager>();

        var audio = Make("AudioManager");
        audio.AddComponent<AudioSource>();
        audio.AddComponent<AudioManager>();

        var ui = Make("UIManager");
        scene.uiMgr = ui.AddComponent<UIManager>();
        // Children made under ui keep their own active flag on and wake with their root.
        scene.moneyText = Make("MoneyText", ui.transform).AddComponent<Text>();
        scene.moneyText.text = "0";
        scene.messageText = Make("ActMessageText", ui.transform).AddComponent<Text>();
        // The names must match UIManager's private fields exactly, or GetField gives null and Set
        // throws.
        Set(scene.uiMgr, "moneyText", scene.moneyText);
        Set(scene.uiMgr, "actMessageText", scene.messageText);
        scene.plusScoreText = Make("PlusScoreText", ui.transform);
        scene.plusScoreText.AddComponent<Text>().text = "+1";
        // The text starts hidden, and Status reports whether something has shown it.
        scene.plusScoreText.SetActive(false);
        var animatedImage = Make("AnimatedImage", ui.transform);
        scene.animatedImage = animatedImage.AddComponent<Image>();
        var uiAnimator = animatedImage.AddComponent<UIAnimator>();
        uiAnimator.uiImage = scene.animatedImage;
        uiAnimator.uiSpriteList = frames;
        uiAnimator.aniFrameRate = 0.5f;

        scene.gameMgr = Make("GameManager").AddComponent<GameManager>();

        var iap = scene.iapMgr = Make("IapManager").AddComponent<IapManager>();
        iap.android = new[]
        {
            Product("coin_1000", ProductType.Consumable, () => iap.OnMoneyPurchaseSuccess(1000)),
            Product("character_20", ProductType.NonConsumable, () => iap.OnCharacterPurchaseSuccess("20")),
            Product("character_31", ProductType.NonConsumable, () => iap.OnCharacterPurchaseSuccess("31")),
        };
        // Both platforms share one array, so a change to either list shows in both.
        iap.ios = iap.android;
        iap.OnPurchaseFail = new UnityEvent();
        iap.OnPurchaseFail.AddListener(() => Console.WriteLine("[shop] purchase failed"));
        iap.onCharacterPurchaseSucceed = () => Console.WriteLine("[shop] character purchase succeeded");
        iap.onCompleteRestore = () => Console.WriteLine("[shop] restore complete");

        var social = scene.socialMgr = Make("SocialPlatformManager").AddComponent<SocialPlatformManager>();
        // Group 1 holds three score thresholds and group 2 one flower threshold, and "achieve
        // GROUP VALUE" passes those two numbers on.
        social.android = new[]
        {
            Achievement("achievement_score_10", 10, 1),
            Achievement("achievement_score_50", 50, 1),
            Achievement("achievement_score_100", 100, 1),
            Achievement("achievement_flower_10", 10, 2),
        };
        social.ios = social.android;
        social.androidLeaderBoardId = social.iosLeaderBoardId = "leaderboard_best_score";

        // The managers wake first, in this order, and only after their inspector values are set,
        // so their Awake code finds those values.
        foreach (var manager in new[] { data, audio, ui, scene.gameMgr.gameObject, iap.gameObject, social.gameObject })
        {
            manager.SetActive(true);
        }
        // This is set after DataManager has woken, and the int widens to the long property.
        scene.dataMgr.CurCharacterID = characterId;

        // The earth in the background
        scene.background = Make("Background").transform;
        var earth = Make("Earth", scene.background);
        earth.transform.localScale = new Vector3(4f, 4f, 4f);
        earth.AddComponent<SphereCollider>();
        scene.earth = earth.AddComponent<EarthObject>();

        var camera = Make("Main Camera");
        // The MainCamera tag is what Camera.main looks for.
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0f, 0f, -10f);
        scene.mainCamera = camera.AddComponent<Camera>();
        scene.blur = camera.AddComponent<BlurOptimized>();
        // Blur starts off, and Status prints its enabled flag.
        scene.blur.enabled = false;
        var cameraController = camera.AddComponent<CameraController>();
        cameraController.gameMgr = scene.gameMgr;
        cameraController.uiMgr = scene.uiMgr;
        cameraController.earthObject = earth;

        // Prefabs
        var meteor = Make("Meteor");
        // Meteor, Flower, Bullet and Stone stay inactive roots for the whole run and act as
        // prefabs, so only their copies are ever switched on. The layer lets BulletObject tell
        // meteors apart.
        meteor.layer = LayerMask.NameToLayer("Meteor");
        meteor.AddComponent<SphereCollider>().isTrigger = true;
        scene.prMeteor = meteor.AddComponent<MeteorObject>();

        var flower = Make("Flower");
        flower.tag = "Flower";
        flower.AddComponent<SphereCollider>().isTrigger = true;
        scene.prFlower = flower.AddComponent<FlowerObject>();

        var bullet = Make("Bullet");
        bullet.AddComponent<SphereCollider>().isTrigger = true;
        var prBullet = bullet.AddComponent<BulletObject>();

        var stone = Make("Stone");
        stone.AddComponent<SphereCollider>().isTrigger = true;
        // Stone uses the same BulletObject component as Bullet, so stones fly, expire and hit
        // meteors the same way.
        var prStone = stone.AddComponent<BulletObject>();

        // The player on top of the earth
        var itemCreator = Make("ItemCreator").AddComponent<ItemCreator>();
        var missileLauncher = Make("MissileLauncher").AddComponent<MissileLauncher>();

        var playerObject = Make("Player");
        // This puts the player two units above the origin, where the earth sits.
        playerObject.transform.position = new Vector3(0f, 2f, 0f);
        var spriteRenderer = playerObject.AddComponent<SpriteRenderer>();
        var playerRigidbody = playerObject.AddComponent<Rigidbody>();
        playerObject.AddComponent<PlayerAnimaionController>().playerSpriteRenderer = spriteRenderer;
        playerObject.AddComponent<PlayerGhostEffect>();
        var player = scene.player = playerObject.AddComponent<PlayerController>();
        player.playerRigidbody = playerRigidbody;
        player.plusScoreText = scene.plusScoreText;
        player.gameMgr = scene.gameMgr;
        player.uiMgr = scene.uiMgr;
        player.itemCreator = itemCreator;
        player.earthObject = scene.earth;
        player.backgroundTransform = scene.background;
        player.missileLauncher = missileLauncher;
        // GameStart switches this object on, and Build also wakes it at the end.
        Set(scene.gameMgr, "playerObject", playerObject);

        var trigger = Make("PlayerTrigger", playerObject.transform);
        scene.playerTrigger = trigger.AddComponent<PlayerTrigger>();
        scene.playerTrigger.gameMgr = scene.gameMgr;
        scene.playerTrigger.uiMgr = scene.uiMgr;
        var shieldSprite = Make("ShieldSprite", trigger.transform);
        shieldSprite.AddComponent<SpriteRenderer>();
        shieldSprite.SetActive(false);
        var shieldEffect = Make("ShieldEffect", trigger.transform);
        shieldEffect.SetActive(false);
        // These private serialized fields of PlayerTrigger are filled by reflection, as the
        // inspector would fill them.
        Set(scene.playerTrigger, "playerTransform", playerObject.transform);
        Set(scene.playerTrigger, "shieldSprite", shieldSprite);
        Set(scene.playerTrigger, "shieldEffect", shieldEffect.AddComponent<ParticleSystem>());

        var launcher = Make("StoneLauncher", playerObject.transform);
        launcher.transform.localPosition = new Vector3(0f, 0.5f, 0f);
        // The launcher is switched off and Build never wakes it, so StoneLauncher's Awake and its
        // throwing coroutine start only when something switches it on.
        launcher.SetActive(false);
        player.stoneLauncher = scene.stoneLauncher = launcher.AddComponent<StoneLauncher>();
        // The Stone prefab stays inactive, and StoneLauncher instantiates and activates copies of
        // it.
        Set(scene.stoneLauncher, "prStone", prStone);

        // The machine gun, off until its item is picked
        var gun = Make("MachineGun");
        // Build leaves the gun root off, and the gun command switches it on.
        scene.gun = gun.AddComponent<MachineGunController>();
        Set(scene.gun, "prBulletObject", prBullet);
        Set(scene.gun, "uiMgr", scene.uiMgr);
        var tween = gun.AddComponent<DOTweenAnimation>();
        tween.endValueV3 = new Vector3(0f, 0.5f, 0f);
        tween.onComplete.AddListener(scene.gun.OnCompleteAnimation);

        // Decorations
        var planet = Make("Planet");
        var planetRotate = planet.AddComponent<PlanetRotate>();
        planetRotate.ownTransform = scene.planet = planet.transform;
        planetRotate.speed = 30f;

        var decoration = Make("Decoration");
        scene.animatedSprite = decoration.AddComponent<SpriteRenderer>();
        var spriteAnimator = decoration.AddComponent<SpriteAnimator>();
        spriteAnimator.spriteRenderer = scene.animatedSprite;
        spriteAnimator.spriteList = frames;
        spriteAnimator.aniFrameRate = 0.5f;

        // The remaining roots wake together only now, after every field and reference is wired, so
        // Awake and OnEnable find them set. The prefabs, the gun and the stone launcher are left
        // out.
        foreach (var go in new[] { itemCreator.gameObject, missileLauncher.gameObject, scene.background.gameObject, camera, playerObject, planet, decoration })
        {
            go.SetActive(true);
        }
        // One Host.Step, the same call each waited frame uses, runs before the scene is returned.
        Host.Step();
        return scene;
    }

    // An object of the saved scene: a root is laid out switched off and woken with the scene.
    private static GameObject Make(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        // A root starts off so that none of its components wake while Build is still wiring them.
        if (parent == null)
        {
            go.SetActive(false);
        }
        else
        {
            // Passing false keeps the local transform as it is, so a child starts at its parent's
            // position until a localPosition, such as the launcher's, offsets it.
            go.transform.SetParent(parent, false);
        }
        return go;
    }

    // An inspector value of a [SerializeField] private field.
    private static void Set(object target, string field, object value)
    {
        // Only instance fields declared non-public on the target's own runtime type are found, and
        // a wrong name makes GetField return null so the call throws NullReferenceException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    private static IapManager.IapItem Product(string id, ProductType type, UnityAction onSuccess)
    {
        // Each item gets a fresh UnityEvent carrying its one success action.
        var item = new IapManager.IapItem { id = id, productType = type, OnPurchaseSuccess = new UnityEvent() };
        item.OnPurchaseSuccess.AddListener(onSuccess);
        return item;
    }

    private static SocialPlatformManager.Acheivement Achievement(string id, int value, int group)
    {
        return new SocialPlatformManager.Acheivement { platformAcheivementId = id, acheivementValue = value, groupId = group };
    }

    public void Run(string line)
    {
        // Words are split on spaces only, with empty ones dropped, so "wait  2" works while tabs
        // stay inside words.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var numbers = new List<float>();
        // Every word that parses as a number counts, in order, including the first word. So "wait
        // x 2" still waits 2 seconds, while "5" alone is treated as a command named 5 and gets
        // Usage.
        foreach (var word in words)
        {
            if (float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out var number))
            {
                numbers.Add(number);
            }
        }
        // Cases match on the command word and on how many numbers came with it. A guard such as >
        // 0 ensures numbers[0] exists before it is read, and a command short of numbers, an
        // unknown word or an empty line falls through to Usage. Words are matched
        // case-sensitively.
        switch ((words.Length > 0 ? words[0] : "", numbers.Count))
        {
            case ("start", _): gameMgr.GameStart(); break;
            case ("wait", > 0):
                // The wait runs sixty steps per second, rounded: "wait 1.5" gives 90 steps, "wait
                // 0.005" rounds 0.3 down to none, and a negative time gives none.
                for (var i = 0; i < Math.Round(numbers[0] * 60); i++)
                {
                    Host.Step();
                }
                break;
            // This touches at three quarters of the screen width, and left touches at one quarter.
            case ("right", _): Host.TouchDown(Screen.width * 0.75f); break;
            case ("left", _): Host.TouchDown(Screen.width * 0.25f); break;
            case ("up", _): Host.TouchUp(); break;
            // If the trigger object has no SphereCollider, the meteor copy is still made but no
            // collision is sent.
            case ("meteor", _): Collide(playerTrigger.GetComponent<SphereCollider>(), prMeteor); break;
            case ("flower", _): Collide(player.boxCollider, prFlower); break;
            case ("pause", _): uiMgr.OnPauseButton(); break;
            case ("resume", _): uiMgr.OnResumeButton(); break;
            case ("onemore", _): uiMgr.OnOneMoreButton(); break;
            case ("end", _): uiMgr.OnEndGameButton(); break;
            case ("gun", _): gun.gameObject.SetActive(true); break;
            case ("gunleft", _): gun.OnLeftButtonDown(); break;
            case ("gunright", _): gun.OnRightButtonDown(); break;
            case ("gunup", _):
                gun.OnLeftButtonUp();
                gun.OnRightButtonUp();
                break;
            // The number is truncated to an int, so "buy 1.9" buys index 1.
            case ("buy", > 0): iapMgr.buy((int)numbers[0]); break;
            case ("restore", _): iapMgr.RestorePurchases(); break;
            case ("score", > 0): socialMgr.ReportLeaderBoardScore((long)numbers[0]); break;
            // For example, "achieve 1 50" sends group 1 and value 50, in that order.
            case ("achieve", > 1): socialMgr.checkIfLowerThanCurrentAcheivementValueThenReport((int)numbers[0], (int)numbers[1]); break;
            case ("achievements", _): socialMgr.ShowAchivements(); break;
            case ("leaderboard", _): socialMgr.ShowLeaderBoard(); break;
            default: Console.WriteLine(Usage); break;
        }
    }

    // An object from the prefab runs into the player: its collider enters the player's.
    private void Collide(Collider playerCollider, Component prefab)
    {
        // Each call leaves a new active copy of the prefab in the scene at the player's position.
        var obj = Object.Instantiate(prefab.gameObject);
        obj.transform.position = player.transform.position;
        obj.SetActive(true);
        if (playerCollider != null)
        {
            Host.Collide(playerCollider, obj.GetComponent<Collider>());
        }
    }

    public string Status()
    {
        // Invariant culture keeps "." as the decimal separator whatever the machine's locale, so a
        // fixed time of 1.5 prints "t=1.50".
        return string.Format(CultureInfo.InvariantCulture,
            "t={0:F2} turn={1:F1} dash={2} meteorSpeed={3:F1} gameOver={4} shield={5} blur={6} camera={7:F1}/{8:F1} player={9} earth={10:F1}"
            + " plusScore={11} money={12} message=\"{13}\"",
            Time.fixedTime, background.eulerAngles.z, player.dash, gameMgr.meteorSpeed, gameMgr.IsGameOver, player.IsShieldOn, blur.enabled,
            mainCamera.transform.localEulerAngles.z, mainCamera.orthographicSize, player.gameObject.activeSelf, earth.transform.localEulerAngles.z,
            plusScoreText.activeSelf, moneyText.text, messageText.text);
    }
}
