/*
 * Turns the mouse into movement orders every frame. It casts a ray from the camera through the
 * cursor, picks a zone and a ground point for it, and reports hover changes to the zones and the
 * GUI. On a left click it selects the zone and asks the local player to move there. Init must run
 * before the first Update, because Update reads the GUI drawer and the player set there. Awake
 * finds the camera's MouseMover that Init retargets, and Start spawns the particle effect played
 * at each accepted move.
 */
using System;
using UnityEngine;

public class MouseClicker : MonoBehaviour
{
    /// <summary>
    /// The value stays -1 until Awake looks up the layer; if no layer has that name, NameToLayer
    /// gives -1 and no object ever matches.
    /// </summary>
    int PROHIBITED_LAYER = -1;

    [SerializeField]
    GameObject m_clickEffectArchetype;
    
    MouseMover m_mouseMover;
    GUIDrawer m_guiDrawer;
    ParticleSystem m_clickParticles;
    UnityPlayer myUnityPlayer;
	
	// This is set by the Avatars upon initialization.
	public void Init(GUIDrawer guisDrawer, Zone avtrsite, Zone mycamp, Transform avtrtransform, UnityPlayer myUnityPlayer)
	{
		m_guiDrawer = guisDrawer;
		this.myUnityPlayer = myUnityPlayer;
		ClickedZone = avtrsite;

        m_mouseMover.ChangeTarget(avtrtransform);
	}
	
    public Zone ClickedZone { get; private set; }
    
    [SerializeField]
    LayerMask Mask = new LayerMask();
    [SerializeField]
    LayerMask GroundMask = new LayerMask();

    [SerializeField]
    float m_raycastDistance = 1000;

    public MouseMover GetMouseMover()
    {
        return m_mouseMover;
    }

    // setting up member variables
    void Awake()
    {
        PROHIBITED_LAYER = LayerMask.NameToLayer("Prohibited");
        m_mouseMover = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<MouseMover>();
    }

    // setting up click effect
    void Start()
    {
        GameObject instance = (GameObject)Instantiate(m_clickEffectArchetype);
        m_clickParticles = instance.GetComponentInChildren<ParticleSystem>();
    }

    void selectZone(SelectableZone toSelect)
    {
        if (toSelect != null)
        {
            toSelect.Select();
        }
    }

    void unSelectZone(SelectableZone toSelect)
    {
        if (toSelect != null)
        {
            toSelect.Unselect();
        }
    }

    /// <summary>
    /// Comparison for Array.Sort that returns the sign of the distance difference, so hits come
    /// nearest first; for 3.5 against 7 it gives -3.5 / 3.5 = -1.
    /// </summary>
    static int distanceComp(RaycastHit h1, RaycastHit h2)
    {
        float difference = h1.distance - h2.distance;
        if (difference == 0)
        {
            return 0;
        }
        return (int)(difference / Mathf.Abs(difference));
    }

    Zone m_lastMouseover;

    void Update()
    {
        if (m_guiDrawer.IsMouseOverGUI)
        {
            m_guiDrawer.ClearMouseOver();
            return;
        }

        // Uses this object's own Camera component, so the script must sit on a camera.
        Ray cam = camera.ScreenPointToRay(Input.mousePosition);

        RaycastHit[] hits = Physics.RaycastAll(cam, m_raycastDistance, Mask);
        Array.Sort(hits, distanceComp);

        Vector3 hitpos = Vector3.zero;
        Vector3 hitnormal = Vector3.up;
        Zone z = null;
        bool failed = true;

        // The first ground hit gives the point and ends the walk, and a prohibited hit blocks all
        // hits behind it. A zone hit casts straight down from the zone's position to find ground,
        // and the walk stops once ground is found; otherwise a later zone may replace it.
        foreach (RaycastHit hit in hits)
        {

            GameObject g = hit.collider.gameObject;
            if ((1 << g.layer & GroundMask) != 0)
            {
                failed = false;
                hitpos = hit.point;
                hitnormal = hit.normal;
                // A nearer zone that had no ground below it is kept, in place of any zone on the
                // ground object itself.
                if (z == null)
                {
                    z = g.GetComponent<Zone>();
                }
                break;
            }

            if (g.layer == PROHIBITED_LAYER)
            {
                break;
            }

            Zone zo = g.GetComponent<Zone>();
            if (zo == null)
            {
                Debug.LogWarning("Raycast found something that isn't a zone <" + g + ">. Please review the level design.");
            }
            else
            {
                z = zo;
                RaycastHit grounddown;
                if (Physics.Raycast(g.transform.position, Vector3.down, out grounddown, m_raycastDistance, GroundMask))
                {
                    hitpos = grounddown.point;
                    hitnormal = grounddown.normal;
                    failed = false;
                    break;
                }
            }
        }

        // Still failed when no ground point was found: no hits, a prohibited layer in front, or
        // zones with nothing below them.
        if (failed)
        {
            GUIDisplay.Instance.MouseOverProhibitedSite();
            if (m_lastMouseover != null)
            {
                m_lastMouseover.ZoneMouseExit();
                m_lastMouseover = null;
            }
        }
        else
        {
            GUIDisplay.Instance.MouseExitProhibitedSite();
            // The previous zone gets an exit and the current one an over on every frame, even when
            // the cursor stays on the same zone.
            if (m_lastMouseover != null) // it needs to be out of date
            {
                m_lastMouseover.ZoneMouseExit();

                m_lastMouseover = null;
            }
            m_lastMouseover = z;
            if (m_lastMouseover != null)
            {
                m_lastMouseover.ZoneMouseOver();
            }

            // Only a zone is a place to go; a click on bare ground does nothing.
            if (z != null && GUIDisplay.Instance.CanClick() && Input.GetKeyDown(KeyCode.Mouse0))
            {
                // The old zone is unselected first so that only one zone shows as selected; the
                // cast yields null for zones that cannot be selected, and the helpers then skip
                // it.
                unSelectZone(ClickedZone as SelectableZone);
                ClickedZone = z;
                selectZone(ClickedZone as SelectableZone);

                // The click effect is placed at the ground point and turned to face along its
                // normal.
                if (myUnityPlayer.MoveTo(hitpos, z.Site))
                {
                    m_clickParticles.transform.position = hitpos;
                    m_clickParticles.transform.rotation = Quaternion.LookRotation(hitnormal);
                    m_clickParticles.Play();
                }

            }
        }
    }
}
