/*
 * Trigger handler on a camp zone that tracks the local avatar. On entry it sets the path finder's
 * current site to this camp. If a human player has this camp as both target and own team camp, it
 * switches the camera to the camp view and hides the highlight. On exit it sets the site back to
 * the island and, for the player's own camp, restores the island view and the highlight. The zone
 * is looked up in Start and looked up again each Update while still null.
 */
using System;
using UnityEngine;

public class OnCampEnter : MonoBehaviour {
    MouseMover m_mouseMover;
	Zone m_zone;
    
    public void Start()
    {	
		try
		{
			m_zone = gameObject.GetComponent<Zone>();
		}
		catch(NullReferenceException /*ignored*/)
		{
		}

        m_mouseMover = FindObjectOfType(typeof(MouseMover)) as MouseMover;
    }
    
	public void OnTriggerEnter(Collider obj) { 
        UnityPlayer unityPlayer = obj.gameObject.GetComponent<UnityPlayer>();
		// Only objects that have both a NetworkView and a UnityPlayer count as avatars.
		if(obj.gameObject.networkView == null || unityPlayer == null) {
			return; //isn't an avatar, so we dont care
		}
						
		// Only the avatar owned by this client changes the site or the camera, so remote players
		// moving around leave the local view alone.
		if(obj.gameObject.networkView.isMine)
		{
                obj.gameObject.GetComponent<UnityPlayer>().pathFinding.updateSite(m_zone.Site);
                
                 // All three checks must pass: an avatar just walking through, or one entering
                 // another team's camp, gets no view change.
                 if(unityPlayer.IsHuman()
                    && unityPlayer.pathFinding.getTargetSite().Equals(m_zone.SiteName)
                    && unityPlayer.IONplayer.Team.CampSite.Name.Equals(m_zone.SiteName)) 
                 {
                     // we're able to player Avatar
                     m_mouseMover.SmoothActivateCampSiteView();   
                    gameObject.GetComponent<CampZone>().TurnOffVisualAid();
                }
		}
	}
    public void OnTriggerExit(Collider obj) { 
        UnityPlayer unityPlayer = obj.gameObject.GetComponent<UnityPlayer>();
		if(obj.gameObject.networkView == null || unityPlayer == null) {
			return; //isn't an avatar, so we dont care
		}
						
		if(obj.gameObject.networkView.isMine)
		{
            obj.gameObject.GetComponent<UnityPlayer>().pathFinding.updateSite(INVITE.Island.Instance);
                
            if(unityPlayer.IsHuman()
               && unityPlayer.IONplayer.Team.CampSite.Name.Equals(m_zone.SiteName))
            {
                m_mouseMover.SmoothActivateIslandView();   
                gameObject.GetComponent<CampZone>().TurnOnVisualAid();
            }
		}
	}
	
	public void Update()
	{
		if(this.m_zone == null)
		{
			try
			{
				m_zone = gameObject.GetComponent<Zone>();
			}
			catch(NullReferenceException /*ignored*/)
			{
			}
		}
	}
}
