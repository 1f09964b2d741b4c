using System.Linq;
using DarkTonic.MasterAudio;
using UnityEngine;
using Xunit;

/// <summary>The garage door's panel as its "open" clip moves it: up out of the way, down again.</summary>
public class GaragePanel : MonoBehaviour
{
	void Up() { GetComponent<BoxCollider>().enabled = false; }
	void Down() { GetComponent<BoxCollider>().enabled = true; }
}

/// <summary>The laundry van (z -10), the garage door (z -4), the laundry door (z 0), the elevator (z 4).</summary>
public class LaundryVanTests
{
	LaundryCarController car;
	NunDriverController nun;
	BaulBehaviour baul;
	GarageDoorButtonBehaviour outer, inner;

	public LaundryVanTests()
	{
		Scene.Begin();
		Scene.AddPlayer();
		Scene.player.transform.position = new Vector3(20, 0, 20);
		Build();
	}

	static Transform At(string name, float x, float z, Transform parent = null)
	{
		return Scene.Add(name, new Vector3(x, 0, z), parent).transform;
	}

	static GameObject[] Objects(string name, Transform parent)
	{
		return Enumerable.Range(0, 3).Select(i => Scene.Add(name + i, default(Vector3), parent)).ToArray();
	}

	static void Clip(Animation anim, string name, float length, bool loop, params (float time, string call)[] events)
	{
		var clip = new AnimationClip { length = length, wrapMode = loop ? WrapMode.Loop : WrapMode.Once };
		foreach (var e in events) clip.AddEvent(new AnimationEvent { time = e.time, functionName = e.call });
		anim.AddClip(clip, name);
	}

	static GarageDoorButtonBehaviour Button(string name, float z, Animation garage)
	{
		var b = Scene.Add<GarageDoorButtonBehaviour>(name, new Vector3(2.5f, 1, z));
		b.doorAnimation = garage;
		b.position = At(name + "Spot", 2, 2 * z + 4);
		return b;
	}

	/// <summary>The scene of every test here.</summary>
	void Build()
	{
		var finish = Scene.Add("FinishScreen");
		finish.SetActive(false);
		Scene.Add<CinematicsManager>("Cinematics").finishScreen = finish;
		Scene.Add<NunsManager>("Nuns");
		Scene.Add<AchievementsManager>("Achievements");
		Scene.Add<GarageElevatorAlarmBehaviour>("Alarm", new Vector3(0, 0, 2));
		Scene.Box(Scene.Add<TelephoneBehaviour>("Telephone", new Vector3(20, 0.6f, 21)).gameObject, new Vector3(0.4f, 0.4f, 0.4f));

		var garage = Scene.Add<Animation>("GarageDoor", new Vector3(0, 1, -4));
		Clip(garage, "open", 0.5f, false, (0, "Down"), (0.5f, "Up"));
		Scene.Box(garage.gameObject, new Vector3(4, 2, 0.2f));
		garage.gameObject.AddComponent<GaragePanel>();
		garage.gameObject.layer = 9;
		outer = Button("OuterButton", -4.5f, garage);
		inner = Button("InnerButton", -3.5f, garage);
		outer.other = inner;
		inner.other = outer;
		garage.gameObject.AddComponent<GarageTouchable>().interior = inner;
		var door = Scene.Add<OpenCloseBehaviour>("LaundryDoor", new Vector3(0, 1, 0));
		Scene.Box(door.gameObject, new Vector3(1, 2, 0.2f));
		door.gameObject.layer = 8;

		car = Scene.Add<LaundryCarController>("LaundryCar", new Vector3(0, 0, -10));
		Transform van = car.transform;
		car.anim = car.gameObject.AddComponent<Animation>();
		Clip(car.anim, "enter", 2, false, (0, "OpenEntranceDoor"), (2, "CloseEntranceDoor"));
		Clip(car.anim, "exit", 2, false, (0, "OpenEntranceDoor"), (2, "CloseEntranceDoor"), (2, "OnOutsideSchool"));
		car.nmc = Scene.Add<Pathfinding.NavmeshCut>("NavmeshCut", default(Vector3), van);
		car.backDoorRight = At("BackDoorRight", 1, -9, van);
		car.backDoorLeft = At("BackDoorLeft", -1, -9, van);
		car.driverDoor = At("DriverDoor", -1, -10, van);
		car.baskets = Objects("Basket", van);
		car.cleanBaskets = Objects("CleanBasket", van);
		car.lights = Scene.Add("Lights", default(Vector3), van);
		car.entranceDoor = At("EntranceDoor", 0, -15);
		baul = car.baul = Scene.Add<BaulBehaviour>("Trunk", new Vector3(0, 0.5f, -10), van);
		Scene.Box(baul.gameObject, new Vector3(1.5f, 2.5f, 1.5f));
		baul.dirtyClothPacks = Objects("DirtyPack", van);
		baul.tapa = At("Lid", 0, -10, van);
		baul.outPosition = At("TrunkOut", 0, -12);

		nun = car.driver = Scene.Add<NunDriverController>("DriverNun");
		nun.gameObject.AddComponent<CharacterController>().center = Vector3.up;
		nun.gameObject.AddComponent<DriverNunAnimationEvents>().stepSound = "nun_step";
		nun.anim = nun.gameObject.AddComponent<Animation>();
		foreach (string c in "sit idle1 idle2 idle_basket idle_dirty sleeping".Split()) Clip(nun.anim, c, 1, true);
		foreach (string c in "walk run walk_basket walk_dirty".Split()) Clip(nun.anim, c, 1, true, (0.25f, "Step"), (0.75f, "Step"));
		Clip(nun.anim, "take_basket", 1, false);
		Clip(nun.anim, "sit_chair", 0.5f, false);
		nun.car = car;
		nun.baul = baul;
		nun.carParent = At("Seat", -1, -10, van);
		nun.carDoorPosition = At("CarDoorSpot", -1.5f, -9);
		nun.carBackPosition = At("CarBackSpot", 0, -7);
		nun.laundryPosition = At("LaundrySpot", 0, 3);
		nun.sleepPosition = At("Chair", 3, 2);
		nun.parkingPosition = At("Parking", -5, -7);
		nun.gdoorBehaviourExterior = outer;
		nun.gdoorBehaviourInterior = inner;
		nun.elevatorDoor = At("ElevatorDoor", 0, 4);
		nun.elevatorBaskets = Objects("ElevatorBasket", null);
		nun.elevatorCleanBaskets = Objects("ElevatorCleanBasket", null);
		nun.elevatorNunClothes = Objects("ElevatorNunClothes", null);
		var worn = Objects("Worn", nun.transform);
		nun.cesta = worn[0].transform;
		nun.dirtyClothWearing = worn[1];
		nun.cleanClothWearing = worn[2];
		nun.nunClothWearing = Scene.Add("NunCloth", default(Vector3), nun.transform);
		nun.fireBody = Scene.Add("Fire", default(Vector3), nun.transform);
		nun.fireBody.AddComponent<ParticleSystem>();
		nun.fireBody.SetActive(false);
		nun.layersToCheckDoors = 3 << 8;
		nun.layersToCheckWay = 1 << 9;
		nun.layersToCheckSeePlayer = 1;
		nun.gameObject.layer = 10;
	}

	static void RunUntil(System.Func<bool> done, float seconds)
	{
		for (float t = 0; t < seconds && !done(); t += 0.05f) Engine.Step(0.05f);
		Assert.True(done());
	}

	[Fact]
	public void CalledVanDoesItsRoundAndLeavesWithThePlayerHiddenInTheTrunk()
	{
		var number = Scene.Add<TakeableObject>("PhoneNumber");
		number.id = 8885;
		Scene.Start();
		number.Touched();
		Scene.ui.OnActionButton();
		Scene.Run(4.5f);
		Assert.True(car.carOnSchool);
		Assert.Equal("The laundry van is on its way.", Scene.messages.messageTxt.text);

		RunUntil(() => nun.sleeping, 120);
		Assert.True(nun.elevatorBaskets.All(b => b.activeSelf));
		Assert.DoesNotContain(car.baskets, b => b.activeSelf);
		var alarm = GarageElevatorAlarmBehaviour.instance;
		Assert.True(outer.opened && inner.opened && alarm.activated);
		Assert.True(Scene.Played("door_open") && Scene.Played("door_close") && Scene.Played("nun_step"));

		alarm.SendMessage("OnTriggerEnter", Scene.player.GetComponent<CharacterController>());
		Assert.False(nun.sleeping);
		Scene.player.transform.position = new Vector3(0, 0, -12);
		Engine.Step(0.05f);
		Scene.ui.OnActionButton();
		Assert.True(baul.hidden && Scene.player.isHidden);
		Scene.ui.OnStandUpButton();
		Assert.False(baul.hidden || Scene.player.isHidden);
		Assert.Equal(baul.outPosition.position, Scene.player.transform.position);
		Scene.ui.OnActionButton();
		Assert.True(baul.hidden);

		RunUntil(() => CinematicsManager.instance.finishScreen.activeSelf, 200);
		Assert.True(car.cleanBaskets.All(b => b.activeSelf));
		Assert.DoesNotContain(nun.elevatorCleanBaskets, b => b.activeSelf);
		Assert.False(car.doorOpened);
		Scene.Run(220);
		Assert.False(car.carOnSchool);
	}

	[Fact]
	public void TelephoneWithoutTheNumberAndTheGarageButtons()
	{
		Scene.Start();
		Scene.ui.OnActionButton();
		Scene.Run(5);
		Assert.Equal("You need a phone number to call.", Scene.messages.messageTxt.text);
		Assert.False(car.carOnSchool);

		outer.Touched();
		inner.Touched();
		Assert.Equal("It's already moving.", Scene.messages.messageTxt.text);
		Scene.Run(0.6f);
		Assert.True(inner.opened && !outer.inUse);
		inner.Touched();
		Assert.Equal(-1, outer.doorAnimation["open"].speed);
		Scene.Run(0.6f);
		Assert.False(outer.opened || inner.inUse);
	}

	[Fact]
	public void DriverBlownUpWhileDrivingStopsTheVan()
	{
		Scene.Start();
		car.CallCar();
		Scene.Run(1);
		nun.OnExplode(nun.transform.position);
		Assert.Equal(NunDriverController.NunDriverState.DEAD, nun.state);
		Assert.Equal(0, car.anim["enter"].speed);
		Scene.Run(10);
		Assert.Equal(nun.carParent, nun.transform.parent);
	}

	[Fact]
	public void BurntDriverRunsToTheParkingThenDrivesOff()
	{
		Scene.Start();
		car.CallCar();
		RunUntil(() => nun.anim.IsPlaying("walk"), 10);
		nun.OnBurnt();
		Assert.True(nun.fireBody.activeSelf);
		RunUntil(() => !nun.fireBody.activeSelf, 20);
		Assert.True(Vector3.Distance(nun.transform.position, nun.parkingPosition.position) < 0.5f);
		RunUntil(() => !car.carOnSchool, 30);
		Assert.True(Scene.Played("car_horn"));
		Scene.Run(200.5f);
		Assert.True(car.carOnSchool);
	}

	[Fact]
	public void NoiseWakesTheSleepingDriverOnlyNearAndWithThePlayerInSight()
	{
		Scene.Start();
		car.CallCar();
		RunUntil(() => nun.sleeping, 120);
		Scene.Run(1);
		Scene.player.transform.position = new Vector3(3, 0, 5);
		NunsManager.instance.AddNoise(new Vector3(3, 0, 12), 5);
		Scene.player.transform.position = new Vector3(3, 0, -1);
		MasterAudio.requests.Clear();
		NunsManager.instance.AddNoise(new Vector3(3, 0, 4), 5);
		Assert.True(nun.sleeping && Scene.Played("nun_snoring"));
		Scene.player.transform.position = new Vector3(3, 0, 5);
		NunsManager.instance.OnDidNoiseWithObject(new Vector3(3, 0, 4), 5);
		Assert.False(nun.sleeping);
		Assert.True(nun.seePlayer);
	}
}
