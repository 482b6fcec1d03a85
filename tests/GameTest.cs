/*
 * Tests the game rules one match at a time: each test that plays wraps its match in InNewDomain,
 * builds it with MakeConfiguration(teams, players per team) and Start, drives it with MoveTo,
 * Play, PlayDay and Update, and checks the properties that result. In these matches a day has 4
 * hours and there are 3 days to the eruption. Play takes hours of wood and hours of gold; an hour
 * of wood gives 1 wood and an hour of gold gives 2 gold. The last two tests need no match: one
 * round-trips a GameConfiguration through a file, the other puts a member that serializes itself
 * inside a class handled by the plain XmlSerializer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;

using INVITE.Configuration;
using INVITE.Log;
using INVITE.Serialization;
using ION.Agents;
using ION.Meta;

using NUnit.Framework;

using static INVITE.UnitTests.MatchHelper;

namespace INVITE.UnitTests
{
    /// <summary>
    /// The jobs of the game rules, each match in its own AppDomain.
    /// </summary>
    [TestFixture]
    public class GameTest
    {
        /// <summary>
        /// XmlInclude lets the serializer write and read back a Square where a Shape is declared,
        /// which the cast in the last assert of the last test needs.
        /// </summary>
        [Serializable, XmlInclude( typeof( Square ) )]
        public class Shape
        {
            public int Sides;
        }

        [Serializable]
        public class Square : Shape { }

        /// <summary>
        /// Level stores its value only in the private m_level marked [SerializeField]; the last
        /// test checks that this field of a base class survives the round trip.
        /// </summary>
        public class BaseSettings : ImprovedXMLSerializable
        {
            [SerializeField]
            private int m_level;

            public int Level { get { return m_level; } set { m_level = value; } }
        }

        public class Settings : BaseSettings
        {
            /// <summary>
            /// A nullable int, two floats whose names differ only in their prefix, and a
            /// polymorphic Shape cover different kinds of value in one self-serializing object.
            /// </summary>
            public int? Limit;
            public float a_rate;
            public float b_rate;
            public Shape Shape;
        }

        /// <summary>
        /// An ordinary serialized class with a member that serializes itself, and one after it.
        /// </summary>
        public class Holder
        {
            /// <summary>
            /// After comes behind Settings, so it is lost if reading Settings takes more or less
            /// than its own element.
            /// </summary>
            public Settings Settings;
            public string After;
        }

        [Test]
        public void SetUpMakesTeamsPlayersCampsAndSites()
        {
            InNewDomain( () =>
            {
                // Two teams of two players each give 4 players, and every team must point back
                // from its camp and from its raft task.
                var game = Start( MakeConfiguration( 2, 2 ) );

                Assert.AreEqual( 2, game.Teams.Count() );
                Assert.AreEqual( 4, game.Players.Count() );
                foreach ( var team in game.Teams )
                {
                    Assert.AreEqual( 2, team.Members.Count() );
                    Assert.AreSame( team, team.CampSite.Team );
                    Assert.AreSame( team, team.BuildRaftTask.Team );
                }
                var player = Player( "Team 1_Player_1" );
                Assert.AreEqual( 4, player.TimeLeftToday.Value );
                Assert.AreEqual( 3, Island.Instance.DaysLeftToEruption.Value );
                Assert.IsTrue( World.Instance.PhysicalSpace.Descendants.Contains( FirstResourceSite ) );
                // The first resource site is open to every team.
                CollectionAssert.AreEquivalent( game.Teams, FirstResourceSite.TeamsAllowed );
            } );
        }

        [Test]
        public void MoverGoesOnlyWhereTheTeamIsAllowed()
        {
            InNewDomain( () =>
            {
                Start( MakeConfiguration( 2, 1 ) );
                var player = Player( "Team 1_Player_1" );
                var otherCamp = Player( "Team 2_Player_1" ).Team.CampSite;

                // The other team's camp is not allowed, so after one update the mover has dropped
                // the move and runs nothing.
                player.Mover.Start( new MoveTo( otherCamp ) );
                Simulation.Instance.Update();
                Assert.IsNull( player.Mover.ExecutingAction );

                MoveTo( player, FirstResourceSite );
                Assert.AreSame( FirstResourceSite, player.Locale.Value );
                MoveTo( player, player.Team.CampSite );
                Assert.AreSame( player.Team.CampSite, player.Locale.Value );
            } );
        }

        [Test]
        public void MiniGameGathersWoodAndGoldWithinTheTimeAndTheRaft()
        {
            InNewDomain( () =>
            {
                Start( MakeConfiguration( 1, 1 ) );
                var player = Player( "Team 1_Player_1" );

                // Played away from a resource site, the hour of gold brings no gold.
                Play( player, 1, 1 );
                Assert.AreEqual( 0, player.GoldCollected.Value, "away from a resource site" );

                MoveTo( player, FirstResourceSite );
                // At the site, 1 hour of wood and 1 of gold give 1 wood and 2 gold and leave 4 - 2
                // = 2 hours.
                Play( player, 1, 1 );
                Assert.AreEqual( 1, player.WoodCollected.Value );
                Assert.AreEqual( 2, player.GoldCollected.Value );
                Assert.AreEqual( 2, player.TimeLeftToday.Value );
                Assert.AreEqual( 1, player.MiniGamePlayer.GetLastPlayedWood() );

                // 3 hours asked with 2 left: the play is refused as a whole, so no hour is spent
                // and the last played wood is 0.
                Play( player, 3, 0 );
                Assert.AreEqual( 2, player.TimeLeftToday.Value, "more hours than are left" );
                Assert.IsNull( player.MiniGamePlayer.ExecutingAction, "a play past the time left ends" );
                Assert.AreEqual( 0, player.MiniGamePlayer.GetLastPlayedWood() );

                // The 2 hours left give 1 + 2 = 3 wood and use up the day.
                Play( player, 2, 0 );
                Assert.AreEqual( 3, player.WoodCollected.Value );
                Assert.AreEqual( 0, player.TimeLeftToday.Value );
            } );
        }

        [Test]
        public void WoodPastTheRaftMaximumIsRefused()
        {
            InNewDomain( () =>
            {
                Start( MakeConfiguration( 1, 2 ) );
                var first = Player( "Team 1_Player_1" );
                var second = Player( "Team 1_Player_2" );
                MoveTo( first, FirstResourceSite );
                MoveTo( second, FirstResourceSite );

                // The first player's 4 wood fill the raft, so the second's 3 are refused whole:
                // the second player gets no wood and keeps all 4 hours, and the raft stays at 4.
                Play( first, 4, 0 );
                Play( second, 3, 0 );

                Assert.AreEqual( 0, second.WoodCollected.Value );
                Assert.AreEqual( 4, second.TimeLeftToday.Value );
                Assert.AreEqual( 4, first.Team.BuildRaftTask.WoodGathered );
            } );
        }

        [Test]
        public void DaysEndStartAndTheEruptionEndsTheMatch()
        {
            InNewDomain( () =>
            {
                var game = Start( MakeConfiguration( 1, 2 ) );
                var player = Player( "Team 1_Player_1" );

                MoveTo( player, FirstResourceSite );
                // Four hours of gold end the player's day; back at camp it is done, yet the island
                // stays at BeginDay until every player of the match is done.
                Play( player, 0, 4 );
                MoveTo( player, player.Team.CampSite );
                Assert.IsTrue( player.IsDayDone.Value );
                Assert.AreEqual( TimeOfDay.BeginDay, Island.Instance.TimeOfTheDay.Value, "the other player is still out" );

                var other = Player( "Team 1_Player_2" );
                MoveTo( other, FirstResourceSite );
                Play( other, 0, 4 );
                MoveTo( other, other.Team.CampSite );
                // With both players done, two updates move the island to DayEnd.
                Update( 2 );
                Assert.AreEqual( TimeOfDay.DayEnd, Island.Instance.TimeOfTheDay.Value );

                player.IsReadyToStartDay.Value = true;
                other.IsReadyToStartDay.Value = true;
                // Once both are ready, a new day starts: the countdown goes from 3 to 2, one day
                // has passed, and the hours are reset to 4.
                Update( 2 );
                Assert.AreEqual( 2, Island.Instance.DaysLeftToEruption.Value );
                Assert.AreEqual( 1, Island.Instance.DaysPassed.Value );
                Assert.AreEqual( TimeOfDay.BeginDay, Island.Instance.TimeOfTheDay.Value );
                Assert.AreEqual( 4, player.TimeLeftToday.Value );
                Assert.IsFalse( player.IsDayDone.Value );

                // Days 2 and 3 follow; the eruption comes when the countdown reaches 0, and that
                // ends the match.
                PlayDay( 0, 4 );
                Assert.IsFalse( game.HasGameEnded );
                PlayDay( 0, 4 );
                Assert.AreEqual( 0, Island.Instance.DaysLeftToEruption.Value );
                Assert.IsTrue( game.HasGameEnded );
            } );
        }

        [Test]
        public void RaftsRankAndScoreByEffortWithARelativePrize()
        {
            InNewDomain( () =>
            {
                var config = MakeConfiguration( 2, 2 );
                config.DistributionFunction = RaftRewardDistributionFunction.AccordingToEffort;
                config.TypeOfPrize = TypeOfPrice.Relative;
                var game = Start( config );
                var first = game.TeamsArray[ 0 ];
                var second = game.TeamsArray[ 1 ];
                MoveTo( Player( "Team 1_Player_1" ), FirstResourceSite );
                // Team 1's first player brings the 4 wood that complete the raft on the first day;
                // team 2 brings no wood.
                Play( Player( "Team 1_Player_1" ), 4, 0 );

                PlayDay( 0, 4 );

                Assert.IsTrue( first.BuildRaftTask.IsCompleted.Value );
                Assert.IsFalse( second.BuildRaftTask.IsCompleted.Value );
                Assert.AreEqual( 0, first.RaftCompletionRank.Value );
                // The raft bonus is 10 for each of the raft's 4 wood, 40 in all.
                Assert.AreEqual( 4 * 10, (int)first.RaftBonus.Value );

                game.SetTeamPlayersScore( first, 0 );
                // effort 4 of 4 wood: round(10 * 1) times the 4 wood of the raft
                Assert.AreEqual( 40, Player( "Team 1_Player_1" ).Score );
                // no wood: only the 8 gold of the day
                Assert.AreEqual( 8, Player( "Team 1_Player_2" ).Score );
            } );
        }

        [Test]
        public void SameDayRaftsShareARankAndScoreEquallyWithAFixedPrize()
        {
            InNewDomain( () =>
            {
                var config = MakeConfiguration( 2, 2 );
                config.DistributionFunction = RaftRewardDistributionFunction.Egalitarian;
                config.TypeOfPrize = TypeOfPrice.Fixed;
                var game = Start( config );

                // Each player plays 2 hours of wood and 2 of gold, so both teams complete a raft
                // of 2 × 2 = 4 wood on the same day.
                PlayDay( 2, 2 );

                foreach ( var team in game.Teams )
                {
                    Assert.AreEqual( 0, team.RaftCompletionRank.Value );
                    Assert.AreEqual( 10, (int)team.RaftBonus.Value );
                }
                // Rafts completed on the same day share rank 0, so there is only one rank.
                Assert.AreEqual( 1, game.TeamsRank.Count() );

                game.SetTeamPlayersScore( game.TeamsArray[ 1 ], 0, "Egalitarian" );
                // round(10 / 2 active players) plus 4 gold
                Assert.AreEqual( 4 + 5, Player( "Team 2_Player_1" ).Score );
                // Naming a distribution other than the configured Egalitarian throws.
                Assert.Throws<Exception>( () => game.SetTeamPlayersScore( game.TeamsArray[ 1 ], 0, "Equity" ) );
            } );
        }

        [Test]
        public void VoteChoiceOfPlayersAndBonusReachTheirResults()
        {
            InNewDomain( () =>
            {
                Start( MakeConfiguration( 1, 2 ) );
                var voter = Player( "Team 1_Player_1" );
                var chooser = Player( "Team 1_Player_2" );
                var vote = new Vote( new List<string> { "Yes", "No" }, "LeaveIsland", 0 );
                var choice = new ChoosePlayers( new List<string> { voter.Name }, 1, "AbandonPlayerDemoc", 0 );
                var bonus = new DistributeBonus( "BonusDistributionMethod", new List<string> { voter.Name, chooser.Name }, 10, 0 );

                voter.Voter.Start( vote );
                chooser.PlayerChooser.Start( choice );
                voter.BonusDistributer.Start( bonus );
                // Two updates first let the three actions start before the answers are applied.
                Update( 2 );
                // "Maybe" is not among the offered options, and 7 + 2 = 9 falls short of the bonus
                // of 10; both answers are refused.
                vote.ApplyVote( "Maybe" );
                choice.ApplySelection( new List<string> { voter.Name } );
                bonus.ApplyDistribution( new Dictionary<string, float> { { voter.Name, 7 }, { chooser.Name, 2 } } );
                Update( 3 );
                Assert.AreEqual( "", voter.Voter.latestchoice, "an option that is not offered" );
                Assert.IsNull( voter.BonusDistributer.bonusdistribution, "a distribution short of the bonus" );

                vote.ApplyVote( "Yes" );
                // 7.5 + 2.5 makes the whole bonus of 10, so this split is accepted.
                bonus.ApplyDistribution( new Dictionary<string, float> { { voter.Name, 7.5f }, { chooser.Name, 2.5f } } );
                Update( 3 );
                Assert.AreEqual( "Yes", voter.Voter.latestchoice );
                Assert.AreEqual( Voter.VotingReason.LeaveIsland, voter.Voter.motive );
                // The choice of players applied in the first round is kept, even though the vote
                // and the split were refused at that time.
                CollectionAssert.AreEqual( new[] { voter.Name }, chooser.PlayerChooser.latestchosenplayers );
                Assert.AreEqual( 7.5f, voter.BonusDistributer.bonusdistribution[ voter.Name ] );
                Assert.IsNull( voter.Voter.ExecutingAction );

                ( (Team)voter.Team ).KickPlayer( voter.Name );
                Update();
                Assert.IsTrue( voter.WasKicked.Value );
                Assert.AreEqual( 0, voter.GoldCollected.Value );
            } );
        }

        [Test]
        public void KickingTakesTheRightPlayersAndEndsWhenNoneIsLeft()
        {
            InNewDomain( () =>
            {
                Start( MakeConfiguration( 1, 3 ) );
                var team = (Team)Player( "Team 1_Player_1" ).Team;
                MoveTo( Player( "Team 1_Player_2" ), FirstResourceSite );
                // One hour of gold gives the second player 2 gold, which makes that player the
                // richest.
                Play( Player( "Team 1_Player_2" ), 0, 1 );

                Assert.AreEqual( "Team 1_Player_2", team.KickRichestPlayer() );
                Update();
                // Five are asked but only two players are left, so exactly those two are kicked.
                var kicked = team.KickRandomPlayers( 5 );
                Update();

                CollectionAssert.AreEquivalent( new[] { "Team 1_Player_1", "Team 1_Player_3" }, kicked );
                Assert.AreEqual( 0, team.NActivePlayers );
                // With nobody active, a random kick answers "NoActivePlayers" and does not name a
                // player.
                Assert.AreEqual( "NoActivePlayers", team.KickRandomPlayer() );
            } );
        }

        [Test]
        public void EmoteIsAOneShot()
        {
            InNewDomain( () =>
            {
                Start( MakeConfiguration( 1, 1 ) );
                var player = Player( "Team 1_Player_1" );
                var changes = new List<bool>();
                player.IsEmoting.ValueChanged += evt => changes.Add( evt.Property.Value );

                // An emote sets IsEmoting and clears it again on its own; a second emote asked
                // while the first runs is refused with InvalidRequest.
                player.Emoter.Execute( new Emote( Emote.Emotion.Happy ) );
                Update();
                Assert.AreEqual( Emote.Emotion.Happy, player.Emoter.latestEmotion );
                Assert.AreSame( Request.InvalidRequest, player.Emoter.Execute( new Emote( Emote.Emotion.Sad ) ) );
                Update( 3 );

                // Exactly one true followed by one false shows a single emote that ended by
                // itself.
                CollectionAssert.AreEqual( new[] { true, false }, changes );
            } );
        }

        [Test]
        public void RematchStartsTheMatchAgain()
        {
            InNewDomain( () =>
            {
                var game = Start( MakeConfiguration( 1, 1 ) );
                var player = Player( "Team 1_Player_1" );
                // Raft on day 1, then two days of gold, until the eruption ends the match.
                PlayDay( 4, 0 );
                PlayDay( 0, 4 );
                PlayDay( 0, 4 );
                Assert.IsTrue( game.HasGameEnded );

                // After a rematch the countdown, the gold and the raft are all back to their
                // values at the start.
                game.Rematch();
                Update();
                Assert.IsFalse( game.HasGameEnded );
                Assert.AreEqual( 3, Island.Instance.DaysLeftToEruption.Value );
                Assert.AreEqual( 0, player.GoldCollected.Value );
                Assert.IsFalse( player.Team.BuildRaftTask.IsCompleted.Value );

                PlayDay( 0, 4 );
                PlayDay( 0, 4 );
                // The raft completed on the last day of the rematch still ranks 0 with a bonus of
                // 10, so ranks start again with the new match.
                PlayDay( 4, 0 );
                Assert.IsTrue( game.HasGameEnded );
                Assert.IsTrue( player.Team.BuildRaftTask.IsCompleted.Value );
                Assert.AreEqual( 0, player.Team.RaftCompletionRank.Value );
                Assert.AreEqual( 10, (int)player.Team.RaftBonus.Value );
            } );
        }

        [Test]
        public void MatchLogIsWrittenUnderLogs()
        {
            InNewDomain( () =>
            {
                // The game id is set before Start so that it appears in the log's file name.
                GameConfiguration.GAME_ID = "LOGTEST";
                var game = Start( MakeConfiguration( 1, 1 ) );
                PlayDay( 1, 3 );

                // The search runs through every folder under Logs, and Single fails unless exactly
                // one such log exists.
                var log = Directory.GetFiles( "Logs", "MATCHLOG_LOGTEST_Config&EventLog.txt", SearchOption.AllDirectories ).Single();
                var text = File.ReadAllText( log );
                StringAssert.Contains( "Team 1_Player_1", text );
                StringAssert.Contains( "ABANDONMENT_RULE_FEEDBACK-" + false, text );
            } );
        }

        [Test]
        public void ConfigurationSavedAndLoadedBack()
        {
            var config = MakeConfiguration( 2, 3 );
            config.SetGlobalPrimingMessage( "Welcome" );
            // The team added by raising NrTeams to 3 must come back with the global priming
            // message set before it.
            config.NrTeams = 3;
            config.LeavingIslandTime = IslandLeaveTime.ByVote;
            config.GetTeam( 1 ).Players[ 2 ].controlerType = ControlerType.AgentControler;
            var file = Path.GetTempFileName();

            config.Serialize( file );
            // The configuration is read back from the same temporary file it was written to.
            var loaded = GameConfiguration.FromXMLFile( file );

            Assert.AreEqual( 3, loaded.NrTeams );
            Assert.AreEqual( 3, loaded.NrPlayers );
            Assert.AreEqual( "Welcome", loaded.GetTeam( 2 ).PrimingMessage );
            Assert.AreEqual( IslandLeaveTime.ByVote, loaded.LeavingIslandTime );
            Assert.AreEqual( ControlerType.AgentControler, loaded.GetTeam( 1 ).Players[ 2 ].controlerType );
            Assert.AreEqual( 9f, loaded.GetGoldPerWoodRatioForFinishingPlace( 1 ) );
        }

        [Test]
        public void SelfSerializingMemberKeepsEveryFieldAndItsNeighbours()
        {
            var settings = new Settings { Limit = 5, a_rate = 0.1f + 0.2f, b_rate = 2.5f, Shape = new Square { Sides = 4 }, Level = 3 };
            var serializer = new XmlSerializer( typeof( Holder ) );
            var text = new StringWriter();
            var culture = Thread.CurrentThread.CurrentCulture;
            // Under de-DE the decimal separator is a comma; the German culture is set only while
            // writing and reading uses the usual one, so floats written in the culture's format
            // would not read back.
            Thread.CurrentThread.CurrentCulture = new CultureInfo( "de-DE" );
            try
            {
                serializer.Serialize( text, new Holder { Settings = settings, After = "after" } );
            }
            finally
            {
                // The thread's culture is restored even if Serialize throws, so other tests are
                // not run under de-DE.
                Thread.CurrentThread.CurrentCulture = culture;
            }

            var loaded = (Holder)serializer.Deserialize( new StringReader( text.ToString() ) );

            Assert.AreEqual( "after", loaded.After );
            Assert.AreEqual( 5, loaded.Settings.Limit );
            // 0.1f + 0.2f has no short decimal form, so this equality holds only if the float is
            // written in full.
            Assert.AreEqual( 0.1f + 0.2f, loaded.Settings.a_rate );
            Assert.AreEqual( 2.5f, loaded.Settings.b_rate );
            Assert.AreEqual( 3, loaded.Settings.Level, "a private field of the base class" );
            Assert.AreEqual( 4, ( (Square)loaded.Settings.Shape ).Sides );
        }
    }
}
