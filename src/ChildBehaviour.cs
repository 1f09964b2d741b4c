/*
 * Moves a child between desiredPosition and random nearby points on the A* AIPath mover. Awake
 * starts DoingIA, which sets IDLE, launches CheckPathToHome and calls IA every 1.5–2 s.
 * CheckPathToHome requests a seeker path to desiredPosition, waits for it, then sleeps 4–6 s, and
 * OnPathToHomeComplete sets isWayHome from that path's ray check. When idle, IA stops the child
 * and on most ticks sends it home or to a reachable random point as RUNNING. OnPathComplete then
 * starts the walk if the new path is clear, or falls back to IDLE.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;
using DarkTonic.MasterAudio;

public class ChildBehaviour : AIPath {

	public static ChildBehaviour instance;

	public enum ChildState
	{
		NONE,
		IDLE,
		RUNNING,
		CHANGE_TARGET,
		GUM,
		DIED
	}

	public ChildState _state;
	public Animation anim;

	public LayerMask layersToCheckWay;

	public Vector3 currentTarget;
	public Transform desiredPosition;

	public GameObject gumObject;

	public bool isWayHome;
	public bool goingHome;
	public bool onHands;

	public GameObject blood;

	public LayerMask wall;

	public GameObject particles;

	public float idleTimer;


	public CharacterController mController
	{
		get { return controller; }
	}

	public ChildState state
	{
		get { return _state;}
		set { _state = value; }
	}

	void Awake()
	{
		instance = this;
		controller = GetComponent<CharacterController>();
		StartCoroutine("DoingIA");
	}

	public float GetDistanceBetween(Vector3 f, Vector3 t)
	{
		// Mirar la posicion en vertical. 
		if( Mathf.Abs(f.y-t.y) > 1.5f) {
			return Vector3.Distance(f,t) + 5;
		}
		t.y = 0;
		f.y = 0;

		return Vector3.Distance( f, t );
	}

	/// <summary>
	/// Leaves destination unchanged when no route exists, and never changes state or animation.
	/// </summary>
	public void TryToSetTargetPosition(Vector3 p)
	{
		if( IsWay(GetFeetPosition(), p) ) {
			destination = p;
		} else {
			// Get nearest point to target and check if this is walkable
			if( GetNearestPointToTarget(p) != Vector3.zero) {
				if (IsWay(GetFeetPosition(), p)){
					destination = p;
				}
			}
		}

	}

	/// <summary>
	/// Accepts the nearest walkable node only when it lies within 0.6 units of p. Otherwise it
	/// returns Vector3.zero to mean no point.
	/// </summary>
	public Vector3 GetNearestPointToTarget(Vector3 p)
	{
		GraphNode node = AstarPath.active.GetNearest(p).node;
		if (node != null)
		{
			if (!node.Walkable) {
				return Vector3.zero;
			} else {
				if( Vector3.Distance( AstarPath.active.GetNearest(p).position,p) < 0.6f)
				{
					return AstarPath.active.GetNearest (p).position;
				}else{
					return Vector3.zero;
				}
			}
		}
		return Vector3.zero;
	}

	public IEnumerator DoingIA()
	{
		yield return new WaitForSeconds(0.1f);
		state = ChildState.IDLE;
		StartCoroutine("CheckPathToHome");
		while(true)
		{
			IA();
			yield return new WaitForSeconds(Random.Range(1.5f,2));
		}
	}

	public IEnumerator CheckPathToHome()
	{
		while (true)
		{
			// The finished path goes to OnPathToHomeComplete to set isWayHome. Waiting on
			// WaitForPath keeps this loop to one request in flight.
			Path p = seeker.StartPath(transform.position, desiredPosition.position,OnPathToHomeComplete);
			yield return StartCoroutine(p.WaitForPath());
			yield return new WaitForSeconds(Random.Range(4f,6f));
		}
	}

	void OnPathToHomeComplete(Path p)
	{
		if (p != null)
		{
			if( IsWayInDirection(p) )
			{
				isWayHome = true;
			}else{
				isWayHome = false;
			}
		}else{
			isWayHome = false;
		}
	}

	public void StartIA()
	{
		StartCoroutine("DoingIA");
	}

	public void IA()
	{
		switch (state)
		{
		case ChildState.IDLE:
			// Speed 0 holds the child still. The model sits at -0.685 for idle and at -0.46 for
			// walk.
			maxSpeed = 0;
			anim.Play("idle");
			anim.transform.localPosition = new Vector3(0,-0.685f,0);
			// On 30% of ticks the child does nothing more.
			if (Random.value > 0.7f)
			{
				return;
			}

			bool atHome = false;
			if( GetDistanceBetween(transform.position, desiredPosition.position) < 2)
			{
				atHome = true;
			}
			// Heads home only with a clear route and when more than 2 units away. State is RUNNING
			// before the path completes, so OnPathComplete will start the walk.
			if( isWayHome == true && atHome == false)
			{
				currentTarget = desiredPosition.position;
				TryToSetTargetPosition(currentTarget);
				state = ChildState.RUNNING;
				TryToSetTargetPosition(desiredPosition.position);
			}
			else
			{
				currentTarget = transform.position;
				// The random point is 0 to 4 units away on the ground plane and is used only if
				// the graph connects it.
				Vector2 randomVector = Random.insideUnitCircle * Random.Range(2f,4f);

				currentTarget.x += randomVector.x;
				currentTarget.z += randomVector.y;
				if( IsWay(transform.position,currentTarget)){
					state = ChildState.RUNNING;
					TryToSetTargetPosition(currentTarget);
				}
			}
			break;
		case ChildState.RUNNING:
			// Re-checks the current path on each tick and goes idle at the first blocked segment.
			if ( IsWayInDirection(path)  == false)
			{
				state = ChildState.IDLE;
			}
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Paths shorter than a random 1-3 points count as clear; otherwise the segments between the
	/// first up to 3 points are raycast 2 units at 0.2 height, and any hit means blocked. A null or
	/// empty path means blocked.
	/// </summary>
	public bool IsWayInDirection(Path p)
	{
		if (p != null &&  p.vectorPath.Count > 0)
		{
			if( p.vectorPath.Count < Random.Range(1,4))
			{
				return true;
			}
			RaycastHit hit;
			Gizmos.color = Color.white;

			// Checks at most the first three points, walking backward. With 5 points, i starts at
			// 2 and checks segment 1→2, then 0→1.
			for(int i = ((p.vectorPath.Count > 3)? 3 : p.vectorPath.Count) - 1; i > 0; i--)
			{
				Vector3 segmentEnd = p.vectorPath[i] + Vector3.up * 0.2f;
				Vector3 segmentStart = p.vectorPath[i-1] + Vector3.up * 0.2f;
				Vector3 segmentDirection =  segmentEnd - segmentStart;

				if (Physics.Raycast(segmentStart, segmentDirection, out hit, 2, layersToCheckWay))
				{
					return false;      
				}
			}
			
			return true;
		}
		return false;
	}
	public bool IsWay(Vector3 from, Vector3 to)
	{
		if( AstarPath.active != null ) {
			GraphNode fromNode = AstarPath.active.GetNearest(from, NNConstraint.Default).node;
			GraphNode toNode = AstarPath.active.GetNearest(to , NNConstraint.Default).node;

			if( PathUtilities.IsPathPossible(fromNode, toNode) ) {
				return true;
			} else {
				return false;
			}
		}else{
			return true;
		}
	}
	/// <summary>
	/// Resets to idle before base.OnTargetReached. A carried or gummed child is left as it is.
	/// </summary>
	public override void OnTargetReached()
	{
		
		if (onHands)
		{
			return;
		}
		if (state == ChildState.GUM)
		{
			return;
		}
		maxSpeed = 0;
		state = ChildState.IDLE;
		anim.Play("idle");
		anim.transform.localPosition = new Vector3(0,-0.685f,0);
		base.OnTargetReached();
	}

	protected override void OnPathComplete(Path newPath)
	{
		if (onHands)
		{
			return;
		}
		if (state == ChildState.GUM)
		{
			return;
		}
		if (newPath != null)
		{
			if ( IsWayInDirection(newPath) )
			{
				// Only a non-idle child starts walking, so a path that finishes while the child is
				// IDLE leaves maxSpeed at 0.
				if (state != ChildState.IDLE && state != ChildState.GUM)
				{
					maxSpeed = 0.6f;
					anim.Play("walk");
					anim.transform.localPosition = new Vector3(0,-0.46f,0);
				}
			}
			else
			{
				state = ChildState.IDLE;
			}
		}

		// The base call runs even when the path was judged blocked. A carried or gummed child
		// skips it entirely.
		base.OnPathComplete(newPath);
	}

}
