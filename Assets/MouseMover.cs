/*
 * Orbit camera that places Camera.main around a target transform each frame. Awake overwrites the
 * inspector values with fixed defaults and picks a starting zoom from the local player's role.
 * Update either spins the camera automatically or applies right-drag rotation, scroll-wheel zoom
 * and any smooth zoom transition armed by the SmoothActivate methods. The current distance is also
 * exposed as a 0-to-1 zoom fraction that PlayerNameController uses to scale name tags.
 */
using UnityEngine;

public class MouseMover : MonoBehaviour
{
	
	public Transform target;
	public float distance = 0.0f;
	public int minDistance = 20;
    public int maxDistance = 350;
    public float wheelSpeed = 0.05f;
	public float xSpeed = 0.0f;
	public float ySpeed = 0.0f;
	public int yMinLimit = 15;
	public int yMaxLimit = 85;
	public float x = 0.0f;
	public float y = 0.0f;

    public float height = 100.0f;
    public float heightDamping = 2.0f;

	public bool orbitingView = false;
	public bool automaticOrbiting = false;
	public bool changingViews = false;

    //Distance estimation
    public float zoneDistance = 40f;
    public float islandDistance = 300f;
	public float targetDistance = 0f;
    public float currentDistance = 0f;

	//Private variables used for the camera
	public Vector3 targetmodifier; //to know from which boat player is looking at

	/// <summary>
	/// Every tuning field is reassigned here, so inspector edits to them are lost, and the angles
	/// read from the transform are immediately replaced with 0 and 30. Spectators start at island
	/// distance and clients or non-dedicated servers at zone distance. A dedicated server keeps
	/// maxDistance.
	/// </summary>
	void Awake () 
	{
		var angles = transform.eulerAngles;
        x = angles.y;
        y = angles.x;
		xSpeed = 250.0f;
		ySpeed = 120.0f;
		yMinLimit = 15;
        yMaxLimit = 85;
		x = 0f;
		y = 30f;
		wheelSpeed = 0.05f;
        zoneDistance = 40f;
        islandDistance = 300f;
		minDistance = 20;
        maxDistance = 350;
        currentDistance = maxDistance;
        height = 100.0f;
        heightDamping = 2.0f;
		targetDistance = 0f;
		changingViews = false;

		orbitingView = false;
		automaticOrbiting = false;
		targetmodifier = new Vector3 (0f, 0f, 0f);

        if(GlobalGameNetworkServices.Instance.IsLocalPlayerSpectator) 
		{
            ActivateIslandView();
        }
        else 
		{
            if (UnityEngine.Network.isClient)
            {
                ActivateCampSiteView();
            }
            else if ((GlobalInformation.IsServer && !GlobalInformation.IsServerDedicated))
            {
                ActivateCampSiteView();
            }
        }

	}
		
	//Gets	

	public float GetCurrentDistance() 
	{
		return currentDistance;
	}

	public float GetMinDistance() 
	{
		return minDistance;
	}

	public float GetMaxDistance()
	{
		return maxDistance;
	}

	/// <summary>
	/// Gives 0 to 1 for the tag sizing in PlayerNameController: 0 at minDistance, 1 at
	/// maxDistance.
	/// </summary>
	public float GetZoomPercent()
	{
		// With min 20 and max 350, a distance of 185 gives (185 - 20) / 330 = 0.5. Distances
		// outside the range clamp to 0 or 1.
		return Mathf.Clamp01((currentDistance - minDistance) / (maxDistance - minDistance)); 
	}

	/// <summary>
	/// Wraps by a single 360 step only, so -400 becomes -40 before being clamped into [min, max].
	/// </summary>
	public static float ClampAngle (float angle, float min, float max) 
	{
		if (angle < -360)
			angle += 360;
		if (angle > 360)
			angle -= 360;
		return Mathf.Clamp (angle, min, max);
	}
	public void AutomaticOrbitAround() 
	{
		automaticOrbiting = true;
		y = 0;
		distance = 15.0f;
	}
    public void StopOrbitingAround()
    {
        automaticOrbiting = false;
    }
	
	void Update () 
	{
		Vector3 position = (target == null) ? Vector3.zero : target.position;
		position += targetmodifier;

		if(automaticOrbiting)
		{
			// With the xSpeed of 250 set in Awake, yaw advances 0.04 * 250 * 0.04 = 0.4 degrees
			// per frame, so orbit speed depends on frame rate. Pitch is not clamped in this
			// branch.
			x += 0.04f * xSpeed * 0.04f;
			
			Camera.main.transform.rotation = Quaternion.Euler (y, x, 0);
			Camera.main.transform.position = Camera.main.transform.rotation * new Vector3 (0.0f, 0.0f, -currentDistance) + position;
			
		}
		else
		{
			//Applying gradual changes to the current distance to get the required transitions between islandsization.

			if(changingViews)
			{
				// Each frame this closes a fraction of the remaining gap and so never lands
				// exactly on the target. The 0.1 snap ends the transition and clears the pending
				// target.
				currentDistance = Mathf.Lerp(currentDistance, targetDistance, Time.deltaTime * 0.8f);
				if(Mathf.Abs(currentDistance - targetDistance) <= 0.1)
				{
					currentDistance = targetDistance;
					targetDistance = 0;
					changingViews = false;
				}
			}

			//Starting the camera movement.

			if (Input.GetMouseButtonDown(1)) 
			{ //In windows RightButton --> 1. In mac RightButton --> 2. 

				orbitingView = true;
			}

			if (Input.GetMouseButtonUp(1)) 
			{
				orbitingView = false; 
			}

			if (orbitingView) 
			{


				x += Input.GetAxis ("Mouse X") * xSpeed * 0.04f;
				y -= Input.GetAxis ("Mouse Y") * ySpeed * 0.04f;
			}

			
			// Each frame of scrolling moves the distance 5% of the way toward the min or max
			// distance. It also cancels any smooth transition, so the two don't pull against each
			// other.
			if (Input.GetAxis ("Mouse ScrollWheel") > 0) 
			{
				currentDistance = Mathf.Lerp(currentDistance, minDistance, wheelSpeed);
				targetDistance = 0;
				changingViews = false;
			}
			
			if (Input.GetAxis ("Mouse ScrollWheel") < 0) 
			{
				currentDistance = Mathf.Lerp(currentDistance, maxDistance, wheelSpeed);
				targetDistance = 0;
				changingViews = false;
			}
			
			
			y = ClampAngle (y, yMinLimit, yMaxLimit);
			
			Camera.main.transform.rotation = Quaternion.Euler (y, x, 0);
			Camera.main.transform.position = Camera.main.transform.rotation * new Vector3 (0.0f, 0.0f , -currentDistance) + position;


			//Last Touch (Fix)

			Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y + 5f,Camera.main.transform.position.z);
		}
	}

	public void ChangeTarget(Transform newTarget, Vector3 modifier)
	{
		target = newTarget;
		targetmodifier = modifier;
	}

	public void ChangeTarget(Transform newTarget)
	{
		target = newTarget;
		targetmodifier = new Vector3(0f, 0f, 0f);
	}

	public void ActivateIslandView() 
	{
		// show the current islandipelago state

		currentDistance = islandDistance;
		changingViews = false;
    }

    public void ActivateCampSiteView()
    {
        //show the campsite
        currentDistance = zoneDistance;
        changingViews = false;
    }

    public void ActivateResourceSiteView()
    {
        //show resource site
        currentDistance = zoneDistance;
        changingViews = false;
    }

    /// <summary>
    /// Only arms the transition. Update's non-orbiting branch performs the gradual zoom.
    /// </summary>
    public void SmoothActivateIslandView()
    {
        changingViews = true;
        targetDistance = islandDistance;
    }

    public void SmoothActivateCampSiteView()
    {
        changingViews = true;
        targetDistance = zoneDistance;
    }

    public void SmoothActivateResourceSiteView()
    {
        changingViews = true;
        targetDistance = zoneDistance;
    }

}
