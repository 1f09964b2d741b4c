/*
 * Uses the school scene from SchoolScene.Build to drive the laundry van's visit. It covers calling
 * the van by phone, the driver nun's round with the baskets, the garage doors and alarm, hiding in
 * the trunk, and what her death, burns and noise do. The player starts at (20,0,20), where the
 * first action press reaches the telephone. RunUntil steps the scene in 0.05 s frames until a
 * condition holds or a time cap passes, then asserts the condition, so a stalled round fails
 * instead of looping.
 */
using System.Linq;
using DarkTonic.MasterAudio;
using UnityEngine;
using Xunit;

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
		SchoolScene.Build();
		car = SchoolScene.car;
		nun = SchoolScene.nun;
		baul = SchoolScene.baul;
		outer = SchoolScene.outer;
		inner = SchoolScene.inner;
	}

	static void RunUntil(System.Func<bool> done, float seconds)
	{
		// The cap is seconds divided by 0.05 frames, for example 2400 frames for 120 s.
		for (float t = 0; t < seconds && !done(); t += 0.05f) Engine.Step(0.05f);
		Assert.True(done());
	}

	[Fact]
	public void CalledVanDoesItsRoundAndLeavesWithThePlayerHiddenInTheTrunk()
	{
		// The number item is taken first, so the next action press at the telephone calls the van.
		var number = Scene.Add<TakeableObject>("PhoneNumber");
		number.id = 8885;
		Scene.Start();
		number.Touched();
		Scene.ui.OnActionButton();
		Scene.Run(4.5f);
		Assert.True(car.carOnSchool);
		Assert.Equal("The laundry van is on its way.", Scene.messages.messageTxt.text);

		// By the time the nun sleeps, the dirty baskets have moved from the van to the elevator,
		// both garage doors are open and the alarm is on.
		RunUntil(() => nun.sleeping, 120);
		Assert.True(nun.elevatorBaskets.All(b => b.activeSelf));
		Assert.DoesNotContain(car.baskets, b => b.activeSelf);
		var alarm = GarageElevatorAlarmBehaviour.instance;
		Assert.True(outer.opened && inner.opened && alarm.activated);
		Assert.True(Scene.Played("door_open") && Scene.Played("door_close") && Scene.Played("nun_step"));

		// Sending OnTriggerEnter with the player's controller acts as the player entering the
		// alarm, and it wakes the nun.
		alarm.SendMessage("OnTriggerEnter", Scene.player.GetComponent<CharacterController>());
		Assert.False(nun.sleeping);
		// At z -12 one press hides the player in the trunk. Standing up puts the player at
		// outPosition, and another press hides the player again.
		Scene.player.transform.position = new Vector3(0, 0, -12);
		Engine.Step(0.05f);
		Scene.ui.OnActionButton();
		Assert.True(baul.hidden && Scene.player.isHidden);
		Scene.ui.OnStandUpButton();
		Assert.False(baul.hidden || Scene.player.isHidden);
		Assert.Equal(baul.outPosition.position, Scene.player.transform.position);
		Scene.ui.OnActionButton();
		Assert.True(baul.hidden);

		// Within 200 s the finish screen shows, the clean baskets are back in the van and its door
		// is closed. After 220 s more the van has left.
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

		// Touching the inner button while the outer one is moving the door is refused. After 0.6 s
		// inner counts as opened and outer is free. Inner's next touch plays the open clip at
		// speed -1, and 0.6 s later the door is closed.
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
		// When blown up one second after the call, the driver is dead, the van's enter clip stops,
		// and 10 s later she is still parented to her seat.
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
		// Burnt while walking, she shows fire until she is within 0.5 of the parking spot, then
		// drives off with a horn. The van is at the school again 200.5 s later.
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
	public void DriverBurntInHerSleepStillRunsToTheParking()
	{
		Scene.Start();
		car.CallCar();
		RunUntil(() => nun.sleeping, 120);
		nun.OnBurnt();
		RunUntil(() => !nun.fireBody.activeSelf, 30);
		Assert.True(Vector3.Distance(nun.transform.position, nun.parkingPosition.position) < 0.5f);
	}

	[Fact]
	public void NoiseWakesTheSleepingDriverOnlyNearAndWithThePlayerInSight()
	{
		Scene.Start();
		car.CallCar();
		RunUntil(() => nun.sleeping, 120);
		Scene.Run(1);
		Scene.player.transform.position = new Vector3(3, 0, 5);
		// Noise at z 12 with the player at z 5 leaves her asleep. Noise at z 4 with the player at
		// z -1 only keeps her snoring. An object noise at z 4 with the player at z 5 wakes her,
		// and she sees the player.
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
