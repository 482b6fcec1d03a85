using System;
using System.Collections.Generic;
using System.Linq;
using ION.Agents;
using ION.Meta;
using INVITE;
using INVITE.Configuration;
using UnityEngine;

/// <summary>
/// The team decisions on the server: leaving the island, leaving players behind and sharing the
/// raft bonus, by vote, by a chosen player or by a hierarchy whose proposals the team accepts or
/// rejects, as the configuration's rules say.
/// </summary>
public partial class ServerSimulationUpdate
{
    private const string BLANK = "Blank";
    private const string ACCEPT = "Accept";
    private const string REJECT = "Reject";

    /// <summary>
    /// Votes received by each player in this match: the hierarchy by popularity.
    /// </summary>
    private Dictionary<string, int> popularity = new Dictionary<string, int>();

    /// <summary>
    /// The options of the vote running in each team.
    /// </summary>
    private Dictionary<string, List<string>> voteOptions = new Dictionary<string, List<string>>();

    /// <summary>
    /// Starts a vote of the team's players that are still on the raft.
    /// </summary>
    private void StartVote(ITeam team, Voter.VotingReason reason, IEnumerable<string> options)
    {
        List<string> choices = options.Concat(new[] { BLANK }).ToList();
        votes[team.Name].Clear();
        voteEntries[team.Name] = 0;
        votingReason[team.Name] = reason;
        voteOptions[team.Name] = choices;
        foreach (IPlayer player in ActiveMembers(team))
            player.Voter.Start(new Vote(new List<string>(choices), reason.ToString(), 0));
    }

    private static IEnumerable<IPlayer> ActiveMembers(ITeam team)
    {
        return team.Members.OfType<IPlayer>().Where(player => !player.WasKicked.Value);
    }

    private static List<string> ActiveNames(ITeam team)
    {
        return ActiveMembers(team).Select(player => player.Name).ToList();
    }

    private static ITeam TeamNamed(string teamname)
    {
        return Game.Instance.Teams.Single(team => team.Name.Equals(teamname));
    }

    /// <summary>
    /// The raft is ready: players who do not fit are left behind first, then the bonus is shared.
    /// </summary>
    private void TeamReadyToLeave(ITeam team)
    {
        if (team.PlayersFit)
        {
            DistributeBonus(team);
            return;
        }
        switch (Game.Instance.PlayerAbandonmentRule)
        {
            case PlayerAbandonRule.VoteToAbandonDemoc:
                StartVote(team, Voter.VotingReason.AbandonPlayerDemoc, ActiveNames(team));
                break;
            case PlayerAbandonRule.VoteToAbandonAuth:
                StartVote(team, Voter.VotingReason.AbandonPlayerAuth, ActiveNames(team));
                break;
            default:
                voterHiarchy[team.Name] = Hierarchy(team, Game.Instance.PlayerAbandonmentRule.ToString());
                currentHiarchyVoter[team.Name] = 0;
                StartChoosing(team, voterHiarchy[team.Name][0]);
                break;
        }
    }

    /// <summary>
    /// Shares the team's raft bonus as the distribution rule says.
    /// </summary>
    private void DistributeBonus(ITeam team)
    {
        switch (Game.Instance.RaftRewardDistributionRule)
        {
            case RaftRewardDistributionRule.Automatic:
                Game.Instance.SetTeamPlayersScore(team, team.RaftCompletionRank.Value);
                RaftLeaving(team);
                break;
            case RaftRewardDistributionRule.VoteForBonusMethod:
                StartVote(team, Voter.VotingReason.BonusDistributionMethod, Enum.GetNames(typeof(RaftRewardDistributionFunction)));
                break;
            case RaftRewardDistributionRule.VoteForBonusLeader:
                StartVote(team, Voter.VotingReason.BonusDistributionLeader, ActiveNames(team));
                break;
            default:
                voterHiarchy[team.Name] = Hierarchy(team, Game.Instance.RaftRewardDistributionRule.ToString());
                currentHiarchyVoter[team.Name] = 0;
                StartDistributing(team, voterHiarchy[team.Name][0]);
                break;
        }
    }

    /// <summary>
    /// The players still on the raft, first in the hierarchy that the rule names: most gold, most
    /// wood or most votes received.
    /// </summary>
    private List<string> Hierarchy(ITeam team, string rule)
    {
        List<string> active = ActiveNames(team);
        if (rule.EndsWith("ByGold"))
            return ((Team)team).GetPlayersByGold();
        if (rule.EndsWith("ByWood"))
            return ((Team)team).GetPlayersByWood();
        return active.OrderByDescending(name => popularity.ContainsKey(name) ? popularity[name] : 0).ToList();
    }

    private bool IsHierarchy(Voter.VotingReason reason)
    {
        return reason.ToString().Contains("By");
    }

    private Voter.VotingReason HierarchyReason(string prefix, string rule)
    {
        return (Voter.VotingReason)Enum.Parse(typeof(Voter.VotingReason), prefix + rule.Substring(rule.LastIndexOf("By")));
    }

    private void StartDistributing(ITeam team, string distributor)
    {
        Voter.VotingReason reason = Game.Instance.RaftRewardDistributionRule == RaftRewardDistributionRule.VoteForBonusLeader
            ? Voter.VotingReason.BonusDistributionLeader
            : HierarchyReason("BonusDistributionLeader", Game.Instance.RaftRewardDistributionRule.ToString());
        IPlayer player = (IPlayer)World.Instance.Agents[distributor];
        player.BonusDistributer.Start(new INVITE.DistributeBonus(reason.ToString(), ActiveNames(team), team.RaftBonus.Value, 0));
    }

    private void StartChoosing(ITeam team, string chooser)
    {
        Voter.VotingReason reason = Game.Instance.PlayerAbandonmentRule == PlayerAbandonRule.VoteToAbandonAuth
            ? Voter.VotingReason.AbandonPlayerAuth
            : HierarchyReason("AbandonPlayerAuth", Game.Instance.PlayerAbandonmentRule.ToString());
        IPlayer player = (IPlayer)World.Instance.Agents[chooser];
        uint toLeave = (uint)((Team)team).NActivePlayers - team.NPlayersFit;
        player.PlayerChooser.Start(new ChoosePlayers(ActiveNames(team), toLeave, reason.ToString(), 0));
    }

    /// <summary>
    /// Counts the team's votes: the one choice with the most votes wins, unless it is blank or
    /// tied; a failed vote is held again as many times as the team has votes, then the decision
    /// falls to chance.
    /// </summary>
    private void ProcessVotes(string teamname)
    {
        ITeam team = TeamNamed(teamname);
        Voter.VotingReason reason = votingReason[teamname];
        List<KeyValuePair<string, int>> tally = votes[teamname].OrderByDescending(pair => pair.Value).ToList();
        foreach (var pair in tally.Where(pair => popularity.ContainsKey(pair.Key) || World.Instance.Agents.Contains(pair.Key)))
            popularity[pair.Key] = (popularity.ContainsKey(pair.Key) ? popularity[pair.Key] : 0) + pair.Value;

        string voted = tally[0].Key;
        bool success = !voted.Equals(BLANK) && (tally.Count == 1 || tally[1].Value < tally[0].Value);
        votes[teamname].Clear();
        voteEntries[teamname] = 0;

        if (!success)
        {
            networkView.RPC("CallFailedVote", RPCMode.All, voted, teamname);
            VoteFailed(team, reason);
            return;
        }
        voteCounter[teamname] = nVotes[teamname];
        networkView.RPC("CallSuccessVote", RPCMode.All, voted, teamname);

        switch (reason)
        {
            case Voter.VotingReason.LeaveIsland:
                if (voted.Equals("Leave"))
                    TeamReadyToLeave(team);
                break;
            case Voter.VotingReason.BonusDistributionMethod:
                Game.Instance.SetTeamPlayersScore(team, team.RaftCompletionRank.Value, voted);
                RaftLeaving(team);
                break;
            case Voter.VotingReason.BonusDistributionLeader:
                StartDistributing(team, voted);
                break;
            case Voter.VotingReason.AbandonPlayerDemoc:
                ((Team)team).KickPlayer(voted);
                Simulation.Instance.Update();
                TeamReadyToLeave(team);
                break;
            case Voter.VotingReason.AbandonPlayerAuth:
                StartChoosing(team, voted);
                break;
            default:
                ProposalDecided(team, reason, voted.Equals(ACCEPT));
                break;
        }
    }

    /// <summary>
    /// Holds a failed vote again, or decides by chance once the team has used up its votes.
    /// </summary>
    private void VoteFailed(ITeam team, Voter.VotingReason reason)
    {
        if (reason == Voter.VotingReason.LeaveIsland)
            return;
        if (IsHierarchy(reason))
        {
            ProposalDecided(team, reason, false);
            return;
        }
        if (--voteCounter[team.Name] > 0)
        {
            StartVote(team, reason, voteOptions[team.Name].Where(option => !option.Equals(BLANK)));
            return;
        }
        List<string> options = voteOptions[team.Name].Where(option => !option.Equals(BLANK)).ToList();
        votes[team.Name][options[InviteRandom.Instance.RandomBetween(0, options.Count)]] = 1;
        ProcessVotes(team.Name);
    }

    /// <summary>
    /// An accepted proposal applies; a rejected one passes the turn to the next in the hierarchy.
    /// </summary>
    private void ProposalDecided(ITeam team, Voter.VotingReason reason, bool accepted)
    {
        List<string> hierarchy = voterHiarchy[team.Name];
        Player proposer = (Player)World.Instance.Agents[hierarchy[currentHiarchyVoter[team.Name]]];
        bool bonus = reason.ToString().StartsWith("BonusDistribution");
        if (accepted)
        {
            if (bonus)
                ApplyBonusDistribution(proposer);
            else
                ApplyPlayerKicking(proposer);
            return;
        }
        currentHiarchyVoter[team.Name] = (currentHiarchyVoter[team.Name] + 1) % hierarchy.Count;
        if (bonus)
            StartDistributing(team, hierarchy[currentHiarchyVoter[team.Name]]);
        else
            StartChoosing(team, hierarchy[currentHiarchyVoter[team.Name]]);
    }

    /// <summary>
    /// A distribution is done: under a hierarchy the team votes on it first.
    /// </summary>
    private void OnBonusDistributed(IStoppedEvent<IMultipleStepEffector<INVITE.DistributeBonus>> evt)
    {
        Player distributor = (Player)evt.Effector.Agent;
        Voter.VotingReason reason = (Voter.VotingReason)Enum.Parse(typeof(Voter.VotingReason), distributor.BonusDistributer.motive);
        if (!IsHierarchy(reason))
        {
            ApplyBonusDistribution(distributor);
            return;
        }
        foreach (IPlayer member in ActiveMembers(distributor.Team).Where(member => member != distributor))
            TellProposal("OnBonusDistributingEvent", member, distributor.Name);
        StartVote(distributor.Team, reason, new[] { ACCEPT, REJECT });
    }

    /// <summary>
    /// Players to leave behind are chosen: under a hierarchy the team votes on them first.
    /// </summary>
    private void OnPlayersChosen(IStoppedEvent<IMultipleStepEffector<ChoosePlayers>> evt)
    {
        Player kicker = (Player)evt.Effector.Agent;
        Voter.VotingReason reason = (Voter.VotingReason)Enum.Parse(typeof(Voter.VotingReason), kicker.PlayerChooser.motive);
        if (!IsHierarchy(reason))
        {
            ApplyPlayerKicking(kicker);
            return;
        }
        foreach (IPlayer member in ActiveMembers(kicker.Team).Where(member => member != kicker))
            TellProposal("internal_playerChoosingEvent", member, kicker.Name);
        StartVote(kicker.Team, reason, new[] { ACCEPT, REJECT });
    }

    /// <summary>
    /// Tells a teammate whose proposal the team will vote on.
    /// </summary>
    private void TellProposal(string rpc, IPlayer member, string proposer)
    {
        if (GlobalInformation.connectedPlayers.ContainsKey(member.Name))
            networkView.RPC(rpc, GlobalInformation.connectedPlayers[member.Name], proposer);
        else if (GlobalGameNetworkServices.Instance.LocalPlayerName.Equals(member.Name))
            GetType().GetMethod(rpc, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(this, new object[] { proposer });
    }

    [RPC]
    private void internal_voteToLeaveIsland(string teamname)
    {
        StartVote(TeamNamed(teamname), Voter.VotingReason.LeaveIsland, new[] { "Leave", "Stay" });
    }

    [RPC]
    private void OnVotedEvent(string voter)
    {
        if ((GlobalInformation.IsServer && !m_simulateLocaly) || guiManager == null)
            return;
        if (!GlobalGameNetworkServices.Instance.LocalPlayerName.Equals(voter))
            guiManager.OnForeignVoted();
    }

    [RPC]
    private void OnBonusDistributedEvent(string distributor)
    {
        if ((GlobalInformation.IsServer && !m_simulateLocaly) || guiManager == null || guiManager.IONPlayer == null)
            return;
        if (GlobalGameNetworkServices.Instance.LocalPlayerName.Equals(distributor))
            guiManager.OnMyBonusDistributed();
        else
            guiManager.OnOtherBonusDistributed(distributor);
    }

    [RPC]
    private void OnPlayersChosenEvent(string kicker)
    {
        if ((GlobalInformation.IsServer && !m_simulateLocaly) || guiManager == null || guiManager.IONPlayer == null)
            return;
        IPlayer chooser = (IPlayer)World.Instance.Agents[kicker];
        if (chooser.Team.Name.Equals(guiManager.IONPlayer.Team.Name))
            guiManager.OnMyPlayersChosen(chooser.PlayerChooser.latestchosenplayers);
    }
}
