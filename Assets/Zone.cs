/*
 * Base for every mouse-aware area: it links a scene object to a game site and its name. A static
 * map shared by all zones leads from each game locale to its scene object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using INVITE;
using ION.Agents;

public class Zone : MonoBehaviour
{
    public Zone()
    { 
        
    }
    
    public static IDictionary<ILocale, GameObject> UnityLocales = new Dictionary<ILocale, GameObject>();
	public ISite Site { get; set; }
	public string teamname {get; set;}
    public string SiteName {get; set; }
    
    /// <summary>
    /// These hover hooks do nothing by default; MouseClicker calls them as the cursor enters and
    /// leaves zones.
    /// </summary>
    public virtual void ZoneMouseOver() { }
    public virtual void ZoneMouseExit() { }
}
