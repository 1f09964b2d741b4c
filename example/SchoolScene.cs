/*
 * Builds one school scene under Scene.root so that Scene.Start can wake it all at once. Build
 * makes the managers, the telephone, the garage door with its two linked buttons, the laundry
 * door, the van with its trunk, and the driver nun. The nun's fields point back at the car, the
 * trunk, the buttons and the marker spots. The static fields keep the van, nun, trunk and buttons
 * so that Program and the tests can read them after Build. Scene.Begin must run before Build,
 * because Scene.Add parents every object to Scene.root. Program also calls Scene.AddPlayer before
 * Build.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// One school scene: the laundry van (z -10) with its trunk and driver nun, the garage door
/// (z -4) and its buttons, the laundry door (z 0), the elevator (z 4), the telephone, and the
/// managers they call.
/// </summary>
public static class SchoolScene
{
	public static LaundryCarController car;
	public static NunDriverController nun;
	public static BaulBehaviour baul;
	public static GarageDoorButtonBehaviour outer, inner;

	/// <summary>
	/// Makes a bare ground-level marker at y 0. A null parent puts it under Scene.root, and the
	/// position is set in world space after parenting.
	/// </summary>
	static Transform At(string name, float x, float z, Transform parent = null)
	{
		return Scene.Add(name, new Vector3(x, 0, z), parent).transform;
	}

	/// <summary>
	/// Makes three objects named name0 to name2, all at the origin under parent, or under
	/// Scene.root when parent is null.
	/// </summary>
	static GameObject[] Objects(string name, Transform parent)
	{
		return Enumerable.Range(0, 3).Select(i => Scene.Add(name + i, default(Vector3), parent)).ToArray();
	}

	/// <summary>
	/// Adds a clip of the given length that either loops or plays once; each event calls the named
	/// method on the animated object at its time.
	/// </summary>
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
		// The spot lies at z 2z+4, on the far side of the door at z -4 from its button: the outer
		// button at -4.5 gets a spot at -5, and the inner one at -3.5 gets a spot at -3.
		b.position = At(name + "Spot", 2, 2 * z + 4);
		return b;
	}

	/// <summary>Builds the van's scene under Scene.root; the player and the UI come from Scene.AddPlayer.</summary>
	public static void Build()
	{
		var finish = Scene.Add("FinishScreen");
		// The finish screen starts hidden until CinematicsManager.ShowFinish activates it.
		finish.SetActive(false);
		Scene.Add<CinematicsManager>("Cinematics").finishScreen = finish;
		Scene.Add<NunsManager>("Nuns");
		Scene.Add<AchievementsManager>("Achievements");
		Scene.Add<GarageElevatorAlarmBehaviour>("Alarm", new Vector3(0, 0, 2));
		// Program puts the player at (20,0,20), so the eyes are at y 0.6 and this phone sits 1
		// unit straight ahead, inside the 1.6 reach that Scene.Begin sets.
		Scene.Box(Scene.Add<TelephoneBehaviour>("Telephone", new Vector3(20, 0.6f, 21)).gameObject, new Vector3(0.4f, 0.4f, 0.4f));

		var garage = Scene.Add<Animation>("GarageDoor", new Vector3(0, 1, -4));
		// Through the GaragePanel added below, Down enables the panel's box at time 0 and Up
		// disables it at 0.5 s.
		Clip(garage, "open", 0.5f, false, (0, "Down"), (0.5f, "Up"));
		Scene.Box(garage.gameObject, new Vector3(4, 2, 0.2f));
		garage.gameObject.AddComponent<GaragePanel>();
		garage.gameObject.layer = 9;
		outer = Button("OuterButton", -4.5f, garage);
		inner = Button("InnerButton", -3.5f, garage);
		// Each button holds a reference to the other, so the pair stays linked from either side.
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
		// Parented to Scene.root rather than the van, so it does not move with the van.
		car.entranceDoor = At("EntranceDoor", 0, -15);
		baul = car.baul = Scene.Add<BaulBehaviour>("Trunk", new Vector3(0, 0.5f, -10), van);
		Scene.Box(baul.gameObject, new Vector3(1.5f, 2.5f, 1.5f));
		baul.dirtyClothPacks = Objects("DirtyPack", van);
		baul.tapa = At("Lid", 0, -10, van);
		// Sits at world z -12, 2 units behind the trunk at -10; BaulBehaviour moves the player
		// here on leaving the trunk.
		baul.outPosition = At("TrunkOut", 0, -12);

		nun = car.driver = Scene.Add<NunDriverController>("DriverNun");
		nun.gameObject.AddComponent<CharacterController>().center = Vector3.up;
		nun.gameObject.AddComponent<DriverNunAnimationEvents>().stepSound = "nun_step";
		nun.anim = nun.gameObject.AddComponent<Animation>();
		// The standing clips loop with no events, while the walking clips below fire Step at 0.25
		// s and 0.75 s, twice per one-second loop.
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
		// These elevator object sets go under Scene.root, not under the nun or the van.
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
		// 3 << 8 sets bits 8 and 9, the laundry door's and the garage door's layers; 1 << 9 is the
		// garage door's layer alone, and 1 is layer 0.
		nun.layersToCheckDoors = 3 << 8;
		nun.layersToCheckWay = 1 << 9;
		nun.layersToCheckSeePlayer = 1;
		nun.gameObject.layer = 10;
	}
}
