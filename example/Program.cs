using System;
using UnityEngine;

/// <summary>
/// The start: does the engine's part for one school scene. It builds the scene in code, gives the
/// player the laundry's phone number, presses the action button once on the telephone, and runs
/// three minutes of game time at a fixed step while the stand-ins print what is shown and played.
/// </summary>
public static class Program
{
	public static void Main()
	{
		Scene.Begin();
		Scene.AddPlayer();
		Scene.player.transform.position = new Vector3(20, 0, 20);
		SchoolScene.Build();
		var number = Scene.Add<TakeableObject>("PhoneNumber");
		number.id = 8885;
		Scene.Start();
		number.Touched();
		Console.WriteLine("[host] the player holds the number and uses the telephone");
		Scene.ui.OnActionButton();
		for (int second = 1; second <= 180; second++)
		{
			Engine.Run(1f, 0.05f);
			if (second % 30 == 0)
				Console.WriteLine("[host] " + second + " s: van at school " + SchoolScene.car.carOnSchool + ", driver " + SchoolScene.nun.state + (SchoolScene.nun.sleeping ? ", asleep" : ""));
		}
		Application.Quit();
	}
}
