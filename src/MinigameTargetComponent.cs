using System.Collections;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// A target of the aim game, or its start button. A target crosses its path (or stands at the
/// path's static position) for time seconds; once done it frees its path and data. One started
/// after the game's time is up is done at once.
/// </summary>
public class MinigameTargetComponent : MonoBehaviour
{
	public bool hit;
	public float time = 3f;

	private TargetData data;
	private MovementData move;
	private Vector3 restPosition;

	void Awake()
	{
		restPosition = transform.position;
	}

	public void StartMove(TargetData targetData, MovementData movement)
	{
		data = targetData;
		move = movement;
		hit = false;
		transform.localEulerAngles = Vector3.zero;
		if (MiniGameLogicBehaviour.instance.timeFinished)
		{
			Complete();
			return;
		}
		StartCoroutine("Move");
	}

	IEnumerator Move()
	{
		if (data.dynamic)
		{
			transform.position = move.start.position;
			yield return transform.DOMove(move.end.position, time).WaitForCompletion();
		}
		else
		{
			transform.position = move.staticPosition.position;
			yield return new WaitForSeconds(time);
		}
		Complete();
	}

	public void OnHit()
	{
		if (hit)
		{
			return;
		}
		hit = true;
		MiniGameLogicBehaviour game = MiniGameLogicBehaviour.instance;
		if (this == game.startButton)
		{
			transform.DOMove(restPosition - transform.right * 0.25f, 0.15f);
			game.OnHitStartGame();
			return;
		}
		if (data.type == MiniGameTargetType.Points)
		{
			game.OnAddPoints(data.value);
		}
		else if (data.type == MiniGameTargetType.Penalty)
		{
			game.OnRemovePoints(data.value);
		}
		else
		{
			game.OnAddBonusTime(data.value);
		}
		StopCoroutine("Move");
		StartCoroutine("GoDown");
	}

	IEnumerator GoDown()
	{
		transform.DOKill();
		yield return transform.DOLocalRotate(new Vector3(90, 0, 0), 0.3f).WaitForCompletion();
		Complete();
	}

	public void KillNow()
	{
		if (data == null)
		{
			return;
		}
		StopAllCoroutines();
		transform.DOKill();
		Complete();
	}

	void Complete()
	{
		move.inUse = false;
		data.inUse = false;
		data = null;
		gameObject.SetActive(false);
		MiniGameLogicBehaviour.instance.OnTargetComplete();
	}
}
