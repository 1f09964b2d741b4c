/*
 * Runs a timed shooting minigame. Holding the gun enables it, and on extreme difficulty it
 * tightens fog and the far clip plane, saving the old values for release. The start button only
 * launches a game when the chicken machine has both food and a chicken; OnHitStartGame then resets
 * the counters, sets an end time, and starts the Timer and StartRound coroutines. Each round moves
 * targets along free paths, and OnTargetComplete starts the next round once all of the round's
 * targets report back. When the end time passes, Timer stops the targets and OnFinishGame records
 * the score and grants rewards by point thresholds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using TMPro;
using DG.Tweening;
using DarkTonic.MasterAudio;

/// <summary>
/// StartRound only picks entries whose inUse is false and sets it on the chosen one, so a path is
/// not handed to two targets of a round.
/// </summary>
[Serializable]
public class MovementData {
	public Transform start;
	public Transform end;
	public Transform staticPosition;
	public bool inUse;
}

public class MiniGameLogicBehaviour : MonoBehaviour {

	public static MiniGameLogicBehaviour instance;

	public int totalRounds = 5;

	public int durationInSeconds = 30;

	public List<MovementData> movements;
	
	public List<TargetData> targets;

	public MinigameTargetComponent startButton;

	public TouchableChickenMachine chickenMachine;

	/// <summary>
	/// StartRound raises this by the round's target count before spawning, and OnTargetComplete
	/// lowers it by one; reaching zero marks the round finished.
	/// </summary>
	public int currentTargetInUse;

	public int rounds;

	public bool isPlaying;

	public DateTime endTime;

	/// <summary>
	/// Compares clock time with endTime, independent of the per-second countdown kept in
	/// gameTimeSeconds.
	/// </summary>
	public bool timeFinished {
		get {
			return UnbiasedTime.Instance.Now() >= endTime;
		}
	}

	public TextMeshProUGUI scoreTxt;

	public TextMeshProUGUI timerTxt;

	public int currentPoints;

	/// <summary>
	/// The displayed score trails currentPoints; UpdatePoints walks it one point per 0.1 s, so
	/// going from 0 to 10 takes about a second.
	/// </summary>
	public int uiPoints;

	public bool minigameEnabled;

	public TakeableObject maskPiece;

	public GameObject finishButton;

	public GameObject gumsGunReward;

	public GameObject explosiveDollReward;

	public bool gumsGunRewardCompleted = false;

	public bool explosiveDollRewardCompleted = false;

	public GameObject destroyTrigger;

	public bool hasPlayed = false;

	/// <summary>
	/// These three hold what OnHoldGun replaced on extreme difficulty; they are written only in
	/// that mode, and OnReleaseGun restores them under the same check.
	/// </summary>
	private float lastFogStartDistance;

	private float lastFogEndDistance;

	private float lastFarClipPlane;


	public bool maskPieceCompleted = false;

	public OpenCloseBehaviour door;

	private bool playFirstTime = false;

	private bool machineWorksFirstTime = false;

	private int gameTimeSeconds;

	void Awake() {
		instance = this;
	}

	private List<TargetData> matchTargets;

	void Start() {
		scoreTxt.gameObject.SetActive(false);
		timerTxt.gameObject.SetActive(false);
	}

	public void OnHoldGun() {
		// Existing fog and clip values are stored before being overwritten with 2, 12 and 10, so
		// release can put them back.
		if (VariablesGlobales.difficultyMode == (int)Difficulty.EXTREME)
		{
			lastFogStartDistance = RenderSettings.fogStartDistance;
			RenderSettings.fogStartDistance = 2;
			lastFogEndDistance = RenderSettings.fogEndDistance;
			RenderSettings.fogEndDistance = 12;
			lastFarClipPlane = Camera.main.farClipPlane;
			Camera.main.farClipPlane = 10;
		}
		finishButton.SetActive(true);
		MessagesManager.instance.ShowMessage("take_minigamegun_instructions");
		minigameEnabled = true;
	}

	public void OnReleaseGun() {
		if (VariablesGlobales.difficultyMode == (int)Difficulty.EXTREME)
		{
			RenderSettings.fogStartDistance = lastFogStartDistance;
			RenderSettings.fogEndDistance = lastFogEndDistance;
			Camera.main.farClipPlane = lastFarClipPlane;
		}
		finishButton.SetActive(false);
		minigameEnabled = false;
		MiniGameGunBehaviour.instance.Finish();
	}

	/// <summary>
	/// Steps toward currentPoints in whichever direction is needed and ends when the two match;
	/// callers stop the running copy by name first so only one animation runs.
	/// </summary>
	public IEnumerator UpdatePoints() {

		while (uiPoints != currentPoints) {

			if (uiPoints < currentPoints) {
				uiPoints++;
			} else {
				uiPoints--;
			}

			scoreTxt.text = uiPoints.ToString();

			yield return new WaitForSeconds(0.1f);
		}

	}

	public void OnFinishButtonClicked() {
		finishButton.SetActive(false);
		OnReleaseGun();
	}

	/// <summary>
	/// Blinks the score every 0.5 s without end, until OnHitStartGame stops it by name.
	/// </summary>
	public IEnumerator FlickScore() {
		while (true) {
			scoreTxt.gameObject.SetActive(false);
			yield return new WaitForSeconds(0.5f);
			scoreTxt.gameObject.SetActive(true);
			yield return new WaitForSeconds(0.5f);
		}
	}

	/// <summary>
	/// Does nothing unless played is true, which is how Timer calls it at the end of a game.
	/// </summary>
	public void OnFinishGame(bool played = false) {
		if (played) {
			timerTxt.gameObject.SetActive(false);
			StartCoroutine("FlickScore");
			hasPlayed = true;
			finishButton.SetActive(true);
			AnalyticsController.instance.OnPlayMinigame (TouchableChickenMachine.instance.usedVideo);
			TouchableChickenMachine.instance.usedVideo = false;
			startButton.hit = false;
			startButton.transform.DOKill();
			// DOKill stops any running tween first so the button's return move along its right
			// axis starts from where it is.
			startButton.transform.DOMove(startButton.transform.position + startButton.transform.right * 0.25f, 0.15f);
			chickenMachine.OnFinishFood();
			ShootMinigameCardBoardBehaviour.instance.AddNewScore(currentPoints);
			OnCompleteMinigame();
		}
	}

	public void OnCompleteMinigame() {
		// 100 points gives the mask piece only once, guarded by maskPieceCompleted; 300 reports
		// the achievement on every completion, so 320 on a first win triggers both.
		if (currentPoints >= 100 && !maskPieceCompleted) {
			AnalyticsController.instance.OnWinMinigameReward ("mask_piece");
			ShootMinigameCardBoardBehaviour.instance.pieceCompletedLine.SetActive(true);
			MasterAudio.PlaySound("minigame_win_reward");
            maskPieceCompleted = true;
            TipsManager.instance.OnCompleteStep(PuzzleType.AimGame, 0);
            TipsManager.instance.OnCompletePuzzle(PuzzleType.AimGame);
            maskPiece.gameObject.SetActive(true);
        }

		if (currentPoints >= 300) {
			AchievementsManager.instance.OnCompleteAchievementAll(AchievementType.MINIGAME, AchievementTarget.COMPLETE);
		}
	}

	public void OnHitStartGame() {
		// With food or chicken missing, the button bounces back 0.1 along its right axis and no
		// game starts.
		if (!chickenMachine.hasFood || !chickenMachine.hasChicken) {

			startButton.hit = false;
			startButton.transform.DOKill(true);
			startButton.transform.DOMove(startButton.transform.position + startButton.transform.right * 0.1f, 0.15f);
			MessagesManager.instance.ShowMessage("take_minigamegun_incomplete");
			return;
		}

		if (!playFirstTime) {
			playFirstTime = true;
			if (TvBehaviour.instance.playingChapter) AnalyticsController.instance.OnSolvePuzzle ("Minigame", 2);
		}

		hasPlayed = true;
		finishButton.SetActive(false);
		StopCoroutine("FlickScore");
		
		MasterAudio.PlaySound("minigame_start");

		rounds = 0;
		currentTargetInUse = 0;
		createdBonus = 0;

		// The end time is taken from UnbiasedTime rather than frame time, so a game lasts
		// durationInSeconds of clock time even if frames stall; bonus time later extends this same
		// value.
		endTime = UnbiasedTime.Instance.Now();
		endTime += new TimeSpan(0,0,durationInSeconds);
		uiPoints = currentPoints = 0;
		scoreTxt.gameObject.SetActive(true);
        scoreTxt.text = "0";

		timerTxt.gameObject.SetActive(true);
		timerTxt.text = durationInSeconds.ToString();

		matchTargets = new List<TargetData>();

		StartCoroutine("Timer");
		// Stopping StartRound by name before restarting keeps a previous spawn loop from running
		// alongside the new one.
		StopCoroutine("StartRound");
		StartCoroutine("StartRound");
	}

	public IEnumerator Timer() {
		gameTimeSeconds = durationInSeconds;
		isPlaying = true;

		// The countdown drops once per second, but the loop ends on clock time, so bonus time that
		// extends endTime also keeps the loop running.
		while (!timeFinished) {
			yield return new WaitForSeconds(1);
			gameTimeSeconds--;
			timerTxt.text = gameTimeSeconds.ToString();
		}

		foreach (TargetData target in targets) {
			target.obj.hit = true;
			target.obj.KillNow();
		}

		

		yield return new WaitForSeconds(1);

		// Clearing isPlaying only after the one-second wait means OnTargetComplete calls from the
		// killed targets don't start a new round.
		isPlaying = false;

		OnFinishGame(true);

			
	}

	/// <summary>
	/// Adds s to both the shown countdown and endTime, so a bonus of 5 moves both by five seconds.
	/// </summary>
	public void OnAddBonusTime(int s) {

		MasterAudio.PlaySound("minigame_win_points");
		
		gameTimeSeconds += s;
		endTime += new TimeSpan(0,0,s);
	}

	public void OnAddPoints(int p) {
		MasterAudio.PlaySound("minigame_win_points");

		// Points stay within 0 to 1000, as in OnRemovePoints, so a penalty never drives the score
		// negative.
		currentPoints = Mathf.Clamp(currentPoints + p, 0, 1000);

		StopCoroutine("UpdatePoints");
		StartCoroutine("UpdatePoints");
	}

	public void OnRemovePoints(int p) {
		MasterAudio.PlaySound("minigame_lose_points");

		currentPoints = Mathf.Clamp(currentPoints - p, 0, 1000);

		StopCoroutine("UpdatePoints");
		StartCoroutine("UpdatePoints");
	}

	private int createdBonus = 0;

	/// <summary>
	/// The allowance is round(targets used × 0.2) minus bonuses already made, floored at 0, at 40%
	/// chance each; with 10 targets used and 1 made, round(2) − 1 = 1, so 40%, and three allowed
	/// means certain.
	/// </summary>
	public bool CreateBonus() {
		int bonuses = (int) Mathf.Round(matchTargets.Count * 0.2f);

		bonuses = Mathf.Clamp(bonuses - createdBonus, 0, 100);

		float chancePercent = 40 * bonuses;

		if (UnityEngine.Random.Range(0,100) < chancePercent) {
			createdBonus++;
			return true;
		}

		return false;
	}

	public IEnumerator StartRound() {
		int count = UnityEngine.Random.Range(2,4);
		count = 4;
		// The counter is raised up front so completions arriving during the spawn loop can't bring
		// it to zero early.
		currentTargetInUse += count;
	
		for (var i = 0; i < count; i++) {

			// If time runs out mid-round, spawning stops and rounds is not incremented.
			if (timeFinished) yield break;

			var freeMovements = movements.FindAll(m => !m.inUse);
			MovementData newMove = freeMovements[UnityEngine.Random.Range(0, freeMovements.Count)];

			// Half the time the path is reversed by swapping start and end on the shared
			// MovementData, so the swap carries into later uses.
			if (UnityEngine.Random.value > 0.5f) {
				var tempTransform = newMove.start;
				newMove.start = newMove.end;
				newMove.end = tempTransform;
			}

			newMove.inUse = true;


			// The pick excludes Time targets; the entry at index 4 replaces it when free and
			// CreateBonus succeeds, and matchTargets records every use for CreateBonus.
			var freeTargets = targets.FindAll(t => !t.inUse && t.type != MiniGameTargetType.Time);
			TargetData tdata = freeTargets[UnityEngine.Random.Range(0, freeTargets.Count)];


			if (!targets[4].inUse && CreateBonus()) {
				tdata = targets[4];
			}
			matchTargets.Add(tdata);

			tdata.inUse = true;

			// A non-dynamic last target of the round waits an extra 1 to 2 s half the time.
			if (!tdata.dynamic && (i == count - 1) && (UnityEngine.Random.value > 0.5f)) {
				yield return new WaitForSeconds(UnityEngine.Random.Range(1f,2f));
			}

			tdata.obj.gameObject.SetActive(true);
			tdata.obj.StartMove(tdata, newMove);

			// Spawns within a round are spaced 1 to 1.5 s apart.
			yield return new WaitForSeconds(UnityEngine.Random.Range(1f,1.5f));
		}

		rounds++;
	}

	/// <summary>
	/// A new round starts only once every target from the current one has finished, since
	/// currentTargetInUse counts the round's targets that are not yet complete.
	/// </summary>
	public void OnTargetComplete() {
		currentTargetInUse--;

		if (currentTargetInUse == 0 && isPlaying)
			StartCoroutine("StartRound");
		
	}
	
}
