using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's one scene, built in code the way the scene holds it: the objects, their scripts
/// and the scripts' serialized fields (private ones too), prefabs kept out of the scene.
/// </summary>
public static class GameScene
{
    public const int AsteroidLayer = 6;

    // Handles on this build's parts, for the screen printout and the tests.
    public static GameObject AsteroidPrefab, CometPrefab;
    public static TMP_Text TimerText, HpText, EnergyText;

    public static void Build()
    {
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.transform.position = new Vector3(0f, 0f, -10f);
        camera.AddComponent<Camera>().orthographicSize = 5f;
        var canvas = new GameObject("Canvas").transform;
        var upgrade = new AudioClip("upgrade");

        AsteroidPrefab = Rock<Asteroid>("Asteroid", 2f, 2);
        CometPrefab = Rock<Comet>("Comet", 2.5f, 3);
        var rocket = Engine.Prefab("Rocket");
        rocket.AddComponent<Rigidbody2D>();
        rocket.AddComponent<CircleCollider2D>().isTrigger = true;
        rocket.AddComponent<Rocket>();
        var floatingText = Engine.Prefab("Floating Text");
        floatingText.AddComponent<TMP_Text>();
        var flyingText = floatingText.AddComponent<FlyingText>();
        var notification = Engine.Prefab("Notification");
        notification.AddComponent<CanvasGroup>();
        Set(notification.AddComponent<UpgradeNotificationUI>(), "messageText", Text("Message", notification.transform, ""));

        var hub = new GameObject("Hub") { tag = "Hub" };
        hub.AddComponent<CircleCollider2D>().radius = 1f;
        var hubScript = hub.AddComponent<Hub>();
        hubScript.hp = 100;
        hubScript.energy = 50;
        var turret = hub.AddComponent<AutoTurret>();
        turret.upgrade = upgrade;
        Set(turret, "turretVisual", Child("Turret", hub.transform));
        Set(turret, "unlockEffect", Child("Unlock Effect", hub.transform).AddComponent<ParticleSystem>());
        Set(turret, "rocketPrefab", rocket);

        var ship = new GameObject("Ship") { tag = "Player" };
        ship.transform.position = new Vector3(0f, -3f, 0f);
        ship.AddComponent<Rigidbody2D>().linearDamping = 1f;
        ship.AddComponent<CircleCollider2D>().radius = 0.5f;
        ship.AddComponent<SpriteRenderer>();
        ship.AddComponent<Animator>();
        var controller = ship.AddComponent<ShipController>();
        controller.hub = hubScript;
        controller.upgrade = upgrade;
        Set(controller, "asteroidLayer", (LayerMask)(1 << AsteroidLayer));
        ship.AddComponent<ScreenBounds>();
        ship.AddComponent<ShipAnimatorController>();

        Set(new GameObject("Spawner").AddComponent<Spawner>(), "objectPrefab", new List<GameObject> { AsteroidPrefab, CometPrefab });

        var endScreen = Child("End Screen", canvas);
        endScreen.SetActive(false);
        var endGameUI = endScreen.AddComponent<EndGameUI>();
        Set(endGameUI, "resultText", Text("Result", endScreen.transform, ""));
        Set(endGameUI, "restartButton", Text("Restart Button", endScreen.transform, "Restart").gameObject);
        var gameManager = new GameObject("GameManager").AddComponent<GameManager>();
        Set(gameManager, "timerText", TimerText = Text("Timer", canvas, "02:00"));
        Set(gameManager, "endGameUI", endGameUI);

        var hubUI = new GameObject("HubUI").AddComponent<HubUI>();
        Set(hubUI, "hub", hubScript);
        Set(hubUI, "hpSlider", Child("HP Slider", canvas).AddComponent<Slider>());
        Set(hubUI, "hpText", HpText = Text("HP", canvas, ""));
        Set(hubUI, "energySlider", Child("Energy Slider", canvas).AddComponent<Slider>());
        Set(hubUI, "energyText", EnergyText = Text("Energy", canvas, ""));
        Set(hubUI, "floatingTextPrefab", flyingText);
        Set(hubUI, "canvasTransform", canvas);

        var notifications = new GameObject("NotificationManager").AddComponent<NotificationManager>();
        Set(notifications, "notificationPrefab", notification);
        Set(notifications, "canvasTransform", canvas);

        var hint = Text("Tutorial Hint", canvas, "Dash into a rock with Space to destroy it");
        Set(hint.gameObject.AddComponent<TutorialHint>(), "hintText", hint);

        var audio = new GameObject("AudioManager");
        var audioManager = audio.AddComponent<AudioManager>();
        Set(audioManager, "musicSource", audio.AddComponent<AudioSource>());
        Set(audioManager, "sfxSource", audio.AddComponent<AudioSource>());
        Set(audioManager, "music", new AudioClip("music"));
    }

    static GameObject Rock<T>(string name, float speed, int damage) where T : Asteroid, new()
    {
        var rock = Engine.Prefab(name);
        rock.tag = "Enemy";
        rock.layer = AsteroidLayer;
        rock.AddComponent<Rigidbody2D>();
        rock.AddComponent<CircleCollider2D>().radius = 0.5f;
        var script = rock.AddComponent<T>();
        script.speed = speed;
        script.damage = damage;
        return rock;
    }

    static GameObject Child(string name, Transform parent)
    {
        var child = new GameObject(name);
        child.transform.SetParent(parent);
        return child;
    }

    static TMP_Text Text(string name, Transform parent, string text)
    {
        var label = Child(name, parent).AddComponent<TMP_Text>();
        label.text = text;
        return label;
    }

    // Sets a serialized field, as the scene file does.
    static void Set(object target, string field, object value)
    {
        var type = target.GetType();
        while (type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) == null) type = type.BaseType;
        type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }
}
