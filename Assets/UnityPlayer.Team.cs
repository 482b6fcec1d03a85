using System.Linq;
using UnityEngine;

/// <summary>
/// The player's place in its team.
/// </summary>
public partial class UnityPlayer
{
    /// <summary>
    /// Takes the team's number, the member's starting point at the camp and its seat on the raft.
    /// </summary>
    private void InitializeAsTeamMember()
    {
        int member = ionPlayer.Team.Members.Select(agent => agent.Name).ToList().IndexOf(ionPlayer.Name);
        setTeamNumber(INVITE.Game.Instance.Teams.Select(team => team.Name).ToList().IndexOf(ionPlayer.Team.Name) + 1);

        Transform start = ((CampZone)myStartZone).GetPlayerStartPosition(member);
        pathFinding.posOnCampsite = start.position;
        pathFinding.posOnRaft = start.localPosition;
    }
}
