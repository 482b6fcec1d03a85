using System.Linq;
using INVITE;
using UnityEngine;

/// <summary>
/// The spectator's camera targets and match counter.
/// </summary>
public partial class SpectatorGUIDrawer
{
    /// <summary>
    /// Follows the avatars with the main camera, starting with the first.
    /// </summary>
    protected override void Initialized()
    {
        m_mousemover = Camera.main.GetComponent<MouseMover>();
        m_cameraTargets = GameObject.FindGameObjectsWithTag("Avatar").Select(avatar => avatar.transform).ToArray();
        if (m_cameraTargets.Length > 0)
            Follow(0);
    }

    /// <summary>
    /// A new match of a rematch has begun.
    /// </summary>
    private void Rematch()
    {
        nMatch++;
    }

    /// <summary>
    /// The spectator shows no raft state.
    /// </summary>
    public override void RaftCompletedChanged(bool changed, ITeam team)
    {
    }
}
