/*
 * Builds the menu, arena and end scenes for Engine entirely in code. Register creates the shared
 * data objects first: two PlayerStats with identical starting values, one ScoreVars and five
 * Upgrades. It then makes the prefabs and registers each scene's builder with Engine under its
 * name. The builders read the prefabs and data from static fields, so Register must run before any
 * scene is built, and every arena build receives the same prefab and data objects. BuildArena
 * creates objects first and wires their references afterwards; its button listeners capture local
 * variables that are only assigned further down.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scenes in code, as the editor's scene files would: the objects, components,
/// inspector values, tags and button wiring that the scripts look up or use. Art and sound are
/// blank placeholders. Prefabs and assets are made once, in Register.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The arena's name is the string the Play button passes to the menu's LoadLevel.
    /// </summary>
    public const string Menu = "Menu";
    public const string Arena = "Scn_Arena+Pause";
    public const string End = "End";

    /// <summary>
    /// This one PlayerStats object goes to the player, GameController and UpgradeSystem in every
    /// arena build, so any change made to it carries over into later loads.
    /// </summary>
    public static PlayerStats playerStats;
    /// <summary>
    /// Starts with exactly the same values as playerStats and is handed only to UpgradeSystem.
    /// </summary>
    public static PlayerStats defaultPlayerStats;
    public static ScoreVars scoreVars;
    static Upgrade[] upgrades;
    static GameObject footman, spinurai, footmanSliced, spinuraiSliced, damageText, tutorialEnemy, boss;
    static GameObject explosion, shuriken, marker, slash;
    static GameObject healthPickup, invincibilityPickup, timeFreezePickup, shurikenPickup;

    public static void Register()
    {
        playerStats = Stats("PlayerStats");
        defaultPlayerStats = Stats("DefaultPlayerStats");
        scoreVars = ScriptableObject.CreateInstance<ScoreVars>();
        scoreVars.name = "ScoreVars";
        // Five upgrades, each with modifier 1, named after the stat they touch. Only "Dash
        // Cooldown" is marked negative.
        upgrades = new[] { "Dash Cooldown", "Dash Distance", "Health Regen", "Health", "Walking Speed" }.Select(n =>
        {
            var u = ScriptableObject.CreateInstance<Upgrade>();
            u.name = u.upgradeName = n;
            u.upgradeModifier = 1;
            u.negativeModifier = n == "Dash Cooldown";
            u.upgradeImage = Asset<Sprite>(n);
            return u;
        }).ToArray();
        // Makes a blank sprite available under the name Samurai_Flag through Resources.
        Resources.Add("Samurai_Flag", Asset<Sprite>("Samurai_Flag"));
        // Prefabs come before the scene builders are registered, because the builders read the
        // static prefab fields.
        MakePrefabs();
        Engine.AddScene(Menu, BuildMenu);
        Engine.AddScene(Arena, BuildArena);
        Engine.AddScene(End, BuildEnd);
    }

    /// <summary>
    /// Both PlayerStats are filled here, which is why the two objects start identical.
    /// </summary>
    static PlayerStats Stats(string name)
    {
        var s = ScriptableObject.CreateInstance<PlayerStats>();
        s.name = name;
        s.maxHealth = 100;
        s.healthRegen = 1;
        s.dashDistance = 8;
        s.dashCooldown = 0.5f;
        s.walkingSpeed = 6;
        s.multiplierScore = 1;
        return s;
    }

    #region Helpers

    /// <summary>
    /// A blank asset that carries only a name. It needs a parameterless constructor.
    /// </summary>
    static T Asset<T>(string name) where T : UnityEngine.Object, new() => new T { name = name };

    /// <summary>
    /// The tag is set before parenting. SetParent with worldPositionStays false followed by
    /// localPosition makes the position relative to the parent; with no parent the object sits at
    /// the root and the position is a world position.
    /// </summary>
    static GameObject Make(string name, Vector3 position, Transform parent = null, string tag = null, params Type[] types)
    {
        var go = new GameObject(name, types);
        if (tag != null) go.tag = tag;
        go.transform.SetParent(parent, false);
        go.transform.localPosition = position;
        return go;
    }

    /// <summary>
    /// Putting RectTransform in the component list gives the new object a RectTransform instead of
    /// a plain Transform. UI objects always start at the parent's origin.
    /// </summary>
    static GameObject Ui(string name, Transform parent, string tag = null, params Type[] types) =>
        Make(name, Vector3.zero, parent, tag, new[] { typeof(RectTransform) }.Concat(types).ToArray());

    static Text Label(string name, Transform parent, string text = "")
    {
        var t = Ui(name, parent, null, typeof(Text)).GetComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// Every button gets an Image as well. A null onClick leaves the button with no listener.
    /// </summary>
    static Button ButtonTo(string name, Transform parent, Action onClick)
    {
        var b = Ui(name, parent, null, typeof(Image), typeof(Button)).GetComponent<Button>();
        if (onClick != null) b.onClick.AddListener(onClick);
        return b;
    }

    /// <summary>A serialized private field, as the inspector sets it.</summary>
    static void SetPrivate(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>
    /// Gravity is off, so a body keeps its height unless something moves it.
    /// </summary>
    static Rigidbody Body(GameObject go)
    {
        var rb = go.AddComponent<Rigidbody>();
        rb.useGravity = false;
        return rb;
    }

    static T Collider<T>(GameObject go, bool trigger = false) where T : Collider
    {
        var c = go.AddComponent<T>();
        c.isTrigger = trigger;
        return c;
    }

    static BoxCollider Box(GameObject go, Vector3 size)
    {
        var c = go.AddComponent<BoxCollider>();
        c.size = size;
        return c;
    }

    #endregion

    #region Prefabs

    /// <summary>
    /// Creation order matters. The slash sprite must exist before the enemies, the marker before
    /// the pickups, and the shuriken before its pickup, because each later one copies a reference
    /// from a static field set earlier.
    /// </summary>
    static void MakePrefabs()
    {
        Engine.Prefabs(() =>
        {
            explosion = new GameObject("Explosion", typeof(ParticleSystem));
            // MainModule is a struct, but its setters write through to the particle system, so
            // setting duration on this copy still takes effect.
            var main = explosion.GetComponent<ParticleSystem>().main;
            main.duration = 1;

            marker = Ui("OffscreenMarker", null, null, typeof(Image));
            slash = Ui("SlashSprite", null, null, typeof(Image), typeof(SlashSprite));

            var text = Ui("DamageText", null, null, typeof(Text), typeof(DamageNumber));
            text.GetComponent<DamageNumber>().startLifetime = 1;
            damageText = text;

            // Footmen and spinurai differ only in the spinningEnemy flag.
            footman = Enemy("Footman", false);
            spinurai = Enemy("Spinurai", true);
            footmanSliced = Sliced("FootmanSliced");
            spinuraiSliced = Sliced("SpinuraiSliced");
            tutorialEnemy = TutorialEnemy();
            boss = Boss();

            // A gravity-free body with a 0.3-radius trigger sphere, so it reports overlaps but
            // isn't pushed by collisions.
            shuriken = new GameObject("Shuriken", typeof(Shuriken));
            shuriken.GetComponent<Shuriken>().shurikenAmount = 17;
            Body(shuriken);
            Collider<SphereCollider>(shuriken, true).radius = 0.3f;

            // All four pickups last 15 seconds and share the one offscreen marker prefab. Health
            // and time freeze also get amounts and durations.
            healthPickup = Pickup<HealthPickUp>("HealthPickUp", Color.green, 15);
            healthPickup.GetComponent<HealthPickUp>().addedLife = 20;
            invincibilityPickup = Pickup<InvincibiltyPickUp>("InvincibilityPickUp", Color.white, 15);
            invincibilityPickup.GetComponent<InvincibiltyPickUp>().timeInvincible = 5;
            timeFreezePickup = Pickup<TimeFreezePickUp>("TimeFreezePickUp", new Color(0, 0, 1), 15);
            timeFreezePickup.GetComponent<TimeFreezePickUp>().freezeDuration = 4;
            shurikenPickup = Pickup<ShurikenPickup>("HeroShurikenPickup", Color.red, 15);
            shurikenPickup.GetComponent<ShurikenPickup>().shuriken = shuriken;
        });
    }

    static GameObject Enemy(string name, bool spinning)
    {
        // The Enemy tag is what Status counts as enemies.
        var go = new GameObject(name, typeof(Animator), typeof(AudioSource));
        go.tag = "Enemy";
        Body(go);
        Collider<CapsuleCollider>(go);
        // The spin effect is a child created hidden, at the enemy's centre.
        var spin = Make("SpinEffect", Vector3.zero, go.transform);
        spin.SetActive(false);
        var e = go.AddComponent<EnemySamurai>();
        e.spinningEnemy = spinning;
        e.spinEffect = spin;
        // The exclamation mark sits two units above the enemy.
        e.exclamationMark = Make("ExclamationMark", Vector3.up * 2, go.transform);
        e.walkingSpeed = 3;
        e.aggroRange = 4;
        e.chargeWindupTime = 1;
        e.timeVulnerable = 2;
        e.dashSpeed = 15;
        e.dashLength = 7;
        e.spinnerWindupTime = 1;
        e.spinningSpeed = 720;
        e.spinningTime = 2;
        e.spinningMovementSpeed = 4;
        e.scorePoints = 10;
        e.knockbackForce = 10;
        // All four grunt slots get the same blank clip.
        e.grunt1 = e.grunt2 = e.grunt3 = e.grunt4 = Asset<AudioClip>("grunt");
        // FreezeEnemy gets the slash sprite prefab and its own sound.
        var freeze = go.AddComponent<FreezeEnemy>();
        freeze.slashSprite = slash;
        freeze.slashSfx = Asset<AudioClip>("slash");
        return go;
    }

    /// <summary>
    /// Like Enemy, but with no spinning settings, exclamation mark, knockback or FreezeEnemy, and
    /// with drag on its body.
    /// </summary>
    static GameObject TutorialEnemy()
    {
        var go = new GameObject("TutorialEnemy", typeof(Animator), typeof(AudioSource));
        go.tag = "Enemy";
        // The floor's friction, which stops a body that nothing drives any more.
        Body(go).drag = 5;
        Collider<CapsuleCollider>(go);
        var e = go.AddComponent<TutorialSamuraiFrozen>();
        e.spinEffect = Make("SpinEffect", Vector3.zero, go.transform);
        e.spinEffect.SetActive(false);
        e.walkingSpeed = 3;
        e.aggroRange = 4;
        e.chargeWindupTime = 1;
        e.timeVulnerable = 2;
        e.dashSpeed = 15;
        e.dashLength = 7;
        e.scorePoints = 10;
        e.grunt1 = e.grunt2 = e.grunt3 = e.grunt4 = Asset<AudioClip>("grunt");
        return go;
    }

    /// <summary>
    /// Two halves tagged enemySliced: Upper at height 1.5 and Lower at 0.5. Each has its own body
    /// and unit box, so they can move apart.
    /// </summary>
    static GameObject Sliced(string name)
    {
        var go = new GameObject(name);
        foreach (var half in new[] { "Upper", "Lower" })
        {
            var part = Make(half, Vector3.up * (half == "Upper" ? 1.5f : 0.5f), go.transform, "enemySliced");
            Body(part);
            Box(part, new Vector3(1, 1, 1));
        }
        return go;
    }

    /// <summary>
    /// The boss prefab is set at (10, 1, 0). Its capsule has radius 1 and height 3, centred 0.5 up,
    /// so it spans heights -1 to 2 above its pivot.
    /// </summary>
    static GameObject Boss()
    {
        var go = Make("Boss", new Vector3(10, 1, 0), null, "Enemy", typeof(Animator), typeof(AudioSource));
        Body(go);
        var body = Collider<CapsuleCollider>(go);
        body.radius = 1;
        body.height = 3;
        body.center = new Vector3(0, 0.5f, 0);
        // The laser hitbox is a child carrying LaserCollision, and its capsule is a trigger.
        var laser = Make("LaserCollider", Vector3.zero, go.transform, null, typeof(LaserCollision));
        var b = go.AddComponent<LaserEyes>();
        b.laserCollider = Collider<CapsuleCollider>(laser, true);
        b.laserIndicator = Make("LaserIndicator", Vector3.zero, go.transform);
        // The eyes sit 0.3 to each side, one unit up and 0.5 forward. Each eye's LineRenderer is
        // also stored as its beam.
        b.leftEye = Make("LeftEye", new Vector3(-0.3f, 1, 0.5f), go.transform, null, typeof(LineRenderer));
        b.rightEye = Make("RightEye", new Vector3(0.3f, 1, 0.5f), go.transform, null, typeof(LineRenderer));
        b.leftEyeBeam = b.leftEye.GetComponent<LineRenderer>();
        b.rightEyeBeam = b.rightEye.GetComponent<LineRenderer>();
        b.bossShield = Make("Shield", Vector3.zero, go.transform);
        b.stunnedIcon = Make("StunnedIcon", Vector3.up * 3, go.transform);
        // The stunned icon starts hidden, three units above the boss.
        b.stunnedIcon.SetActive(false);
        b.bossMat = Asset<Material>("boss");
        b.bossDashAudio = b.bossLaserAudio = b.bossHurtAudio = b.bossJumpAudio = Asset<AudioClip>("boss");
        b.bossSpeed = 4;
        b.vulnerableLength = 5;
        b.recoveryTimer = 2;
        b.totalRotation = 360;
        b.rotationPerSecond = 90;
        b.laserPrepTime = 2;
        b.laserCooldown = 15;
        b.numberOfDashes = 3;
        b.timeBetweenDashes = 1;
        return go;
    }

    /// <summary>
    /// Pickups have a 0.75-radius trigger sphere and no Rigidbody.
    /// </summary>
    static GameObject Pickup<T>(string name, Color color, float lifeTime) where T : PickupBase
    {
        var go = new GameObject(name);
        Collider<SphereCollider>(go, true).radius = 0.75f;
        var p = go.AddComponent<T>();
        p.lifeTime = lifeTime;
        p.offscreenIndicator = marker;
        p.color = color;
        return go;
    }

    #endregion

    #region Scenes

    static void BuildMenu()
    {
        // The MainCamera tag is what makes Camera.main find this camera, which Host needs to aim
        // the mouse.
        var camera = Make("Main Camera", new Vector3(0, 5, -10), null, "MainCamera", typeof(Camera));
        camera.transform.LookAt(Vector3.zero);
        Make("TutorialActive", Vector3.zero, null, null, typeof(TutorialActive));

        var canvas = Ui("Canvas", null, null, typeof(Canvas)).transform;
        // The loading text starts hidden, and the menu component is given it.
        var loading = Label("LoadingText", canvas, "Loading...");
        loading.gameObject.SetActive(false);
        var m = Make("Menu", Vector3.zero, null, null, typeof(menu)).GetComponent<menu>();
        m.LoadingText = loading.gameObject;

        var title = Label("Title", canvas, "Samurai");
        // The title and both buttons share the startScreen tag.
        title.gameObject.tag = "startScreen";
        var flash = title.gameObject.AddComponent<TextFlash>();
        flash.color1 = Color.white;
        flash.color2 = Color.red;
        flash.flashingSpeed = 10;
        // The Play button goes through the menu component's LoadLevel rather than loading the
        // scene directly.
        ButtonTo("Play", canvas, () => m.LoadLevel(Scenes.Arena)).gameObject.tag = "startScreen";
        ButtonTo("Tutorial", canvas, () => m.LoadLevel("tutorial")).gameObject.tag = "startScreen";

        var sword = Make("Sword", new Vector3(0, 1, 0), null, null, typeof(RotateY), typeof(SinBounce));
        sword.GetComponent<RotateY>().rotationSpeed = 90;
        sword.GetComponent<RotateY>().clockwise = true;
        sword.GetComponent<RotateY>().dropdown = RotateY.Axis.y;
        Make("Fade", new Vector3(0, 2, 0), null, null, typeof(MeshRenderer), typeof(FadeOut));

        // The ground box is centred at -0.5 and is 1 high, so its top is exactly at y = 0.
        Box(Make("Ground", new Vector3(0, -0.5f, 0), null), new Vector3(40, 1, 40));
        for (int i = 0; i < 3; i++)
        {
            // Three petals, at (-2, 4), (0, 5) and (2, 6) for i = 0, 1 and 2. They use a plain
            // Rigidbody with gravity left on, unlike Body, so they fall onto the ground.
            var petal = Make("Petal", new Vector3(i * 2 - 2, 4 + i, 0), null, null, typeof(Sakura));
            petal.AddComponent<Rigidbody>();
            Collider<SphereCollider>(petal).radius = 0.1f;
        }

        var gate = Make("Gate", new Vector3(0, 1, 0), null, null, typeof(Animator));
        var mecanim = Make("GateButton", new Vector3(0, 0.5f, -3), null, null, typeof(MecanimButton));
        Box(mecanim, Vector3.one);
        var mb = mecanim.GetComponent<MecanimButton>();
        // The gate button drives only the gate's Animator, using the parameter "open" with value
        // 1.
        mb.animator = new[] { gate.GetComponent<Animator>() };
        mb.int_name = "open";
        mb.event_value = 1;
    }

    static void BuildEnd()
    {
        var canvas = Ui("Canvas", null, null, typeof(Canvas)).transform;
        // An object named End is what Status looks for to report the "end" scene.
        var end = Make("End", Vector3.zero, null, null, typeof(End)).GetComponent<End>();
        end.score = Label("Score", canvas);
        end.highScoreToDisplay = Label("HighScore", canvas);
    }

    static void BuildArena()
    {
        var sound = Make("SoundController", Vector3.zero, null, null, typeof(SoundController));
        var sc = sound.GetComponent<SoundController>();
        // Each call adds one more AudioSource to the same object, so every sound gets a source of
        // its own.
        AudioSource Source(string clip)
        {
            var s = sound.AddComponent<AudioSource>();
            s.clip = Asset<AudioClip>(clip);
            return s;
        }
        sc.themeSong = Source("theme");
        sc.footmanDeath = Source("footmanDeath");
        sc.pickUp = Source("pickUp");
        sc.playerDeath = Source("playerDeath");
        sc.playerShoot = Source("playerShoot");
        sc.playerPain = Source("playerPain");
        sc.dashSound = Source("dash");
        sc.newWave = Source("newWave");
        Make("SoundSettings", Vector3.zero, null, null, typeof(SoundSettingsStartOfGame));

        // The floor is 60 by 60 with its top at y = 0, and it is tagged Floor.
        Box(Make("Floor", new Vector3(0, -0.5f, 0), null, "Floor"), new Vector3(60, 1, 60));
        // Each tuple is centre x, centre z, width and depth. The wall at z = 21 is 2 deep, so it
        // spans z 20 to 22, and the four walls enclose the area from -20 to 20 on both axes. Walls
        // are 4 high, centred at y = 1.
        foreach (var (x, z, w, d) in new[] { (0, 21, 44, 2), (0, -21, 44, 2), (21, 0, 2, 44), (-21, 0, 2, 44) })
        {
            Box(Make("Wall", new Vector3(x, 1, z), null, "Wall"), new Vector3(w, 4, d));
        }
        // Spawn points are numbered in array order: SpawnPoint1 at (15, 15), SpawnPoint2 at (15,
        // -15), SpawnPoint3 at (-15, 15) and SpawnPoint4 at (-15, -15).
        var spawnPoints = new[] { (15, 15), (15, -15), (-15, 15), (-15, -15) }
            .Select((p, i) => Make("SpawnPoint" + (i + 1), new Vector3(p.Item1, 1, p.Item2), null, null, typeof(SpawnPoint)).transform).ToArray();
        var pool = Make("PooledGameObjects", Vector3.zero);

        // The name Player is what Host's Point and Status look up, and the Player tag is set as
        // well.
        var player = Make("Player", new Vector3(0, 1, 0), null, "Player", typeof(Animator), typeof(AudioSource));
        Body(player);
        Collider<CapsuleCollider>(player);
        Make("Invincible effect", Vector3.zero, player.transform);
        var pb = player.AddComponent<PlayerBase>();
        pb.playerStats = playerStats;
        pb.dashSpeed = 30;
        pb.minDashLength = 2;
        pb.dash1 = Asset<AudioClip>("dash");

        // The camera starts at (-8, 15, 0) looking at the player's starting height. Its behaviour
        // keeps it within x -12 to 12 and z -14 to 14.
        var camera = Make("Main Camera", new Vector3(-8, 15, 0), null, "MainCamera", typeof(Camera));
        camera.transform.LookAt(new Vector3(0, 1, 0));
        var cb = camera.AddComponent<CameraBehaviour>();
        cb.player = player;
        cb.angleOffset = 8;
        cb.maxBounds = new Vector3(12, 0, 14);
        cb.minBounds = new Vector3(-12, 0, -14);
        camera.AddComponent<CameraShake>();
        // The freeze effect is a camera child one unit in front. Its grayscale renderer starts
        // disabled, and its private fields are filled by reflection.
        var freezeEffect = Make("TimeFreezeEffect", new Vector3(0, 0, 1), camera.transform);
        var grayscale = Make("Grayscale", Vector3.zero, freezeEffect.transform, null, typeof(MeshRenderer));
        grayscale.GetComponent<MeshRenderer>().enabled = false;
        var tfe = freezeEffect.AddComponent<TimeFreezeEffect>();
        SetPrivate(tfe, "grayscaleObject", grayscale);
        SetPrivate(tfe, "growthSpeed", 2f);
        SetPrivate(tfe, "shrinkSpeed", 2f);

        var tutorial = Make("TutorialController", Vector3.zero, null, null, typeof(TutorialController)).GetComponent<TutorialController>();
        tutorial.tutorialEnemy = tutorialEnemy;
        tutorial.footman = footman;

        var ui = Ui("GameUI", null, null, typeof(Canvas)).transform;
        // Everything under PlayView is tagged hideOnPause as a group.
        var play = Ui("PlayView", ui, "hideOnPause").transform;
        var scoreText = Label("ScoreText", play, "Score: 0");
        var life = Ui("LifeBar", play, null, typeof(Slider)).GetComponent<Slider>();
        life.maxValue = 100;
        var fill = Ui("Fill", life.transform, null, typeof(Image)).GetComponent<Image>();
        var multiplier = Ui("Multiplier", play, null, typeof(RadialSlider));
        var radial = multiplier.GetComponent<RadialSlider>();
        radial.valueText = Label("MultiplierText", multiplier.transform);
        radial.sliderImage = Ui("MultiplierFill", multiplier.transform, null, typeof(Image)).GetComponent<Image>();
        var waveText = Label("WaveText", play);
        // The boss health bar starts hidden. The wave controller is given it.
        var bossBar = Ui("BossHealthBar", ui, null, typeof(Slider));
        bossBar.SetActive(false);

        // Each tutorial panel is a label whose text is its own name, created active. They are
        // listed in Host's Screens.
        foreach (var panel in new[] { "MoveToGoal", "Dash", "HealthPickUp", "GoodJob", "MultiplierTutorialOne", "MultiplierTutorialTwo",
                     "MultiplierTutorialThree", "MultiplierTutorialFour", "MultiplierTutorialFive" })
        {
            Label(panel, ui, panel);
        }
        var goal = Make("Goal", new Vector3(6, 1, 0), null, null, typeof(Goal));
        Collider<SphereCollider>(goal, true);
        // This tutorial health pickup lasts 600 seconds, against 15 for the spawned prefab.
        var tutorialHealth = Make("HealthPickUpTutorial", new Vector3(0, 1, 6), null, null, typeof(HealthPickUp));
        Collider<SphereCollider>(tutorialHealth, true).radius = 0.75f;
        var th = tutorialHealth.GetComponent<HealthPickUp>();
        th.addedLife = 20;
        th.lifeTime = 600;
        th.offscreenIndicator = marker;

        var restart = Make("Restart", Vector3.zero, null, null, typeof(Restart)).GetComponent<Restart>();
        // These are assigned further down. The lambdas capture the variables themselves, not their
        // current values, so a click sees the components assigned later.
        GameStateController gsc = null;
        GameController gc = null;
        UpgradeSystem us = null;

        var pause = Ui("PauseScreen", ui, "showOnPause").transform;
        ButtonTo("Resume", pause, () => gsc.hidePaused());
        ButtonTo("Sound", pause, () => restart.SoundOnOff());
        ButtonTo("Restart", pause, () => gsc.Reload());

        var gameOver = Ui("GameOverScreen", ui, "showOnGameOver").transform;
        // Continue both hides the game-over screen and calls reviveShuriken. End saves the score
        // before loading the End scene.
        ButtonTo("Continue", gameOver, () =>
        {
            gsc.hideGameOver();
            gc.reviveShuriken();
        });
        ButtonTo("Retry", gameOver, () => restart.SceneLoad());
        ButtonTo("End", gameOver, () =>
        {
            restart.SaveScore();
            gsc.LoadLevel(End);
        });

        var score = Ui("ScoreScreen", ui, "showOnScore").transform;
        // The score screen reads the same ScoreVars object as GameController.
        var summary = score.gameObject.AddComponent<ScoreSummary>();
        summary.scoreVars = scoreVars;
        summary.stageTitle = Label("StageTitle", score).gameObject;
        summary.killsVarText = Label("Kills", score).gameObject;
        summary.bossVarText = Label("BossScore", score).gameObject;
        summary.multiplierVarText = Label("KillStreak", score).gameObject;
        summary.totalScoreVarText = Label("Total", score).gameObject;
        ButtonTo("ScoreContinue", score, () => gsc.hideScore());

        var picker = Ui("UpgradeScreen", ui, "showOnUpgrade", typeof(UpgradeSelection));
        // Two image slots and two text labels for the first upgrade screen, plus six fixed
        // description strings.
        Ui("upgrade_1", picker.transform, null, typeof(Image));
        Ui("upgrade_2", picker.transform, null, typeof(Image));
        Label("upgrade_1_text", picker.transform);
        Label("upgrade_2_text", picker.transform);
        var selection = picker.GetComponent<UpgradeSelection>();
        selection.upgradeScreen = true;
        selection.upgradeText1 = "Bonus life";
        selection.upgradeText2 = "Pickups stay longer";
        selection.upgradeText3 = "Pickups last longer";
        selection.upgradeText4 = "Pickups come sooner";
        selection.upgradeText5 = "Faster walking";
        selection.upgradeText6 = "Shorter dash cooldown";

        var offers = Ui("UpgradeScreen2", ui, "showOnUpgrade2").transform;
        // Each offer element carries both an Image and a Text on the same object.
        GameObject Offer(string name) => Ui(name, offers, null, typeof(Image), typeof(Text));
        var image1 = Offer("UpgradeImage1");
        var old1 = Offer("OldText1");
        var new1 = Offer("NewText1");
        var title1 = Offer("UpgradeTitle1");
        var image2 = Offer("UpgradeImage2");
        var old2 = Offer("OldText2");
        var new2 = Offer("NewText2");
        var title2 = Offer("UpgradeTitle2");
        // The two offer buttons choose upgrade index 0 and 1.
        ButtonTo("Upgrade1", offers, () => us.chosenUpgrade(0));
        ButtonTo("Upgrade2", offers, () => us.chosenUpgrade(1));
        // Reroll gets no onClick listener here. It carries UnityRerollAdsButton with maxReroll set
        // to 2.
        ButtonTo("Reroll", offers, null).gameObject.AddComponent<UnityRerollAdsButton>().maxReroll = 2;
        ButtonTo("Information", offers, () => gsc.rerollInformation());
        // The information panel is a child of the second upgrade screen, and its close button
        // calls setFalse on it.
        var information = Ui("RerollInformation", offers, null, typeof(setActiveFalse));
        Label("RerollInformationText", information.transform, "Watch an ad to roll new percentages.");
        ButtonTo("CloseInformation", information.transform, () => information.GetComponent<setActiveFalse>().setFalse());

        var controller = Make("GameController", Vector3.zero, null, null, typeof(GameController));
        gc = controller.GetComponent<GameController>();
        gc.scoreVars = scoreVars;
        gc.playerStats = playerStats;
        gc.scoreText = scoreText;
        gc.fadeOutWaveTextTime = 2;
        gc.newWaveNotification = waveText;
        gc.lifeSlider = life;
        gc.fill = fill;
        gc.multiplier = multiplier;
        gc.DestructionEffect = explosion.GetComponent<ParticleSystem>();
        gc.multiplierInterval = 6;
        gc.shuriken = shuriken;

        us = Make("UpgradeSystem", Vector3.zero, null, null, typeof(UpgradeSystem)).GetComponent<UpgradeSystem>();
        us.playerStats = playerStats;
        us.defaultPlayerStats = defaultPlayerStats;
        // ToList makes a new list, so changes to UpgradeSystem's list leave the static array
        // untouched.
        us.upgradeList = upgrades.ToList();
        us.upgradeImage1 = image1;
        us.oldText1 = old1;
        us.newText1 = new1;
        us.upgradeTitle1 = title1;
        us.upgradeImage2 = image2;
        us.oldText2 = old2;
        us.newText2 = new2;
        us.upgradeTitle2 = title2;
        // The private percentage bounds are set to 5 and 20 by reflection.
        SetPrivate(us, "minPercentage", 5);
        SetPrivate(us, "maxPercentage", 20);

        gsc = Make("GameStateController", Vector3.zero, null, null, typeof(GameStateController)).GetComponent<GameStateController>();
        gsc.rerollInformationObject = information;

        var wc = Make("WaveController", Vector3.zero, null, null, typeof(WaveController)).GetComponent<WaveController>();
        wc.pooledAmountFootman = 8;
        wc.pooledAmountSpinurai = 4;
        // Sliced bodies and damage texts stay a while, so those pools hold two waves' worth.
        wc.pooledAmountSlicedFootman = 16;
        wc.pooledAmountSlicedSpinurai = 8;
        wc.pooledAmountDamageText = 24;
        wc.pooledAmountTutorialEnemies = 3;
        wc.enemySliceDestroyTime = 3;
        wc.footmanPrefab = footman;
        wc.spinuraiPrefab = spinurai;
        wc.footmanSlicedPrefab = footmanSliced;
        wc.spinuraiSlicedPrefab = spinuraiSliced;
        wc.damageTextPrefab = damageText;
        wc.tutorialEnemyPrefab = tutorialEnemy;
        wc.bossHealthBar = bossBar;
        wc.spawnPoints = spawnPoints;
        wc.timeBetweenWaves = 3;
        // Four stages of five waves, no larger than the pools; waves 10 and 20 are the boss.
        var counts = new[] { (2, 0), (2, 1), (3, 1), (3, 2), (4, 2), (4, 2), (5, 2), (5, 3), (6, 3), (0, 0),
            (6, 3), (6, 4), (7, 3), (7, 4), (8, 3), (8, 4), (8, 4), (8, 4), (8, 4), (0, 0) };
        // Wave numbers run from 1. Index 9 gives 9 % 10 = 9, so waves 10 and 20 carry the boss
        // prefab and count zero footmen and spinurai.
        wc.waves = counts.Select((c, i) => new WaveController.Wave
        {
            name = "Wave " + (i + 1),
            numberOfFootman = c.Item1,
            numberOfSpinurai = c.Item2,
            rate = 1,
            hasBossfight = i % 10 == 9,
            bossPrefab = i % 10 == 9 ? boss : null
        }).ToArray();

        // Both pickup controllers share this one array of prefabs.
        var pickups = new[] { healthPickup, invincibilityPickup, timeFreezePickup, shurikenPickup };
        var pc = Make("PickupController", new Vector3(0, 1, 0), null, null, typeof(PickupController)).GetComponent<PickupController>();
        pc.pickups = pickups;
        pc.maxRange = 10;
        var npc = Make("NewPickupController", Vector3.zero, null, null, typeof(NewPickupController)).GetComponent<NewPickupController>();
        npc.player = player;
        npc.tutorialController = tutorial;
        npc.pickups = pickups;
        npc.minSpawnRate = 10;
        npc.maxSpawnrate = 20;
        // Private timer and range values set by reflection.
        SetPrivate(npc, "playerNearTimer", 2f);
        SetPrivate(npc, "rangeSqr", 4f);
        // The first pickup point, at (10, 1, 10), has spawnRate 12 and offers only health. The
        // second, at (-10, 1, -10), has an empty pickup list and the default spawnRate.
        npc.spawnPoints = new[]
        {
            new NewPickupController.SpawnPoint { position = Make("PickupPoint1", new Vector3(10, 1, 10)).transform, spawnRate = 12, pickups = new[] { healthPickup } },
            new NewPickupController.SpawnPoint { position = Make("PickupPoint2", new Vector3(-10, 1, -10)).transform, pickups = new GameObject[0] }
        };
    }

    #endregion
}
