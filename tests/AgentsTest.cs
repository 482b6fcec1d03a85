/*
 * Loads two agent plug-ins by type name from INVITEAgents into the only team of a one-team,
 * two-player match, run in its own domain, and checks that they play as their types say. The
 * agents are sent to their camp and then left to spend the day on their own. A vote, a bonus split
 * and a choice of players are then started, and the test waits for the agents to answer them.
 * Agents act on real time, so the simulation is stepped against a wall clock instead of a fixed
 * number of updates.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

using INVITE.Configuration;

using NUnit.Framework;

using static INVITE.UnitTests.MatchHelper;

namespace INVITE.UnitTests
{
    /// <summary>
    /// The agent plug-ins of Agents/INVITEAgents.dll, loaded and playing.
    /// </summary>
    [TestFixture]
    public class AgentsTest
    {
        /// <summary>
        /// Steps the simulation in real time until the condition holds (the agents wait up to ten
        /// seconds before a mini-game pays).
        /// </summary>
        static void UpdateUntil( Func<bool> condition )
        {
            // Fails the test once 60 seconds of wall time pass, so an agent that never meets the
            // condition cannot hang the run.
            var clock = Stopwatch.StartNew();
            while ( !condition() )
            {
                Assert.Less( clock.Elapsed.TotalSeconds, 60, "the agents did not get there in time" );
                Update();
                // The pause lets real time pass between updates, so the agents' delays can run out
                // without a busy loop.
                Thread.Sleep( 50 );
            }
        }

        [Test]
        public void AgentsWalkPlayAndAnswer()
        {
            InNewDomain( () =>
            {
                var config = MakeConfiguration( 1, 2 );
                // A raft maximum of 100 wood means the mini-game never refuses an agent's wood, so
                // any mix of wood and gold the agents choose is kept.
                config.MaxWoodRaft = 100;
                var agents = config.GetTeam( 0 ).Players;
                foreach ( var agent in agents )
                {
                    agent.controlerType = ControlerType.AgentControler;
                    agent.DLLPath = "INVITEAgents";
                }
                agents[ 0 ].ControlerTypeName = "INVITE.Agents.RandomAgent";
                agents[ 1 ].ControlerTypeName = "INVITE.Agents.LoserAgent";
                var game = Start( config );
                var players = game.Players.ToList();
                Assert.AreEqual( "INVITE.Agents.RandomAgent", players[ 0 ].GetType().FullName );
                Assert.AreEqual( "INVITE.Agents.LoserAgent", players[ 1 ].GetType().FullName );

                foreach ( var player in players )
                    player.Mover.Start( new MoveTo( player.Team.CampSite ) );
                // Each agent has spent all 4 hours of the day once its TimeLeftToday reaches 0.
                UpdateUntil( () => players.All( player => player.TimeLeftToday.Value == 0 ) );
                // An hour of wood gives 1 wood and an hour of gold gives 2 gold, so wood + gold /
                // 2 counts hours played: 2 agents × 4 hours = 8.
                Assert.AreEqual( 8, players.Sum( player => player.WoodCollected.Value + player.GoldCollected.Value / 2 ) );
                Assert.AreEqual( 8, players[ 1 ].GoldCollected.Value, "the loser agent spends all on gold" );

                var names = players.Select( player => player.Name ).ToList();
                var vote = new Vote( new List<string> { "Yes", "No" }, "LeaveIsland", 0 );
                var bonus = new DistributeBonus( "BonusDistributionMethod", names, 9, 0 );
                var choice = new ChoosePlayers( names, 1, "AbandonPlayerDemoc", 0 );
                players[ 0 ].Voter.Start( vote );
                players[ 1 ].BonusDistributer.Start( bonus );
                players[ 0 ].PlayerChooser.Start( choice );
                // Each condition is the sign that its agent has answered: a non-empty latest
                // choice, a set bonus distribution, and the chooser's automaticChoice turning to
                // "ByRandom".
                UpdateUntil( () => players[ 0 ].Voter.latestchoice != "" && players[ 1 ].BonusDistributer.bonusdistribution != null
                    && players[ 0 ].PlayerChooser.automaticChoice == "ByRandom" );

                CollectionAssert.Contains( vote.Options, players[ 0 ].Voter.latestchoice );
                // The agent's split must add up to the whole bonus of 9 offered above.
                Assert.AreEqual( 9, (int)players[ 1 ].BonusDistributer.bonusdistribution.Values.Sum() );
            } );
        }
    }
}
