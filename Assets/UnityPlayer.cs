/*
 * Scene-side controller for one player. It holds the game player, its path finder and its start
 * camp zone, and moves the avatar between camp and raft. InitializePlayer must follow
 * setStartSite, because it turns the avatar with getCampZone's position; it also sets the
 * pathFinding the other methods use. MoveTo either redirects a move already under way or starts a
 * new move action. Avatar bodies are attached through a buffered RPC so every client parents them.
 */
using UnityEngine;

public partial class UnityPlayer : MonoBehaviour {
	public PathFindingFollow pathFinding;

	private INVITE.IPlayer ionPlayer;
	
	public GameObject NameToInstantiate;
	public GameObject NameInstantiated;
	
	private Zone myStartZone;
	private int teamNumber;
	
	private bool isHuman = true;
	
	public INVITE.IPlayer IONplayer { get { return ionPlayer; } }

	public void Awake() {
	}
	public void setStartSite(Zone startzone){
		this.myStartZone = startzone;
	}
	
	public bool IsHuman() { return isHuman; }
	public void AssignInhumanity() { isHuman = false; }
	
	public int getTeamNumber(){
		return teamNumber;
	}
	
	public void setTeamNumber(int newteamnumber){
		teamNumber = newteamnumber;
	}
	
	public Vector3 getPosOnRaft(){
		return pathFinding.posOnRaft;
	}
	
	public Vector3 getPosCampSite(){
		return pathFinding.posOnCampsite;
	}
	
	public void InitializePlayer(INVITE.IPlayer ionPlayer) {
		this.ionPlayer = ionPlayer;

		// Rename the game object (but not the avatar)
		gameObject.GetComponent<NetworkObjectRenamer>().ChangeMyName(ionPlayer.Name);

		// Initialize the pathfinding:
		pathFinding = gameObject.GetComponent<PathFindingFollow>();
		pathFinding.InitializePlayer(this.ionPlayer);
		
		InitializeAsTeamMember();

        transform.position = pathFinding.posOnCampsite;

		// Turn around character
		gameObject.transform.LookAt(getCampZone().transform.position);
		// Zeroing the x and z parts leaves only turning about the vertical axis; the 180 degree
		// turn then faces the avatar away from the camp's centre.
		gameObject.transform.rotation = new Quaternion(0, gameObject.transform.rotation.y, 0, gameObject.transform.rotation.w);
		gameObject.transform.Rotate(0, 180, 0);
	}
	
	public Zone getCampZone() 
	{
		return myStartZone;
	}

	public void mountRaft(Transform raft)
    {
        transform.parent = raft;
    }

    public void unmountRaft()
    {
        transform.parent = null;
    }

	public void reset()
	{
		transform.position = pathFinding.posOnCampsite;
		// Undoes rideRaft: back to the camp point at scale 80, with the character controller and
		// path finder switched on again.
		transform.localScale = new Vector3(80, 80, 80);
		gameObject.GetComponent<CharacterController>().enabled = true;
		gameObject.GetComponent<CharacterController>().detectCollisions = true;
		pathFinding.enabled = true;
	}
	
	public void rideRaft()
	{
		// The later local assignment overrides the world one, so posOnRaft is an offset from the
		// parent, which is the raft after mountRaft.
		transform.position = pathFinding.posOnRaft;
		this.transform.localPosition = pathFinding.posOnRaft;
		Quaternion newRotation = Quaternion.Euler(0, 180, 0);
		this.transform.rotation = newRotation;
		this.transform.localRotation = newRotation;
		
		transform.localScale = new Vector3(50, 50, 50);
		// With the path finder and controller off, only the parent moves the avatar and it takes
		// no collisions.
		pathFinding.enabled = false;
		gameObject.GetComponent<CharacterController>().enabled = false;
		gameObject.GetComponent<CharacterController>().detectCollisions = false;
	}
	
	public bool MoveTo(Vector3 targetPos, INVITE.ISite destination)
	{
		// Acts only when a NetworkView is present. If an action is already running, FakeStop gets
		// the new destination instead of a second move action being started. The method returns
		// true in every case.
		if(networkView) {
		   if(ionPlayer.Mover.ExecutingAction != null) {
				pathFinding.FakeStop(destination, targetPos);
			}
			else {
				pathFinding.PrepareMoveTo(targetPos);
				ionPlayer.Mover.Start(new INVITE.MoveTo(destination));
			}
		}
		return true;
	}
	
	public void TellToConnectAvatar(string avatarname) {
		GameObject avatarPrefab = 
			(GameObject)Resources.Load("Prefabs/" + avatarname);

		// The body is spawned over the network in group 0 and parented here on this client only;
		// the buffered RPC lets other clients, including late joiners, parent it too.
		GameObject newobj = (GameObject)Network.Instantiate(avatarPrefab, this.gameObject.transform.position, Quaternion.identity, 0);
		newobj.transform.parent = this.gameObject.transform;
		this.networkView.RPC("ConnectAvatar", RPCMode.AllBuffered, avatarname);
	}
	
	[RPC]
	public void ConnectAvatar(string avatarname) {
		// Every AvatarBody-tagged object with no parent is attached to this player, so the new
		// body must be the only unparented one when the RPC runs.
		GameObject[] bodyobjects = GameObject.FindGameObjectsWithTag("AvatarBody");
		foreach(GameObject bodyobj in bodyobjects) {
			if(bodyobj.transform.parent == null) {
				bodyobj.transform.parent = this.gameObject.transform;
			}
		}
	}
}
