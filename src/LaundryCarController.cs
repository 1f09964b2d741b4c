/*
 * Runs the laundry van's visit cycle: wait, drive in, park, let the driver out, drive away, then
 * start over. Start saves the navmesh cut's size into rect and shrinks the cut to zero, so the
 * parked van only blocks pathfinding while it is present. CarEntering resets the baskets, waits,
 * plays the entry clip and calls OnArrive, which restores the cut and hands control to the driver.
 * OnLeave starts CarLeaving, which restarts CarEntering unless baul.hidden is set. carOnSchool and
 * timeToEnterCar are shared by these coroutines and CallCar.
 */
using System.Collections;
using DarkTonic.MasterAudio;
using DG.Tweening;
using Pathfinding;
using UnityEngine;

public class LaundryCarController : MonoBehaviour
{
	private void Awake()
	{
		// Set in Awake so other scripts can reach the van through the static field; if several
		// exist, the last one to wake wins.
		LaundryCarController.instance = this;
	}

	private void Start()
	{
		this.rect = this.nmc.rectangleSize;
		this.nmc.rectangleSize = Vector2.zero;
		base.StartCoroutine("CarEntering");
	}

	/// <summary>
	/// Sets both clips' speed to zero, which freezes the van mid-drive, then restores the cut at
	/// full size so the halted van blocks paths where it stands.
	/// </summary>
	public void StopCar()
	{
		this.anim["exit"].speed = 0f;
		this.anim["enter"].speed = 0f;
		base.StopAllCoroutines();
		MasterAudio.StopAllSoundsOfTransform(base.transform.GetChild(0));
		base.CancelInvoke();
		this.nmc.gameObject.SetActive(true);
		this.nmc.rectangleSize = this.rect;
		this.nmc.ForceUpdate();
	}

	public void CallCar()
	{
		if (!this.carOnSchool)
		{
			// Skip the usual 200 s wait so the van enters at once. CarEntering puts the wait back
			// for later cycles.
			this.timeToEnterCar = 0f;
			base.StopCoroutine("CarEntering");
			base.StartCoroutine("CarEntering");
		}
	}

	public IEnumerator CarEntering()
	{
		// Dirty cloth loaded into baul leaves with the van: its packs are hidden and clothInside
		// is cleared. The basket loops below put every basket back to its unwashed state.
		if (this.baul.clothDirty && this.baul.clothInside)
		{
			foreach (GameObject pack in this.baul.dirtyClothPacks)
			{
				pack.SetActive(false);
			}
			this.baul.clothInside = false;
		}
		foreach (GameObject basket in this.baskets)
		{
			basket.SetActive(true);
		}
		foreach (GameObject cleanBasket in this.cleanBaskets)
		{
			cleanBasket.SetActive(false);
		}
		foreach (GameObject elevatorBasket in NunDriverController.instance.elevatorBaskets)
		{
			elevatorBasket.SetActive(false);
		}
		foreach (GameObject elevatorCleanBasket in NunDriverController.instance.elevatorCleanBaskets)
		{
			elevatorCleanBasket.SetActive(false);
		}
		foreach (GameObject nunClothes in NunDriverController.instance.elevatorNunClothes)
		{
			nunClothes.SetActive(false);
		}
		// The back doors snap shut in 0.1 s, so the van never drives in with them open.
		this.backDoorRight.DOLocalRotate(new Vector3(0f, 0f, 0f), 0.1f, RotateMode.Fast).SetEase(Ease.Linear);
		this.backDoorLeft.DOLocalRotate(new Vector3(0f, 0f, 0f), 0.1f, RotateMode.Fast).SetEase(Ease.Linear);
		this.doorOpened = false;
		yield return new WaitForSeconds(this.timeToEnterCar);
		// Set before the entry clip plays, so a CallCar during the drive-in does not restart the
		// cycle.
		this.carOnSchool = true;
		this.timeToEnterCar = 200f;
		this.anim.Play("enter");
		MasterAudio.PlaySound3DFollowTransform("car_motor", base.transform.GetChild(0), 1f, null, 0f, null);
		MasterAudio.FadeSoundGroupToVolume("car_motor", 0.6f, 2f, null, false, true);
		// Wait for the entry clip to finish, then start a 2 s fade of the motor; the driver
		// arrives 1 s later.
		yield return new WaitForSeconds(this.anim["enter"].length);
		MasterAudio.FadeSoundGroupToVolume("car_motor", 0f, 2f, null, true, true);
		yield return new WaitForSeconds(1f);
		this.OnArrive();
		yield break;
	}

	/// <summary>
	/// Timeline after OnLeave: 1 s, leave sound, 2.5 s, exit clip, motor fade, 2.5 s. With a 5 s
	/// exit clip, carOnSchool clears about 11 s after OnLeave.
	/// </summary>
	public IEnumerator CarLeaving()
	{
		yield return new WaitForSeconds(1f);
		MasterAudio.PlaySound3DFollowTransform("car_leave", base.transform.GetChild(0), 1f, null, 0f, null);
		MasterAudio.FadeSoundGroupToVolume("car_motor", 0.6f, 2f, null, false, true);
		yield return new WaitForSeconds(2.5f);
		this.anim.Play("exit");
		yield return new WaitForSeconds(this.anim["exit"].length);
		MasterAudio.FadeSoundGroupToVolume("car_motor", 0f, 2f, null, true, true);
		yield return new WaitForSeconds(2.5f);
		this.carOnSchool = false;
		// With baul hidden no new visit starts; OnOutsideSchool ends the game instead.
		if (!this.baul.hidden)
		{
			base.StartCoroutine("CarEntering");
		}
		yield break;
	}

	public void OnArrive()
	{
		this.lights.SetActive(false);
		this.nmc.gameObject.SetActive(true);
		this.nmc.rectangleSize = this.rect;
		this.nmc.ForceUpdate();
		this.driver.gameObject.SetActive(true);
		this.driver.OnArrive();
	}

	public void OnLeave()
	{
		this.lights.SetActive(true);
		// The cut is shrunk and refreshed while its object is still active, and only then
		// disabled.
		this.nmc.rectangleSize = Vector2.zero;
		this.nmc.ForceUpdate();
		this.nmc.gameObject.SetActive(false);
		base.StartCoroutine("CarLeaving");
	}

	public void OpenBackDoor()
	{
		this.backDoorRight.DOLocalRotate(new Vector3(0f, -110f, 0f), 0.5f, RotateMode.Fast).SetEase(Ease.Linear);
		this.backDoorLeft.DOLocalRotate(new Vector3(0f, 110f, 0f), 0.5f, RotateMode.Fast).SetEase(Ease.Linear);
		// doorOpened changes as soon as the tween starts, not when the door finishes turning.
		this.doorOpened = true;
		MasterAudio.PlaySound3DAtVector3("taxi_door_open", this.backDoorRight.position, 1f, null, 0.2f, null);
	}

	public void CloseBackDoor()
	{
		this.backDoorRight.DOLocalRotate(new Vector3(0f, 0f, 0f), 0.5f, RotateMode.Fast).SetEase(Ease.Linear);
		this.backDoorLeft.DOLocalRotate(new Vector3(0f, 0f, 0f), 0.5f, RotateMode.Fast).SetEase(Ease.Linear);
		this.doorOpened = false;
		MasterAudio.PlaySound3DAtVector3("taxi_door_close", this.backDoorRight.position, 1f, null, 0.4f, null);
	}

	public void OpenDriverDoor()
	{
		this.driverDoor.DOLocalRotate(new Vector3(0f, 75f, 0f), 0.5f, RotateMode.Fast).SetEase(Ease.Linear);
		MasterAudio.PlaySound3DAtVector3("taxi_door_open", this.driverDoor.position, 1f, null, 0.2f, null);
	}

	public void CloseDriverDoor()
	{
		this.driverDoor.DOLocalRotate(new Vector3(0f, 0f, 0f), 0.5f, RotateMode.Fast).SetEase(Ease.Linear);
		MasterAudio.PlaySound3DAtVector3("taxi_door_close", this.driverDoor.position, 1f, null, 0.3f, null);
	}

	/// <summary>
	/// The two movement flags are kept exclusive; DisableMoving clears both.
	/// </summary>
	public void EnableMovingForward()
	{
		this.movingForward = true;
		this.movingBackward = false;
	}

	public void EnableMovingBackward()
	{
		this.movingForward = false;
		this.movingBackward = true;
	}

	public void DisableMoving()
	{
		this.movingForward = false;
		this.movingBackward = false;
	}

	public void OpenEntranceDoor()
	{
		// The entrance door slides along local Z between 3.7 (open) and 0.37 (closed), taking 2 s
		// either way.
		this.entranceDoor.DOLocalMoveZ(3.7f, 2f, false).SetEase(Ease.Linear);
	}

	public void CloseEntranceDoor()
	{
		this.entranceDoor.DOLocalMoveZ(0.37f, 2f, false).SetEase(Ease.Linear);
	}

	/// <summary>
	/// Shows the finish cinematic and locks mouse look only when baul is hidden; otherwise it does
	/// nothing.
	/// </summary>
	public void OnOutsideSchool()
	{
		if (this.baul.hidden)
		{
			SimpleSmoothMouseLook.instance.canLook = false;
			CinematicsManager.instance.ShowFinish();
		}
	}

	public static LaundryCarController instance;

	public Animation anim;

	public NunDriverController driver;

	public NavmeshCut nmc;

	/// <summary>
	/// Holds the cut size designed in the scene, saved by Start and reapplied on arrival or stop.
	/// </summary>
	public Vector3 rect;

	public Transform backDoorRight;

	public Transform backDoorLeft;

	public Transform driverDoor;

	public GameObject[] baskets;

	public GameObject[] cleanBaskets;

	public bool doorOpened;

	public bool movingForward;

	public bool movingBackward;

	/// <summary>
	/// Wait before each entry; CallCar sets it to zero once, and CarEntering puts it back to 200 s.
	/// </summary>
	private float timeToEnterCar = 200f;

	public GameObject lights;

	public Transform entranceDoor;

	public BaulBehaviour baul;

	/// <summary>
	/// True from the end of the entry wait until CarLeaving finishes.
	/// </summary>
	public bool carOnSchool;
}
