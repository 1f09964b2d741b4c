/*
 * Drives an AIPath pathfinding agent through a laundry routine between a car, a laundry elevator
 * and a sleep chair, and through its reactions to seeing the player, fire, noise and explosions.
 * Awake seats her in the car. OnArrive starts ExitFromCar, which starts DoingIA: a loop that runs
 * one IA step, looks for the player and checks doors ahead, while CheckPathToHome keeps isWayHome
 * current alongside it. Each IA step acts on arrival at currentHome by choosing the next
 * currentHome, and the path callbacks set walk or run speed and animation. The basket counters,
 * the elevator flag, seePlayer and sleeping are shared between these coroutines and the public
 * event handlers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Pathfinding;
using DG.Tweening;
using DarkTonic.MasterAudio;

public class NunDriverController : AIPath
{
    /// <summary>
    /// Set in Awake, so if several instances exist the last one to wake is the one reached through
    /// this field.
    /// </summary>
    public static NunDriverController instance;

    //General
    public NunDriverState _state = NunDriverState.NONE;

    public Animation anim;

    /// <summary>
    /// A hit on these layers between consecutive path corners makes IsWayInDirection reject a path.
    /// </summary>
    public LayerMask layersToCheckWay;
    public Vector3 currentTarget;
    /// <summary>
    /// The waypoint IA is heading for. IA compares it by reference against the named positions and
    /// the garage button positions to decide what to do on arrival. Any other value, including
    /// carDoorPosition, ends in TakeCar.
    /// </summary>
    public Transform currentHome;

    public Transform laundryPosition, carDoorPosition,carBackPosition,openGarageDoorPosition,sleepPosition;


    

    
    /// <summary>
    /// OnArrive resets this to 3. It counts down at carBackPosition as each load is taken. The
    /// elevator arrays are indexed as 2 minus this value, so it must stay between 0 and 3.
    /// </summary>
    public int dirtyBaskets = 3;
    /// <summary>
    /// Refilled to 3 on waking, or by the laundry branch, and decremented as each clean load is
    /// picked up. It indexes elevatorCleanBaskets directly and car.cleanBaskets as 2 minus its
    /// value.
    /// </summary>
    public int cleanBaskets = 3;


    /// <summary>
    /// Written by OnPathToHomeComplete on every CheckPathToHome cycle. The IA step only starts
    /// walking while it is true.
    /// </summary>
    public bool isWayHome = false;

    // Car
    public Transform carParent;

    public bool goingHome;
    public LaundryCarController car;
    /// <summary>
    /// True while the loads come from baul rather than from the car. It switches the basket
    /// animations, the clothes shown in her hands and which elevator objects appear.
    /// </summary>
    public bool takingDirtyClothes;
    public BaulBehaviour baul;
    /// <summary>
    /// True while cesta is carried. It selects the basket animations and decides what IA does at
    /// laundryPosition and carBackPosition.
    /// </summary>
    public bool wearingBasket;

    /// <summary>
    /// Once set, OnPathComplete makes her run, and IA skips the laundry work at laundryPosition.
    /// Only OnArrive clears it.
    /// </summary>
    public bool seePlayer;
    public Transform parkingPosition;

    public GameObject gumObject;
    public Transform cesta;
    public GarageDoorButtonBehaviour gdoorBehaviourExterior, gdoorBehaviourInterior;
    public OpenCloseBehaviour laundryDoor; 
    public Transform elevatorDoor;
    /// <summary>
    /// True after elevatorDoor has been tweened to local Y -1.385 and false after it has been
    /// tweened to -0.16. It starts true.
    /// </summary>
    public bool elevatorOpened = true;

    /// <summary>
    /// Each array is indexed as 2 minus dirtyBaskets after that counter has been decremented, so
    /// each needs at least three entries. elevatorCleanBaskets is indexed by cleanBaskets instead.
    /// </summary>
    public GameObject[] elevatorBaskets, elevatorCleanBaskets;
    public GameObject[] elevatorNunClothes;


    public GameObject dirtyClothWearing,cleanClothWearing,nunClothWearing;
    public GameObject fireBody;


    public LayerMask layersToCheckSeePlayer, layersToCheckDoors;
    public OpenCloseBehaviour lastDoor;
    /// <summary>
    /// While true, CheckDoorInNextNodes starts no new door opening. OpeningDoor clears it at its
    /// end, and TakeCar clears it because StopAllCoroutines can end OpeningDoor before it finishes.
    /// </summary>
    public bool openingDoor;

    public float idleTimer;

    public Vector3 lastSeenPlayerPosition;


    //PHYSICS RAGDOLL
    [SerializeField]
    public List<RagDollElement> ragdollJoints = new List<RagDollElement>();
    /// <summary>
    /// The waypoint restored after a garage button detour set by CheckDoorInNextNodes. Every place
    /// that chooses a regular waypoint also updates it.
    /// </summary>
    public Transform lastHome;
    /// <summary>
    /// True from arrival at sleepPosition until WakeUp, OnBurnt or OnSeenPlayer clears it. While
    /// true, the IA step stays in its wait loop, the path callbacks return early and DoingIA skips
    /// sight checks.
    /// </summary>
    public bool sleeping;
    /// <summary>
    /// True while she is seated in the car. OnExplode stops the car only in this case.
    /// </summary>
    bool inCar;



    public CharacterController mController { get { return controller; } }
    public NunDriverState state
    {
        get { return _state; }
        set { _state = value; }
    }


    /// <summary>
    /// Seats her in the car: she is parented to carParent at zero local position and rotation, and
    /// searching, movement and the CharacterController stay off until ExitFromCar turns them on.
    /// The ragdoll joints are recorded and their colliders disabled last.
    /// </summary>
    void Awake()
    {
        instance = this;
        controller = GetComponent<CharacterController>();
        canMove = false;
        canSearch = false;
        transform.parent = carParent;
        transform.localPosition = Vector3.zero;
        transform.localEulerAngles = Vector3.zero;
        anim.CrossFade("sit");
        controller.enabled = false;
        inCar = true;
        UpdateRagDollInfo();
    }




    /// <summary>
    /// Stores each joint's local rotation and position and disables its collider, so the joints
    /// stay inactive until StartRagDoll turns them on.
    /// </summary>
    public void UpdateRagDollInfo()
    {
        foreach (RagDollElement e in ragdollJoints)
        {
            e.localeuler = e.rb.transform.localEulerAngles;
            e.localpos = e.rb.transform.localPosition;
            e.rb.GetComponent<Collider>().enabled = false;

        }
    }




    /// <summary>
    /// Reacts only while she sleeps. She sits up, stops snoring and checks for the player. If the
    /// player is seen, OnSeenPlayer clears sleeping, which releases the sleep wait in IA. Otherwise
    /// she queues the sleeping animation and snores again.
    /// </summary>
    public void OnHearNoise()
    {
        if (sleeping)
        {
            anim.CrossFade("sit_chair", 0.5f);
            CheckCanSeePlayer();
            DarkTonic.MasterAudio.MasterAudio.StopSoundGroupOfTransform(transform, "nun_snoring");
            if (!seePlayer)
            {
                anim.CrossFadeQueued("sleeping", 0.5f);
                DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransform("nun_snoring", transform);
            }
        }
    }
    /// <summary>
    /// Stops tweens, sounds, animation, every coroutine (including DoingIA) and any pending Invoke
    /// before freeing the bodies, so nothing can move her after death. Setting DEAD at the end
    /// makes the other handlers ignore her, and OnBurnt then only schedules RemoveFire.
    /// </summary>
    public void StartRagDoll(Vector3 explosionPoint)
    {
        AchievementsManager.instance.OnCompleteAchievementStep(AchievementType.EXPLODENUN, AchievementTarget.REPETITION);
        DarkTonic.MasterAudio.MasterAudio.StopAllSoundsOfTransform(transform);
        transform.DOKill();
        canMove = false;
        canSearch = false;
        controller.enabled = false;
        anim.Stop();
        StopAllCoroutines();
        CancelInvoke();

        foreach (RagDollElement item in ragdollJoints)
        {
            item.rb.isKinematic = false;
            item.rb.GetComponent<Collider>().enabled = true;
        }
        foreach (RagDollElement item in ragdollJoints)
        {
            item.rb.isKinematic = false;
            // Force is added only to non-kinematic bodies, because AddExplosionForce has no effect
            // on a kinematic Rigidbody: an impulse of 20 from explosionPoint, radius 5, upward
            // modifier 3.
            item.rb.AddExplosionForce(20, explosionPoint, 5, 3, ForceMode.Impulse);


        }
        cesta.gameObject.SetActive(false);
        cleanClothWearing.SetActive(false);
        dirtyClothWearing.SetActive(false);
        nunClothWearing.SetActive(false);
        wearingBasket = false;

        _state = NunDriverState.DEAD;
    }
    /// <summary>
    /// Called by a delayed Invoke after death and 5 s after EnterToCar.
    /// </summary>
    public void RemoveFire()
    {
        fireBody.gameObject.SetActive(false);

    }
    /// <summary>
    /// Does nothing while fireBody is already active, so repeated burns do not restart the
    /// reaction. Alive, she wakes, drops whatever she carries and heads for parkingPosition
    /// alerted. Dead, the fire is hidden again after 10 s.
    /// </summary>
    public void OnBurnt()
    {
        if (!fireBody.activeSelf)
        {
            fireBody.gameObject.SetActive(true);
            fireBody.GetComponent<ParticleSystem>().Play();
            if (sleeping)
            {
                sleeping = false;
                DarkTonic.MasterAudio.MasterAudio.StopSoundGroupOfTransform(transform, "nun_snoring");
            }
            if (_state == NunDriverState.DEAD)
            {
                Invoke("RemoveFire", 10f);
            }
            else
            {

                // Arrival at parkingPosition is handled in IA, which puts the fire out and sends
                // her to the car door.
                currentHome = parkingPosition;
                currentTarget = parkingPosition.position;
                _state = NunDriverState.RUNNING;
                TryToSetTargetPosition(currentHome.position);
                seePlayer = true;
                transform.DOKill();
                lastSeenPlayerPosition = PlayersManager.instance.GetCurrentController().feetPosition.position;
                if (Mathf.Abs(PlayersManager.instance.GetCurrentController().transform.position.y - transform.position.y) < 1.5f)
                {
                    DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtVector3("driver_nun_scream", transform.position);
                }
                cesta.gameObject.SetActive(false);
                cleanClothWearing.SetActive(false);
                dirtyClothWearing.SetActive(false);
                nunClothWearing.SetActive(false);
                wearingBasket = false;

            }



        }
    }

    /// <summary>
    /// Gives the ground distance when the heights differ by at most 1.5; otherwise the full 3D
    /// distance plus 2. For example, f=(0,0,0) and t=(0.3,2,0) differ by 2 in height, so the result
    /// is about 2.02+2=4.02 and the 0.5 arrival test fails. With t=(0.3,1,0) the result is 0.3 and
    /// the test passes.
    /// </summary>
    public float GetDistanceBetween(Vector3 f,Vector3 t)
    {
        if(Mathf.Abs(f.y - t.y)> 1.5f)
        {
            return Vector3.Distance(f, t) + 2f;
        }
        else
        {
            t.y = 0;
            f.y = 0;
            return Vector3.Distance(f, t);
        }
    }

    /// <summary>
    /// Ignored after death. Starts a fresh round with three dirty loads in the car, no clean ones
    /// and no alert, then gets her out of the car.
    /// </summary>
    public void OnArrive()
    {
        if (_state == NunDriverState.DEAD)
        {
            return;
        }

        dirtyBaskets = 3;
        cleanBaskets = 0;
        seePlayer = false;
        wearingBasket = false;
        takingDirtyClothes = false;
        inCar = false;
        StartCoroutine("ExitFromCar");
    }


    /// <summary>
    /// The timing follows the driver door: it opens at 1 s, she leaves at 1.5 s and it closes at 2
    /// s. She is unparented before being placed so that carDoorPosition is applied in world space.
    /// The controller is enabled only once she is out. The first waypoint is carBackPosition, where
    /// IA takes the first dirty load.
    /// </summary>
    public IEnumerator ExitFromCar()
    {
        yield return new WaitForSeconds(1f);
        car.OpenDriverDoor();
        yield return new WaitForSeconds(0.5f);
        transform.parent = null;
        transform.position = carDoorPosition.position;
        transform.eulerAngles = Vector3.zero;
        controller.enabled = true;
        anim.Play("idle1");


        currentHome = carBackPosition;
        lastHome = currentHome;
        StartCoroutine("DoingIA");
        yield return new WaitForSeconds(0.5f);
        car.CloseDriverDoor();
    }

    /// <summary>
    /// Stops pathing, then after 0.3 s parents her back into the seat and plays the sit animation.
    /// After a further 0.5 s the door closes. If she is alerted, she honks and adds noise of 40 at
    /// her position. The car then leaves, and the fire is hidden 5 s later.
    /// </summary>
    public IEnumerator EnterToCar()
    {
        canMove = false;
        canSearch = false;
        anim.CrossFade("idle1");
        yield return new WaitForSeconds(0.3f);
        transform.parent = this.carParent;
        transform.localPosition = Vector3.zero;
        transform.localEulerAngles = Vector3.zero;
        anim.CrossFade("sit");
        yield return new WaitForSeconds(0.5f);
        car.CloseDriverDoor();
        if (seePlayer)
        {
            DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtVector3("car_horn", transform.position);

            NunsManager.instance.AddNoise(transform.position, 40);
        }
        car.OnLeave();
        yield return new WaitForSeconds(5f);
        RemoveFire();
    }

    [ContextMenu("LlamarMonjaMala")]
    public void LlamarMonjaMala()
    {
      
    }

    /// <summary>
    /// Uses p when the graph connects her feet to it. Otherwise it uses the walkable point nearest
    /// to p, but only if that point is reachable too. If neither works, destination keeps its
    /// previous value.
    /// </summary>
    public void TryToSetTargetPosition(Vector3 p)
    {

        if (IsWay(GetFeetPosition(), p))
        {
            destination = p;
        }
        else
        {
            Vector3 nearestTarget = GetNearestPointToTarget(p);
    
            if (nearestTarget != Vector3.zero)
            {
                if (IsWay(GetFeetPosition(), nearestTarget))
                {
                    destination = nearestTarget;
       
                }
            }
        }


    }

    /// <summary>
    /// Asks the active graph for the node nearest to p. Returns the closest point on it, or
    /// Vector3.zero when there is no node or it is not walkable; TryToSetTargetPosition ignores a
    /// zero result.
    /// </summary>
    public Vector3 GetNearestPointToTarget(Vector3 p)
    {
        var info = AstarPath.active.GetNearest(p);
        if (info.node != null)
        {
            if (!info.node.Walkable)
            {
                return Vector3.zero;
            }
            else
            {
                return info.position;
            }
        }
        else
        {
            return Vector3.zero;
        }
    }

    /// <summary>
    /// Enables movement after 0.1 s and starts CheckPathToHome alongside. It then repeats forever:
    /// wait for a full IA step (which can last through the laundry waits or the whole sleep), pause
    /// 0.2 s, look for the player unless she is already alerted or asleep, and check doors ahead.
    /// Only StopAllCoroutines in TakeCar or StartRagDoll ends it.
    /// </summary>
    public IEnumerator DoingIA()
    {
        yield return new WaitForSeconds(0.1f);
        canMove = true;
        canSearch = true;
        _state = NunDriverState.IDLE;
        StartCoroutine("CheckPathToHome");
        while (true)
        {
            yield return StartCoroutine("IA");
           
            yield return new WaitForSeconds(0.2f);
            if (!seePlayer && !sleeping)
            {
                CheckCanSeePlayer();
            }
            CheckDoorInNextNodes();


        }
    }

    /// <summary>
    /// Requests a path from her position to currentHome, waits for it, then waits 0.2 s, forever.
    /// The callback judges each result.
    /// </summary>
    public IEnumerator CheckPathToHome()
    {
        while (true)
        {
            Path p = seeker.StartPath(transform.position, currentHome.position, OnPathToHomeComplete);
            yield return StartCoroutine(p.WaitForPath());
            yield return new WaitForSeconds(0.2f);
        }

    }

    /// <summary>
    /// isWayHome is true only when IsWayInDirection accepts the path. Because that check accepts
    /// short paths at random, isWayHome can change between cycles even for the same path.
    /// </summary>
    void OnPathToHomeComplete(Path p)
    {
        if (p != null)
        {
            if (IsWayInDirection(p))
            {
                isWayHome = true;
            }
            else
            {
                isWayHome = false;
            }
        }
        else
        {
            isWayHome = false;
        }
    }

    

    /// <summary>
    /// StopAllCoroutines ends DoingIA, CheckPathToHome, the IA step and any OpeningDoor, which is
    /// why openingDoor is reset here before EnterToCar starts.
    /// </summary>
    public void TakeCar()
    {
        inCar = true;
        openingDoor = false;
        StopAllCoroutines();

        StartCoroutine("EnterToCar");
    }


    /// <summary>
    /// Casts rays 0.3 above the path, up to 2 units, along the first two segments of the current
    /// path against the door layers. A closed OpenCloseBehaviour of type DOOR within 1 unit starts
    /// OpeningDoor and stops the scan. A GarageTouchable whose interior is not opened sends
    /// currentHome to the button on the side given by the hit normal.
    /// </summary>
    public void CheckDoorInNextNodes()
    {
        if (path != null)
        {
            if (path.vectorPath.Count > 0)
            {
                // Caps the scan at three corners. For example, a 5-corner path checks segments 0→1
                // and 1→2, a 2-corner path checks only 0→1, and a 1-corner path checks nothing.
                int nodesToCheck = path.vectorPath.Count < 3 ? path.vectorPath.Count : 3;
                RaycastHit info;
                for (int i = 1; i < nodesToCheck; i++)
                {
                    Vector3 t = (path.vectorPath[i] + Vector3.up * 0.3f);
                    Vector3 f = (path.vectorPath[i - 1] + Vector3.up * 0.3f);
                    Vector3 dir = t - f;
                    if (Physics.Raycast(f, dir, out info, 2f, layersToCheckDoors))
                    {


                        if (!openingDoor)
                        {
                            if (info.collider.gameObject.GetComponent<OpenCloseBehaviour>())
                            {
                                OpenCloseBehaviour doorScript = info.collider.gameObject.GetComponent<OpenCloseBehaviour>();
                                if (GetDistanceBetween(transform.position, info.collider.transform.position) < 1f)
                                {
                                    if (doorScript.state == OpenCloseBehaviour.openState.CLOSED && doorScript.type == objectType.DOOR)
                                    {
                                        // Abrir puerta
                                        openingDoor = true;
                                        lastDoor = doorScript;
                                        StartCoroutine("OpeningDoor");
                                        break;

                                    }
                                }
                            }
                        }





                        if (info.collider.gameObject.GetComponent<GarageTouchable>())
                        {
                            if (!info.collider.gameObject.GetComponent<GarageTouchable>().interior.opened)
                            {

                                // A hit normal with positive Z picks the interior button;
                                // otherwise the exterior one. IA presses it on arrival and returns
                                // to lastHome.
                                if (info.normal.z > 0)
                                {

                                    currentHome = gdoorBehaviourInterior.position.transform;
                                }
                                else
                                {
                                    currentHome = gdoorBehaviourExterior.position.transform;
                                }
                            }


                        }



                    }

                }
            }
        }
    }

    /// <summary>
    /// Holds her still for 0.5 s in the idle pose that matches whether she carries a basket, then
    /// resumes walking. It calls Touched on lastDoor, calls it again 0.8 s later, and only then
    /// allows new door checks.
    /// </summary>
    public IEnumerator OpeningDoor()
    {
        canMove = false;
        if (wearingBasket)
        {
            if (!anim.IsPlaying(GetIdleWithBasketAnimation()))
                anim.CrossFade(GetIdleWithBasketAnimation());
        }
        else
        {
            if (!anim.IsPlaying("idle1") && !anim.IsPlaying("idle2"))
                anim.CrossFade("idle1");
        }
        yield return new WaitForSeconds(0.5f);

        if (wearingBasket)
        {
            if (!anim.IsPlaying(GetWalkWithBasketAnimation()))
                anim.CrossFade(GetWalkWithBasketAnimation());
        }
        else
        {
            if (!anim.IsPlaying("walk"))
                anim.CrossFade("walk");
        }
        canMove = true;

        lastDoor.Touched();
        yield return new WaitForSeconds(0.8f);
        lastDoor.Touched();
        openingDoor = false;
    }

    /// <summary>
    /// Skipped entirely in GHOST difficulty. When the player is inside IsInFOV, it casts up to 10
    /// units toward the player's body (baby) or to 0.2 below the eyes. The player is seen only if
    /// the first hit on layersToCheckSeePlayer is tagged Player, so walls on those layers block
    /// sight.
    /// </summary>
    public void CheckCanSeePlayer()
    {

        if (VariablesGlobales.difficultyMode == (int)Difficulty.GHOST)
        {
            return;
        }
        Vector3 toPlayer =Vector3.zero;
        Vector3 myPos = transform.position;

        if (IsInFOV())
        {
            if (PlayersManager.instance.isBaby)
            {
                toPlayer = PlayersManager.instance.GetCurrentController().transform.position - myPos;
            }
            else
            {
                toPlayer = PlayersManager.instance.GetCurrentController().eyesTrans.position - (Vector3.up * 0.2f) - myPos;
            }
        


            RaycastHit info;

            if (Physics.Raycast(myPos, toPlayer, out info, 10f, layersToCheckSeePlayer))
            {
                if (info.collider.tag == "Player")
                {
                    // Player detectado
                    
                    OnSeenPlayer();
                }
            }
        }
    }
    
    /// <summary>
    /// Raises the alert: she wakes, records the player's feet and screams if the player is within
    /// 1.5 in height. While the elevator is open she goes to laundryPosition, where IA closes it
    /// before heading to the car door; otherwise she goes straight to carDoorPosition. She drops
    /// any load, and IDLE lets the next IA step route her.
    /// </summary>
    public void OnSeenPlayer()
    {
        sleeping = false;
        seePlayer = true;
        transform.DOKill();
        lastSeenPlayerPosition = PlayersManager.instance.GetCurrentController().feetPosition.position;
        if (Mathf.Abs(PlayersManager.instance.GetCurrentController().transform.position.y - transform.position.y) < 1.5f)
        {
            DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtVector3("driver_nun_scream", transform.position);
        }
        if (elevatorOpened)
        {
            currentHome = laundryPosition;
        }
        else
        {
            currentHome = carDoorPosition;
        }
        lastHome = currentHome;
        cesta.gameObject.SetActive(false);
        cleanClothWearing.SetActive(false);
        dirtyClothWearing.SetActive(false);
        nunClothWearing.SetActive(false);
        wearingBasket = false;
        _state = NunDriverState.IDLE;
    }

    public void OnExplode(Vector3 explosionPos)
    {


        // Because GetDistanceBetween adds 2 across a height gap over 1.5, an explosion on another
        // floor never passes this test. On the same floor it must be within 2 units of ground
        // distance.
        if (GetDistanceBetween(transform.position, explosionPos) < 2f)
        {
            if (Mathf.Abs(PlayersManager.instance.GetCurrentController().transform.position.y - transform.position.y) < 1.5f)
            {
                DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtVector3("driver_nun_scream", transform.position);
            }
            cesta.gameObject.SetActive(false);
            cleanClothWearing.SetActive(false);
            dirtyClothWearing.SetActive(false);
            nunClothWearing.SetActive(false);
            wearingBasket = false;

            StartRagDoll(explosionPos);
            if (inCar)
            {
                // Stopped only while she is seated in it.
                car.StopCar();
            }

        }
        
    }




    /// <summary>
    /// Clearing sleeping ends the wait loop in IA's sleepPosition branch on its next frame.
    /// </summary>
    public void WakeUp()
    {
        sleeping = false;
        DarkTonic.MasterAudio.MasterAudio.StopSoundGroupOfTransform(transform, "nun_snoring");

    }

    /// <summary>
    /// One decision step, run to completion by DoingIA. In IDLE she stands still; within 0.5 of
    /// currentHome she does the work there and picks the next waypoint, otherwise she sets off as
    /// RUNNING when isWayHome is true. The usual round is: take dirty loads from the car back to
    /// the laundry three times, sleep, carry three clean loads back, optionally take dirty clothes
    /// from baul and sleep again, then drive off.
    /// </summary>
    public IEnumerator IA()
    {
        switch (_state)
        {
            case NunDriverState.IDLE:

                bool nearHome = false;
                maxSpeed = 0;



                // The driver door opens when she is within 1.2 of carDoorPosition, before the 0.5
                // arrival that sends her into TakeCar.
                if(currentHome == carDoorPosition)
                {
                    if(GetDistanceBetween(transform.position, currentHome.position) < 1.2f)
                    {
                        car.OpenDriverDoor();
                    }

                }
                if (GetDistanceBetween(transform.position, currentHome.position) < 0.5f)
                {
                    nearHome = true;
                    // Llego a casa
                    if (currentHome == parkingPosition)
                    {
                        // After burning, reaching parkingPosition puts the fire out and sends her
                        // alerted to the car door. The break skips the walk-off check, so she
                        // starts walking on the next step.
                        fireBody.SetActive(false);
                        seePlayer = true;
                        currentHome = carDoorPosition;
                        lastHome = currentHome;
                        break;
                    }

                    // At a garage button she presses it only if its door is not already opened,
                    // then resumes the waypoint she left.
                    if (currentHome == gdoorBehaviourExterior.position.transform)
                    {
                        if (!gdoorBehaviourExterior.opened)
                        {
                            gdoorBehaviourExterior.Touched();
                        }
                        currentHome = lastHome;
                    }
                    else if(currentHome == gdoorBehaviourInterior.position.transform)
                    {

                        if (!gdoorBehaviourInterior.opened)
                        {
                            gdoorBehaviourInterior.Touched();
                        }
                        currentHome = lastHome;
                    }
                    else if (currentHome == laundryPosition)
                    {
                        
                        // When alerted, the laundry work is skipped: the elevator closes if open
                        // and she heads for the car door.
                        transform.DORotate(laundryPosition.eulerAngles,0.3f);
                        if (seePlayer)
                        {
               
                            if (elevatorOpened)
                            {
                                elevatorDoor.DOLocalMoveY(-0.16f, 1.5f).SetEase(Ease.Linear);
                                if (Mathf.Abs(PlayersManager.instance.GetCurrentController().transform.position.y - elevatorDoor.position.y) < 1.5f)
                                {
                                    DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtVector3("elevator_door_open", elevatorDoor.position, 0.3f);
                                }

                                elevatorOpened = false;
                            }
                            currentHome = carDoorPosition;
                            lastHome = currentHome;
                            break;
                        }


                        if (wearingBasket)
                        {
                            if (!elevatorOpened)
                            {
                                elevatorDoor.DOLocalMoveY(-1.385f, 1f).SetEase(Ease.Linear);
                                if (Mathf.Abs(PlayersManager.instance.GetCurrentController().transform.position.y - elevatorDoor.position.y) < 1.5f)
                                {
                                    DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtVector3("elevator_door_open", elevatorDoor.position, 0.3f);
                                }
                                // Waits 1.3 s so the 1 s door tween finishes before the load is
                                // placed.
                                yield return new WaitForSeconds(1.3f);
                                elevatorOpened = true;
                            }

                            if (takingDirtyClothes)
                            {
                                // dirtyBaskets was decremented at the car before this trip, so the
                                // first load (3→2) fills slot 0 and the last (1→0) fills slot 2.
                                elevatorNunClothes[2 - dirtyBaskets].SetActive(true);
                            }
                            else
                            {
                                elevatorBaskets[2 - dirtyBaskets].SetActive(true);

                                // Añadimos las limpias
                                if(dirtyBaskets == 3)
                                {
                                    cleanBaskets = 3;
                                }

                            }

                            wearingBasket = false;
                            cesta.gameObject.SetActive(false);
                            if (!anim.IsPlaying("idle1") && !anim.IsPlaying("idle2"))
                            {
                                anim.CrossFade("idle1");
                            }
                            yield return new WaitForSeconds(1f);

                            // After the last dirty load the elevator closes and she goes to sleep;
                            // otherwise she goes back to the car for the next load.
                            if(dirtyBaskets == 0)
                            {
                                if (elevatorOpened)
                                {
                                    elevatorDoor.DOLocalMoveY(-0.16f, 1.5f).SetEase(Ease.Linear);
                                    if (Mathf.Abs(PlayersManager.instance.GetCurrentController().transform.position.y - elevatorDoor.position.y) < 1.5f)
                                    {
                                        DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtVector3("elevator_door_open", elevatorDoor.position, 0.3f);
                                    }

                                    elevatorOpened = false;

                                }
                                yield return new WaitForSeconds(0.5f);
                                
                                currentHome = sleepPosition;
                                lastHome = currentHome;
                            }
                            else
                            {
                                currentHome = carBackPosition;
                                lastHome = currentHome;
                            }
                          
                        }
                        else
                        {
                            // Abrir elevador si cesta limpia a 3

                            if(cleanBaskets == 3)
                            {
                                // This runs only on the first clean trip, while cleanBaskets still
                                // holds the 3 set on waking. The elevator's dirty loads are
                                // swapped for clean ones and the door opens. Later trips just take
                                // the next load.
                                for (int i = 0; i < elevatorBaskets.Length; i++)
                                {

                                   elevatorBaskets[i].SetActive(false);
                                }
                                for (int i = 0; i < elevatorCleanBaskets.Length; i++)
                                {

                                    elevatorCleanBaskets[i].SetActive(true);
                                }
                                if (!elevatorOpened)
                                {
                                    elevatorDoor.DOLocalMoveY(-1.385f, 1.5f).SetEase(Ease.Linear);
                                    if (Mathf.Abs(PlayersManager.instance.GetCurrentController().transform.position.y - elevatorDoor.position.y) < 1.5f)
                                    {
                                        DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtVector3("elevator_door_open", elevatorDoor.position, 0.3f);
                                    }

                                    elevatorOpened = true;

                                    yield return new WaitForSeconds(1.5f);

                                }
                            }
                            
                            if (!anim.IsPlaying("idle1") && !anim.IsPlaying("idle2"))
                            {
                               
                                anim.CrossFade("idle1");
                            }

                            yield return new WaitForSeconds(1f);

                            cleanBaskets--;

                            wearingBasket = true;

                            cesta.gameObject.SetActive(true);

                            cleanClothWearing.SetActive(true);
                            dirtyClothWearing.SetActive(false);
                            nunClothWearing.SetActive(false);

                            // cleanBaskets has just been decremented, so the first pickup hides
                            // slot 2 and the last hides slot 0.
                            elevatorCleanBaskets[cleanBaskets].SetActive(false);

                            if (!anim.IsPlaying("take_basket"))
                            {
                                anim.CrossFade("take_basket");
                            }


                            // Holds for the length of the take_basket clip before switching to the
                            // basket idle.
                            yield return new WaitForSeconds(anim["take_basket"].length);

                            if (!anim.IsPlaying(GetIdleWithBasketAnimation()))
                            {
                                anim.CrossFade(GetIdleWithBasketAnimation());
                            }

                            currentHome = carBackPosition;
                            lastHome = currentHome;
                        }
                    }
                    else if (currentHome == sleepPosition)
                    {
                        // Moves and turns her onto the chair over 0.5 s, activates the garage
                        // elevator alarm and starts snoring. The loop then yields every frame
                        // until sleeping is cleared. DoingIA is blocked meanwhile, so only
                        // OnHearNoise can check for the player.
                        canMove = false;
                        sleeping = true;
                        transform.DORotate(sleepPosition.eulerAngles,0.5f);
                        transform.DOMove(sleepPosition.position, 0.5f);
                        anim.CrossFade("sit_chair",0.5f);
                        anim.CrossFadeQueued("sleeping", 0.5f);
                        GarageElevatorAlarmBehaviour.instance.ActivateAlarm();
                        DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransform("nun_snoring", transform);
                        while (sleeping) 
                        {

                            yield return null;

                        
                        }
                        anim.CrossFade("sit_chair", 0.5f);
                        yield return new WaitForSeconds(0.1f);
                        canMove = true;

                        // On waking, unless fire or sight has already chosen her target, she
                        // fetches clean laundry, or goes back to the car if she was carrying the
                        // chest's dirty clothes.
                        if (seePlayer)
                        {
                            // Fire or sight has already chosen where she runs.
                        }
                        else if (!takingDirtyClothes)
                        {

                            cleanBaskets = 3;
                            currentHome = laundryPosition;
                            lastHome = currentHome;
                            
                        }
                        else
                        {
                            takingDirtyClothes = false;
                            currentHome = carBackPosition;
                            lastHome = currentHome;
                        }
                    }
                    else if (currentHome == carBackPosition)
                    {
                        // She faces the car. A carried clean load goes into car slot 2 minus
                        // cleanBaskets: the first load (cleanBaskets 2) fills slot 0 and the third
                        // fills slot 2.
                        transform.DORotate(carBackPosition.eulerAngles, 0.4f);
                        yield return new WaitForSeconds(0.3f);
                        if (wearingBasket)
                        {
                            wearingBasket = false;
                            cesta.gameObject.SetActive(false);
                            car.cleanBaskets[2 - cleanBaskets].SetActive(true);
                            if (!anim.IsPlaying("idle1") && !anim.IsPlaying("idle2"))
                            {
                                anim.CrossFade("idle1");
                            }
                            yield return new WaitForSeconds(1f);
                           
                        }
                            
                        // Takes the next dirty load, opening the back door first if needed. It
                        // comes from baul when takingDirtyClothes is set, and from the car's
                        // baskets otherwise.
                        if (dirtyBaskets > 0)
                        {
                            if (!car.doorOpened)
                            {
                                if (!anim.IsPlaying("idle1") && !anim.IsPlaying("idle2"))
                                {
                                    anim.CrossFade("idle1");
                                }
                                car.OpenBackDoor();

                                yield return new WaitForSeconds(0.8f);
                            }
                           
                            dirtyBaskets--;
                            currentHome = laundryPosition;
                            lastHome = currentHome;
                            wearingBasket = true;
                            cesta.gameObject.SetActive(true);
                            // Quitar el cesto del vehiculo y a lavar
                            if (takingDirtyClothes)
                            {
                                
                                cleanClothWearing.SetActive(false);
                                dirtyClothWearing.SetActive(false);
                                nunClothWearing.SetActive(true);
                                // Removing the last pack clears clothInside, which keeps the baul
                                // condition below from starting another round from the same fill.
                                // Packs are hidden in the order of slots 2, 1, 0.
                                if (dirtyBaskets == 0)
                                {
                                    baul.clothInside = false;
                                }
                                baul.dirtyClothPacks[dirtyBaskets].SetActive(false);

                            }
                            else
                            {
                               
                                car.baskets[dirtyBaskets].SetActive(false);
                                dirtyClothWearing.SetActive(true);
                                cleanClothWearing.SetActive(false);
                                nunClothWearing.SetActive(false);
                            }

                            if (!anim.IsPlaying(GetWalkWithBasketAnimation()))
                            {
                                anim.CrossFade(GetWalkWithBasketAnimation());
                            }
                            yield return new WaitForSeconds(anim["take_basket"].length);
                            if (!anim.IsPlaying(GetIdleWithBasketAnimation()))
                            {
                                anim.CrossFade(GetIdleWithBasketAnimation());
                            }


                        }
                        else if (cleanBaskets > 0)
                        {
                            currentHome = laundryPosition;
                            lastHome = currentHome;

                        }
                        else
                        {
                            // Si el baul esta abierto con ropa sucia dentro, llevarla
                            if (dirtyBaskets == 0 && cleanBaskets == 0 && baul.tapaAbierta && baul.clothDirty && baul.clothInside && !takingDirtyClothes)
                            {
                                // Starts three more loads from the open baul. The break keeps her
                                // at carBackPosition, so the next step takes the first load right
                                // away.
                                dirtyBaskets = 3;
                                takingDirtyClothes = true;
                                break;
                            }

                                // With no loads left, she closes the back door if it is open,
                                // notifies baul and heads for the driver door.
                                if (car.doorOpened)
                            {
                                if (!anim.IsPlaying("idle1") && !anim.IsPlaying("idle2"))
                                {
                                    anim.CrossFade("idle1");
                                }
                                car.CloseBackDoor();
                                yield return new WaitForSeconds(0.8f);
                                baul.OnCloseBackDoors();
                            }
                            currentHome = carDoorPosition;
                            lastHome = currentHome;

                        }
                    }
                    else
                    {
                        // Volver coche
                        TakeCar();
                    }


                }
                // Si hay ruta de llegar a casa, irse
                if (isWayHome && !nearHome)
                {
                    // RUNNING lets OnPathComplete set a walking or running speed for the new path.
                    currentTarget = currentHome.position;
                    TryToSetTargetPosition(currentTarget);
                    _state = NunDriverState.RUNNING;
                    TryToSetTargetPosition(currentHome.position);
                }
                else
                {
                    // Idle animation

                    if (!wearingBasket)
                    {
                        if (!anim.IsPlaying("idle1") && !anim.IsPlaying("idle2"))
                        {
                            // Random.Range with int bounds excludes the maximum, so this picks
                            // idle1 or idle2.
                            anim.CrossFade("idle" + Random.Range(1, 3));
                        }
                    }
                    else
                    {
                        if (!anim.IsPlaying(GetIdleWithBasketAnimation()))
                        {
                            anim.CrossFade(GetIdleWithBasketAnimation());
                        }
                    }
                }
                break;

            case NunDriverState.RUNNING:
                // If the current path is rejected she falls back to IDLE, where the next step
                // stops her and waits for isWayHome.
                if (!IsWayInDirection(path))
                {
                    _state = NunDriverState.IDLE;
                }
                break;
        }


        yield return null;

    }

    /// <summary>
    /// Depends only on takingDirtyClothes, so the animation changes as soon as that flag changes,
    /// even mid-walk.
    /// </summary>
    public string GetWalkWithBasketAnimation()
    {
        
        return takingDirtyClothes ? "walk_dirty" : "walk_basket";
    }

    public string GetIdleWithBasketAnimation()
    {
        return takingDirtyClothes ? "idle_dirty" : "idle_basket";
    }

    /// <summary>
    /// Vector3.Angle returns 0 to 180, so this passes whenever the player is within 90 degrees of
    /// her forward direction, at any distance. Walls and the 10-unit range are handled by the
    /// raycast in CheckCanSeePlayer.
    /// </summary>
    public bool IsInFOV()
    {
        var LineToPlayer = PlayersManager.instance.GetCurrentController().transform.position - transform.position;
        var Angle = Vector3.Angle(LineToPlayer, transform.forward);
        if (Angle >= -90 && Angle <= 90)
        {
            return true;
        }
        else
        {
            return false;
        }

    }

    /// <summary>
    /// Compares the corner count with a random roll of 1, 2 or 3. A 1-corner path is accepted
    /// outright two times in three, a 2-corner path one time in three, and longer paths never.
    /// Otherwise rays 0.2 above the path check the first two segments, far one first, up to 2 units
    /// each, and any hit on layersToCheckWay rejects the path. A null or empty path is rejected.
    /// </summary>
    public bool IsWayInDirection(Path p)
    {

        if (p != null)
        {
            if (p.vectorPath.Count > 0)
            {

                // Si los puntos requeridos para llegar son pocos, ir
                if (p.vectorPath.Count < UnityEngine.Random.Range(1, 4))
                {
                    return true;
                }
                Gizmos.color = Color.white;

                int nodesToCheck = p.vectorPath.Count > 3 ? 3 : p.vectorPath.Count;
                RaycastHit info;
                for (int i = nodesToCheck - 1; i > 0; i--)
                {
                    Vector3 t = (p.vectorPath[i] + Vector3.up * 0.2f) ;
                    Vector3 f = (p.vectorPath[i - 1] + Vector3.up * 0.2f) ;
                    Vector3 dir = t - f;
                    if (Physics.Raycast(f, dir, out info, 2f, layersToCheckWay))
                    {
                        // Si hay paredes en las esquinas del camino, no ir
                        return false;
                    }



                }
                // si todos los checkeos estan bien, ir
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// Tests graph connectivity between the nodes nearest each point. With no active AstarPath it
    /// returns true, so TryToSetTargetPosition uses the target as given.
    /// </summary>
    public bool IsWay(Vector3 from, Vector3 to)
    {
        if (AstarPath.active != null)
        {
            GraphNode fromNode = AstarPath.active.GetNearest(from, NNConstraint.Default).node;
            GraphNode toNode = AstarPath.active.GetNearest(to, NNConstraint.Default).node;

            if (PathUtilities.IsPathPossible(fromNode, toNode))
            {
                return true;
            }
            else
            {
                return false;
            }

        }
        else
        {
            return true;
        }

    }



    /// <summary>
    /// Ignored when she is dead or asleep. Otherwise she stops and becomes IDLE so the next IA step
    /// handles the arrival. The idle animation is left alone when heading to sleepPosition, whose
    /// IA branch plays the chair animations.
    /// </summary>
    public override void OnTargetReached()
    {
        base.OnTargetReached();

        if (_state == NunDriverState.DEAD || sleeping)
        {
            return;
        }

        maxSpeed = 0;
        _state = NunDriverState.IDLE;
        if (wearingBasket)
        {
            if (!anim.IsPlaying(GetIdleWithBasketAnimation()))
            {
                anim.CrossFade(GetIdleWithBasketAnimation());
            }
        }
        else
        {
            if (currentHome != sleepPosition)
            {
                if (!anim.IsPlaying("idle1") && !anim.IsPlaying("idle2"))
                {
                    anim.CrossFade("idle" + Random.Range(1, 3));
                }
            }
        }



    }
    /// <summary>
    /// Speed is set only here: 1.4 with a walk animation when not alerted, 2.2 with run when
    /// alerted. This happens only in states other than IDLE and GUM, so IDLE keeps the 0 set by IA.
    /// A rejected path returns her to IDLE.
    /// </summary>
    protected override void OnPathComplete(Path newPath)
    {

        base.OnPathComplete(newPath);

        if (_state == NunDriverState.DEAD || sleeping)
        {
            return;
        }

        if (newPath != null)
        {
            if (IsWayInDirection(newPath))
            {
                if (_state != NunDriverState.IDLE && _state != NunDriverState.GUM)
                {
                    if (!seePlayer)
                    {
                        maxSpeed = 1.4f;
                        if (wearingBasket)
                        {
                            if (!anim.IsPlaying(GetWalkWithBasketAnimation()))
                            {
                                anim.CrossFade(GetWalkWithBasketAnimation());
                            }
                        }
                        else
                        {
                            if (!anim.IsPlaying("walk"))
                            {
                                anim.CrossFade("walk");
                            }
                        }
                    }
                    else
                    {
                        maxSpeed = 2.2f;
                        if (!anim.IsPlaying("run"))
                        {
                            anim.CrossFade("run");
                        }
                    }
                }
            }
            else
            {
                _state = NunDriverState.IDLE;
            }
            
        }
        
    }

    /// <summary>
    /// Pushes bodies that are non-kinematic, not tagged Touchable and moving slower than 0.3, with
    /// a force of 10 along her facing at the contact point. Faster bodies get no extra force.
    /// Pushable bodies are also told about the contact.
    /// </summary>
    void OnControllerColliderHit(ControllerColliderHit hit)
    {
        if (!hit.collider.CompareTag("Touchable"))
        {
            Rigidbody body = hit.collider.attachedRigidbody;
            if (body != null && !body.isKinematic)
            {
                if (hit.collider.CompareTag("Pushable"))
                {

                    if (hit.collider.attachedRigidbody.velocity.magnitude < 0.3f)
                    {
                        body.AddForceAtPosition(hit.controller.transform.forward.normalized * 10, hit.point, ForceMode.Force);
                        hit.collider.GetComponent<PushBehaviour>().ContactWithNun();
                    }

                }
                else
                {
                    if (hit.collider.attachedRigidbody.velocity.magnitude < 0.3f)
                    {
                        body.AddForceAtPosition(hit.controller.transform.forward.normalized * 10, hit.point, ForceMode.Force);
                    }
                }
            }
        }
    }

    /// <summary>
    /// NONE lasts until DoingIA first sets IDLE. StartRagDoll sets DEAD, and nothing here sets it
    /// back.
    /// </summary>
    public enum NunDriverState
    {
        NONE,
        IDLE,
        RUNNING,
        CHANGE_TARGET,
        GUM,
        DEAD
    }
}
