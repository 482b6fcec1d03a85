/*
 * Moves a character along A* paths between game sites, linking ION mover events to Unity movement.
 * OnMoveStart picks a destination point from the target site, asks the Seeker for a path and
 * pauses the ION mover. OnPathComplete stores the waypoints, and Update steers a
 * CharacterController through them with gravity, skips ahead where a shortcut fits and recovers
 * when stuck. Reaching the end stops the ION mover; OnMoveStop can restart it toward a site set by
 * FakeStop. Animation state is broadcast to all peers through the CrossFadeNetwork RPC.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class PathFindingFollow : MonoBehaviour
{

    public AnimationClip idleAnimation;
    public AnimationClip walkAnimation;
    public AnimationClip runAnimation;

    public Animation myAnimation;

    public float walkSpeed = 6f;
    public float trotAfterSeconds = 3.0f;
    public float trotSpeed = 8.0f;
    public float speedSmoothing = 10f;
    public float rotateSpeed = 500.0f;
    public float bypassDistance = 30.0f;

    /// <summary>
    /// Seconds with no position change before Update treats the character as stuck.
    /// </summary>
    private float safetyTime = 1.0f;

    private Vector3 moveDirection = Vector3.zero;

    private Vector3 targetDirection = Vector3.zero;

    private CharacterState myCharacterState;

    private bool isMoving;
    private bool notStopping;

    private Vector3 myPastPos;
    private float safetyCounter;
    /// <summary>
    /// Waypoint index saved before CheckBestNextNode skips ahead; MoveToNearestNode falls back to
    /// it.
    /// </summary>
    private int safeNodeIndex;

    private float moveSpeed = 0;

    private float verticalSpeed = 0;
    private CollisionFlags collisionFlags;
    public float gravity = 20f;

    /** The Seeker component which is used to calculate paths */
    public Seeker seeker;

    private CharacterController controller;

    private Vector3[] path;

    /** The point to move to */
    public Vector3 posOnRaft;
    public Vector3 posOnCampsite;


    private int pathIndex = 0;

    /** The max distance from the AI to a waypoint for it to continue to the next waypoint */
    public float nextWaypointDistance = 2;

    /** See #repathRate */
    public float repathRate = 0.1F;

    private Vector3 dir;

    protected float lastPathSearch = -9999;

    /** The AI will try to stop this distance away from the target point */
    public float targetReached = 0.2F;

    /** Cached transform component */
    protected Transform tr;

    private Vector3 destinSiteVector;
    private INVITE.ISite currentSite;
    private INVITE.ISite destinSite;
    private String destinSiteName;
    private String currentSiteName;
    public ION.Meta.EventHandlingProxy moverEHP;

    private INVITE.IPlayer ionPlayer;

    private bool m_canAnimate = true;
    
    public void CleanUpEvents()
    {
    }

    void UpdateSmoothedMovementDirection()
    {
        // Turns the facing toward the waypoint by at most rotateSpeed degrees per second and eases
        // speed toward a target speed. A waypoint 1 unit or more away gives full walkSpeed; at 0.5
        // units and a walkSpeed of 6, the target speed is 3.
        if (targetDirection != Vector3.zero)
        {
            moveDirection = Vector3.RotateTowards(moveDirection, targetDirection, rotateSpeed * Mathf.Deg2Rad * Time.deltaTime, 1000);
            moveDirection = moveDirection.normalized;
            float curSmooth = speedSmoothing * Time.deltaTime;
            float targetSpeed;
            targetSpeed = Mathf.Min(targetDirection.magnitude, 1f);
            targetSpeed *= walkSpeed;

            moveSpeed = Mathf.Lerp(moveSpeed, targetSpeed, curSmooth);


        }
    }


    float GetSpeed()
    {
        return moveSpeed;
    }

    Vector3 GetDirection()
    {
        return moveDirection;
    }

    bool IsGrounded()
    {
        return (controller.collisionFlags & CollisionFlags.CollidedBelow) != 0;
    }


    /// <summary>
    /// Must run before Update or any move event. It caches the controller, transform and animation
    /// that Update dereferences. It also starts both the current and destination site at the team
    /// campsite, with the destination point at the current position.
    /// </summary>
    public void InitializePlayer(INVITE.IPlayer ionPlayer)
    {
        this.ionPlayer = ionPlayer;
        currentSite = ionPlayer.Team.CampSite;
        destinSite = ionPlayer.Team.CampSite;
        destinSiteVector = this.transform.position;

        currentSiteName = currentSite.Name;
        destinSiteName = destinSite.Name;

        controller = GetComponent<CharacterController>();
        moveDirection = transform.TransformDirection(Vector3.forward);
        moveDirection = controller.transform.forward;
        tr = transform;
        myAnimation = (Animation)(transform.GetChild(0).GetComponent<Animation>());
        
    }

    public void Start()
    {
        // True only on a dedicated server with a non-XBOX360 controller configured. When true,
        // CrossFadeNetwork sets the clip but skips the cross-fade.
        m_canAnimate = UnityEngine.Network.isServer && GlobalInformation.IsServerDedicated && INVITE.Game.Instance.GameConfiguration.Players.Any(p => p.controlerType != INVITE.Configuration.ControlerType.XBOX360);
        
        myCharacterState = CharacterState.Idle;

        // Only the owning peer runs Update; the other peers just receive the animation RPCs.
        if (!networkView.isMine)
        {
            enabled = false;
            return;
        }


    }



    public void resetAnimation()
    {
        networkView.RPC("CrossFadeNetwork", RPCMode.All, idleAnimation.name, 0);
    }

    public string getTargetSite()
    {
        return destinSiteName;
    }

    public void Update()
    {

        // CrossFadeNetwork assigns the clip on every peer, so after one RPC the clip matches the
        // state and the RPC is not sent again until the state changes.
        if (myAnimation)
        {
            if (!myAnimation.clip.name.Equals(idleAnimation.name) && myCharacterState == CharacterState.Idle)
            {
                networkView.RPC("CrossFadeNetwork", RPCMode.All, idleAnimation.name, 0);
            }
            else if (!myAnimation.clip.name.Equals(walkAnimation.name) && myCharacterState == CharacterState.Walking)
            {
                networkView.RPC("CrossFadeNetwork", RPCMode.All, walkAnimation.name, 1);
            }

        }


        // Vertical speed grows downward while airborne and resets on ground contact. It is added
        // to the move only when a path is being followed.
        if (IsGrounded())
            verticalSpeed = 0;
        else
        {
            verticalSpeed -= gravity * Time.deltaTime;
        }

        Vector3 deltaGravity = new Vector3(0, verticalSpeed, 0);

        deltaGravity *= Time.deltaTime;

        if (path == null || pathIndex < 0)
        {

            return;
        }


        // A stopped, grounded character does nothing, while an airborne one continues so that
        // gravity is applied.
        if (!isMoving && verticalSpeed == 0)
        {
            return;
        }


        // If the position stays unchanged for over safetyTime mid-path, pathIndex falls back to
        // safeNodeIndex. Once past the last waypoint, 11 seconds without moving ends the path.
        if (tr.position != myPastPos)
        {
            safetyCounter = 0;
        }
        else
        {
            safetyCounter += Time.deltaTime;

            if (safetyCounter > safetyTime)
            {
                if (pathIndex >= path.Length)
                {
                    if (safetyCounter > safetyTime + 10.0f)
                    {
                        safetyCounter = 0;
                        ReachedEndOfPath();
                        return;
                    }
                }
                else
                {
                    safetyCounter = 0;
                    MoveToNearestNode();
                }

            }
        }

        // Past the last waypoint, only the position snapshot updates, so the stuck timer can still
        // finish the path.
        if (pathIndex >= path.Length)
        {
            myPastPos = tr.position;
            return;
        }

        Vector3 directionPos = path[pathIndex];
        Vector3 move;
        // Waypoints are flattened to the character's height so that height differences don't count
        // toward the arrival distance.
        directionPos.y = tr.transform.position.y;

        float distance = Vector3.Distance(directionPos, tr.position);

        if (distance < nextWaypointDistance)
        {

            // Reaching a waypoint advances the index. At the last waypoint the move ends;
            // otherwise a shortcut check runs before steering toward the new waypoint.
            if (++pathIndex >= path.Length)
            {
                ReachedEndOfPath();
                myPastPos = tr.position;
                return;

            }
            else
            {
                CheckBestNextNode();
                directionPos = path[pathIndex];
                directionPos.y = tr.position.y;

            }
        }
        targetDirection = directionPos - tr.position;


        UpdateSmoothedMovementDirection();

        move = moveDirection * moveSpeed;
        move *= Time.deltaTime;
        move += deltaGravity;

        // The snapshot is taken before Move, so the next frame can tell whether this move changed
        // the position.
        myPastPos = this.transform.position;


        collisionFlags = controller.Move(move);

        this.transform.rotation = Quaternion.LookRotation(moveDirection);



    }

    private void MoveToNearestNode()
    {
        pathIndex = safeNodeIndex;


    }

    /// <summary>
    /// Looks for a shortcut on the XZ plane. limitIndex becomes the last waypoint within 20 units
    /// of the current one. If that is at least 3 ahead, the angles of the next waypoint and of the
    /// one before limitIndex are compared against the direction to limitIndex; when the next
    /// waypoint deviates more, the index jumps to limitIndex and the old index is saved. For
    /// example, at index 4 with limitIndex 9, waypoints 5 and 8 are compared against the direction
    /// to 9.
    /// </summary>
    private void CheckBestNextNode()
    {
        Vector2 current = new Vector2(path[pathIndex].x, path[pathIndex].z); //1

        Vector2 tempFar;
        Vector2 tempFar2;
        Vector2 tempFar3;
        int limitIndex = pathIndex;
        for (int i = limitIndex; i < path.Length; i++)
        {
            tempFar = new Vector2(path[i].x, path[i].z);
            if (Vector2.Distance(current, tempFar) <= 20f)
                limitIndex = i;
        }



        if ((limitIndex - pathIndex) < 3)
            return;

        tempFar3 = new Vector2(path[pathIndex + 1].x, path[pathIndex + 1].z);
        tempFar2 = new Vector2(path[limitIndex - 1].x, path[limitIndex - 1].z); //3
        tempFar = new Vector2(path[limitIndex].x, path[limitIndex].z); //4

        Vector2 a, b, c;

        a = tempFar3 - current;
        b = tempFar - current;
        c = tempFar2 - current;

        if (Vector2.Angle(a, b) > Vector2.Angle(c, b))
        {
            safeNodeIndex = pathIndex;
            pathIndex = limitIndex;
        }


    }



    public IEnumerator WaitToRepath()
    {
        // Waits out the rest of repathRate since the last search. With a rate of 0.1 and a search
        // 0.03 s ago, it waits 0.07 s.
        float timeLeft = repathRate - (Time.time - lastPathSearch);

        //Yield for the waiting time
        yield return new WaitForSeconds(timeLeft);

        //Repath
        Repath();
    }

    /** Requests a path to the target */
    public virtual void Repath()
    {
        lastPathSearch = Time.time;

        // If the Seeker is missing or busy, this retries through the coroutine, which OnMoveStop
        // cancels by name.
        if (seeker == null || !seeker.IsDone())
        {
            StartCoroutine("WaitToRepath");
            return;
        }

        Vector3 destination = destinSiteVector;
        Vector3 start = transform.position;
       
        seeker.StartPath(start, destination, OnPathComplete);
    }

    [RPC]
    public void CrossFadeNetwork(string animName, int charstate)
    {
        if (myAnimation == null && transform.childCount > 0)
            myAnimation = transform.GetChild(0).animation;

        // A charstate of 0 means idle and any other value means walking.
        if (charstate == 0)
            myCharacterState = CharacterState.Idle;
        else
            myCharacterState = CharacterState.Walking;

        if (myAnimation == null)
            return;

        myAnimation.clip = myAnimation.GetClip(animName);

        if (m_canAnimate)
            return;

        myAnimation.CrossFade(animName);
    }

    public void updateSiteWithoutVerification(INVITE.ISite newsite)
    {
        currentSite = newsite;
        currentSiteName = currentSite.Name;

        ionPlayer.Locale.SetValue(newsite);
    }

    //Use this when necessary updates are required. To avoid same-site update issues
    public void updateSite(INVITE.ISite newsite)
    {
        // Sites are compared by name, so repeating the current site does nothing. The ION player's
        // Locale changes only on a real change or when no site is recorded.
        if (currentSite == null ||
            (newsite != null &&
            !currentSiteName.Equals(newsite.Name)
            ))
        {
            updateSiteWithoutVerification(newsite);
        }
    }



    /** Called when a path has completed.
	 * \see Seeker.OnPathComplete */
    public void OnPathComplete(Pathfinding.Path p)
    {
        // A failed search keeps the previous path. A new path restarts at its first waypoint, and
        // paths of 3 or more points get an immediate shortcut check.
        if (p.error)
        {
            return;
        }

        path = p.vectorPath;
        pathIndex = 0;



        if (path.Length < 3)
            return;

       CheckBestNextNode();



    }


    public void PathToTarget(Vector3 targetPoint)
    {
        lastPathSearch = Time.time;

        // Unlike Repath, this drops the request when the Seeker is busy and does not retry.
        if (seeker == null || !seeker.IsDone())
        {
            return;
        }


        seeker.StartPath(transform.position, targetPoint, OnPathComplete);



    }
    /** Called from #Update when the end of the path is reached */
    public virtual void ReachedEndOfPath()
    {
        myCharacterState = CharacterState.Idle;
        if (ionPlayer.Mover.ExecutingAction != null)
        {
            ionPlayer.Mover.Stop();
            
        }
    }
    /******
	 * The following functions are to handle the events on the player. Those are the ones that are not controling the mouse movement.
	 * Instead, they've been developed to check node-based information against specific timed actions on the players.
	 * For instance, when the IONPlayer receives an action to walk towards an island. 
	 * *************/

    public void OnMoveStart()
    {
        // An action with no target site is treated as an error and stopped.
        if (ionPlayer.Mover == null || ionPlayer.Mover.ExecutingAction == null
            || ionPlayer.Mover.ExecutingAction.TargetSite == null)
        {
            Debug.Log("OnMoveStarted, error in even handling");
            if (ionPlayer.Mover != null)
                ionPlayer.Mover.Stop();
            return;
        }

        destinSite = ionPlayer.Mover.ExecutingAction.TargetSite;
        destinSiteName = destinSite.Name;
        myCharacterState = CharacterState.Walking;

        GameObject destin = null;
        bool br = Zone.UnityLocales.TryGetValue(destinSite, out destin);

        if (br)
        {

            // A new point is chosen only on the server, or when heading to a different site that
            // is not the island. A campsite uses posOnCampsite; a resource site gets a random X
            // and Z inset 10 units inside its collider bounds. Otherwise the point stays as
            // PrepareMoveTo or the last move left it.
            if (Network.isServer || ((!destinSiteName.Equals(INVITE.Island.Instance.Name)) && (destinSite != currentSite)))
            {
                if (destinSiteName.Contains("CampSite") && destinSite != currentSite)
                {
                    destinSiteVector = posOnCampsite;
                }

                if (destinSiteName.Contains("ResourceSite") && destinSite != currentSite)
                {

                    Bounds bounds = destin.collider.bounds;
                    //Better with this, this equals setting the true zone boundary
                    destinSiteVector.x = INVITE.InviteRandom.Instance.RandomBetween(Convert.ToInt32(bounds.min.x) + 10, Convert.ToInt32(bounds.max.x) - 10);
                    destinSiteVector.z = INVITE.InviteRandom.Instance.RandomBetween(Convert.ToInt32(bounds.min.z) + 10, Convert.ToInt32(bounds.max.z) - 10);
                }
            }
        }


        pathIndex = 0;
        isMoving = true;
        Repath();
       
        ionPlayer.Mover.Pause(); //if the character is moving, i cannot let him make another movement until the current path is finished. 


    }

    /// <summary>
    /// Stops the current action but sets notStopping, so the next OnMoveStop starts a MoveTo toward
    /// newdest with newdestvec as the target point.
    /// </summary>
    public void FakeStop(INVITE.ISite newdest, Vector3 newdestvec)
    {
        destinSite = newdest;
        PrepareMoveTo(newdestvec);
        notStopping = true;
        ionPlayer.Mover.Stop();
        
    }


    /// <summary>
    /// Handles the move to stop event.
    /// </summary>
    public void OnMoveStop()
    {
        //Clean up, the coroutine or other  processes may be pending.
        StopCoroutine("WaitToRepath");

        isMoving = false;
        myCharacterState = CharacterState.Idle;


        if (notStopping)
        {
            ionPlayer.Mover.Start(new INVITE.MoveTo(destinSite));
            // Clearing the path makes Update return early until the new path arrives.
            path = null;
            notStopping = false;
        }

    }

    /// <summary>
    /// Has to be called before running a moveToAction. Issue a Move To Event. to the player
    /// </summary>
    /// <param name="destinSiteVector">Destination vector.</param>
    public void PrepareMoveTo(Vector3 destinSiteVector)
    {
        this.destinSiteVector = destinSiteVector;
    }


    private enum CharacterState
    {
        Idle = 0,
        Walking = 1,
        Trotting = 2,
        Running = 3,
    }
}
