/*
 * Binds a camp-site scene object to one team by its serialized team number and registers it in the
 * shared locale map. If no team matches, it hides the whole camp scenery. It fades its mesh in and
 * out as a selection and proximity aid, and passes mouse hover on to the GUI. On each new day it
 * shows raft progress from the team's wood tally. Start drops the player start points onto the
 * ground below them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using ION.Meta;

public class CampZone : SelectableZone 
{
    [SerializeField]
    private int TeamNumber;

    [SerializeField]
    private Transform[] m_playerStartingPoints;

    [SerializeField]
    private RaftController myRaft;

    private INVITE.ITeam team;

    EventHandlingProxy evt;

    void Awake ()
    {
        // The starting alpha is read before TurnOffVisualAid zeroes it on the next lines, so
        // TurnOnVisualAid can restore it later.
        standardAlpha =GetComponent<MeshRenderer>().material.color.a;  

        IEnumerator<INVITE.ITeam> e = INVITE.Game.Instance.Teams.GetEnumerator();
        TurnOffVisualAid();

        // Team numbers count from 1: TeamNumber 2 picks the second team the enumerator yields, and
        // 0 or a number above the team count matches none.
        int i = 1;
        while (e.MoveNext ())
        {
            if (i == TeamNumber)
            {
                this.Site = e.Current.CampSite;
                this.SiteName = e.Current.CampSite.Name;
                gameObject.name = "CampSite" + e.Current.Name;

                // Dictionary.Add throws if another zone already registered this site, so each team
                // number must be used by one camp only.
                Zone.UnityLocales.Add(Site, gameObject);

                team = e.Current;
				teamname = team.Name;
				// Returning here skips the hiding steps below, which run only when the loop ran
				// out of teams.
				return; 
            }
            i = i + 1;
        }
        // team not found.. no camp is here.

        GetComponent<Collider>().enabled = false;
        gameObject.GetComponent<OnCampEnter>().enabled = false;
        this.enabled = false;

        Transform parent = gameObject.transform.parent;
        Transform myrocks = parent.FindChild("raft");
        myrocks = parent.FindChild("rocks");
        myrocks.gameObject.renderer.enabled = false;

        // Hides log_sit_01 through log_sit_05.
        for(int j = 1; j <= 5; j++)
        {
            myrocks = parent.FindChild("LogsToSit").FindChild("log_sit_0" + j);
            myrocks.gameObject.renderer.enabled = false;
        }

        myrocks = parent.FindChild("woods");

        myrocks.gameObject.renderer.enabled = false;

        myrocks = myrocks.FindChild("Fire1");
        myrocks.FindChild("InnerCore").gameObject.renderer.enabled = false;
        myrocks.FindChild("OuterCore").gameObject.renderer.enabled = false;
        myrocks.FindChild("smoke").gameObject.renderer.enabled = false;
    }

    void Start()
    {
        foreach (Transform pt in m_playerStartingPoints)
        {
            RaycastHit hit;
            // Points with nothing below them keep their placed position.
            if (Physics.Raycast(new Ray(pt.position, Vector3.down), out hit))
            {
                pt.position = hit.point;
            }
        }
    }

    public void HideRaftProgression(){
        // Later new days no longer show raft parts, and the raft is occluded right away.
        showRaftBeingBuilt = false;
        myRaft.Occlude();
    }

    protected override void OnSelect()
    {
        Color c = GetComponent<MeshRenderer>().material.color;
        // While selected, alpha is raised and the renderer is forced on; OnUnselect restores the
        // stored alpha.
        Color newC = new Color(c.r, c.g, c.b, 255);
        GetComponent<MeshRenderer>().material.color = newC;
        GetComponent<MeshRenderer>().enabled = true;
    }
    protected override void OnUnselect()
    {
		TurnOnVisualAid();
    }
	
	public void CleanUpEvents()
	{
	}

    float standardAlpha;
	bool showRaftBeingBuilt = true;

    public override void TurnOnVisualAid()
    {
        Color c = GetComponent<MeshRenderer>().material.color;

        Color newC = new Color(c.r, c.g, c.b, standardAlpha);
        GetComponent<MeshRenderer>().material.color = newC;
    }

    public override void TurnOffVisualAid()
    {
        Color c = GetComponent<MeshRenderer>().material.color;

        Color newC = new Color(c.r, c.g, c.b,0 );
        GetComponent<MeshRenderer>().material.color = newC;
    }

    public override void ZoneMouseOver()
    {
        GUIDisplay.Instance.MouseOverCampSite(SiteName);
    }

    public override void ZoneMouseExit()
    {
        GUIDisplay.Instance.MouseExitCampSite(SiteName);
    }

    public void OnDayAdvanced(int olddat, int newday)
    {

        // A new day value below the old one takes the progress branch; any other pair re-inits the
        // raft. Example: 6 of 20 wood gives 0.3, and wood beyond the target clamps to 1.
        if (newday < olddat) // new day.
        {
            float percentage = Mathf.Clamp01((float)(team.BuildRaftTask.WoodGathered) / (float)(team.BuildRaftTask.WoodForCompletion));
		if(showRaftBeingBuilt){
			myRaft.CheckShowParts(percentage);
			}

        }
        else // day reseted..
        {
            myRaft.Init();
        }
    }
    
    public Transform GetPlayerStartPosition(int teamMemberNumber)
    {
        // This is a zero-based index into the inspector array; an index past its end throws
        // IndexOutOfRangeException.
        return m_playerStartingPoints[teamMemberNumber];
    }
}
