/*
 * Moves a raft from its starting pose along its level heading, settling it on the ground or water
 * below each step. Awake records the start pose and collects the "part_" child renderers, then
 * Init resets the raft. LeaveIsland shows every part and starts a coroutine that moves a point
 * each frame until m_distanceToStop is covered. Occlude swaps the part renderers for the single
 * occluder renderer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RaftController : MonoBehaviour {

    [SerializeField]
    private float m_movementSpeed = 4f;
    [SerializeField]
    private float m_distanceToStop = 1000f;
    [SerializeField]
    private LayerMask m_groundAndWaterLayer = ~0;
    private Vector3 m_initialPosition;
    private Vector3 m_initialForward;
    private bool m_continueAnim = false;
    private Renderer m_raftOcculter;
    private Renderer[] m_parts;

    void Awake() {
        m_initialPosition = transform.position;
        m_initialForward = transform.forward;
        // Zeroing y keeps travel horizontal, and the surface normal supplies the tilt later.
        m_initialForward.y = 0;
        m_initialForward.Normalize();
        m_raftOcculter = transform.FindChild("RaftOccluded").renderer;
        List<Renderer> allParts = new List<Renderer>();
        for (int i = 0; i < transform.childCount; i++) {
            Transform part = transform.GetChild(i);
            // Child order decides which parts CheckShowParts reveals first.
            if (part.name.StartsWith("part_")) allParts.Add(part.renderer);
        }
        m_parts = allParts.ToArray();
        Init();
    }

    public void Init() {
        SetWorldPos(transform, m_initialPosition);
        m_continueAnim = false;
        m_raftOcculter.enabled = false;
        CheckShowParts(0);
    }


    private void SetWorldPos(Transform t, Vector3 testPos) {
        RaycastHit hit;
        // The ray starts at testPos and reaches only 1000 units downward, so a surface above the
        // point is missed and the raft stays upright at testPos.
        if (Physics.Raycast(testPos, Vector3.down, out hit, 1000f, m_groundAndWaterLayer)) {
            t.position = hit.point;
            t.rotation = Quaternion.LookRotation(m_initialForward, hit.normal);
        }
        else {
            t.position = testPos;
            t.rotation = Quaternion.LookRotation(m_initialForward);
        }
    }

    public void LeaveIsland() {
        m_raftOcculter.enabled = false;
        CheckShowParts(1f);
        // A voyage still running is stopped, so only one moves the raft.
        StopCoroutine("RaftAnimCoroutine");
        StartCoroutine("RaftAnimCoroutine");
    }

    public void CheckShowParts(float raftpercentage) {
        // The cast rounds down: with 5 parts and 0.5, endIndex is 2, so parts 0 and 1 show.
        int endIndex = (int)(m_parts.Length * raftpercentage);
        for (int i = 0; i < m_parts.Length; i++) {
            m_parts[i].enabled = i < endIndex;
        }
    }


    public void Occlude() {
        CheckShowParts(0);
        m_raftOcculter.enabled = true;
    }

    private IEnumerator RaftAnimCoroutine() {
        Transform me = gameObject.transform;
        m_continueAnim = true;
        Vector3 pos = m_initialPosition;

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        while (m_continueAnim) {
            pos += m_initialForward * m_movementSpeed * Time.deltaTime;
            // The loop ends before this step is placed, so the raft stays at its previous step;
            // with speed 4 and distance 1000, that takes about 250 seconds.
            if ((pos - m_initialPosition).magnitude >= m_distanceToStop) {
                m_continueAnim = false;
                break;
            }

            SetWorldPos(me, pos);
            
            yield return new WaitForEndOfFrame();
        }
    }


}
