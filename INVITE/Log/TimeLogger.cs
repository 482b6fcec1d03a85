/*
 * Records a game session as text lines. Event handlers subscribed in EnableLogger, and state
 * snapshots, add "label-value" lines to one shared list and to one list per player. Event times
 * are given as seconds since EnableLogger ran. The minigame, move, vote, bonus-distribution,
 * player-selection and emote handlers each write a short block ended by a blank line, and day
 * changes, match end and rematch add snapshots of the island, teams and players. WriteToFile
 * splits the shared list into an event log and a positions log inside a dated folder. EnableLogger
 * must run first, and after MatchEnded every write is dropped until Rematch.
 */
using ION.Agents;
using ION.Meta;

using System;
using System.Collections.Generic;
using System.IO;

using INVITE.Configuration;

using System.Globalization;

namespace INVITE.Log
{
    /// <summary>
    /// Every line is a plain string built by concatenation, and numbers are turned into text with
    /// the current culture, so a float may come out as 90.25 on one machine and 90,25 on another.
    /// </summary>
    public class TimeLogger : ILogger
    {
        // LOGGING OPTIONS
        private const String LINEBREAK = "";
        /// <summary>
        /// Separates fields within a line. For example "Wood-" + 12 gives "Wood-12", and a
        /// timestamped event adds one more field, as in "EVENT_MOVE_STOPPED-A-3.5".
        /// </summary>
        private const String DIVIDER = "-";

        // CONSTANTS
        // Player stats
        private const String MINI_GAME_WOOD = "Wood" + DIVIDER;
        private const String MINI_GAME_GOLD = "Gold" + DIVIDER;
        /// <summary>
        /// The "TimeActions-" key carries the remaining day time in snapshots, the wood plus gold
        /// in OnGamePlayed, and the time per day in the config dump.
        /// </summary>
        private const String MINI_GAME_TIME = "TimeActions" + DIVIDER;
        private const String LOCATION_CURRENT = "CurrentLocation" + DIVIDER;
        private const String LOCATION_DESTINATION = "Destination" + DIVIDER;
        
        private const String NAME = "Name" + DIVIDER; 
        private const String PLAYER_ID = "ID" + DIVIDER; 
        private const String PLAYER_TYPE = "Type" + DIVIDER;

        private const String TEAM_NAME = "TeamName" + DIVIDER;

        private const String DAYS_TO_ERUPTION = "DaysToEruption" + DIVIDER;
        private const String RAFT_PROGRESS = "RaftProgress" + DIVIDER;

        //Game Configuration
        private const String TEAMS = "Teams" + DIVIDER;
        private const String PLAYERS_PER_TEAM = "PlayersPerTeam" + DIVIDER;

        // Events
        private const String MINI_GAME_STARTED = "EVENT_MINIGAME_STARTED";
        private const String MINI_GAME_PLAYED = "EVENT_MINIGAME_ENDED";
        private const String MOVE_STOPPED = "EVENT_MOVE_STOPPED";
        private const String MOVE_STARTED = "EVENT_MOVE_STARTED";

        private const String GAME_STARTED = "EVENT_GAME_STARTED";
        private const String GAME_ENDED = "EVENT_GAME_ENDED";
        private const String MATCH_STARTED = "EVENT_MATCH_STARTED";
        private const String MATCH_ENDED = "EVENT_MATCH_ENDED";

        private const String STATE_PLAYER = "STATE_PLAYER";
        private const String STATE_TEAM = "STATE_TEAM";
        private const String STATE_GAME = "STATE_GAME";

        private const String DAY_FORWARD = "EVENT_DAY_FORWARD";
        private const String DAY_BACK = "EVENT_DAY_BACK";

		/// <summary>
		/// WriteToFile sends any line containing REPORT to the positions file, so this prefix is
		/// what routes place reports there.
		/// </summary>
		private const String PHYSICAL_PLACE = "REPORT_PHYSICAL_PLACE";

        private const String VOTING_STARTED = "EVENT_VOTING_STARTED";
        private const String VOTING_STOPPED = "EVENT_VOTING_STOPPED";
        private const String VOTING_MOTIVE = "VotingMotive" + DIVIDER;
        private const String VOTING_CHOICE = "Vote" + DIVIDER;
        private const String VOTING_OPTION = "Option" + DIVIDER;

        private const String DISTRIBUTING_ASSETS_STARTED = "EVENT_DISTRIBUTINGASSETS_STARTED";
        private const String DISTRIBUTING_ASSETS_STOPPED = "EVENT_DISTRIBUTINGASSETS_STOPPED";
        private const String DISTRIBUTING_MOTIVE = "DistributionMotive" + DIVIDER;
        private const String DISTRIBUTING_ASSETNR = "AssetNumber" + DIVIDER;
        private const String DISTRIBUTING_METHOD = "DistributionMethod" + DIVIDER;

        private const String SELECTING_PLAYERS_STARTED = "EVENT_SELECTINGPLAYERS_STARTED";
        private const String SELECTING_PLAYERS_STOPPED = "EVENT_SELECTINGPLAYERS_STOPPED";
        private const String SELECTING_MOTIVE = "SelectionMotive" + DIVIDER;
        private const String SELECTING_METHOD = "SelectionMethod" + DIVIDER;
        private const String SELECTED = "Selected" + DIVIDER;

        private const String PLAYER_EMOTED = "EVENT_EMOTING";
        private const String EMOTION = "Emotion" + DIVIDER;

        // to track timestamps per player
        Dictionary<IPlayer, float> playertimestamps;
        /// <summary>
        /// Holds one list per player, created in EnableLogger. The per-player LogSave overloads
        /// read from it and need the entry to exist.
        /// </summary>
        Dictionary<IPlayer, List<String>> playerlogs;

        // the output order might get messy if one agent runs time ahead of other agents, since the agents are cooperative level executed, a better solution would be to have a global log functions that assigns tickcounts...
        List<String> loglines;
        /// <summary>
        /// Set once in EnableLogger and never reset, so timestamps after a Rematch keep counting
        /// from the first match.
        /// </summary>
        DateTime startTime;
        /// <summary>
        /// When true, WriteToFile appends to the existing files and clears the shared list after
        /// each write. When false, every write rewrites both files from the whole list.
        /// </summary>
        public bool loadedLog;
        /// <summary>
        /// Set by MatchEnded and cleared by Rematch. While it is true, every LogSave overload
        /// returns without recording anything.
        /// </summary>
        bool matchEnd = false;

		/// <summary>
		/// Switches WriteToFile to append mode. Call it before the first WriteToFile so that
		/// content already in the files is kept.
		/// </summary>
		public void LoadingLog(){

			loadedLog = true;
		}

        // aux variables
        int CURRENT_MATCH_NR = 1;
        /// <summary>
        /// Gates only the write in NewDay. MatchEnded writes to disk whatever this holds.
        /// </summary>
        public bool savingState = true;

        /// <summary>
        /// Starts with empty collections. No player has a list until EnableLogger adds one, so
        /// per-player logging before that fails.
        /// </summary>
        public TimeLogger()
        {

            playertimestamps = new Dictionary<IPlayer, float>();
            playerlogs = new Dictionary<IPlayer, List<string>>();
            loglines = new List<string>();
        }

        // METHODS
        public void ReadyQuit()
        {
            // Records the game end in the shared list and in each player's list but writes no
            // file, so a later WriteToFile is needed for these lines to reach disk. If MatchEnded
            // ran without a Rematch, nothing is recorded.
            LogSave(GAME_ENDED, GetTimeStamp());
            foreach (IPlayer p in Game.Instance.Players)
            {
                LogSave(p, GAME_ENDED, GetTimeStamp());
            }
        }

        /// <summary>
        /// Builds one line from the type, the place, the first three coordinates and the timestamp.
        /// For example type "Tree", place "North" and position {1, 2, 3} at 4.5 s give
        /// "REPORT_PHYSICAL_PLACE_Tree-North-1-2-3-4.5". position must hold at least three
        /// elements.
        /// </summary>
        public void logPlace(String type, String place, float[] position)
        {
            // get timestamp
            TimeSpan timeStamp = GetTimeStamp();
            LogSave(PHYSICAL_PLACE + "_" + type + DIVIDER + place + DIVIDER + position[0] + DIVIDER + position[1] + DIVIDER + position[2], timeStamp);
        }

        /// <summary>
        /// Builds the same line as logPlace but adds it to the given player's list, which must
        /// already exist.
        /// </summary>
        public void logPlaceToPlayer(String type, String place, IPlayer agentToWrite, float[] position)
        {
            // get timestamp
            TimeSpan timeStamp = GetTimeStamp();
            LogSave(agentToWrite, PHYSICAL_PLACE + "_" + type + DIVIDER + place + DIVIDER + position[0] + DIVIDER + position[1] + DIVIDER + position[2], timeStamp);
        }

        /// <summary>
        /// Writes an unstamped header to the shared list, then the name, wood, gold and time left,
        /// each on its own line.
        /// </summary>
        protected void logPlayerState(Player agent)
        {
            LogSave(STATE_PLAYER);
            LogSave(NAME + agent.Name);
            LogSave(MINI_GAME_WOOD + agent.WoodCollected.Value);
            LogSave(MINI_GAME_GOLD + agent.GoldCollected.Value);
            LogSave(MINI_GAME_TIME + agent.TimeLeftToday.Value);
        }

        /// <summary>
        /// This per-player variant merges the header and the name into one line,
        /// "STATE_PLAYER-name", and then writes the same three values.
        /// </summary>
        protected void logPlayerState(Player agent, IPlayer agentToWrite)
        {
            LogSave(agentToWrite, STATE_PLAYER + DIVIDER + agent.Name);
            LogSave(agentToWrite, MINI_GAME_WOOD + agent.WoodCollected.Value);
            LogSave(agentToWrite, MINI_GAME_GOLD + agent.GoldCollected.Value);
            LogSave(agentToWrite, MINI_GAME_TIME + agent.TimeLeftToday.Value);
        }

        /// <summary>
        /// Writes a team header, the team name and the raft progress, then each member's state.
        /// foreach casts every member to Player, so a member of any other type makes the loop
        /// throw.
        /// </summary>
        protected void logTeamState(ITeam team)
        {
            LogSave(STATE_TEAM);
            LogSave(TEAM_NAME + team.Name);
            // Raft progress is written as gathered over required. For example 40 of 100 gives
            // "RaftProgress-40/100".
            LogSave(RAFT_PROGRESS + team.BuildRaftTask.WoodGathered + "/" + team.BuildRaftTask.WoodForCompletion);
            foreach (Player player in team.Members)
            {
                logPlayerState(player);
            }
        }

        protected void logTeamState(ITeam team, IPlayer agentToWrite)
        {
            LogSave(agentToWrite, STATE_TEAM);
            LogSave(agentToWrite, TEAM_NAME + team.Name);
            LogSave(agentToWrite, RAFT_PROGRESS + team.BuildRaftTask.WoodGathered + "/" + team.BuildRaftTask.WoodForCompletion);
            foreach (Player player in team.Members)
            {
                logPlayerState(player, agentToWrite);
            }
        }

        /// <summary>
        /// Works like logTeamState(team) but leaves out the member whose Name equals exception.
        /// logMatchState(Player) uses this so that the agent is not logged twice.
        /// </summary>
        protected void logTeamState(ITeam team, String exception)
        {
            LogSave(STATE_TEAM);
            LogSave(TEAM_NAME + team.Name);
            LogSave(RAFT_PROGRESS + team.BuildRaftTask.WoodGathered + "/" + team.BuildRaftTask.WoodForCompletion);
            foreach (Player player in team.Members)
            {
                // Members are matched by their name string, so every member sharing that name is
                // skipped.
                if (!player.Name.Equals(exception))
                {
                    logPlayerState(player);
                }
            }
        }

        protected void logTeamState(ITeam team, String exception, IPlayer agentToWrite)
        {
            LogSave(agentToWrite, STATE_TEAM);
            LogSave(agentToWrite, TEAM_NAME + team.Name);
            LogSave(agentToWrite, RAFT_PROGRESS + team.BuildRaftTask.WoodGathered + "/" + team.BuildRaftTask.WoodForCompletion);
            foreach (Player player in team.Members)
            {
                if (!player.Name.Equals(exception))
                {
                    logPlayerState(player, agentToWrite);
                }
            }
        }

        /// <summary>
        /// Takes a full snapshot: a header, the days left to eruption, then every team with its
        /// members, all in the shared list.
        /// </summary>
        protected void logMatchState()
        {
            LogSave(STATE_GAME);
            LogSave(DAYS_TO_ERUPTION + Island.Instance.DaysLeftToEruption.Value);

            foreach (Team t in Game.Instance.Teams)
            {
                logTeamState(t);
            }
        }

        /// <summary>
        /// Writes the same full snapshot into one player's list.
        /// </summary>
        protected void logMatchState(IPlayer agentToWrite)
        {
            LogSave(agentToWrite, STATE_GAME);
            LogSave(agentToWrite, DAYS_TO_ERUPTION + Island.Instance.DaysLeftToEruption.Value);

            foreach (Team t in Game.Instance.Teams)
            {
                logTeamState(t, agentToWrite);
            }
        }

        /// <summary>
        /// Takes a snapshot from one agent's point of view: the agent's own state first, then its
        /// team without it, then every other team.
        /// </summary>
        protected void logMatchState(Player agent)
        {
            LogSave(STATE_GAME + DIVIDER + agent.Name);
            LogSave(DAYS_TO_ERUPTION + Island.Instance.DaysLeftToEruption.Value);

            logPlayerState(agent);
            logTeamState(agent.Team, agent.Name);

            foreach (Team t in Game.Instance.Teams)
            {
                // Skips the agent's team, which was already logged above, so each team appears
                // once.
                if (t != agent.Team)
                    logTeamState(t);
            }
        }

        protected void logMatchState(Player agent, IPlayer agentToWrite)
        {
            // agent param is so all matchstate outputs are from the agents perspective, but we need it to write it to the agentToWrite's file
            LogSave(agentToWrite, STATE_GAME + DIVIDER + agent.Name);
            LogSave(agentToWrite, DAYS_TO_ERUPTION + Island.Instance.DaysLeftToEruption.Value);

            // The agent's own block comes first, so a reader of agentToWrite's list finds that
            // agent's values before anyone else's.
            logPlayerState(agent, agentToWrite);
            logTeamState(agent.Team, agent.Name, agentToWrite);

            foreach (Team t in Game.Instance.Teams)
            {
                if (t != agent.Team)
                    logTeamState(t, agentToWrite);
            }
        }

        /// <summary>
        /// The order of steps matters here. The end line and the snapshots are recorded and written
        /// to disk before matchEnd is set, because once it is set every LogSave call is ignored.
        /// </summary>
        public void MatchEnded()
        {
            // The shared end line carries the match number, for example
            // "EVENT_MATCH_ENDED-2-600.5" for the second match. The per-player line below has no
            // number.
            LogSave(MATCH_ENDED + DIVIDER + CURRENT_MATCH_NR, GetTimeStamp());
            logMatchState();
            LogSave(LINEBREAK);

            foreach (IPlayer p in Game.Instance.Players)
            {
                LogSave(p, MATCH_ENDED, GetTimeStamp());
                // p has the static type IPlayer, so this call resolves to logMatchState(IPlayer)
                // and writes the full snapshot into p's list, not an agent-centred view.
                logMatchState(p);
                LogSave(p, LINEBREAK);
            }
            // Flushes only the shared list. This is the last write before logging freezes.
            WriteToFile();
            matchEnd = true;
        }



        /// <summary>
        /// Clears matchEnd first so the lines that follow are recorded, then numbers the new match.
        /// The first match is 1, so the first rematch logs 2.
        /// </summary>
        public void Rematch()
        {
            matchEnd = false;
            CURRENT_MATCH_NR++;
            // The shared list gets only the start line. The snapshot goes only to the per-player
            // lists.
            LogSave(MATCH_STARTED + DIVIDER + CURRENT_MATCH_NR, GetTimeStamp());
            LogSave(LINEBREAK);

            foreach (IPlayer p in Game.Instance.Players)
            {
                LogSave(p, MATCH_STARTED + DIVIDER + CURRENT_MATCH_NR, GetTimeStamp());
                logMatchState(p);
                LogSave(p, LINEBREAK);
            }
        }

        
		/// <summary>
		/// Records which player started the minigame and when.
		/// </summary>
		protected void OnGameStartPlaying(IStartedEvent <IMultipleStepEffector<MiniGame>> evt)
        {
            Player p = evt.Effector.Agent as Player;

            // get timestamp
            TimeSpan timeStamp = GetTimeStamp();

            LogSave(MINI_GAME_STARTED + DIVIDER + p.Name, timeStamp);
            LogSave(LINEBREAK);
        }

		/// <summary>
		/// Logs the wood and gold from the player's last minigame round, read from MiniGamePlayer
		/// once it has stopped.
		/// </summary>
		protected void OnGamePlayed(IStoppedEvent<IMultipleStepEffector<MiniGame>> evt)
        {
            IPlayer p = evt.Effector.Agent as IPlayer;
            // get timestamp
            TimeSpan timeStamp = GetTimeStamp();

            LogSave(MINI_GAME_PLAYED + DIVIDER + p.Name, timeStamp);
            LogSave(MINI_GAME_WOOD + p.MiniGamePlayer.GetLastPlayedWood());
            LogSave(MINI_GAME_GOLD + p.MiniGamePlayer.GetLastPlayedGold());
            // The time value is derived as wood plus gold. For example 3 wood and 2 gold give
            // "TimeActions-5".
            LogSave(MINI_GAME_TIME + (p.MiniGamePlayer.GetLastPlayedWood() + p.MiniGamePlayer.GetLastPlayedGold()));
            LogSave(LINEBREAK);
        }

		/// <summary>
		/// Reads the player's locale and the target site of the executing move at the moment
		/// Started fires.
		/// </summary>
		protected void OnMoveStarted(IStartedEvent<IMultipleStepEffector<MoveTo>> evt)
        {
            IPlayer p = evt.Effector.Agent as IPlayer;

            // get timestamp
            TimeSpan timeStamp = GetTimeStamp();
            LogSave(MOVE_STARTED + DIVIDER + p.Name, timeStamp);
            LogSave(LOCATION_CURRENT + p.Locale.Value.Name);
            LogSave(LOCATION_DESTINATION + p.Mover.ExecutingAction.TargetSite.Name);
            LogSave(LINEBREAK);
        }

		/// <summary>
		/// Logs the locale as read at the moment Stopped fires.
		/// </summary>
		protected void OnMoveStopped(IStoppedEvent<IMultipleStepEffector<MoveTo>> evt)
        {
            IPlayer p = evt.Effector.Agent as IPlayer;

            // get timestamp
            TimeSpan timeStamp = GetTimeStamp();
            LogSave(MOVE_STOPPED + DIVIDER + p.Name, timeStamp);
            LogSave(LOCATION_CURRENT + p.Locale.Value.Name);
            LogSave(LINEBREAK);
        }

		/// <summary>
		/// Logs the selection motive taken from the action being executed.
		/// </summary>
		protected void OnSelectingPlayersStarted(IStartedEvent<IMultipleStepEffector<ChoosePlayers>> evt)
        {
            IPlayer p = evt.Effector.Agent as IPlayer;
            // get timestamp
            TimeSpan timeStamp = GetTimeStamp();
            LogSave(SELECTING_PLAYERS_STARTED + DIVIDER + p.Name, timeStamp);
            LogSave(SELECTING_MOTIVE + p.PlayerChooser.ExecutingAction.Motive);
            LogSave(LINEBREAK);
        }

		protected void OnSelectingPlayersStopped(IStoppedEvent<IMultipleStepEffector<ChoosePlayers>> evt)
        {
            IPlayer p = evt.Effector.Agent as IPlayer;
            // get timestamp
            TimeSpan timeStamp = GetTimeStamp();
            LogSave(SELECTING_PLAYERS_STOPPED + DIVIDER + p.Name, timeStamp);
            // The method is logged as "Manual" unless automaticChoice holds a non-empty string, in
            // which case that string is logged instead.
            string method = "Manual";
            if (!p.PlayerChooser.automaticChoice.Equals(""))
            {
                method = p.PlayerChooser.automaticChoice;
            }
            LogSave(SELECTING_METHOD + method);

            // One line per chosen player; an empty list logs only the method.
            for (int i = 0; i < p.PlayerChooser.latestchosenplayers.Count; i++)
            {
                LogSave(SELECTED + p.PlayerChooser.latestchosenplayers[i]);
            }
            
            LogSave(LINEBREAK);
        }

		/// <summary>
		/// Logs the motive and the bonus of the distribution action being executed.
		/// </summary>
		protected void OnDistributingAssetsStarted(IStartedEvent<IMultipleStepEffector<DistributeBonus>> evt)
        {
            IPlayer p = evt.Effector.Agent as IPlayer;
            // get timestamp
            TimeSpan timeStamp = GetTimeStamp();
            LogSave(DISTRIBUTING_ASSETS_STARTED + DIVIDER + p.Name, timeStamp);
            LogSave(DISTRIBUTING_MOTIVE + p.BonusDistributer.ExecutingAction.Motive);
            LogSave(DISTRIBUTING_ASSETNR + p.BonusDistributer.ExecutingAction.Bonus);
            LogSave(LINEBREAK);

        }

		protected void OnDistributingAssetsStopped(IStoppedEvent<IMultipleStepEffector<DistributeBonus>> evt)
        {
            IPlayer p = evt.Effector.Agent as IPlayer;

            // get timestamp
            TimeSpan timeStamp = GetTimeStamp();
            LogSave(DISTRIBUTING_ASSETS_STOPPED + DIVIDER + p.Name, timeStamp);

            String method = "Manual";
            // As with selection, an empty distribfunc means the distribution is logged as manual.
            if (!p.BonusDistributer.distribfunc.Equals(""))
            {
                method = p.BonusDistributer.distribfunc;
            }
            LogSave(DISTRIBUTING_METHOD + method);
            // Writes one line per entry of the resulting distribution, with key and amount joined
            // by a dash. For example key "A" with 0.5 gives "A-0.5". An empty distribution logs
            // only the method.
            foreach (KeyValuePair<string, float> entry in p.BonusDistributer.bonusdistribution)
            {
                LogSave(entry.Key + "-" + entry.Value);
            }

            LogSave(LINEBREAK);
        }

		/// <summary>
		/// Logs the motive and one Option line for each choice the executing vote offers. With no
		/// options, only the motive is logged.
		/// </summary>
		protected void OnVotingStarted(IStartedEvent<IMultipleStepEffector<Vote>> evt)
        {
            IPlayer p = evt.Effector.Agent as IPlayer;

            // get timestamp
            TimeSpan timeStamp = GetTimeStamp();
            LogSave(VOTING_STARTED + DIVIDER + p.Name, timeStamp);
            LogSave(VOTING_MOTIVE + p.Voter.ExecutingAction.Motive);
            foreach (String s in p.Voter.ExecutingAction.Options)
            {
                LogSave(VOTING_OPTION + s);
            }
            LogSave(LINEBREAK);
        }

		protected void OnVotingStopped(IStoppedEvent<IMultipleStepEffector<Vote>> evt)
        {
            IPlayer p = evt.Effector.Agent as IPlayer;

            // get timestamp
            TimeSpan timeStamp = GetTimeStamp();
            LogSave(VOTING_STOPPED + DIVIDER + p.Name, timeStamp);
            // Logs the player's latest choice, read from Voter when voting stops.
            LogSave(VOTING_CHOICE + p.Voter.latestchoice);
            LogSave(LINEBREAK);
        }

        /// <summary>
        /// Runs on every change of IsEmoting but logs only when the value turns true.
        /// </summary>
        protected void OnPlayerEmoted(IValueChangedEvent<Boolean> evt)
        {
            IPlayer p = evt.Property.Owner as IPlayer;
            // get timestamp
            TimeSpan timeStamp = GetTimeStamp();
            if (evt.Property.Value)
            {
                // Unlike the other events, the time here is rendered through TimeSpan's default
                // text form rather than as seconds. For example 90.25 s gives
                // "EVENT_EMOTING-00:01:30.2500000". The line holds no player name.
                LogSave(PLAYER_EMOTED + DIVIDER + timeStamp);
                LogSave(EMOTION + p.Emoter.latestEmotion);
                LogSave(LINEBREAK);
            }
           
        }


        // adds a line to the game log, with a timestamp relative to the match's start
        protected void LogSave(String label, TimeSpan diff)
        {
            // Dropping lines here is what freezes the log between MatchEnded and Rematch.
            if (matchEnd)
            {
                return;
            }

            // Times are seconds since startTime as a float. Example: 90.25 s after EnableLogger
            // gives "label-90.25".
            float seconds = (float)diff.TotalSeconds;
            loglines.Add(label + DIVIDER + seconds);

        }

        /// <summary>
        /// Adds an unstamped shared line. Passing LINEBREAK makes an empty line in the file.
        /// </summary>
        protected void LogSave(String label)
        {
            if (matchEnd)
            {
                return;
            }

            loglines.Add(label);
        }

        // LOG with no timestamp
        protected void LogSave(IPlayer agent, String label)
        {
            // Requires that EnableLogger created agent's list. For an unknown player, TryGetValue
            // leaves lines null and the Add below throws a NullReferenceException.
            if (matchEnd)
            {
                return;
            }

            List<String> lines;
            playerlogs.TryGetValue(agent, out lines);
            lines.Add(label);
            // Stores the same list reference again. The Add above already changed the stored list
            // in place.
            playerlogs[agent] = lines;
        }

        /// <summary>
        /// Writes a per-player stamped line in the same "label-seconds" form as the shared one. It
        /// has the same precondition on the player's list.
        /// </summary>
        protected void LogSave(IPlayer agent, String label, TimeSpan diff)
        {
            if (matchEnd)
            {
                return;
            }
            List<String> lines;
            playerlogs.TryGetValue(agent, out lines);
            float seconds = (float)diff.TotalSeconds;
            lines.Add(label + DIVIDER + seconds);
            playerlogs[agent] = lines;
        }

        // Get the time elapsed since the start
        protected TimeSpan GetTimeStamp()
        {
            // Uses local time, so a clock change during a session shifts every later stamp by that
            // amount. Before EnableLogger runs, startTime holds DateTime's default value and
            // stamps would be huge.
            return DateTime.Now - startTime;
        }

        // Listeners of State changes
        protected void NewDay(IValueChangedEvent<uint> evt)
        {
            // check for direction
            if (evt.Property.Value < evt.OldValue)
            {
                // DaysLeftToEruption falling, for example from 5 to 4, counts as a day passing and
                // logs "EVENT_DAY_FORWARD-4-<seconds>". An equal or rising value is logged as a
                // day back.
                LogSave(DAY_FORWARD + DIVIDER + evt.Property.Value, GetTimeStamp());
                logMatchState();
            }
            else
            {
                LogSave(DAY_BACK + DIVIDER + evt.Property.Value, GetTimeStamp());
                logMatchState();
            }
            LogSave(LINEBREAK);           
            // Flushes every day change to disk unless savingState is off or the match has ended.
            if(savingState && !matchEnd)
                WriteToFile();
        }



        /// <summary>
        /// Must run once, after Game.Instance.Players is filled. It creates the per-player entries,
        /// subscribes every handler, then sets the start time and records the game settings.
        /// </summary>
        public void EnableLogger()
        {
            // add all the listeners for log-wirthing

            // we need to attach all the listeners for which the logger takes action

            foreach (IPlayer p in Game.Instance.Players)
            {

                // also stores the timestamps with player names as the key place
                // Each player is added with Dictionary.Add, so calling EnableLogger twice for the
                // same players throws on the duplicate key. The same holds for playerlogs below.
                playertimestamps.Add(p, 0.0f); // *should* add match relative time stamps in float


                List<String> pl = new List<String>();
                // Each player's list opens with a line of the form "EVENT_MATCH_STARTED-<game
                // id>-<player id>-<name>-<type>".
                pl.Add(MATCH_STARTED + DIVIDER + GameConfiguration.GAME_ID + DIVIDER + p.playerID + DIVIDER + p.Name + DIVIDER + p.playerType);
                playerlogs.Add(p, pl);

                // Playing the minigame
                p.MiniGamePlayer.Started += this.OnGameStartPlaying;
                p.MiniGamePlayer.Stopped += this.OnGamePlayed;

                // moving action
                p.Mover.Started += this.OnMoveStarted;
                p.Mover.Stopped += this.OnMoveStopped;

                // voting action
                p.Voter.Started += this.OnVotingStarted;
                p.Voter.Stopped += this.OnVotingStopped;

                // distributing bonus action
                p.BonusDistributer.Started += this.OnDistributingAssetsStarted;
                p.BonusDistributer.Stopped += this.OnDistributingAssetsStopped;

                // choosing players action
                p.PlayerChooser.Started += this.OnSelectingPlayersStarted;
                p.PlayerChooser.Stopped += this.OnSelectingPlayersStopped;

                // emoting action
                p.IsEmoting.ValueChanged += OnPlayerEmoted;

            }

            // Subscribes NewDay to day changes, which add snapshots and trigger periodic writes.
            Island.Instance.DaysLeftToEruption.ValueChanged += this.NewDay;

            // startTime is set after the handlers are subscribed and marks the moment logging
            // began. The lines below carry no timestamp.
            startTime = DateTime.Now;
            LogSave(GAME_STARTED + DIVIDER + GameConfiguration.GAME_ID);
            LogSave(TEAMS + Game.Instance.GameConfiguration.NrTeams);
            LogSave(PLAYERS_PER_TEAM + Game.Instance.GameConfiguration.NrPlayers);

            //For each new log we save all settings
            WriteGameConfig();
        }

        /// <summary>
        /// Dumps the game settings into the shared list as unstamped "NAME-value" lines, ending
        /// with a blank line. It only records them; WriteToFile puts them on disk.
        /// </summary>
        protected void WriteGameConfig()
        {
            GameConfiguration gameConfig = Game.Instance.GameConfiguration;

			// This should either be for all agents, or for each player, we will worry about this later.
			string primingvalue = "is_priming_global_or_by_player_or_what?";
			LogSave("Priming" + DIVIDER + primingvalue);
			LogSave("PrimingTime" + DIVIDER + gameConfig.PrimingMessageTime);
			LogSave("PrimingType" + DIVIDER + gameConfig.PrimingTag);

            LogSave("NR_TEAMS" + DIVIDER + gameConfig.NrTeams);
            LogSave("NR_PLAYERS_PER_TEAM" + DIVIDER + gameConfig.NrPlayers);
            // Teams are read by index from 0 to NrTeams - 1, so GetTeam must accept each of those
            // indices.
            for (int i = 0; i < gameConfig.NrTeams; ++i)
            {
                TeamConfiguration teamConfig = gameConfig.GetTeam(i);
                LogSave("TEAM" + DIVIDER + teamConfig.Name);

                foreach (PlayerConfiguration p in teamConfig.Players)
                {
                    // Each player line joins the id, name, DLL name and avatar fields with dashes
                    // and key prefixes such as ID_ and Name_.
                    LogSave("PLAYER" + DIVIDER +
                        "ID_" + p.ID + "-Name_" + p.Name + "-Type_" + p.DllName +
                        "-TagnameColor_" + p.Avatar.TagnameColor + "--HairColor_" + p.Avatar.HairColor + "-HairType_" + p.Avatar.HairStyle +
                        "-SkinColor_" + p.Avatar.SkinColor + "-UniformColor_" + p.Avatar.UniformColor);
                }
            }
            LogSave("MINIGAME" + DIVIDER + gameConfig.MiniGame);
            LogSave(MINI_GAME_TIME + gameConfig.PlayerTimePerDay);
            LogSave("WOOD_PER_ACTION" + DIVIDER + gameConfig.WoodPerTimeUnit);
            LogSave("INITIAL_TEAM_GOLD" + DIVIDER + gameConfig.InitTeamGold);
            LogSave("GOLD_PER_ACTION" + DIVIDER + gameConfig.GoldPerTimeUnit);
            LogSave("DAYS_TO_ERUPTION" + DIVIDER + gameConfig.NumberDaysUntilEruption);
            LogSave("TOTAL_RAFT_WOOD" + DIVIDER + gameConfig.WoodRequiredForRaftCompletion);
			LogSave("TIME_TO_LEAVE_ISLAND" + DIVIDER + gameConfig.LeavingIslandTime);

            LogSave("INITIAL_WOOD_RAFT" + DIVIDER + gameConfig.InitWoodRaft);
            LogSave("MAX_WOOD_RAFT" + DIVIDER + gameConfig.MaxWoodRaft);

            String bonusstring = "RAFT_BONUSES";

            // Joins all bonuses onto one line. For example {1, 2, 3} gives "RAFT_BONUSES-1-2-3",
            // and an empty list leaves just "RAFT_BONUSES".
            foreach (float f in gameConfig.GoldPerWood)
                bonusstring = bonusstring + DIVIDER + f;
            LogSave(bonusstring);
            LogSave("BONUS_DISTRIBUTION_RULE" + DIVIDER + gameConfig.DistributionRule);
            LogSave("BONUS_DISTRIBUTION_FUNCTION" + DIVIDER + gameConfig.DistributionFunction);
            LogSave("TYPE_OF_DISTRIBUTION" + DIVIDER + gameConfig.TypeOfPrize);
			LogSave ("LEAVING_ISLAND_TIME" + DIVIDER + gameConfig.LeavingIslandTime);
			LogSave("ABANDONMENT_RULE" + DIVIDER + gameConfig.AbandonmentRule);
            LogSave("N_WOOD_FIT_PLAYER" + DIVIDER + gameConfig.UnitsOfWoodFitPlayer);

            // The rematch count is read from Game.Instance, not from the configuration object.
            LogSave("NR_REMATCHES" + DIVIDER + Game.Instance.NumberOfMatch);
            LogSave("DAYS_LEFT_TO_ERUPTION_FEEDBACK" + DIVIDER + gameConfig.DaysLeftToEruptionFeedback);
            LogSave("DISTRIBUTION_RULE_FEEDBACK" + DIVIDER + gameConfig.DistributionMethodFeedback);
            LogSave("ABANDONMENT_RULE_FEEDBACK" + DIVIDER + gameConfig.AbandomnentPlayerRuleFeedback);
            LogSave("WINNING_BONUS_FEEDBACK" + DIVIDER + gameConfig.WinningBonusFeedback);
            LogSave("PERSONAL_GOLD_FEEDBACK" + DIVIDER + gameConfig.PersonalGoldFeedback);
            LogSave("PERSONAL_RAFT_FEEDBACK" + DIVIDER + gameConfig.TeamRaftCompletionFeedback);
            LogSave("VAGUE_RAFT_FEEDBACK" + DIVIDER + gameConfig.TeamRaftVagueFeedback);
            LogSave("TEAM_WOOD_FEEDBACK" + DIVIDER + gameConfig.TeamWoodFeedback);
            LogSave("TEAM_GOLD_FEEDBACK" + DIVIDER + gameConfig.TeamGoldFeedback);
            LogSave("OTHER_TEAMS_WOOD_FEEDBACK" + DIVIDER + gameConfig.OtherTeamsWoodFeedback);
            LogSave("OTHER_TEAMS_GOLD_FEEDBACK" + DIVIDER + gameConfig.OtherTeamsGoldFeedback);
            LogSave("OTHER_TEAMS_RAFT_FEEDBACK" + DIVIDER + gameConfig.OtherTeamsRaftFeedback);
            LogSave("OTHER_TEAMS_VAGUE_RAFT_FEEDBACK" + DIVIDER + gameConfig.OtherTeamsRaftVagueFeedback);
            LogSave("PERSONAL_RAFT_VISUAL_FEEDBACK" + DIVIDER + gameConfig.MyTeamRaftVisualFeedback);
            LogSave("OTHER_TEAMS_RAFT_VISUAL_FEEDBACK" + DIVIDER + gameConfig.OtherTeamsRaftVisualFeedback);
            LogSave("VULCANO_VISUAL_FEEDBACK" + DIVIDER + gameConfig.VulcanoVisualFeedback);
            LogSave("PRIVATE_RESOURCE_NAME" + DIVIDER + gameConfig.PrivateResourceName);
            LogSave("TEAM_RESOURCE_NAME" + DIVIDER + gameConfig.TeamResourceName);
            LogSave("TAGNAMES_ACTIVE" + DIVIDER + gameConfig.Tagnames);
            LogSave(LINEBREAK);
        }

        /// <summary>
        /// Writes the settings into the given player's list, which must exist. It leaves out the
        /// team and player counts and uses some different keys, such as BONUS_DISTRIBUTION and
        /// DISTRIBUTION_METHOD_FEEDBACK, so a parser must accept both forms.
        /// </summary>
        protected void WriteGameConfig(IPlayer playertowrite)
        {
            GameConfiguration gameConfig = Game.Instance.GameConfiguration;

			// This should either be for all agents, or for each player, we will worry about this later.
			string primingvalue = "is_priming_global_or_by_player_or_what?";
			LogSave(playertowrite, "Priming" + DIVIDER + primingvalue);
			LogSave(playertowrite, "PrimingTime" + DIVIDER + gameConfig.PrimingMessageTime);
			LogSave(playertowrite, "PrimingType" + DIVIDER + gameConfig.PrimingTag);
            for (int i = 0; i < gameConfig.NrTeams; ++i)
            {
                TeamConfiguration teamConfig = gameConfig.GetTeam(i);
                LogSave(playertowrite, "TEAM" + DIVIDER + teamConfig.Name);

                foreach (PlayerConfiguration p in teamConfig.Players)
                {
                    LogSave(playertowrite, "PLAYER" + DIVIDER +
                        "ID_" + p.ID + "-Name_" + p.Name + "-Type_" + p.DllName +
                        "-TagnameColor_" + p.Avatar.TagnameColor + "--HairColor_" + p.Avatar.HairColor + "-HairType_" + p.Avatar.HairStyle +
                        "-SkinColor_" + p.Avatar.SkinColor + "-UniformColor_" + p.Avatar.UniformColor);
                }
            }
            LogSave(playertowrite, "MINIGAME" + DIVIDER + gameConfig.MiniGame);
            LogSave(playertowrite, MINI_GAME_TIME + gameConfig.PlayerTimePerDay);
            LogSave(playertowrite, "WOOD_PER_ACTION" + DIVIDER + gameConfig.WoodPerTimeUnit);
            LogSave(playertowrite, "INITIAL_TEAM_GOLD" + DIVIDER + gameConfig.InitTeamGold);
            LogSave(playertowrite, "GOLD_PER_ACTION" + DIVIDER + gameConfig.GoldPerTimeUnit);
            LogSave(playertowrite, "DAYS_TO_ERUPTION" + DIVIDER + gameConfig.NumberDaysUntilEruption);
            LogSave(playertowrite, "TIME_TO_LEAVE_ISLAND" + DIVIDER + gameConfig.LeavingIslandTime);
            LogSave(playertowrite, "TOTAL_RAFT_WOOD" + DIVIDER + gameConfig.WoodRequiredForRaftCompletion);
            // This flag appears only in the per-player dump, not in the shared one.
            LogSave(playertowrite, "HAS_MAX_WOOD_RAFT_DEFINED" + DIVIDER + gameConfig.HasMaxWoodRaftDefined);
			LogSave(playertowrite, "INITIAL_WOOD_RAFT" + DIVIDER + gameConfig.InitWoodRaft);
			LogSave(playertowrite, "MAX_WOOD_RAFT" + DIVIDER + gameConfig.MaxWoodRaft);

            String bonusstring = "RAFT_BONUSES";
            foreach (float f in gameConfig.GoldPerWood)
                bonusstring = bonusstring + DIVIDER + f;
            LogSave(playertowrite, bonusstring);
            LogSave(playertowrite, "BONUS_DISTRIBUTION" + DIVIDER + gameConfig.DistributionRule);
			LogSave(playertowrite, "TYPE_OF_DISTRIBUTION" + DIVIDER + gameConfig.TypeOfPrize);
            LogSave(playertowrite, "DAYS_LEFT_TO_ERUPTION_FEEDBACK" + DIVIDER + gameConfig.DaysLeftToEruptionFeedback);
            LogSave(playertowrite, "DISTRIBUTION_METHOD_FEEDBACK" + DIVIDER + gameConfig.DistributionMethodFeedback);
            LogSave(playertowrite, "WINNING_BONUS_FEEDBACK" + DIVIDER + gameConfig.WinningBonusFeedback);
			LogSave(playertowrite, "PERSONAL_GOLD_FEEDBACK" + DIVIDER + gameConfig.PersonalGoldFeedback);
            LogSave(playertowrite, "PERSONAL_RAFT_FEEDBACK" + DIVIDER + gameConfig.TeamRaftCompletionFeedback);
            LogSave(playertowrite, "VAGUE_RAFT_FEEDBACK" + DIVIDER + gameConfig.TeamRaftVagueFeedback);
            LogSave(playertowrite, "TEAM_WOOD_FEEDBACK" + DIVIDER + gameConfig.TeamWoodFeedback);
            LogSave(playertowrite, "TEAM_GOLD_FEEDBACK" + DIVIDER + gameConfig.TeamGoldFeedback);
            LogSave(playertowrite, "OTHER_TEAMS_WOOD_FEEDBACK" + DIVIDER + gameConfig.OtherTeamsWoodFeedback);
            LogSave(playertowrite, "OTHER_TEAMS_GOLD_FEEDBACK" + DIVIDER + gameConfig.OtherTeamsGoldFeedback);
            LogSave(playertowrite, "OTHER_TEAMS_RAFT_FEEDBACK" + DIVIDER + gameConfig.OtherTeamsRaftFeedback);
            LogSave(playertowrite, "OTHER_TEAMS_VAGUE_RAFT_FEEDBACK" + DIVIDER + gameConfig.OtherTeamsRaftVagueFeedback);
            LogSave(playertowrite, "PERSONAL_RAFT_VISUAL_FEEDBACK" + DIVIDER + gameConfig.MyTeamRaftVisualFeedback);
            LogSave(playertowrite, "OTHER_RTEAMS_RAFT_VISUAL_FEEDBACK" + DIVIDER + gameConfig.OtherTeamsRaftVisualFeedback);
            LogSave(playertowrite, "VULCANO_VISUAL_FEEDBACK" + DIVIDER + gameConfig.VulcanoVisualFeedback);
            LogSave(playertowrite, "PRIVATE_RESOURCE_NAME" + DIVIDER + gameConfig.PrivateResourceName);
            LogSave(playertowrite, "TEAM_RESOURCE_NAME" + DIVIDER + gameConfig.TeamResourceName);
            LogSave(playertowrite, "TAGNAMES_ACTIVE" + DIVIDER + gameConfig.Tagnames);
            LogSave(playertowrite, LINEBREAK);
        }

        /// <summary>
        /// Writes only the shared list. Each call opens both files, writes every pending line and
        /// closes them again.
        /// </summary>
        public void WriteToFile()
        {
            // The folder name uses the date at the moment of writing, so a session that crosses
            // midnight continues in a new folder.
            DateTime myDateTime = DateTime.Now;
            // The current culture formats the date, while the pattern fixes the order of year,
            // month and day.
            CultureInfo ci = CultureInfo.CurrentCulture;
            //create a new folder so we can keep all logs together

            String directory = "Logs/Logs for Game " + GameConfiguration.GAME_ID + "_" + myDateTime.ToString("yyyy-MM-dd", ci);

            // The path is relative to the process's current directory, and CreateDirectory also
            // creates the parent Logs folder when it is missing.
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
            // Both file names depend only on the game id and the folder, so every write for the
            // same game and day targets the same two files.
            string path = directory + "/MATCHLOG_" + GameConfiguration.GAME_ID + "_Config&EventLog.txt";
            string positionsPath = directory + "/MATCHLOG_" + GameConfiguration.GAME_ID + "_PositionsLog.txt";

            //appending to existing file when a log was loaded
            StreamWriter sw = new StreamWriter(path, loadedLog);
            // The second argument selects append mode. With loadedLog false, each call replaces
            // both files with the whole list, which still holds every line since EnableLogger.
            StreamWriter positionsWriter = new StreamWriter(positionsPath, loadedLog);

            //write the physical places log to another file
            foreach (String l in loglines)
            {
                // Lines are routed by substring. Any line containing REPORT, including a config
                // value or a name that contains it, goes to the positions file.
                if (l.Contains("REPORT")) //if this log is a REPORT, then save to a different file (the physical places one), otherwise to the event log one
                    positionsWriter.WriteLine(l);
                else
                    sw.WriteLine(l);
            }

            //Close the file
            sw.Close();
            // Both writers are closed only after the loop, so the files are complete before the
            // shared list may be cleared.
            positionsWriter.Close();
            // Appended lines are not written again by the next append.
            if (loadedLog)
                loglines.Clear();

        }
    }
}
