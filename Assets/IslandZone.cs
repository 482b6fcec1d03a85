/*
 * Binds its scene object to the game's single island site and registers it in the shared locale
 * map on Awake.
 */
using UnityEngine;

public class IslandZone : Zone {
	
    void Awake()
    {
        Site = INVITE.Island.Instance;
        SiteName = Site.Name;
        Zone.UnityLocales.Add(Site, gameObject);
    }
}
