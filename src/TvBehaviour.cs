/*
 * Runs the chapter machine: it picks a chapter to play, animates the machine starting it, and
 * later records the chapter as finished. ChapterData holds each chapter's scene objects and stores
 * completion as a PlayerPrefs key "chapter_<id>". Initialize loads every chapter, shows one
 * picture and river object per completed chapter, and then UpdateSchool unlocks the doors and
 * recipes those chapters earned. Touched checks the preconditions and runs StartRandomChapter,
 * which blocks the player, plays the cinematic and enables the chosen chapter. ChapterCompleted
 * saves the chapter and runs MaskCompletedRoutine, which gives control back to the player. Other
 * scripts reach the component through the static instance set in Awake.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using VLB;

/// <summary>
/// Holds the scene references for one chapter; completed is overwritten by LoadChapter from
/// PlayerPrefs.
/// </summary>
[Serializable]
public class ChapterData
{
	/// <summary>
	/// Builds the PlayerPrefs key and is compared with 6 in EnableChapter and with 2, 4 and 5 in
	/// UnLockOnStartChapter.
	/// </summary>
	public int chapterID;
	public string chapterName;
	public GameObject drawerItem;
	public GameObject mask;
	public GameObject maskPieceToCollect;
	public GameObject[] unlockObjects;
	public Transform drawer;
	public Transform drawerButton;
	/// <summary>
	/// Yaw the table stops at in StartRandomChapter, reached after three extra full turns.
	/// </summary>
	public float angle;
	public bool completed;
	/// <summary>
	/// Name of the tv Animation clip played once the table stops spinning.
	/// </summary>
	public string animName;

	/// <summary>
	/// Hides the drawer button. An uncompleted chapter shows its drawer item and mask piece, and a
	/// completed one shows the mask instead. Unlock objects turn on in both cases, so drawerButton,
	/// plus drawerItem or mask, must be assigned.
	/// </summary>
	public void EnableChapter()
	{
		drawerButton.gameObject.SetActive(false);
		if (!completed)
		{
			if (maskPieceToCollect != null)
			{
				maskPieceToCollect.SetActive(true);
			}
			drawerItem.SetActive(true);
		}
		else
		{
			if (maskPieceToCollect != null)
			{
				maskPieceToCollect.SetActive(false);
			}
			mask.SetActive(true);
		}

		foreach (var item in unlockObjects)
		{
			if (item != null)
			{
				item.SetActive(true);
			}
		}

		// Chapter ID 6 also opens the cemetery.
		if (chapterID == 6)
		{
			TombsManager.instance.OpenCemetery();
		}
	}

	/// <summary>
	/// Puts the chapter back to its locked look. drawerItem and mask may be null, but drawerButton
	/// must be set.
	/// </summary>
	public void DisableChapter()
	{
		if (drawerItem != null)
		{
			drawerItem.SetActive(false);
		}

		if (mask != null)
		{
			mask.SetActive(false);
		}

		drawerButton.gameObject.SetActive(true);
		if (maskPieceToCollect != null)
		{
			maskPieceToCollect.SetActive(false);
		}

		foreach (var item in unlockObjects)
		{
			if (item != null)
			{
				item.SetActive(false);
			}
		}
	}

	/// <summary>
	/// The stored value is never read; LoadChapter only checks whether the key exists. mask must be
	/// assigned.
	/// </summary>
	public void SaveChapter()
	{
		PlayerPrefs.SetInt("chapter_" + chapterID.ToString(), 1);
		completed = true;
		mask.SetActive(true);
	}

	public void LoadChapter()
	{
		completed = PlayerPrefs.HasKey("chapter_" + chapterID.ToString());
		if (completed)
		{
			EnableChapter();
		}
		else
		{
			DisableChapter();
		}
	}
}

public class TvBehaviour : TouchableElement
{
	/// <summary>
	/// Assigned in Awake; TvPlatformBehaviour calls the platform methods through it.
	/// </summary>
	public static TvBehaviour instance;
	/// <summary>
	/// Set near the end of StartRandomChapter and read by ChapterCompleted, CloseDrawer and
	/// UnLockOnStartChapter; null until a chapter has started.
	/// </summary>
	public ChapterData currentChapter;
	/// <summary>
	/// True from a successful Touched until ChapterCompleted. While it is set, new starts and
	/// platform open and close are ignored, and the tape path is enabled.
	/// </summary>
	public bool playingChapter;

	public GameObject flare;

	public VolumetricLightBeam vlb;
	public Color start;
	public Color end;

	public Material grialNormalMat;
	public Material effectMat;

	public Color startMatColor;
	public Color endMatColor;
	public Animation tv;
	public Transform table;

	/// <summary>
	/// UpdateSchool reads entries 0 to 5 by position, so the list order decides which unlock each
	/// chapter grants.
	/// </summary>
	public List<ChapterData> chapters;

	public AnimationCurve finishCurve;

	public GameObject machine_cup;

	/// <summary>
	/// riverObjects and pictures are indexed by the count of completed chapters, so slot n fills on
	/// the nth completion whatever the chapter ID.
	/// </summary>
	public List<GameObject> riverObjects;
	public List<GameObject> pictures;

	public AnimationCurve lookPicture1;
	public AnimationCurve lookPicture2;

	public AnimationCurve lookTv;

	public Material picturesDiff;
	public Material picturesTrans;

	public GrialBehaviour grial_cup;

	public SecretDoorLockerWoodBehaviour secretDoorLock;
	public bool playerOnPlatform;

	public Animation grialAnimation;
	public OpenCloseBehaviour blackDoor;
	public OpenCloseBehaviour pinkDoor;
	public Transform usedPinkKey;
	public Transform usedBlackKey;
	public Transform recetaMunecaBomba;
	public Transform recetaPistolaChicles;
	public Transform recetaBotas;

	public PersianaElevatorBehaviour persianaElevador;

	//VHS
	public Transform vhsPosition;
	public GameObject[] vhsCasetes;
	public GameObject[] noisePicture;

	/// <summary>
	/// With devmode on, StartRandomChapter plays chapters[devid] instead of a random pick.
	/// </summary>
	public int devid;
	public bool devmode;

	public Transform vhsForTV;
	public Transform vhsEndPosition;

	void Awake()
	{
		instance = this;
	}

	public override void Initialize()
	{
		// Counts completions in list order, matching completedCount in StartRandomChapter.
		int countPictures = 0;

		foreach (var item in pictures)
		{
			item.SetActive(false);
		}

		foreach (var item in vhsCasetes)
		{
			if (item != null)
			{
				item.SetActive(false);
			}
		}

		foreach (var item in riverObjects)
		{
			if (item != null)
			{
				item.SetActive(false);
				// All river objects start hidden and tilted to -3 on z; completed slots are set
				// upright below.
				item.transform.eulerAngles = new Vector3(item.transform.eulerAngles.x, item.transform.eulerAngles.y, -3f);
			}
		}

		// Mostrar solo imagenes de capitulos completados
		foreach (var item in chapters)
		{
			// Must run before completed is read, because it loads the flag from PlayerPrefs.
			item.LoadChapter();

			if (item.completed)
			{
				pictures[countPictures].SetActive(true);
				pictures[countPictures].transform.parent.GetComponent<TouchableMessage>().startInteractuable = true;
				pictures[countPictures].transform.parent.GetComponent<TouchableMessage>().interactuable = true;
				riverObjects[countPictures].SetActive(true);
				riverObjects[countPictures].transform.eulerAngles = new Vector3(riverObjects[countPictures].transform.eulerAngles.x, riverObjects[countPictures].transform.eulerAngles.y, 0f);
				countPictures++;
			}
		}

		// Runs after the chapter states are loaded; UpdateSchool then reads the completed flags.
		base.Initialize();

		UpdateSchool();
	}

	/// <summary>
	/// Maps list positions to unlocks: 0 black door, 1 doll recipe, 2 pink door and minigame piece,
	/// 3 gum gun recipe, 4 boots recipe, 5 cemetery. Uncompleted doors are set to CLOSED_FOREVER
	/// and completed ones to CLOSED, so they can be opened. The list needs at least six entries.
	/// </summary>
	public void UpdateSchool()
	{
		if (chapters[0].completed)
		{
			UsedBlackDoorChapterItem();
		}
		else
		{
			blackDoor.startingState = OpenCloseBehaviour.openState.CLOSED_FOREVER;
			blackDoor.state = OpenCloseBehaviour.openState.CLOSED_FOREVER;
			usedBlackKey.gameObject.SetActive(false);
		}

		if (chapters[1].completed)
		{
			UsedExplosiveDollChapterItem();
		}
		else
		{
			recetaMunecaBomba.gameObject.SetActive(false);
		}

		if (chapters[2].completed)
		{
			ShootMinigameCardBoardBehaviour.instance.pieceCompletedLine.SetActive(true);
			MiniGameLogicBehaviour.instance.maskPieceCompleted = true;
			UsedPinkDoorChapterItem();
		}
		else
		{
			pinkDoor.startingState = OpenCloseBehaviour.openState.CLOSED_FOREVER;
			pinkDoor.state = OpenCloseBehaviour.openState.CLOSED_FOREVER;
			usedPinkKey.gameObject.SetActive(false);
		}

		if (chapters[3].completed)
		{
			UsedGumGunChapterItem();
		}
		else
		{
			recetaPistolaChicles.gameObject.SetActive(false);
		}

		if (chapters[4].completed)
		{
			UsedBootsOfHasteItem();
		}
		else
		{
			recetaBotas.gameObject.SetActive(false);
		}

		if (chapters[5].completed)
		{
			UsedCemeteryChapterItem();
		}

		// Once six chapters are complete the grail cup is hidden for good.
		if (chapters.FindAll(c => c.completed).Count == 6)
		{
			grial_cup.gameObject.SetActive(false);
		}

	}

	/// <summary>
	/// Each Used* method reports its item number to TipsManager, lets the elevator shutter be used
	/// and shows the matching recipe.
	/// </summary>
	public void UsedGumGunChapterItem()
	{
		TipsManager.instance.OnUsedItem(101);

		persianaElevador.canUse = true;
		ElevatorCageTrigger.instance.EnableGunRecipe();
		recetaPistolaChicles.gameObject.SetActive(true);
	}

	public void UsedExplosiveDollChapterItem()
	{
		TipsManager.instance.OnUsedItem(102);

		persianaElevador.canUse = true;
		ElevatorCageTrigger.instance.EnableDollRecipe();
		recetaMunecaBomba.gameObject.SetActive(true);
	}

	public void UsedBootsOfHasteItem()
	{
		TipsManager.instance.OnUsedItem(103);

		persianaElevador.canUse = true;
		ElevatorCageTrigger.instance.EnableBootsRecipe();
		recetaBotas.gameObject.SetActive(true);
	}

	public void UsedPinkDoorChapterItem()
	{
		pinkDoor.startingState = OpenCloseBehaviour.openState.CLOSED;
		pinkDoor.state = OpenCloseBehaviour.openState.CLOSED;
		usedPinkKey.gameObject.SetActive(true);
	}

	public void UsedBlackDoorChapterItem()
	{
		blackDoor.startingState = OpenCloseBehaviour.openState.CLOSED;
		blackDoor.state = OpenCloseBehaviour.openState.CLOSED;
		usedBlackKey.gameObject.SetActive(true);
	}

	public void UsedCemeteryChapterItem()
	{
		TombsManager.instance.stonesBehaviour.OnChapterIsCompleted();
		TombsManager.instance.OpenCemetery();
	}

	/// <summary>
	/// Acts only when the held object has a VhsBehaviour. It destroys that object, slides vhsForTV
	/// from vhsPosition to vhsEndPosition over 2 seconds, hides it and then gives a tip.
	/// </summary>
	public IEnumerator UsingVHS()
	{
		if (PlayersManager.instance.GetCurrentController().hasObjectOnHand && PlayersManager.instance.GetCurrentController().objectOnHand.GetComponent<VhsBehaviour>())
		{
			PlayersManager.instance.GetCurrentController().objectOnHand.OnDestroyItem();

			//Bajar el VHS
			vhsForTV.gameObject.SetActive(true);
			vhsForTV.transform.localPosition = vhsPosition.localPosition;
			vhsForTV.DOLocalMove(vhsEndPosition.localPosition, 2f, false);

			MasterAudio.PlaySound3DAtVector3("usevhs", transform.position);

			yield return new WaitForSeconds(2f);

			vhsForTV.gameObject.SetActive(false);

			GiveTip();
		}
	}

	/// <summary>
	/// A null or empty tip shows nothing.
	/// </summary>
	public void GiveTip()
	{
		string tip = TipsManager.instance.CheckChapterTip();

		if (!string.IsNullOrEmpty(tip))
		{
			MessagesManager.instance.ShowMessage(tip, 20);
		}
	}

	/// <summary>
	/// Checks run in order: a tape during a chapter, all six done, secret door closed, player off
	/// the platform or a chapter already playing, then item 995. The tape check comes first so it
	/// still works while playingChapter makes the later check return.
	/// </summary>
	public override void Touched(bool byPlayer = true, bool trapPlayer = false, ZombieBehaviour zb = null)
	{
		int completed = chapters.FindAll(c => c.completed).Count;

		if (playingChapter && PlayersManager.instance.GetCurrentController().hasObjectOnHand && PlayersManager.instance.GetCurrentController().objectOnHand.GetComponent<VhsBehaviour>())
		{
			StartCoroutine("UsingVHS");
			return;
		}

		if (completed == 6)
		{
			MessagesManager.instance.ShowMessage("end_coming_soon");
			return;
		}

		if (secretDoorLock.state == OpenCloseBehaviour.openState.CLOSED)
		{
			MessagesManager.instance.ShowMessage("bunker_need_close_message");
			return;
		}

		if (!playerOnPlatform || playingChapter)
		{
			return;
		}

		if (PlayersManager.instance.HasObject(995))
		{
			playingChapter = true;

			// The tape objects stay visible during the chapter so a tape can be inserted.
			foreach (var item in vhsCasetes)
			{
				if (item != null)
				{
					item.SetActive(true);
				}
			}

			// Relies on objectOnHand being set whenever HasObject(995) is true.
			PlayersManager.instance.GetCurrentController().objectOnHand.DeActivateItem();
			StartCoroutine("StartRandomChapter");
		}
		else
		{
			MessagesManager.instance.ShowMessage("bunker_need_item_message");
		}
	}

	/// <summary>
	/// Runs the cinematic directly, skipping Touched's checks and without setting playingChapter.
	/// </summary>
	[ContextMenu("StartManually")]
	public void StartManually()
	{
		StartCoroutine("StartRandomChapter");
	}

	/// <summary>
	/// Blocks player input and UI, picks a chapter, reveals the next picture slot, spins the table
	/// to the chapter's angle, opens its drawer, runs the new-chapter UI and then gives control
	/// back.
	/// </summary>
	public IEnumerator StartRandomChapter()
	{
		CinematicsManager.instance.isShowingCinematic = true;
		SimpleSmoothMouseLook.instance.transform.DOLookAt(transform.position - Vector3.up * 0.3f, 2f, AxisConstraint.None, null).SetEase(lookTv);

		//bloqueamos al player
		PlayersManager.instance.GetCurrentController().blocked = true;
		PlayersManager.instance.GetCurrentController().canCheckAction = false;
		PlayersManager.instance.GetCurrentController().GetComponent<PlayerMovement>().enabled = false;
		GameUIController.instance.standupButton.SetActive(false);
		GameUIController.instance.centerPoint.SetActive(false);
		GameUIController.instance.joystickUI.SetActive(false);
		SimpleSmoothMouseLook.instance.canLook = false;
		machine_cup.SetActive(true);

		int completedCount = chapters.FindAll(c => c.completed).Count;
		// Needs at least one uncompleted chapter with a mask. Random.Range with ints excludes the
		// maximum, so 3 remaining chapters give an index from 0 to 2.
		List<ChapterData> remainingChapters = chapters.FindAll(c => c.completed == false && c.mask != null);

		ChapterData chapter = remainingChapters[UnityEngine.Random.Range(0, remainingChapters.Count)];

		if (devmode)
		{
			chapter = chapters[devid];
		}

		AnalyticsController.instance.OnStartChapter(chapter.chapterID);

		MasterAudio.PlaySound3DAtVector3("place_challace", transform.position);
		tv.Play("put_cup");
		yield return new WaitForSeconds(2f);

		// With 2 chapters completed, slot 2, the third, is revealed.
		riverObjects[completedCount].transform.eulerAngles = new Vector3(riverObjects[completedCount].transform.eulerAngles.x, riverObjects[completedCount].transform.eulerAngles.y, -3f);
		riverObjects[completedCount].SetActive(true);
		yield return new WaitForSeconds(0.5f);

		yield return SimpleSmoothMouseLook.instance.transform.DOLookAt(riverObjects[completedCount].transform.GetChild(0).position, 1.5f, AxisConstraint.None, null).SetEase(lookPicture1).WaitForCompletion();

		// picturesTrans is a shared material: alpha is set to 0, the picture fades in to 1 over
		// 1.5 seconds, and then it switches to picturesDiff.
		Color32 currentColor = picturesTrans.GetColor("_Color");
		currentColor.a = 0;
		picturesTrans.SetColor("_Color", currentColor);
		pictures[completedCount].GetComponent<MeshRenderer>().material = picturesTrans;

		yield return SimpleSmoothMouseLook.instance.transform.DOLookAt(pictures[completedCount].transform.position, 1.5f, AxisConstraint.None, null).SetEase(lookPicture2).WaitForCompletion();

		pictures[completedCount].SetActive(true);
		pictures[completedCount].transform.parent.GetComponent<TouchableMessage>().interactuable = true;

		MasterAudio.PlaySound("puzle_complete");
		picturesTrans.DOFade(1f, 1.5f);

		yield return new WaitForSeconds(2f);

		pictures[completedCount].GetComponent<MeshRenderer>().material = picturesDiff;

		SimpleSmoothMouseLook.instance.transform.DOLookAt(transform.position - Vector3.up * 0.3f, 2f, AxisConstraint.None, null).SetEase(lookTv);

		yield return new WaitForSeconds(0.7f);

		Vector3 finishAngle = table.localEulerAngles;
		// The target yaw is angle plus 1080, and FastBeyond360 makes the table turn three extra
		// times. For example, angle 90 gives 1170.
		finishAngle.y = chapter.angle + (360 * 3);

		tv.Play("spin");
		//Reproducir loop ruido tv
		MasterAudio.PlaySound3DAtVector3("tv_static", this.transform.position);
		MasterAudio.PlaySound3DAtTransform("spin_device_loop", this.transform);

		table.DOLocalRotate(finishAngle, 5, RotateMode.FastBeyond360).SetEase(finishCurve);
		// The loop sound stops after 4 of the tween's 5 seconds, and the wait below covers the
		// rest.
		yield return new WaitForSeconds(4f);

		MasterAudio.StopSoundGroupOfTransform(this.transform, "spin_device_loop");
		MasterAudio.PlaySound3DAtVector3("spin_device_stop", this.transform.position);

		yield return new WaitForSeconds(1f);

		foreach (var item in noisePicture)
		{
			if (item != null)
			{
				item.SetActive(false);
			}

		}

		tv.Play(chapter.animName);

		yield return new WaitForSeconds(1f);

		chapter.drawerButton.gameObject.SetActive(false);
		MasterAudio.PlaySound3DAtVector3("open_drawer_01", chapter.drawer.position);
		// Opens the drawer 0.01 units along its own negative right axis, in parent space;
		// CloseDrawer moves it back by the same amount.
		chapter.drawer.DOLocalMove(chapter.drawer.localPosition - chapter.drawer.parent.InverseTransformDirection(chapter.drawer.right) * 0.01f, 1f);
		chapter.drawerItem.SetActive(true);

		flare.SetActive(false);
		currentChapter = chapter;

		yield return new WaitForSeconds(1f);

		MasterAudio.FadeBusToVolume("AMBIENT", 0f, 0.5f, null);
		// Yielding the started coroutine waits for it to finish, and the ambient bus stays muted
		// for that time.
		yield return GameUIController.instance.StartCoroutine("NewChapterRoutine");
		MasterAudio.FadeBusToVolume("AMBIENT", 1f, 0.5f, null);

		MessagesManager.instance.ShowMessage("new_chapter_tip_message", 10f);
		// completed is still false here, so this shows the drawer item and the mask piece.
		currentChapter.EnableChapter();

		CinematicsManager.instance.isShowingCinematic = false;

		PlayersManager.instance.GetCurrentController().GetComponent<PlayerMovement>().enabled = true;

		GameUIController.instance.standupButton.SetActive(true);
		GameUIController.instance.joystickUI.SetActive(true);
		GameUIController.instance.centerPoint.SetActive(true);
		SimpleSmoothMouseLook.instance.canLook = true;

		PlayersManager.instance.GetCurrentController().canCheckAction = true;
		PlayersManager.instance.GetCurrentController().blocked = false;

		// Runs after control is restored and needs currentChapter, which was set above.
		UnLockOnStartChapter();
		yield return null;
	}

	/// <summary>
	/// Chapter IDs 2, 4 and 5 let the elevator shutter be used; other IDs change nothing.
	/// </summary>
	public void UnLockOnStartChapter()
	{
		// Chapter 3 - colegio
		if (currentChapter.chapterID == 2)
		{
			persianaElevador.canUse = true;
		}

		// Chapter 5 - puzzle
		if (currentChapter.chapterID == 4)
		{
			persianaElevador.canUse = true;
		}

		if (currentChapter.chapterID == 5)
		{
			persianaElevador.canUse = true;
		}
	}

	/// <summary>
	/// Plays the open clip forward at speed 1, unless a chapter is playing.
	/// </summary>
	public void OnEnterPlatform()
	{
		if (playingChapter)
		{
			return;
		}

		interactuable = true;

		playerOnPlatform = true;
		tv["open"].speed = 1f;
		MasterAudio.PlaySound3DAtVector3("open_device", transform.position);
		tv.Play("open");

	}

	/// <summary>
	/// Plays the open clip backward from where it is. If exit happens at 0.4 of the way through
	/// opening, it plays back from 0.4; if opening had finished, it plays back from 1.
	/// </summary>
	public void OnExitPlatform()
	{
		if (playingChapter)
		{
			return;
		}
		interactuable = false;
		float time = 0;

		if (tv.IsPlaying("open"))
		{
			time = tv["open"].normalizedTime;
		}
		else
		{
			time = 1;
		}

		playerOnPlatform = false;
		tv["open"].speed = -1;
		tv["open"].normalizedTime = time;
		tv.Play("open");

	}

	/// <summary>
	/// Requires currentChapter. It saves before starting MaskCompletedRoutine, so that routine's
	/// counts include this chapter.
	/// </summary>
	public void ChapterCompleted()
	{
		machine_cup.SetActive(false);

		MasterAudio.StopAllOfSound("tv_static");
		// parar sonido ruido tv
		playingChapter = false;
		currentChapter.SaveChapter();
		AnalyticsController.instance.OnCompleteChapter(currentChapter.chapterID);
		StartCoroutine("MaskCompletedRoutine");

	}

	/// <summary>
	/// Blocks the player, closes the TV, flashes the light beam, flies the grail cup along its
	/// animation, shows progress messages, turns the camera back and returns control.
	/// </summary>
	public IEnumerator MaskCompletedRoutine()
	{
		CinematicsManager.instance.isShowingCinematic = true;
		PlayersManager.instance.GetCurrentController().blocked = true;
		PlayersManager.instance.GetCurrentController().canCheckAction = false;

		PlayersManager.instance.GetCurrentController().GetComponent<PlayerMovement>().enabled = false;

		GameUIController.instance.standupButton.SetActive(false);
		GameUIController.instance.joystickUI.SetActive(false);
		GameUIController.instance.centerPoint.SetActive(false);
		SimpleSmoothMouseLook.instance.canLook = false;

		yield return new WaitForSeconds(1f);

		// Works only because ChapterCompleted already cleared playingChapter; otherwise
		// OnExitPlatform would return early.
		OnExitPlatform();

		foreach (var item in noisePicture)
		{
			item.SetActive(true);
		}

		flare.SetActive(true);
		//start flare
		vlb.color = start;
		vlb.spotAngle = 20f;

		DOTween.To(() => vlb.color,
					x => vlb.color = x,
					end, 4f);

		// Saved so the camera can rotate back to it at the end.
		Vector3 lastRot = SimpleSmoothMouseLook.instance.transform.eulerAngles;

		yield return SimpleSmoothMouseLook.instance.transform.DOLookAt(transform.position, 1f).SetEase(lookPicture1).WaitForCompletion();
		yield return new WaitForSeconds(1f);

		MasterAudio.PlaySound3DAtTransform("mask_place_anim", this.transform);

		grial_cup.transform.GetChild(0).gameObject.SetActive(false);
		grial_cup.gameObject.SetActive(true);

		MasterAudio.StopAllOfSound("grial_sound");

		// The cup is reparented under the animated object at zero offset so grial_movement carries
		// it; its parent is cleared again below.
		grial_cup.transform.parent = grialAnimation.transform.GetChild(0);
		grial_cup.transform.localPosition = Vector3.zero;
		grial_cup.transform.localEulerAngles = Vector3.zero;
		grial_cup.GetComponent<GrialBehaviour>().setRotation = false;
		grialAnimation.Play("grial_movement");

		// This tween is not awaited and runs alongside the 1.5 second wait.
		DOTween.To(() => vlb.spotAngle,
					x => vlb.spotAngle = x,
					120f, 2.5f).WaitForCompletion();

		yield return new WaitForSeconds(1.5f);

		grial_cup.GetComponent<TrailRenderer>().enabled = true;

		yield return DOTween.To(() => vlb.color,
		x => vlb.color = x,
		start, 3f).WaitForCompletion();
		// With fewer than six done, the player is told to find the grail again; with six done, the
		// mask is complete.
		if (chapters.FindAll(c => c.completed).Count < 6)
		{
			MessagesManager.instance.ShowMessage("search_grial_message", 5f);
		}
		else
		{
			MessagesManager.instance.ShowMessage("mask_completed_message", 5f);
		}

		grial_cup.gameObject.SetActive(false);
		grial_cup.transform.GetChild(0).gameObject.SetActive(true);
		grial_cup.transform.parent = null;

		yield return new WaitForSeconds(5f);
		yield return SimpleSmoothMouseLook.instance.transform.DORotate(lastRot, 1f).SetEase(lookPicture1).WaitForCompletion();

		PlayersManager.instance.GetCurrentController().GetComponent<PlayerMovement>().enabled = true;

		GameUIController.instance.standupButton.SetActive(true);
		GameUIController.instance.joystickUI.SetActive(true);
		SimpleSmoothMouseLook.instance.canLook = true;

		PlayersManager.instance.GetCurrentController().canCheckAction = true;
		PlayersManager.instance.GetCurrentController().blocked = false;

		GameUIController.instance.centerPoint.SetActive(true);

		// The cup is returned to play, with its sound, only while chapters remain.
		if (chapters.FindAll(c => c.completed).Count < 6)
		{
			grial_cup.transform.GetChild(0).gameObject.SetActive(true);
			grial_cup.gameObject.SetActive(true);
			ItemsManager.instance.ReorderItem(itemName.CUP);
			grial_cup.GetComponent<TrailRenderer>().enabled = false;

			MasterAudio.PlaySound3DFollowTransformAndForget("grial_sound", grial_cup.transform);
		}

		if (chapters.FindAll(c => c.completed).Count < 6)
		{
			// The completed count is passed as text, for example "3".
			MessagesManager.instance.ShowMessage("complete_p_mask_saved_message", chapters.FindAll(c => c.completed).Count.ToString(), 15f);
		}
		else
		{
			MessagesManager.instance.ShowMessage("mask_completed_congrats", 15f);
		}

		CinematicsManager.instance.isShowingCinematic = false;
	}

	/// <summary>
	/// Reverses the 0.01 unit drawer move of the current chapter.
	/// </summary>
	public void CloseDrawer()
	{
		MasterAudio.PlaySound3DAtVector3("close_drawer_01", currentChapter.drawer.position);
		currentChapter.drawer.DOLocalMove(currentChapter.drawer.localPosition + currentChapter.drawer.parent.InverseTransformDirection(currentChapter.drawer.right) * 0.01f, 1f);
	}
}
