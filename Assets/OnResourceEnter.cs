/*
 * Trigger handler on a resource zone, following the camp handler's pattern. When the locally owned
 * avatar enters, the path finder's site becomes this zone's site. If a human player came here as
 * the target, the camera switches to the resource view, the highlight is hidden and a new
 * mini-game starts for that player. On exit the site returns to the island. MouseMover and mainCam
 * are set from outside rather than looked up.
 */
using System;
using UnityEngine;

public class OnResourceEnter : MonoBehaviour {
    public Camera mainCam;
    public MouseMover MouseMover;

    Zone zone;
	
	public void Start()
	{
		try
		{
			zone = gameObject.GetComponent<Zone>();
		}
		catch(NullReferenceException /*ignored*/)
		{
		}
	}

	public void OnTriggerEnter(Collider obj) { 
        UnityPlayer unityPlayer = obj.gameObject.GetComponent<UnityPlayer>();
		if(obj.gameObject.networkView == null || unityPlayer == null) {
			return; //isn't an avatar, so we dont care
		}

		// Remote avatars are ignored, so only this client's own player changes site or starts a
		// mini-game.
		if(obj.gameObject.networkView.isMine)
		{
    			unityPlayer.pathFinding.updateSite(this.zone.Site);

                if (unityPlayer.IsHuman() &&
                    unityPlayer.pathFinding.getTargetSite().Equals(this.zone.SiteName))
                {
                    // activate specific ressource view
                    MouseMover.SmoothActivateResourceSiteView();
                    gameObject.GetComponent<ResourceZone>().TurnOffVisualAid();
                    
                    // activate minigame
                    unityPlayer.IONplayer.MiniGamePlayer.Start(new INVITE.MiniGame());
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

                // Unlike entry, exit restores the island view for any human avatar, whatever its
                // target was.
                if (unityPlayer.IsHuman())
                {
                    MouseMover.SmoothActivateIslandView();
                    gameObject.GetComponent<ResourceZone>().TurnOnVisualAid();
                }
        }
	}
	
	public void Update()
	{
		if(this.zone == null)
		{
			try
			{
				zone = gameObject.GetComponent<Zone>();
			}
			catch(NullReferenceException /*ignored*/)
			{
			}
		}
	}
}
