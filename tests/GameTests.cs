using System;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The stand-in's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One test for each of the game's jobs, played in the example's scene, then the rules they rest on.</summary>
public class GameTests
{
    /// <summary>
    /// The ship is looked up on every access rather than cached, so after a reset or a reload it is
    /// the current scene's ship.
    /// </summary>
    static ShipController Ship => Object.FindAnyObjectByType<ShipController>();
    static Rigidbody2D ShipBody => Ship.GetComponent<Rigidbody2D>();

    // A fresh match, its first frame played.
    static Hub Play(bool spawning = true)
    {
        Engine.Reset();
        SceneManager.Register(0, GameScene.Build);
        SceneManager.LoadScene(0);
        // The Spawner is switched off after loading but before the first frame, so with spawning
        // false the only rocks are the ones a test places.
        Object.FindAnyObjectByType<Spawner>().gameObject.SetActive(spawning);
        Engine.Frame();
        return Object.FindAnyObjectByType<Hub>();
    }

    static void Hold(float seconds, string key)
    {
        // The key stays down for every frame of the whole Engine.Run span and is released only
        // afterwards.
        Keyboard.current[key].Press();
        Engine.Run(seconds);
        Keyboard.current[key].Release();
    }

    // A rock that holds still where it is put.
    static Asteroid Place(GameObject prefab, float x, float y)
    {
        var rock = Object.Instantiate(prefab, new Vector3(x, y, 0f), Quaternion.identity).GetComponent<Asteroid>();
        // Both the rock's speed field and its body's velocity are zeroed, so neither sets it
        // moving after it is placed.
        rock.speed = 0f;
        rock.GetComponent<Rigidbody2D>().linearVelocity = Vector2.zero;
        return rock;
    }

    static string Printed(Action action)
    {
        var screen = Console.Out;
        var printed = new StringWriter();
        // Output goes to a StringWriter only while the action runs, and the finally block puts the
        // console back even if the action throws.
        Console.SetOut(printed);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(screen);
        }
        return printed.ToString();
    }

    static string EndScreenText() => Object.FindAnyObjectByType<EndGameUI>().GetComponentInChildren<TMP_Text>().text;

    // The ship, off to the left, dashes with a rock near its nose but not on it.
    static (Hub hub, Asteroid rock) DashInto(GameObject prefab)
    {
        var hub = Play(spawning: false);
        // An hp of 50 leaves room under the cap of 100, so a +10 gain can show: a gain that would
        // pass 100 is dropped whole.
        hub.hp = 50;
        // At rotation 0 the ship's up is (0, 1). From (-5, -3), the rock at (-6, 0) lies about 3.2
        // units ahead and one unit to the left.
        ShipBody.position = new Vector2(-5f, -3f);
        var rock = Place(prefab, -6f, 0f);
        // Space is held for 0.1 s to start the dash, and the next 0.3 s let the dash reach the
        // rock.
        Hold(0.1f, "space");
        Engine.Run(0.3f);
        return (hub, rock);
    }

    [Fact]
    public void Flight_ThrustsAlongTheNoseUpToTheCapWithGripAndATurnsCounterClockwise()
    {
        Play(spawning: false);
        // At rotation 0 the nose points along +y, so S gives a negative y velocity.
        Hold(0.3f, "s");
        Assert.True(ShipBody.linearVelocity.y < 0f);
        // At 90 degrees, up = (-sin 90, cos 90) = (-1, 0), so W thrusts along -x, and a second of
        // it reaches a speed of about 8.
        ShipBody.rotation = 90f;
        Hold(1f, "w");
        Assert.InRange(ShipBody.linearVelocity.x, -8.5f, -7.5f);
        // With no key held, half a second takes 5 units per second of sideways drift down to at
        // most 1.5.
        ShipBody.linearVelocity = new Vector2(0f, 5f);
        Engine.Run(0.5f);
        Assert.InRange(ShipBody.linearVelocity.y, 0f, 1.5f);
        Hold(0.3f, "a");
        Assert.True(ShipBody.rotation > 100f);
    }

    [Fact]
    public void ScreenBounds_HoldTheShipInsideAndPushItBack()
    {
        Play(spawning: false);
        // x = 12 lies outside the bounds, and within 0.1 s the ship is back between 8 and 8.9 and
        // moving toward -x.
        ShipBody.position = new Vector2(12f, 0f);
        Engine.Run(0.1f);
        Assert.InRange(ShipBody.position.x, 8f, 8.9f);
        Assert.True(ShipBody.linearVelocity.x < 0f);
    }

    [Fact]
    public void ThrustAnimation_FollowsTheShip()
    {
        Play(spawning: false);
        var animator = Ship.GetComponent<Animator>();
        Hold(0.1f, "s");
        Assert.True(animator.GetBool("isThrusting"));
        Engine.Run(0.1f);
        Assert.False(animator.GetBool("isThrusting"));
    }

    [Fact]
    public void Dash_IntoAnAsteroidDestroysItGivesTenEnergyAndHidesTheHint()
    {
        var (hub, rock) = DashInto(GameScene.AsteroidPrefab);
        Assert.True(rock == null);
        Assert.Equal(55, hub.energy);
        Assert.Equal(50, hub.hp);
        Assert.Equal("<b>+10</b>", Object.FindAnyObjectByType<FlyingText>().GetComponent<TMP_Text>().text);
        Assert.True(Object.FindAnyObjectByType<TutorialHint>() == null);
    }

    [Fact]
    public void Stun_TouchingARockWithoutDashingTakesControlAwayFor1_4Seconds()
    {
        Play(spawning: false);
        Place(GameScene.AsteroidPrefab, 0f, -3f);
        Engine.Run(0.1f);
        // The rock is placed on the ship's path, and after 0.1 s contact has stunned it.
        Assert.True(Ship.isStunned);
        Assert.NotEqual(Color.white, Ship.spriteRenderer.color);
        Hold(1f, "w");
        // Holding W for a second while stunned adds no velocity. A further 0.4 s brings the total
        // to 1.5 s, past the 1.4 s stun.
        Assert.Equal(0f, ShipBody.linearVelocity.magnitude);
        Engine.Run(0.4f);
        Assert.False(Ship.isStunned);
        Assert.Equal(Color.white, Ship.spriteRenderer.color);
    }

    [Fact]
    public void HubBounce_KnocksTheShipBackAndCostsTheHubFive()
    {
        var hub = Play(spawning: false);
        // Thrusting for 0.6 s carries the ship into the Hub, which drops from 100 to 95 hp and
        // sends the ship back along -y.
        Hold(0.6f, "w");
        Assert.Equal(95, hub.hp);
        Assert.True(ShipBody.linearVelocity.y < 0f);
        Assert.Equal("<b>-5</b>", Object.FindAnyObjectByType<FlyingText>().GetComponent<TMP_Text>().text);
    }

    [Fact]
    public void Waves_BringARockAtTheHubAfterTheFirstIntervalAsDifficultyRises()
    {
        Play();
        // No rock has spawned after 4.4 s, but one has by 4.6 s.
        Engine.Run(4.4f);
        Assert.Empty(Object.FindObjectsByType<Asteroid>(FindObjectsSortMode.None));
        Engine.Run(0.2f);
        var rock = Assert.Single(Object.FindObjectsByType<Asteroid>(FindObjectsSortMode.None));
        var body = rock.GetComponent<Rigidbody2D>();
        // A negative dot product of the velocity with the position means the rock heads back
        // toward the origin.
        Assert.True(Vector2.Dot(body.linearVelocity, body.position) < 0f);
        // 4.6 / 120 ≈ 0.038, the elapsed time as a share of the 120-second match, within 0.002.
        Assert.Equal(4.6f / 120f, GameManager.Instance.DifficultyFactor, 0.002f);
    }

    [Fact]
    public void Rocks_AnAsteroidSpinsAndGivesEnergyACometFliesNoseFirstAndDrainsIt()
    {
        var hub = Play(spawning: false);
        var asteroid = Object.Instantiate(GameScene.AsteroidPrefab, new Vector3(3f, 0f, 0f), Quaternion.identity);
        var comet = Object.Instantiate(GameScene.CometPrefab, new Vector3(-6f, 0f, 0f), Quaternion.identity);
        Engine.Run(0.5f);
        Assert.InRange(Mathf.Abs(asteroid.GetComponent<Rigidbody2D>().angularVelocity), 15f, 29f);
        // At -90 degrees, up = (-sin(-90), cos(-90)) = (1, 0), so the comet launched from (-6, 0)
        // points its nose along +x.
        Assert.Equal(-90f, comet.GetComponent<Rigidbody2D>().rotation, 0.01f);
        Assert.Equal(0f, comet.GetComponent<Rigidbody2D>().angularVelocity);
        Engine.Run(0.5f);
        Assert.True(asteroid == null);
        // The asteroid's hit takes the Hub from 100 to 98 hp and its energy from 45 to 50.
        Assert.Equal((98, 50), (hub.hp, hub.energy));
        Engine.Run(1.2f);
        Assert.True(comet == null);
        // The comet's hit takes the Hub from 98 to 95 hp and its energy from 50 back to 45.
        Assert.Equal((95, 45), (hub.hp, hub.energy));
    }

    [Fact]
    public void EnergyDrain_TakesFiveEveryThreeSeconds()
    {
        var hub = Play(spawning: false);
        Assert.Equal(45, hub.energy);
        // 6.1 s spans two drains of five, so energy goes 45 → 35.
        Engine.Run(6.1f);
        Assert.Equal(35, hub.energy);
    }

    [Fact]
    public void Timer_CountsDownAndAtZeroShowsVictoryAndFreezesTime()
    {
        Play(spawning: false);
        Engine.Run(30f);
        // The remaining time is shown rounded down, so just under 90 of the 120 seconds left reads
        // 01:29.
        Assert.Equal("01:29", GameScene.TimerText.text);
        Engine.Run(91f);
        Assert.Equal("00:00", GameScene.TimerText.text);
        Assert.Contains("ПОБЕДА", EndScreenText());
        Assert.False(Ship.enabled);
        float time = Time.time;
        Engine.Run(1f);
        // After victory, Time.time stays the same through a further second of play.
        Assert.Equal(time, Time.time);
    }

    [Fact]
    public void Defeat_RammingTheHubAtFiveHpShowsTheDefeatScreen()
    {
        var hub = Play(spawning: false);
        hub.hp = 5;
        Hold(1f, "w");
        // The ramming bounce costs five, which takes hp from 5 to exactly 0.
        Assert.Equal(0, hub.hp);
        Assert.Contains("ПОРАЖЕНИЕ", EndScreenText());
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void Restart_ReloadsTheSceneWithTimeRunningAndKeepsTheAudioManager()
    {
        var hub = Play();
        var audio = AudioManager.Instance;
        var manager = GameManager.Instance;
        // Taking 100 from a full Hub ends the match, which brings up the EndGameUI whose
        // RestartGame is called next.
        hub.TakeDamage(100);
        Object.FindAnyObjectByType<EndGameUI>().RestartGame();
        Engine.Run(1f);
        Assert.NotSame(manager, GameManager.Instance);
        Assert.Equal("01:59", GameScene.TimerText.text);
        // The AudioManager outlives the reload as the same instance, and the new scene adds no
        // second one.
        Assert.Same(audio, AudioManager.Instance);
        Assert.Single(Object.FindObjectsByType<AudioManager>(FindObjectsSortMode.None));
    }

    [Fact]
    public void Hud_FollowsTheHubWithinItsRange()
    {
        var hub = Play(spawning: false);
        hub.hp = 75;
        hub.energy = 120;
        // A frame is played so the HUD reads the new values. Energy 120 shows as 100, and the
        // sliders are read in the order hp, then energy.
        Engine.Frame();
        Assert.Equal("Sphere HP: 75 / 100", GameScene.HpText.text);
        Assert.Equal("Star Resources: 100 / 100", GameScene.EnergyText.text);
        Assert.Equal(new[] { 75f, 100f }, Object.FindObjectsByType<Slider>(FindObjectsSortMode.None).Select(s => s.value));
    }

    [Fact]
    public void FloatingNumbers_RiseFadeAndVanish()
    {
        Play(spawning: false);
        // A -5 number is spawned at the origin. Within 0.6 s it rises more than 20 units and is
        // about half faded, and by 1.3 s it is gone.
        HubUI.Instance.SpawnFloatingTextAtPosition(-5f, Vector3.zero, false);
        var number = Object.FindAnyObjectByType<FlyingText>();
        var text = number.GetComponent<TMP_Text>();
        float y = number.transform.position.y;
        Engine.Run(0.6f);
        Assert.True(number.transform.position.y > y + 20f);
        Assert.InRange(text.color.a, 0.4f, 0.6f);
        Engine.Run(0.7f);
        Assert.True(number == null);
    }

    [Fact]
    public void AutoTurret_UnlocksAt30SecondsAndShootsAVisibleRock()
    {
        var hub = Play(spawning: false);
        // The rock at x = 30 lies far outside the view, so the turret must leave it untouched
        // while the visible rock at (5, 3) is shot.
        var farAway = Place(GameScene.AsteroidPrefab, 30f, 0f);
        // The unlock at 30 s is seen by its "[sound] upgrade" line in the console output.
        var printed = Printed(() => Engine.Run(30.1f));
        Assert.Contains("[sound] upgrade", printed);
        Assert.True(hub.GetComponentInChildren<ParticleSystem>().isPlaying);
        Assert.Contains("Авто-турель", Object.FindAnyObjectByType<UpgradeNotificationUI>().GetComponentInChildren<TMP_Text>().text);
        var visible = Place(GameScene.AsteroidPrefab, 5f, 3f);
        Engine.Run(4f);
        Assert.True(visible == null);
        Assert.False(farAway == null);
    }

    [Fact]
    public void SpeedBoost_At90SecondsRaisesTheCapByFour()
    {
        Play(spawning: false);
        var printed = Printed(() => Engine.Run(90.1f));
        Assert.Contains("[sound] upgrade", printed);
        Assert.Contains("Турбо", Object.FindAnyObjectByType<UpgradeNotificationUI>().GetComponentInChildren<TMP_Text>().text);
        // A speed of 20 is cut to about 12, which is the cap of 8 plus the boost of 4.
        ShipBody.linearVelocity = new Vector2(0f, -20f);
        Engine.Run(0.05f);
        Assert.InRange(ShipBody.linearVelocity.magnitude, 11.5f, 12.5f);
    }

    [Fact]
    public void Notification_FadesInStaysThreeSecondsFadesOutAndGoes()
    {
        Play(spawning: false);
        NotificationManager.Instance.ShowNotification("hello");
        var notification = Object.FindAnyObjectByType<UpgradeNotificationUI>();
        var group = notification.GetComponent<CanvasGroup>();
        Assert.Equal("hello", notification.GetComponentInChildren<TMP_Text>().text);
        Engine.Run(0.6f);
        // Full alpha at 0.6 s, partly faded at 3.7 s, and destroyed by 4.2 s.
        Assert.Equal(1f, group.alpha);
        Engine.Run(3.1f);
        Assert.InRange(group.alpha, 0.1f, 0.9f);
        Engine.Run(0.5f);
        Assert.True(notification == null);
    }

    [Fact]
    public void TutorialHint_FadesOutAfterTenSeconds()
    {
        Play(spawning: false);
        var hint = Object.FindAnyObjectByType<TutorialHint>();
        Engine.Run(9.9f);
        // At 9.9 s the hint is still shown, and by 10.6 s its object has been deactivated.
        Assert.True(hint.gameObject.activeSelf);
        Engine.Run(0.7f);
        Assert.False(hint.gameObject.activeSelf);
    }

    [Fact]
    public void Sound_MusicLoopsEffectsPlayAndVolumeIsClamped()
    {
        Play(spawning: false);
        var audio = AudioManager.Instance;
        var music = audio.GetComponent<AudioSource>();
        Assert.True(music.isPlaying && music.loop);
        Assert.Contains("[sound] bang at volume 0.5", Printed(() => audio.PlaySFX(new AudioClip("bang"), 0.5f)));
        // Volume is clamped to 0..1: 2 gives 1 and -1 gives 0.
        audio.SetMasterVolume(2f);
        Assert.Equal(1f, AudioListener.volume);
        audio.SetMasterVolume(-1f);
        Assert.Equal(0f, AudioListener.volume);
    }

    // The rules the jobs rest on.

    [Fact]
    public void Hub_DropsAGainThatWouldPass100AndPinsHpAtZero()
    {
        var hub = Play(spawning: false);
        // 95 + 10 = 105 would pass 100, so the gain is dropped rather than capped, while 95 + 5 =
        // 100 is accepted.
        hub.energy = 95;
        hub.GainEnergy(10);
        Assert.Equal(95, hub.energy);
        hub.GainEnergy(5);
        Assert.Equal(100, hub.energy);
        hub.hp = 95;
        hub.GainHp(10);
        Assert.Equal(95, hub.hp);
        // Damage larger than the hp left stops at 0 instead of going negative.
        hub.TakeDamage(200);
        Assert.Equal(0, hub.hp);
    }

    [Fact]
    public void Dash_ChecksTheCometBeforeTheAsteroid()
    {
        // A dashed comet gives the Hub 10 hp, from 50 to 60, and leaves energy at 45. This differs
        // from the asteroid case, which gives energy instead.
        var (hub, comet) = DashInto(GameScene.CometPrefab);
        Assert.True(comet == null);
        Assert.Equal(60, hub.hp);
        Assert.Equal(45, hub.energy);
    }

    [Fact]
    public void Spawner_PlacesRocksOutsideTheViewAndStopsAt15()
    {
        Play();
        var spawner = Object.FindAnyObjectByType<Spawner>();
        // The private method is called through reflection. Each of 100 samples must map outside
        // the 0..1 viewport square on at least one axis.
        var offScreen = typeof(Spawner).GetMethod("GetOffScreenPosition", BindingFlags.Instance | BindingFlags.NonPublic);
        for (int i = 0; i < 100; i++)
        {
            var viewport = Camera.main.WorldToViewportPoint((Vector2)offScreen.Invoke(spawner, null));
            Assert.True(viewport.x < 0f || viewport.x > 1f || viewport.y < 0f || viewport.y > 1f);
        }
        // The spawn already waiting still comes and hits the Hub; at 15, no other follows.
        for (int i = 0; i < 15; i++) Place(GameScene.AsteroidPrefab, 50f, 50f);
        Engine.Run(20f);
        Assert.Equal(15, Object.FindObjectsByType<Asteroid>(FindObjectsSortMode.None).Length);
    }
}
