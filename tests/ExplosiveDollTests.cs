/*
 * Sets up the player holding an explosive doll near a chicken and the laundry van with its driver
 * nun. It then presses the start, recharge, drop and stand-up buttons and checks the blast's
 * effects and which buttons show. Build does all the setup and ends with an action press that
 * takes the doll, so each test starts with the doll in hand. Retake moves the doll back in front
 * of the player and picks it up again. The blast positions in the tests are measured from the
 * hand.
 */
using DarkTonic.MasterAudio;
using Heyzap;
using Pathfinding;
using UnityEngine;
using Xunit;

/// <summary>
/// The explosive doll in the player's hand: its start and recharge buttons, the rewarded ad that
/// reloads it and the blast that reaches the chickens and the driver nun.
/// </summary>
public class ExplosiveDollTests
{
    ExplosiveDollTakeable doll;
    ChickenBehaviour chicken;
    NunDriverController nun;
    LaundryCarController van;
    Rigidbody joint;
    GameObject start, label, recharge;

    /// <summary>The player, a loaded doll ahead, a chicken and the van with the driver nun in it.
    /// The blast happens at the hand, (0.3, 1, 0.4).</summary>
    void Build(Vector3 chickenAt, Vector3 vanAt, bool loaded = true)
    {
        Scene.Begin();
        Scene.AddPlayer();
        // Child 0 of the start button is its label, which the trunk test expects to hide. Both
        // buttons start off, so the tests see only what holding the doll switches on.
        start = Scene.ui.startDollButton;
        label = start.transform.GetChild(0).gameObject;
        recharge = Scene.ui.rechargeGunButton;
        start.SetActive(false);
        recharge.SetActive(false);
        Scene.Add<AdsManager>("Ads");
        Scene.Add<NunsManager>("Nuns");
        Scene.Add<AchievementsManager>("Achievements");
        // The inactive parent keeps the explosion prefab out of the live scene. The single active
        // ParticleSystem found after a blast is therefore the spawned copy.
        var assets = new GameObject("Assets");
        assets.SetActive(false);
        var refs = Scene.Add<PrefabReferences>("Prefabs");
        refs.explosionPrefab = Scene.Add("Explosion", default(Vector3), assets.transform);
        refs.explosionPrefab.AddComponent<ParticleSystem>();

        doll = Scene.Add<ExplosiveDollTakeable>("Doll", new Vector3(0, 0.6f, 1));
        Scene.Box(doll.gameObject, new Vector3(0.4f, 0.4f, 0.4f));
        doll.gameObject.AddComponent<Rigidbody>();
        doll.ammunitionGraphics = Scene.Add("Charge", default(Vector3), doll.transform);
        // The loaded argument sets both the flag and the visible charge. The recharge test expects
        // them to come back together.
        doll.ammunitionGraphics.SetActive(loaded);
        doll.hasAmmunition = loaded;

        chicken = Scene.Add<ChickenBehaviour>("Chicken", chickenAt);
        chicken.gameObject.AddComponent<CharacterController>();
        chicken.gameObject.AddComponent<ChickenTakeable>().ia = chicken;
        chicken.anim = chicken.gameObject.AddComponent<Animation>();
        Scene.Add("Body", chickenAt, chicken.transform);
        chicken.particles = Scene.Add("Particles", chickenAt, chicken.transform);
        Scene.Add("Smoke", chickenAt, chicken.particles.transform);
        chicken.particles.SetActive(false);
        // The grilled chicken starts hidden under the chicken; a kill shows it and unparents it.
        chicken.grilled_chicken = Scene.Add<TakeableObject>("GrilledChicken", chickenAt, chicken.transform);
        chicken.grilled_chicken.gameObject.SetActive(false);

        van = Scene.Add<LaundryCarController>("Van", vanAt);
        Scene.Add("Motor", vanAt, van.transform);
        van.anim = van.gameObject.AddComponent<Animation>();
        van.anim.AddClip(new AnimationClip(), "enter");
        van.anim.AddClip(new AnimationClip(), "exit");
        van.nmc = Scene.Add<NavmeshCut>("Cut", vanAt, van.transform);
        van.baul = Scene.Add<BaulBehaviour>("Trunk", vanAt, van.transform);
        van.backDoorLeft = Scene.Add("BackDoorL", vanAt, van.transform).transform;
        van.backDoorRight = Scene.Add("BackDoorR", vanAt, van.transform).transform;

        // The nun has one ragdoll joint: a kinematic body with a collider from Scene.Box. A lethal
        // blast makes it non-kinematic.
        nun = Scene.Add<NunDriverController>("DriverNun");
        nun.gameObject.AddComponent<CharacterController>();
        nun.anim = nun.gameObject.AddComponent<Animation>();
        nun.anim.AddClip(new AnimationClip(), "sit");
        nun.car = van;
        nun.carParent = Scene.Add("Seat", vanAt, van.transform).transform;
        nun.cesta = Scene.Add("Basket", vanAt, nun.transform).transform;
        nun.cleanClothWearing = Scene.Add("Clean", vanAt, nun.transform);
        nun.dirtyClothWearing = Scene.Add("Dirty", vanAt, nun.transform);
        nun.nunClothWearing = Scene.Add("Clothes", vanAt, nun.transform);
        var hip = Scene.Add("Hip", vanAt, nun.transform);
        Scene.Box(hip, new Vector3(0.2f, 0.2f, 0.2f));
        joint = hip.AddComponent<Rigidbody>();
        joint.isKinematic = true;
        nun.ragdollJoints.Add(new RagDollElement { rb = joint });

        Scene.Start();
        // This press takes the doll, which was placed one unit ahead of the player.
        Scene.ui.OnActionButton();
    }

    [Fact]
    public void StartingTheLoadedDollGrillsTheChickenAndThrowsTheNunNearby()
    {
        // The chicken is about 1.36 from the hand at (0.3,1,0.4) and the van about 1.75, both
        // within the blast's reach.
        Build(new Vector3(1, 0, 1), new Vector3(-1, 0, 1));
        Assert.True(start.activeSelf && label.activeSelf);
        Assert.False(recharge.activeSelf);
        Vector3 at = doll.transform.position;
        nun.sleeping = true;

        Scene.ui.OnStartButton();
        Engine.Step(0.02f);

        // Exactly one explosion spawns, at the doll's position.
        Assert.Equal(at, Assert.Single(Object.FindObjectsOfType<ParticleSystem>()).transform.position);
        Assert.True(Scene.Played("explosion"));
        Assert.Equal(ChickenBehaviour.ChickenState.DIED, chicken.state);
        Assert.True(chicken.grilled_chicken.gameObject.activeInHierarchy);
        Assert.Null(chicken.grilled_chicken.transform.parent);
        Assert.Equal(NunDriverController.NunDriverState.DEAD, nun.state);
        // The last sound request sent for the nun stops all of her sounds.
        Assert.Equal("StopAllSoundsOfTransform", MasterAudio.requests.FindLast(r => r.transform == nun.transform).call);
        Assert.False(joint.isKinematic);
        Assert.True(joint.GetComponent<Collider>().enabled);
        // The van's enter clip is frozen at speed 0 once its driver is dead.
        Assert.Equal(0f, van.anim["enter"].speed);
        Assert.False(doll.hasAmmunition || doll.ammunitionGraphics.activeSelf);
        Assert.False(start.activeSelf || recharge.activeSelf);
    }

    [Fact]
    public void AnEmptyDollOffersTheRechargeOnlyWithAReadyAdAndTheWatchedAdReloadsIt()
    {
        // When unloaded, neither button shows, and pressing recharge or start does nothing.
        Build(new Vector3(1, 0, 1), new Vector3(-1, 0, 1), false);
        Assert.False(start.activeSelf || recharge.activeSelf);
        Scene.ui.OnRechargeDollButton();
        Scene.ui.OnStartButton();
        Assert.False(doll.hasAmmunition || Scene.Played("explosion"));

        // Once the rechargedoll ad is ready, retaking the empty doll offers recharge but not
        // start, and dropping the doll hides both.
        HZIncentivizedAd.MakeReadyForTest("rechargedoll");
        Scene.ui.OnDropButton();
        Retake();
        Assert.True(recharge.activeSelf);
        Assert.False(start.activeSelf);
        Scene.ui.OnDropButton();
        Assert.False(start.activeSelf || recharge.activeSelf);

        Retake();
        // Recharging through the ready ad reloads the doll and brings back start with its label.
        // Firing then hides both buttons again.
        Scene.ui.OnRechargeDollButton();
        Assert.True(doll.hasAmmunition && doll.ammunitionGraphics.activeSelf);
        Assert.True(start.activeSelf && label.activeSelf);
        Assert.False(recharge.activeSelf);
        Scene.ui.OnStartButton();
        Assert.False(start.activeSelf || recharge.activeSelf);
    }

    void Retake()
    {
        // Puts the doll back at (0,0.6,1). One step lets it become the action target, and then
        // action is pressed.
        doll.transform.position = new Vector3(0, 0.6f, 1);
        Engine.Step(0.02f);
        Scene.ui.OnActionButton();
    }

    [Fact]
    public void HidingInTheTrunkHidesTheStartLabelAndPuttingTheDollDownClearsItsButton()
    {
        Build(new Vector3(1, 0, 1), new Vector3(-1, 0, 1));
        // Setting outPosition gives standing up a place to put the player. Hiding in the trunk
        // keeps the start button but hides its label, and standing up restores the label.
        van.baul.outPosition = van.transform;
        van.baul.Touched();
        Assert.True(start.activeSelf);
        Assert.False(label.activeSelf);
        Scene.ui.OnStandUpButton();
        Assert.True(label.activeSelf);

        Scene.ui.OnDropButton();
        Assert.False(start.activeSelf);
    }

    [Fact]
    public void ABlastTwoUnitsAwaySparesTheChickenAndTheNun()
    {
        // On the ground plane the chicken and the nun's van are both 2.01 from the hand, about
        // 2.245 in 3D, and neither is hurt.
        Build(new Vector3(2.31f, 0, 0.4f), new Vector3(0.3f, 0, -1.61f));
        Scene.ui.OnStartButton();
        Engine.Step(0.02f);

        Assert.True(Scene.Played("explosion"));
        Assert.NotEqual(ChickenBehaviour.ChickenState.DIED, chicken.state);
        Assert.False(chicken.grilled_chicken.gameObject.activeInHierarchy);
        Assert.NotEqual(NunDriverController.NunDriverState.DEAD, nun.state);
        // The joint stays kinematic, so the nun was not thrown.
        Assert.True(joint.isKinematic);
    }
}
