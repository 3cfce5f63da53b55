/*
 * xUnit tests that build the game scene with GameScene.Build, pick a platform through
 * Application.platform, and drive it with text commands passed to scene.Run, where "wait N" lets N
 * seconds pass. They then assert on player, background, camera, blur, gun, shop, social and Util
 * state. Each test gets its own ObscuredPrefs file and captures Console output so that logged
 * lines can be asserted. Test parallelization is turned off because these tests change
 * process-wide statics such as Console.Out, ObscuredPrefs.path, Application.platform and
 * Host.Objects, and parallel runs would interfere.
 */
using System;
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test builds the scene as the example does and drives it with the example's commands.
public class GameTests : IDisposable
{
    /// <summary>
    /// Collects everything written to Console during one test, and assertions search its text for
    /// lines such as "[sound] Die" or "[shop] purchase failed".
    /// </summary>
    private readonly StringWriter output = new StringWriter();
    /// <summary>
    /// Holds the Console writer from before the test so Dispose can put it back.
    /// </summary>
    private readonly TextWriter console = Console.Out;

    /// <summary>
    /// xUnit makes a new instance for every test, so each test starts with a new prefs file and an
    /// empty capture.
    /// </summary>
    public GameTests()
    {
        // GetTempFileName creates an empty file and returns its path, so data saved in one test
        // cannot be read by the next.
        ObscuredPrefs.path = Path.GetTempFileName();
        Console.SetOut(output);
    }

    /// <summary>
    /// Runs after each test and undoes both changes made by the constructor.
    /// </summary>
    public void Dispose()
    {
        Console.SetOut(console);
        File.Delete(ObscuredPrefs.path);
    }

    /// <summary>
    /// Sets the platform after Build and before "start", then lets 2 seconds pass. The defaults are
    /// character 1 on Android.
    /// </summary>
    private static GameScene Started(int characterId = 1, RuntimePlatform platform = RuntimePlatform.Android)
    {
        var scene = GameScene.Build(characterId);
        Application.platform = platform;
        Play(scene, "start", "wait 2");
        return scene;
    }

    /// <summary>
    /// Runs the commands one after another in the given order.
    /// </summary>
    private static void Play(GameScene scene, params string[] commands)
    {
        foreach (var command in commands)
        {
            scene.Run(command);
        }
    }

    /// <summary>
    /// Inactive objects such as pooled or hidden ones are not counted, because only objects active
    /// in the hierarchy match.
    /// </summary>
    private static int Count(string name) => Host.Objects.Count(go => go.name == name && go.activeInHierarchy);

    // Running
    [Theory]
    [InlineData(1, 60f)]
    [InlineData(2, 48f)]
    public void HoldingRightTurnsTheBackgroundByTheCharactersSpeedAndReleaseStops(int characterId, float turn)
    {
        // Worked case: character 1 holds right for 1 s and the background reaches 60°. Holding
        // left for 0.5 s then takes half of that back, leaving 30°. Character 2 runs at 48 per
        // second.
        var scene = Started(characterId);
        Play(scene, "right", "wait 1", "up", "wait 1");
        Assert.Equal(turn, scene.background.eulerAngles.z, 0.5f);
        Play(scene, "left", "wait 0.5", "up");
        Assert.Equal(turn / 2, scene.background.eulerAngles.z, 0.5f);
    }

    [Fact]
    public void AQuickReTapDashesAndSlowsMeteorsUntilReleased()
    {
        var scene = Started();
        // "right", "up", "right" with no wait in between is the quick re-tap. A dashing 1 s turns
        // the background 108°, which is 1.8 times the normal 60°, and meteorSpeed stays at 0.8
        // until the finger is lifted.
        Play(scene, "right", "up", "right", "wait 1");
        Assert.True(scene.player.dash);
        Assert.Equal(0.8f, scene.gameMgr.meteorSpeed);
        Assert.Equal(108f, scene.background.eulerAngles.z, 1f);
        Play(scene, "up");
        Assert.False(scene.player.dash);
        Assert.Equal(1.0f, scene.gameMgr.meteorSpeed);
    }

    [Fact]
    public void TheEditorRunsWithTheMouseButtons()
    {
        // On the editor platform mouse button 1 acts as right and button 0 as left. Holding left
        // for 0.5 s undoes half of the 61°.
        var scene = Started(platform: RuntimePlatform.OSXEditor);
        Host.MouseDown(1);
        Play(scene, "wait 1");
        Host.MouseUp(1);
        Assert.Equal(61f, scene.background.eulerAngles.z, 0.5f);
        Host.MouseDown(0);
        Play(scene, "wait 0.5");
        Host.MouseUp(0);
        Assert.Equal(30.5f, scene.background.eulerAngles.z, 0.5f);
    }

    // Running animation
    [Fact]
    public void RunningSwapsTheSpriteFrames()
    {
        var scene = Started();
        var renderer = scene.player.GetComponent<SpriteRenderer>();
        // While running, the sprite swaps between "1_0" and "1_1" every 0.2 s.
        Assert.Equal("1_0", renderer.sprite.name);
        Play(scene, "right", "wait 0.2");
        Assert.Equal("1_1", renderer.sprite.name);
        Play(scene, "wait 0.2");
        Assert.Equal("1_0", renderer.sprite.name);
    }

    [Fact]
    public void AShieldedPlayerBlinksBetweenShieldAndPlainSprites()
    {
        // Frames are stepped one at a time for 90 steps, and each sprite shown is recorded. Both
        // the shield frame and the plain frame must appear at least once.
        var scene = Started(20);
        var renderer = scene.player.GetComponent<SpriteRenderer>();
        var seen = new System.Collections.Generic.HashSet<Sprite>();
        for (var frame = 0; frame < 90; frame++)
        {
            Host.Step();
            seen.Add(renderer.sprite);
        }
        Assert.Contains(Resources.Load<Sprite>("Sprite/Character/Shield/20_0"), seen);
        Assert.Contains(Resources.Load<Sprite>("Sprite/Character/20_0"), seen);
    }

    // A meteor hits the player
    [Fact]
    public void AMeteorEndsTheGameAndBlursTheCameraASecondLater()
    {
        // Right after the hit the game is over and the trigger collider is off. The blur is still
        // off at 0.9 s and on by 1.1 s, so it switches on between those two times.
        var scene = Started();
        Play(scene, "meteor");
        Assert.True(scene.gameMgr.IsGameOver);
        Assert.Contains("[sound] Die", output.ToString());
        Assert.False(scene.playerTrigger.GetComponent<SphereCollider>().enabled);
        Play(scene, "wait 0.9");
        Assert.False(scene.blur.enabled);
        Assert.NotEqual(0f, scene.player.transform.localEulerAngles.z);
        Assert.Equal(0, Count("PlayerGhost"));
        Play(scene, "wait 0.2");
        Assert.True(scene.blur.enabled);
    }

    [Fact]
    public void NoBlurWhenOneMoreIsOn()
    {
        var scene = Started();
        // The flag is set before the hit, so the 1.5 s wait passes with no blur.
        scene.gameMgr.isOneMore = true;
        Play(scene, "meteor", "wait 1.5");
        Assert.False(scene.blur.enabled);
    }

    // Shield and safe mode
    [Theory]
    [InlineData(20, false, false)]
    [InlineData(1, true, false)]
    [InlineData(1, false, true)]
    public void AMeteorIntoTheShieldOrSafeModeLeavesThePlayerAlive(int characterId, bool safeMode, bool gameOver)
    {
        // There are three cases. Character 20's shield absorbs the hit and deactivates the meteor.
        // Safe mode keeps character 1 alive but leaves the meteor active. With neither, the game
        // ends. IsShieldOn is false afterwards in every case.
        var scene = Started(characterId);
        scene.gameMgr.isSafeMode = safeMode;
        Play(scene, "meteor");
        Assert.Equal(gameOver, scene.gameMgr.IsGameOver);
        Assert.False(scene.player.IsShieldOn);
        // Last takes the latest object with that name in Host.Objects.
        var meteor = Host.Objects.Last(go => go.name == "Meteor(Clone)");
        Assert.Equal(characterId != 20, meteor.activeSelf);
    }

    // One more
    [Fact]
    public void OneMorePutsThePlayerBackOnTheEarthAndRunning()
    {
        var scene = Started();
        // The background stands at 30° before the hit. One more is used 3 s after the hit, and
        // then 1.1 s passes before the checks.
        Play(scene, "right", "wait 0.5", "up", "meteor", "wait 3", "onemore", "wait 1.1");
        // The positions are compared as formatted strings, so only differences that show at
        // Vector3's rounding fail.
        Assert.Equal(new Vector3(0f, 2f, 0f).ToString(), scene.player.transform.position.ToString());
        Assert.True(scene.player.playerRigidbody.useGravity);
        Assert.True(scene.playerTrigger.GetComponent<SphereCollider>().enabled);
        Assert.True(Count("PlayerGhost") > 0);
        Play(scene, "wait 0.5", "right", "wait 0.5", "up");
        // The background rotation survives one more: 30° from before the hit plus 0.5 s × 60 gives
        // 60°.
        Assert.Equal(60f, scene.background.eulerAngles.z, 1f);
    }

    // Pause and resume
    [Fact]
    public void PauseBlursAndIgnoresTouchesUntilResumed()
    {
        var scene = Started();
        // Pausing in the middle of a dash turns the blur on and clears the dash.
        Play(scene, "right", "up", "right", "pause");
        Assert.True(scene.blur.enabled);
        Assert.False(scene.player.dash);
        var turn = scene.background.eulerAngles.z;
        Play(scene, "wait 1", "up", "right", "wait 1", "up");
        // Touches while paused must not move the background at all, so the value is compared
        // exactly.
        Assert.Equal(turn, scene.background.eulerAngles.z);
        Play(scene, "resume", "right", "wait 1", "up");
        Assert.False(scene.blur.enabled);
        // After resume, 1 s of right adds more than 50°, against the normal 60 per second.
        Assert.True(scene.background.eulerAngles.z > turn + 50f);
    }

    // End game
    [Fact]
    public void EndGameTurnsTheCameraSlowlyWithoutBlur()
    {
        var scene = Started();
        Play(scene, "meteor", "wait 1.5", "end", "wait 2");
        Assert.False(scene.blur.enabled);
        // Two seconds after "end" the camera sits at about 2° around z and no blur is shown.
        Assert.Equal(2f, scene.mainCamera.transform.localEulerAngles.z, 0.1f);
    }

    // Flower
    [Fact]
    public void AFlowerShowsThePlusScoreAndIsPicked()
    {
        var scene = Started();
        Play(scene, "flower");
        Assert.True(scene.plusScoreText.activeSelf);
        Assert.False(Host.Objects.Last(go => go.name == "Flower(Clone)").activeSelf);
    }

    // Character abilities
    [Fact]
    public void DoubleCoinGetsTwoCoins()
    {
        // Two separate scenes are started within one test, one for character 30 and one for
        // character 1.
        Assert.Equal(2, Started(30).player.getCoin);
        Assert.Equal(1, Started(1).player.getCoin);
    }

    [Fact]
    public void ThrowStoneThrowsStonesAwayFromTheEarth()
    {
        // Character 31 uses the stone launcher, and its missile launcher stays inactive. A stone
        // already exists after start and rises more than 4 units in 0.5 s.
        var scene = Started(31);
        Assert.Equal("31_0", scene.player.GetComponent<SpriteRenderer>().sprite.name);
        Assert.True(scene.stoneLauncher.gameObject.activeInHierarchy);
        Assert.False(scene.player.missileLauncher.gameObject.activeSelf);
        var stone = Host.Objects.Last(go => go.name == "Stone(Clone)");
        var height = stone.transform.position.y;
        Play(scene, "wait 0.5");
        Assert.True(stone.transform.position.y > height + 4f);
    }

    [Fact]
    public void BigHasABiggerTrigger()
    {
        var scene = Started(15);
        // Character 15's trigger is scaled 15 times, against 1 for character 1.
        Assert.Equal(15f, scene.playerTrigger.transform.localScale.x);
        Assert.Equal(1f, Started(1).playerTrigger.transform.localScale.x);
    }

    // Machine gun
    [Fact]
    public void TheMachineGunZoomsOutTurnsTheEarthShootsAndRestores()
    {
        // At 0.5 s the gun sits under the earth and safe mode is on. By 5.5 s the player is hidden
        // and the camera has zoomed out past an orthographic size of 24.
        var scene = Started();
        Play(scene, "gun", "wait 0.5");
        Assert.Same(scene.earth.transform, scene.gun.transform.GetComponentInParent<EarthObject>().transform);
        Assert.True(scene.gameMgr.isSafeMode);
        Play(scene, "wait 5");
        Assert.False(scene.player.gameObject.activeSelf);
        Assert.True(scene.mainCamera.orthographicSize > 24f);
        Play(scene, "gunleft", "wait 0.5", "gunup");
        Assert.Equal(150f, scene.earth.transform.localEulerAngles.z, 1f);
        // The pool holds 100 bullets in total, split between the ready queue and the in-flight
        // list.
        Assert.Equal(100, scene.gun.bulletQueue.Count + scene.gun.bulletList.Count);
        Assert.True(Count("Bullet(Clone)") > 5);
        // About 31 s after "gun", everything is restored: the player is back, the gun is off, safe
        // mode is off, the size is 5 and the earth is at 0°.
        Play(scene, "wait 25");
        Assert.True(scene.player.gameObject.activeSelf);
        Assert.False(scene.gun.gameObject.activeSelf);
        Assert.False(scene.gameMgr.isSafeMode);
        Assert.Equal(5f, scene.mainCamera.orthographicSize, 0.1f);
        Assert.Equal(0f, scene.earth.transform.localEulerAngles.z);
        Play(scene, "gun", "wait 1");
        // A second use of the gun must start again from its starting height of 2.5.
        Assert.Equal(2.5f, scene.gun.transform.position.y, 0.1f);
    }

    [Fact]
    public void BulletsDeactivateMeteorsAndGoBackToThePool()
    {
        var scene = Started();
        Play(scene, "gun", "wait 5.5");
        var bullet = scene.gun.bulletList[0];
        var meteor = UnityEngine.Object.Instantiate(scene.prMeteor);
        meteor.gameObject.SetActive(true);
        // The hit deactivates the meteor and moves the bullet from the in-flight list back to the
        // queue.
        Host.Collide(bullet.GetComponent<Collider>(), meteor.GetComponent<Collider>());
        Assert.False(meteor.gameObject.activeSelf);
        Assert.DoesNotContain(bullet, scene.gun.bulletList);
        Assert.Contains(bullet, scene.gun.bulletQueue);
        // With the queue empty no bullet is ready, so within 0.2 s the message shows "RELOAD .. ",
        // and it is cleared after 4 more seconds.
        scene.gun.bulletQueue.Clear();
        Play(scene, "wait 0.2");
        Assert.Equal("RELOAD .. ", scene.messageText.text);
        Play(scene, "wait 4");
        Assert.Equal("", scene.messageText.text);
    }

    // Buying
    [Fact]
    public void TheUnpaidStoreAnswersWithPurchaseFail()
    {
        var scene = Started();
        // Buying through the store command fails, and no money is added.
        Play(scene, "buy 0");
        Assert.Contains("[shop] purchase failed", output.ToString());
        Assert.Equal(0, scene.dataMgr.Money);
        // A second IapManager is added. After one step, Instance is still the scene's manager and
        // the new object is gone from Host.Objects.
        var again = new GameObject("IapManager").AddComponent<IapManager>();
        Host.Step();
        Assert.Same(scene.iapMgr, IapManager.Instance);
        Assert.DoesNotContain(again.gameObject, Host.Objects);
    }

    /// <summary>
    /// Calls ProcessPurchase directly with a consumable product, so the store's own purchase step
    /// is not used.
    /// </summary>
    private static void Paid(GameScene scene, string productId)
    {
        scene.iapMgr.ProcessPurchase(new PurchaseEventArgs(new Product(new ProductDefinition(productId, ProductType.Consumable))));
    }

    [Fact]
    public void APaidPurchaseAddsMoneyAndShowsIt()
    {
        var scene = Started();
        Paid(scene, "coin_1000");
        Paid(scene, "coin_1000");
        // Two purchases of 1000 add up to 2000 in both the data and the text.
        Assert.Equal(2000, scene.dataMgr.Money);
        Assert.Equal("2000", scene.moneyText.text);
    }

    [Fact]
    public void APaidCharacterIsUnlockedAndSavedOnce()
    {
        var scene = Started();
        Paid(scene, "character_20");
        Paid(scene, "character_20");
        Assert.Equal(new[] { 20 }, scene.dataMgr.characterList);
        // The character is listed once, but the success line is logged for both purchases. The
        // Split count minus one gives the number of times the line appears.
        Assert.Equal(2, output.ToString().Split("character purchase succeeded").Length - 1);
        // A second Build in the same test reads the saved list back from the same prefs file.
        Assert.Equal(new[] { 20 }, GameScene.Build(1).dataMgr.characterList);
    }

    [Fact]
    public void AnIdTheShopDoesNotSellFails()
    {
        var scene = Started();
        Paid(scene, "character_99");
        Assert.Contains("[shop] purchase failed", output.ToString());
        // An unknown product id logs a failure and unlocks nothing.
        Assert.Empty(scene.dataMgr.characterList);
    }

    // Restoring purchases
    [Theory]
    [InlineData(RuntimePlatform.Android, "Not supported on this platform")]
    [InlineData(RuntimePlatform.IPhonePlayer, "RestorePurchases continuing: True")]
    public void RestoreAsksTheStoreOnlyOnIosAndCompletes(RuntimePlatform platform, string said)
    {
        // Android reports that restoring is not supported, while iOS asks the store. Both then log
        // that the restore is complete.
        var scene = Started(platform: platform);
        Play(scene, "restore");
        Assert.Contains(said, output.ToString());
        Assert.Contains("[shop] restore complete", output.ToString());
    }

    // Play Games
    [Fact]
    public void PlayGamesSignsInAndKeepsScoresAndReachedAchievements()
    {
        var scene = Started();
        Assert.True(Social.localUser.authenticated);
        // Posting 120 must leave exactly the 10 and 50 achievements recorded, and the leaderboard
        // output must show "best 120".
        Play(scene, "score 120", "achieve 1 50", "leaderboard");
        Assert.Equal(120, PlayGamesPlatform.Instance.scores["leaderboard_best_score"]);
        Assert.Equal(new[] { "achievement_score_10", "achievement_score_50" }, PlayGamesPlatform.Instance.achievements.Keys.OrderBy(k => k));
        Assert.Contains("best 120", output.ToString());
        // A second manager is added, and as with IapManager the first instance is kept and the
        // duplicate's object is removed.
        var again = new GameObject("SocialPlatformManager").AddComponent<SocialPlatformManager>();
        Host.Step();
        Assert.Same(scene.socialMgr, SocialPlatformManager.Instance);
        Assert.DoesNotContain(again.gameObject, Host.Objects);
    }

    [Theory]
    [InlineData("achievements")]
    [InlineData("leaderboard")]
    public void ShowingWhileSignedOutSignsInFirst(string command)
    {
        var scene = Started();
        PlayGamesPlatform.Instance.SignOut();
        // Only output written after this point is compared, so the single expected line is the
        // sign-in message.
        var before = output.ToString().Length;
        Play(scene, command);
        Assert.True(Social.localUser.authenticated);
        Assert.Equal("**** Handle Authenticated SuccessTrue", output.ToString().Substring(before).Trim());
    }

    // Util lookups
    [Fact]
    public void UtilLooksUpDialogsCharactersAndLadders()
    {
        Assert.Equal("I am from mars.", Util.GetDialogInfo(3).Text);
        // An unknown id gives an info whose fields are null, not a null info. A missing ladder
        // gives -1, and a missing route gives an empty array.
        Assert.Null(Util.GetDialogInfo(9).Text);
        Assert.Equal("THROW STONE", Util.GetCharacterInfo(31).Type);
        Assert.Null(Util.GetCharacterInfo(0).Type);
        Assert.Equal(3, Util.GetLadderDestination(2, 1));
        Assert.Equal(-1, Util.GetLadderDestination(5, 1));
        Assert.Equal(new[] { 21, 1, 3, 4, 9, 8, 13, 17 }, Util.GetLadderRoute(2, 1));
        Assert.Empty(Util.GetLadderRoute(1, 5));
    }

    // Decorations
    [Fact]
    public void DecorationsCycleFramesAndThePlanetSpins()
    {
        // The scene is never started, yet the decorations still animate.
        var scene = GameScene.Build(1);
        Play(scene, "wait 0.5");
        Assert.Equal("1_1", scene.animatedSprite.sprite.name);
        Assert.Equal("1_1", scene.animatedImage.sprite.name);
        Play(scene, "wait 0.5");
        Assert.Equal("1_0", scene.animatedSprite.sprite.name);
        // Frames change every 0.5 s, and the planet turns about 30° around y in 1 s.
        Assert.Equal(30f, scene.planet.eulerAngles.y, 0.5f);
    }
}
