using DarkTonic.MasterAudio;
using Heyzap;
using Pathfinding;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>
/// The ads start and the ads labels, achievements and the escape window, and the animation
/// events and collisions that drive the nuns' walk and steps and the cinematic's sounds.
/// </summary>
public class AchievementsTests
{
    public AchievementsTests()
    {
        Scene.Begin();
        Scene.AddPlayer();
    }

    /// <summary>Plays a clip of the given length on the object, with these events by time.</summary>
    static void Play(GameObject go, float length, WrapMode wrap, params (float time, string name)[] events)
    {
        // Length, wrap mode and event times set how often each handler fires. A 1 s Loop clip with
        // an event at 0.5 fires it at 0.5 and at 1.5 within two seconds, while a Once clip fires
        // each event a single time.
        var clip = new AnimationClip { length = length, wrapMode = wrap };
        foreach (var e in events)
        {
            clip.AddEvent(new AnimationEvent { time = e.time, functionName = e.name });
        }
        // GetComponent is tried first, so a second Play on the same object adds its clip to the
        // Animation already there instead of adding another one.
        var anim = go.GetComponent<Animation>() ?? go.AddComponent<Animation>();
        anim.AddClip(clip, "clip");
        anim.Play("clip");
    }

    [Fact]
    public void MediationStartsOnceWithConsentDeclinedAndStaysAcrossScenes()
    {
        // HeyzapAds.calls is static and outlives each test, so it is emptied before the exact-list
        // assertion.
        HeyzapAds.calls.Clear();
        var hz = new GameObject("Heyzap").AddComponent<HeyzapController>();
        // The controller is created before Scene.Begin. The asserts expect it to still exist
        // afterwards and to have logged its consent call (False) and its start call only once, in
        // that order.
        Scene.Begin();

        Assert.True(hz != null);
        Assert.Equal(new[] { "SetGdprConsent:False", "Start:YOUR_HEYZAP_PUBLISHER_ID:0" }, HeyzapAds.calls);
        hz.ShowDashboard();
        Assert.Equal("ShowMediationTestSuite", HeyzapAds.calls[2]);
        // The object outlived Scene.Begin above, so it is destroyed and a frame is stepped to keep
        // it out of later tests.
        Object.Destroy(hz.gameObject);
        Engine.Step(0.02f);
    }

    [Fact]
    public void AdsCheckBoxShowsExactlyOneLabel()
    {
        var check = Scene.Add<CustomCheckBoxUnlockConfiguration>("AdsCheck");
        GameObject on = check.adsEnabledText = Scene.Add("Enabled");
        GameObject off = check.adsDisabledText = Scene.Add("Disabled");
        Scene.Start();

        // The method is called with false and then true, so each label is checked both shown and
        // hidden.
        check.OnEnableAds(false);
        Assert.False(on.activeSelf);
        Assert.True(off.activeSelf);
        check.OnEnableAds(true);
        Assert.True(on.activeSelf);
        Assert.False(off.activeSelf);
    }

    /// <summary>
    /// These fields are filled by BuildAchievementsScene and replaced when it runs again after the
    /// restart.
    /// </summary>
    MiniGameLogicBehaviour minigame;
    NunDriverController nun;
    EasterEggsManager eggs;

    void BuildAchievementsScene()
    {
        Scene.Add<AchievementsManager>("Achievements");
        minigame = Scene.Add<MiniGameLogicBehaviour>("Minigame");
        minigame.scoreTxt = Scene.Add<TextMeshProUGUI>("Score");
        minigame.timerTxt = Scene.Add<TextMeshProUGUI>("Timer");
        nun = Scene.Add<NunDriverController>("DriverNun");
        nun.gameObject.AddComponent<CharacterController>();
        nun.anim = nun.gameObject.AddComponent<Animation>();
        nun.anim.AddClip(new AnimationClip(), "sit");
        nun.cesta = Scene.Add("Basket", default(Vector3), nun.transform).transform;
        nun.cleanClothWearing = Scene.Add("Clean", default(Vector3), nun.transform);
        nun.dirtyClothWearing = Scene.Add("Dirty", default(Vector3), nun.transform);
        nun.nunClothWearing = Scene.Add("Habit", default(Vector3), nun.transform);
        eggs = Scene.Add<EasterEggsManager>("EasterEggs");
        // There is a single easter egg, named egg; the restart test expects it saved under
        // easteregg_egg.
        eggs.easterEggs.Add(new EasterEggData { name = "egg" });
        Scene.Start();
    }

    [Fact]
    public void AchievementsAreCountedReportedAndKeptAcrossARestart()
    {
        // Social.reports is static, so it is cleared before the exact-order comparison at the end.
        Social.reports.Clear();
        BuildAchievementsScene();
        // Points and the mask piece are set directly. The expected reports hold MINIGAME_COMPLETE
        // once, with progress 100.
        minigame.currentPoints = 300;
        minigame.maskPieceCompleted = true;
        minigame.OnCompleteMinigame();
        nun.StartRagDoll(nun.transform.position);
        Assert.True(eggs.IsEasterEgg("egg"));

        // Application.Quit followed by Scene.Begin(keepPrefs: true) stands for a restart: the
        // scene is built again while PlayerPrefs keeps its values.
        Application.Quit();
        Scene.Begin(keepPrefs: true);
        Scene.AddPlayer();
        BuildAchievementsScene();
        nun.StartRagDoll(nun.transform.position);

        // Trace: the first ragdoll reports EXPLODENUN_REPETITION:1, and the one after the restart
        // reports 2, not 1. So the count is read back from PlayerPrefs, where the next line
        // asserts it as 2.
        Assert.Equal(new[] { "MINIGAME_COMPLETE:100", "EXPLODENUN_REPETITION:1", "EXPLODENUN_REPETITION:2" }, Social.reports);
        Assert.Equal(2, PlayerPrefs.GetInt("achievement_EXPLODENUN_REPETITION"));
        Assert.Equal(1, PlayerPrefs.GetInt("easteregg_egg"));
    }

    [Fact]
    public void EscapeWindowStrikesThroughTheCompletedModes()
    {
        var window = Scene.Add<EscapeAchievementWindow>("EscapeWindow");
        window.modes.Add(Scene.Add<TextMeshProUGUI>("Easy"));
        window.modes.Add(Scene.Add<TextMeshProUGUI>("Hard"));
        // Mode 1 starts struck through and mode 0 starts normal, the reverse of the units'
        // completed flags. The asserts therefore show that Configure sets each style, rather than
        // only adding strikethrough.
        window.modes[1].fontStyle = FontStyles.Strikethrough;
        Scene.Start();
        var group = new AchievementGroup();
        group.units.Add(new AchievementUnit { completed = true });
        group.units.Add(new AchievementUnit());

        window.Configure(group);

        Assert.Equal(FontStyles.Strikethrough, window.modes[0].fontStyle);
        Assert.Equal(FontStyles.Normal, window.modes[1].fontStyle);
    }

    [Fact]
    public void AnimationEventsAndFallsDriveSpeedsAndSounds()
    {
        var walker = Scene.Add<AIPath>("Nun");
        var model = Scene.Add<ZombieAnimationController>("Model", default(Vector3), walker.transform);
        var cinematic = Scene.Add<CinematicaCameraAnimationEvents>("CinematicCamera");
        cinematic.running = "cinematic_running";
        var padlock = Scene.Add<FallBehaviour>("Padlock", new Vector3(2, 1, 0));
        var driver = Scene.Add<DriverNunAnimationEvents>("DriverNun", new Vector3(0, 1, 5));
        driver.stepSound = "nun_step";
        Scene.Start();
        // Trace for the model: DoStop is at 0.5 s and DoContinue at 1.5 s in a 2 s loop. After the
        // first Run(1f) only DoStop has fired (speed 0.45), and after the second DoContinue has
        // fired too (speed 1.05).
        Play(model.gameObject, 2, WrapMode.Loop, (0.5f, "DoStop"), (1.5f, "DoContinue"));
        Play(cinematic.gameObject, 1, WrapMode.Once, (0.2f, "StartRunning"));
        // The driver's Step fires at 0.5 s and at 1.5 s of the first two seconds, which gives the
        // two nun_step requests asserted below.
        Play(driver.gameObject, 1, WrapMode.Loop, (0.5f, "Step"));

        Scene.Run(1f);
        Assert.Equal(0.45f, walker.maxSpeed);
        Assert.True(Scene.Played("cinematic_running"));
        Scene.Run(1f);
        Assert.Equal(1.05f, walker.maxSpeed);

        padlock.SendMessage("OnCollisionEnter", new Collision { collider = Scene.player.GetComponent<CharacterController>() });
        // The position check uses Vector3's ==, which accepts a squared difference below 1e-10
        // rather than needing exact equality.
        Assert.Contains(MasterAudio.requests, r => r.sound == "fall_padlock" && r.position == padlock.transform.position);

        Assert.Equal(2, MasterAudio.requests.FindAll(r => r.sound == "nun_step").Count);
        // Raised to y 2.6, the driver keeps looping for two more seconds, but the count must stay
        // at 2, so those Step events play no sound at that height.
        driver.transform.position = new Vector3(0, 2.6f, 5);
        Scene.Run(2f);
        Assert.Equal(2, MasterAudio.requests.FindAll(r => r.sound == "nun_step").Count);
    }
}
