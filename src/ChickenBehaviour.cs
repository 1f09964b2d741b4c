/*
 * Drives a chicken on the A* AIPath mover as a small state machine. Awake starts DoingIA, which
 * switches the chicken to running and launches CheckPathToHome. That loop picks the nearest food
 * point every 1–2 s and routes toward it, while IA ticks every 0.5–1 s to wander or to get round
 * obstacles, depending on state. The pick-up, machine, gum and death handlers are called from
 * outside and share onHands and state. GUM and onHands make targeting and arrival handling return
 * early, and DIED or onHands blocks Crunch, TryExplodeChicken and BurnChicken.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;
using DarkTonic.MasterAudio;

public class ChickenBehaviour : AIPath {

	/// <summary>
	/// Overwritten in every Awake, so it refers to the most recently awakened chicken.
	/// </summary>
	public static ChickenBehaviour instance;

    public enum ChickenState
    {
        NONE,
        IDLE,
        RUNNING,
        CHANGE_TARGET,
		GUM,
		DIED
    }

    public ChickenState _state;
	public Animation anim;

	public LayerMask layersToCheckWay;

	public Vector3 currentTarget;
	public Transform homePosition;
    public Transform foodPosition;

	public GameObject gumObject;

	public bool isWayHome;
	public bool goingHome;
	public bool onHands;

	public GameObject blood;

	public LayerMask wall;

	public GameObject particles;

	public TakeableObject grilled_chicken;

	public Transform[] foodPositions;

    public float distanceToPlayer;

    public float idleTimer;

	private bool noWay;


	/// <summary>
	/// Exposes AIPath's controller, which Awake fills from this object's CharacterController.
	/// </summary>
	public CharacterController mController
	{
		get { return controller; }
	}

	public ChickenState state
	{
		get { return _state;}
		set { _state = value; }
	}
  
	public void Crunch()
	{
		// A dead or carried chicken is ignored, so the squash effects cannot run twice or on a
		// chicken in the player's hands.
		if (state == ChickenState.DIED || onHands)
		{
			return;
		}
		// Stops both AI loops and any pending QuitGum, so nothing can return the chicken to idle
		// after death.
		StopAllCoroutines();
		CancelInvoke();

		state = ChickenState.DIED;
		anim.Stop();
		canMove = false;
		GetComponent<ChickenTakeable>().interactuable = false;
		MasterAudio.PlaySound3DAtVector3("crunch_chicken",transform.position);
		// Ground effects are placed 0.1 s later by CrunchDelayed, after movement has stopped.
		Invoke("CrunchDelayed",0.1f);
	}

	public void CrunchDelayed()
	{
		RaycastHit hit;
		// Casts straight down onto the wall mask, lifts the blood 0.03 above the hit and tilts it
		// to the surface normal. With no hit, no blood or particles appear, but the controller and
		// the first child are still disabled.
		if (Physics.Raycast(transform.position,Vector3.down, out hit, Mathf.Infinity, wall))
		{
			blood.SetActive(true);
            particles.SetActive(true);
			blood.transform.position = new Vector3(blood.transform.position.x,hit.point.y + 0.03f,blood.transform.position.z);
			blood.transform.up = hit.normal;
		}
		controller.enabled = false;
        transform.GetChild(0).gameObject.SetActive(false);
	}

	void Awake()
	{
		instance = this;
		controller = GetComponent<CharacterController>();
		StartCoroutine("DoingIA");
	}

	/// <summary>
	/// Horizontal distance, unless the heights differ by more than 1.5, in which case the full 3D
	/// distance plus 5 is returned. Example: (0,0,0) to (3,1,4) gives 5, while (0,0,0) to (3,2,4)
	/// gives sqrt(29)+5, about 10.39.
	/// </summary>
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

	public void OnBeHitByGum()
	{
		if (onHands)
		{
			return;
		}
		gumObject.SetActive(true);
        state = ChickenState.GUM;
		canMove = false;
		anim.CrossFade("has_gum");
		// The gum wears off after 20 s through QuitGum, unless OnTakeChicken cancels the timer
		// first.
		Invoke("QuitGum",20);
	}

	public void SetIdleState(string animName = "")
	{
		canMove = false;
		state = ChickenState.IDLE;
		if (animName == "")
		{
			// Integer Random.Range excludes its maximum, so this picks idle1 or idle2.
			anim.CrossFade("idle" + Random.Range(1,3));
		}
		else
		{
			anim.CrossFade(animName);
		}
	}

	public void SetRunningState()
	{
		canMove = true;
		state = ChickenState.RUNNING;
		maxSpeed = 0.6f;
		anim.CrossFade("walk");
	}

	public void QuitGum()
	{
		gumObject.SetActive(false);
		SetIdleState();
	}

	/// <summary>
	/// Pick-up handler called by ChickenTakeable. It cancels the gum timer and stops both AI
	/// coroutines, which release restarts through StartIA. It also frees the chicken machine if the
	/// machine holds this chicken.
	/// </summary>
	public void OnTakeChicken()
	{
		if (state == ChickenState.GUM)
		{
			CancelInvoke("QuitGum");
			gumObject.SetActive(false);
		}
		MasterAudio.PlaySound3DFollowTransform("chicken_noise", transform);
		SetIdleState("idle1");
		StopAllCoroutines();
		onHands = true;
		if (TouchableChickenMachine.instance.hasChicken)
		{
			if (TouchableChickenMachine.instance.currentChicken == GetComponent<ChickenBehaviour>())
			{
				TouchableChickenMachine.instance.QuitChicken();
			}
		}
	}

	/// <summary>
	/// With home set, success sets isWayHome, and failure clears it and stops only a running
	/// chicken, so an idle one stays idle. A failed non-home target always drops the chicken to
	/// idle. A gummed or carried chicken keeps its current destination.
	/// </summary>
	public void TryToSetTargetPosition(Vector3 p, bool home)
	{
		if ( state == ChickenState.GUM || onHands == true)
		{
			return;
		}
		//Check if target is walkable
		if( IsWay(GetFeetPosition(), p) ) {
			if( home )
			{
				isWayHome = true;
			}
			destination = p;
			SetRunningState();
		} 
		else {
			// Get nearest point to target and check if this is walkable
			if( GetNearestPointToTarget(p) != Vector3.zero) {
				if (IsWay(GetFeetPosition(), p)){
					if( home )
					{
						isWayHome = true;
					}
					destination = p;
					SetRunningState();
				}
				else{
					if ( home)
					{
						if (state == ChickenState.RUNNING)
						{
							SetIdleState();
						}
						isWayHome = false;
					}
					else
					{
						SetIdleState();
					}
				}
			} else {
				if( home )
				{
					if (state == ChickenState.RUNNING)
					{
						SetIdleState();
					}
					isWayHome = false;
				}
				else
				{
					SetIdleState();
				}
			}
		}
	}

	/// <summary>
	/// Returns the nearest graph node's position, or Vector3.zero when the nearest node is missing
	/// or unwalkable, so a real point at the origin reads the same as a failure.
	/// </summary>
	public Vector3 GetNearestPointToTarget(Vector3 p)
	{
		GraphNode node = AstarPath.active.GetNearest(p).node;
		if (node != null)
		{
			if (!node.Walkable) {
				return Vector3.zero;
			} else {
				return AstarPath.active.GetNearest (p).position;
			}
		}
		return Vector3.zero;
	}

    /// <summary>
    /// Picks the foodPositions entry with the smallest GetDistanceBetween, skipping null entries
    /// and keeping the first one on ties. With no usable entry it falls back to homePosition.
    /// </summary>
    public void CheckNearestFood()
    {
        Transform nearest = null;
        float nearestDistance = 0;
        foreach (Transform food in foodPositions)
        {
            if (food != null)
            {
                if (nearest == null)
                {
                    if (food != null)
                    {
                        nearest = food;
                        nearestDistance = GetDistanceBetween(transform.position, food.position);
                    }
                }
                else
                {
                    float distance = GetDistanceBetween(transform.position, food.position);
                    if (distance < nearestDistance)
                    {
                        nearest = food;
                        nearestDistance = distance;
                    }
                }
            }
        }
        if (nearest == null)
        {
            foodPosition = homePosition;
        }
        else
        {
            foodPosition = nearest;
        }
    }

    /// <summary>
    /// After 0.1 s it starts running, starts the food polling loop, then runs one IA tick every
    /// 0.5–1 s until stopped.
    /// </summary>
    public IEnumerator DoingIA()
    {
        yield return new WaitForSeconds(0.1f);
        SetRunningState();
        StartCoroutine("CheckPathToHome");
        while(true)
        {
            IA();
            yield return new WaitForSeconds(Random.Range(0.5f,1));
        }
    }

	public IEnumerator CheckPathToHome()
	{
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(1f, 2f));
            CheckNearestFood();
            // Passes home as true, so the result updates isWayHome, which IA reads to decide
            // whether an idle chicken should wander.
            TryToSetTargetPosition(foodPosition.position, true);
        }
	}

	public void TryToGoRandomPoint()
	{
		currentTarget = transform.position;
		// insideUnitCircle has a length of at most 1, so the offset is at most 3 units on the
		// ground plane, and y stays at the current height.
		Vector2 randomVector = Random.insideUnitCircle * Random.Range(1f,3f);

		currentTarget.x += randomVector.x;
		currentTarget.z += randomVector.y;
		TryToSetTargetPosition(currentTarget,false);
	}

    public void StartIA()
    {
        StartCoroutine("DoingIA");
    }

    public void IA()
    {
        switch (state)
		{
		case ChickenState.IDLE:
			// Random.value above 0.4 is a 60% chance of a cluck on each idle tick.
			if (Random.value > 0.4f)
			{
				MasterAudio.PlaySound3DFollowTransform("chicken_noise", transform);
			}
			CheckNearestFood();
			// Within 1 unit of food, or with no route home, there is a 40% chance per tick to
			// wander. Otherwise the chicken waits for CheckPathToHome to send it off.
			if( GetDistanceBetween(transform.position, foodPosition.position) < 1)
			{
				if (Random.value > 0.6f)
				{
					TryToGoRandomPoint();
				}
			}
			else if( isWayHome == false)
			{
				if (Random.value > 0.6f)
				{
					TryToGoRandomPoint();
				}
			}
			break;
		case ChickenState.RUNNING:
            // Si no hay camino para su objetivo, mirar de cambiar, si no es idle 
            if ( IsWayInDirection()  == false)
			{
				// Blocked ahead while running, so the destination is replaced with a random nearby
				// point.
				TryToGoRandomPoint();
			}
            break;
        case ChickenState.CHANGE_TARGET:

           
            break;
        case ChickenState.NONE:
            break;

        default:
            break;
        }
	}

	public void OnSetInMachine()
	{
		MasterAudio.PlaySound3DFollowTransform("chicken_noise", transform);
		anim.CrossFade("idle1");
	}

	public void EatInMachine()
	{
		anim.CrossFade("eat");
	}

	/// <summary>
	/// Casts 0.5 units from 0.3 above the chicken toward AIPath's steeringTarget at the same lift.
	/// Any hit on layersToCheckWay counts as blocked.
	/// </summary>
	public bool IsWayInDirection()
	{
		RaycastHit hit;
		Vector3 origin = transform.position;
		origin.y += 0.3f;
		Vector3 target = steeringTarget;
		target.y += 0.3f;
        Vector3 direction = target - origin;
        
        if (Physics.Raycast(origin, direction, out hit, 0.5f, layersToCheckWay))
		{
            return false;
        }
        return true;
	}

	/// <summary>
	/// Checks graph connectivity between the nearest nodes, not line of sight. With no active
	/// AstarPath, every pair counts as reachable.
	/// </summary>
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
	/// Arrival turns a free chicken idle, while a carried or gummed chicken keeps its state.
	/// </summary>
	public override void OnTargetReached()
	{
		base.OnTargetReached();
		if (onHands)
		{
			return;
		}
		if (state == ChickenState.GUM)
		{
			return;
		}
		SetIdleState();
	}

	protected override void OnPathComplete(Path newPath)
	{
        base.OnPathComplete(newPath);
		if (onHands)
		{
			return;
		}
		if (state == ChickenState.GUM)
		{
			return;
		}
	}

	/// <summary>
	/// Same shutdown as Crunch, but immediate and without the ground raycast. It has no DIED check
	/// of its own, so the callers guard it.
	/// </summary>
	public void Explode()
	{
		
		StopAllCoroutines();
		CancelInvoke();

		state = ChickenState.DIED;
		anim.Stop();
		canMove = false;
		GetComponent<ChickenTakeable>().interactuable = false;

		particles.SetActive(true);
		// Shows the particles but hides their first child.
		particles.transform.GetChild (0).gameObject.SetActive (false);
		controller.enabled = false;
		transform.GetChild(0).gameObject.SetActive(false);

		// Detached before being shown, so the grilled chicken stays in the scene while this
		// object's child is hidden.
		grilled_chicken.transform.parent = null;
		grilled_chicken.gameObject.SetActive (true);
	}

	public void TryExplodeChicken(Vector3 pos)
	{
		if (state == ChickenState.DIED || onHands)
		{
			return;
		}
		// Because of the +5 penalty in GetDistanceBetween, a height gap over 1.5 always gives at
		// least 6.5. So only a roughly level blast within 2 units explodes the chicken.
		if (GetDistanceBetween(pos, transform.position) < 2)
		{
			Explode();
		}
	}

	/// <summary>
	/// Same guard as TryExplodeChicken, but with no range check.
	/// </summary>
	public void BurnChicken(){
		if (onHands || state == ChickenState.DIED) {
			return;
		}
		Explode ();
	}

}
