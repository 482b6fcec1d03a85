/*
 * Resource site whose mesh pulses in transparency while it is not selected. It binds itself to the
 * island child locale with the same name as its game object. It retries every frame until that
 * lookup works, then registers in the shared locale map. Selection makes the mesh opaque, and
 * unselection restarts the pulse. Turning the aid off disables the component, which stops the
 * pulse.
 */
using UnityEngine;

public class ResourceZone : SelectableZone
{
    bool ionInitialized = false;
    float maxAlpha = 0.6f;

    float transparencyTimeLoop = 1.5f;
    float transparencyCounter= 1.5f;
    bool transparencyDim = true;
    
    void Start () {
        try
        {
			// The game object's name is the lookup key; any exception, such as a missing child or
			// a failed cast, is swallowed and Update tries again.
			Site = (INVITE.ISite)((ION.Agents.Locale)INVITE.Island.Instance).Children[gameObject.name];
            
            Zone.UnityLocales.Add(Site, gameObject);
            SiteName = Site.Name;
            ionInitialized = true; 
        }
        catch (System.Exception /*e*/) { 
        }
    }

    public override void ZoneMouseOver()
    {
        GUIDisplay.Instance.MouseOverResourceSite(SiteName);
    }

    public override void ZoneMouseExit()
    {
        GUIDisplay.Instance.MouseExitResourceSite(SiteName);
    }

    protected override void OnSelect()
    {
        Color c = GetComponent<MeshRenderer>().material.color;

        Color newC = new Color(c.r, c.g, c.b, 255);
        GetComponent<MeshRenderer>().material.color = newC;
    }
    protected override void OnUnselect()
    {
		TurnOnVisualAid();
    }

    public override void TurnOnVisualAid()
    {
        // Re-enables Update, which TurnOffVisualAid stopped, and restarts the pulse at the top of
        // its cycle; while disabled, the site lookup retry is paused as well.
        this.enabled = true;
        Color c = GetComponent<MeshRenderer>().material.color;
        Color newC = new Color(c.r, c.g, c.b, maxAlpha);
        transparencyCounter = transparencyTimeLoop;
        transparencyDim = true;
        GetComponent<MeshRenderer>().material.color = newC;
    }
    
    public override void TurnOffVisualAid()
    {
        this.enabled = false;
        Color c = GetComponent<MeshRenderer>().material.color;
        Color newC = new Color(c.r, c.g, c.b,0 );
        GetComponent<MeshRenderer>().material.color = newC;
    }

    void Update()
    {
        if(!IsSelected)
        {
            if (transparencyDim)
            {
                transparencyCounter -= Time.deltaTime;
                
            }
            else
            {
                transparencyCounter += Time.deltaTime;
            }

            // The direction flips at the bounds, so the counter can pass below 0 or above 1.5 by
            // one frame's delta before it turns back.
            if (transparencyCounter <= 0 || transparencyCounter > transparencyTimeLoop)
            {
                transparencyDim = !transparencyDim;
            }

            Color c = GetComponent<MeshRenderer>().material.color;
            // With the defaults, alpha = 0.6 - counter * 0.5 / 1.5: a counter of 1.5 gives 0.1 and
            // 0 gives 0.6, so the mesh swings between those values over 1.5 s each way.
            float val = maxAlpha - transparencyCounter * 0.5f/ transparencyTimeLoop;

            Color newC = new Color(c.r, c.g, c.b, val);
            GetComponent<MeshRenderer>().material.color =newC;
        }
        if (!ionInitialized)
        {
            try
            {
				Site = (INVITE.ISite)((ION.Agents.Locale)INVITE.Island.Instance).Children[gameObject.name];
                
                Zone.UnityLocales.Add(Site, gameObject);
                SiteName = Site.Name;
                ionInitialized = true;
            }
            catch (System.Exception /*e*/){ }
        }
	}

	/// <summary>
	/// Replaces the site and its name; the entry in UnityLocales is left unchanged.
	/// </summary>
	public void setSite(INVITE.ISite newsite) {
		Site = newsite;
		SiteName = newsite.Name;
	}
}
