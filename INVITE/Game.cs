/*
 * Runs an island match as a process-wide singleton. Initialize copies the configuration into
 * fields, builds teams and players (agent players are loaded from DLLs by reflection), creates one
 * camp site per team, and subscribes to day, team and player property changes. Play moves through
 * two barriers: when every player's day is done the island ends the day, and when every player is
 * ready again, teams whose wood reaches the target are ranked and a new day starts. Rafts finished
 * on the same countdown value share a rank, which indexes the gold-per-wood list used for bonuses
 * and scores. The match ends at countdown zero or when every team has left, and the rematch
 * methods reset the shared state.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Reflection;

using ION.Agents;
using ION.Meta;
using INVITE.Configuration;
using INVITE.Log;

namespace INVITE {
	/// <summary>
	/// Derives from MarshalByRefObject, so remote callers in another application domain use this
	/// object by reference.
	/// </summary>
	public sealed class Game : MarshalByRefObject, IGame {
		private GameConfiguration gameConfiguration;
		/// <summary>
		/// Wraps whatever logger Initialize receives, so Logger can be used even when none was
		/// given.
		/// </summary>
		private ConcealedLogger m_logger = null;
		/// <summary>
		/// Static, so it is shared by all instances; only CreateResourceSite takes it.
		/// </summary>
		private static readonly object _locker = new object();
		private static Game instance = new Game();
		/// <summary>
		/// Static, so a second Initialize throws even on a different Game object set through
		/// Instance.
		/// </summary>
		private static bool initialized = false;
		/// <summary>
		/// Starts true, so both day barriers do nothing until Initialize or a rematch clears it.
		/// </summary>
		private bool hasGameEnded = true;
				
		/// <summary>
		/// Indexed by raft completion rank: entry 0 pays the first group of teams to finish. It
		/// needs an entry for every completion day that occurs, or the index throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		private List<float> goldPerWoodUnit;
		private uint playerTimePerDay;
		private RaftRewardDistributionRule raftRewardDistributionRule;
		private PlayerAbandonRule playerAbandonmentRule;
		private Func<IPlayer, int, uint> raftStandardDistributionFunction;
		private uint goldPerTimeUnit;
		private uint woodPerTimeUnit;
		private uint nWoodFitPlayer;
		private uint numberOfMatch;
		private uint woodRequiredForRaftCompletion;
		private uint maxWoodCollectable;
		private uint maximumPlayableDays;
		/// <summary>
		/// One inner list per completion day, in order; teams finishing on the same countdown value
		/// share an inner list and so a rank.
		/// </summary>
		private LinkedList<LinkedList<ITeam>> teamsRank;
		/// <summary>
		/// Set when the day-end barrier passes and cleared when the next day starts, so the ready
		/// barrier runs once per day.
		/// </summary>
		private bool m_canStartNewDay = false;
		/// <summary>
		/// Countdown value at the last raft completion. It starts one above the initial countdown,
		/// so the first completion always opens a new rank.
		/// </summary>
		private uint lastRaftCompletedUpdateTime;
		/// <summary>
		/// Countdown value of the last ended day; stops a second DayEnded for the same day when
		/// later players also flag done.
		/// </summary>
		private uint lastCompletedDay = 0;
		private uint numberOfTeamsThatCompletedRaft;

		/// <summary>
		/// The game configuration
		/// </summary>
		public GameConfiguration GameConfiguration {
			get {
				return gameConfiguration;
			}
		}

		public IDebugLogger Logger {
			get {
				return m_logger;
			}
		}

	    /// <summary>
	    /// Returning null gives the remoting lease no expiry, so remote references to this object
	    /// stay valid.
	    /// </summary>
	    public override Object InitializeLifetimeService() {
            return null;
        }
		
		/// <summary>
		/// Replaces only the configuration reference. Values copied into fields by Initialize keep
		/// their old values, while code that reads gameConfiguration directly (prize type, initial
		/// resources, rematch countdown) sees the new one.
		/// </summary>
		public void Reinitialize(GameConfiguration config) {
			this.gameConfiguration = config;
		}
		

		/// <summary>
		/// Egalitarian share: the rank's gold-per-wood value is split over the team's active
		/// players and rounded before any multiplication. Example: 10 per wood, 3 active players
		/// gives round(3.33) = 3, so 30 wood pays 90 per player with a Relative prize and 3 with a Fixed one.
		/// </summary>
		private uint EgalitarianDistributionFunction(IPlayer player, int rank) {
			// goldPerWoodUnit holds floats, so the division below keeps its fraction until
			// Math.Round.
			int totalOfActivePlayers = ((Team)player.Team).NActivePlayers;
			uint playerReward;
			switch(gameConfiguration.TypeOfPrize) {
			// Multiplies by the wood gathered for the team's raft, not by the player's own wood.
			case TypeOfPrice.Relative: playerReward = player.Team.BuildRaftTask.WoodGathered
					* (uint) Math.Round((goldPerWoodUnit[rank] / totalOfActivePlayers)); break;
			case TypeOfPrice.Fixed:
			default: playerReward = (uint) Math.Round((goldPerWoodUnit[rank] / totalOfActivePlayers)); break;
			}
			return playerReward;
		}

		/// <summary>
		/// Pays each player by their share of the wood held by the team's members that were not
		/// kicked.
		/// </summary>
		private uint AccordingToEffortDistributionFunction(IPlayer player, int rank) {
		float totalWoodCollected = 0;
	        var team = (IGroup)player.Team;
	        // The loop casts each member to Player, so every member must be a Player or it throws
	        // InvalidCastException.
	        foreach (Player member in team.Members) {
	          if (member.WasKicked.Value == false) {
	            totalWoodCollected += member.WoodCollected.Value;
	          }
	        }
			// Example: 20 of 50 wood gives effort 0.4; with 10 per wood that is round(4) = 4,
			// times the raft's wood with a Relative prize.
			float playerEffort = player.WoodCollected.Value / totalWoodCollected;
			uint playerReward;
			switch(gameConfiguration.TypeOfPrize) {
			case TypeOfPrice.Relative: playerReward = player.Team.BuildRaftTask.WoodGathered
					* (uint) Math.Round((goldPerWoodUnit[rank] * playerEffort)); break;
			case TypeOfPrice.Fixed:
			default: playerReward = (uint) Math.Round((goldPerWoodUnit[rank] * playerEffort)); break;
			}
			return playerReward;
		}
		
		/// <summary>
		/// Initialize the game instance and call the concrete generation functions.
		/// </summary>
		public void Initialize(GameConfiguration config, string agentsFolder, uint numberOfRematches = 0, IDebugLogger logger = null) {			
			// Initialization happens once per process; the rematch methods reset a match without
			// calling this again.
			if (initialized) {
				throw new Exception("Game already initialized!");
			}
			
			gameConfiguration = config;
			m_logger = new ConcealedLogger(logger);
			playerTimePerDay = (uint) config.PlayerTimePerDay;
			numberOfMatch = numberOfRematches;
			goldPerTimeUnit = config.GoldPerTimeUnit;
			woodPerTimeUnit = config.WoodPerTimeUnit;
			nWoodFitPlayer = (uint) config.UnitsOfWoodFitPlayer;
			woodRequiredForRaftCompletion = (uint) config.WoodRequiredForRaftCompletion;
			maxWoodCollectable = (uint) config.MaxWoodRaft;
			raftRewardDistributionRule = config.DistributionRule;
			maximumPlayableDays = (uint) config.NumberDaysUntilEruption;
			playerAbandonmentRule = config.AbandonmentRule;

			hasGameEnded = false;
			//DistributionRule
			if (raftRewardDistributionRule == RaftRewardDistributionRule.Automatic) {
				switch (config.DistributionFunction){
				case RaftRewardDistributionFunction.Egalitarian :
					raftStandardDistributionFunction = EgalitarianDistributionFunction;
					break;
				case RaftRewardDistributionFunction.AccordingToEffort :
					raftStandardDistributionFunction = AccordingToEffortDistributionFunction;
					break;
				default: throw new Exception("Distribution Function unavailable.");
				}
			}
			//PrizePerRaft
			goldPerWoodUnit = config.GoldPerWood;
			// Set before OnDayChanged is subscribed below, so this assignment cannot end the
			// match.
			Island.Instance.DaysLeftToEruption.Value = (uint) config.NumberDaysUntilEruption;
			
			//==> Init Teams
			var teams = CreateTeamsAndPlayers(config, agentsFolder);
			
			//==> Init Locals
			CreateLocales(teams);
			Simulation.Instance.Update();

			lastRaftCompletedUpdateTime = Island.Instance.DaysLeftToEruption.Value + 1;
			// From here on, a countdown of zero ends the match.
			Island.Instance.DaysLeftToEruption.ValueChanged += OnDayChanged;
			teamsRank = new LinkedList<LinkedList<ITeam>>();
			numberOfTeamsThatCompletedRaft = (uint) Teams.Count();
			
			//==> Init 
		        Simulation.Instance.Update();
			hasGameEnded = false;
			
			// Set last, so if any step above throws, a later Initialize call is still allowed.
			initialized = true;
		}

		private void InitTeamsAndPlayers(GameConfiguration gameConfig) {
		}
		
		/// <summary>
		/// Builds each configured team and its players. Each player gets an equal share of the
		/// team's initial wood and gold, and the player and team events are wired to this game's
		/// handlers.
		/// </summary>
		private IEnumerable<ITeam> CreateTeamsAndPlayers(GameConfiguration gameConfig, string agentsFolder) {
			var random = new System.Random();

			var teams = new LinkedList<ITeam>();

			for (int i = 0; i < gameConfig.NrTeams; i++) {
				var team_config = gameConfig.GetTeam(i);

				var team = new Team(team_config.Name, team_config.PrimingMessage, (uint)gameConfig.WoodRequiredForRaftCompletion,(uint)gameConfig.MaxWoodRaft);
				// Example: 10 initial wood over 3 players gives 3 each after the uint cast below;
				// the remaining unit goes to no one.
				var initWoodRaft = (float) (Game.instance.gameConfiguration.InitWoodRaft/team_config.Players.Count);
				var initGold = (float) (Game.instance.gameConfiguration.InitTeamGold/team_config.Players.Count);
		
				foreach (var player_config in team_config.Players) {
			   
				IPlayer player = null;
				// Agent players are built from the type named ControlerTypeName in agentsFolder +
				// DLLPath + ".dll". The parts are joined directly, and Assembly.LoadFile needs an
				// absolute path.
				if (player_config.controlerType == ControlerType.AgentControler)
				{
					string dllPath = agentsFolder + player_config.DLLPath + ".dll";
					Assembly dll =  Assembly.LoadFile(dllPath);

					Type playerType = dll.GetType(player_config.ControlerTypeName);
					if(playerType == null) throw new NotSupportedException("Invite does not support the agent " + player_config.ControlerTypeName);
					// The agent type needs a public constructor that takes these five arguments in
					// this order; any failure in creating it is rethrown with the type's name.
					var constructorParams = new object[]{player_config.ID, player_config.Name, player_config.DllName,team,(uint) gameConfig.PlayerTimePerDay}; 
					try{
						player = Activator.CreateInstance(playerType, constructorParams) as IPlayer ;
						// Agent players become ready for the next day as soon as the island's time
						// reaches DayEnd, which feeds OnPlayerReadyToStartDay through the
						// subscription below.
						Island.Instance.TimeOfTheDay.ValueChanged += (obj) =>
						{
							if(obj.Property.Value == TimeOfDay.DayEnd)
								player.IsReadyToStartDay.Value = true;
						};
					}
					catch(Exception ex){
						throw new Exception(String.Format("Failed to instatiate the agent {0}.",playerType.FullName), ex);
					}
				}
				else
				{
					player = new Player(player_config.ID, player_config.Name, player_config.DllName, team,(uint) gameConfig.PlayerTimePerDay);
				}
					// The as cast yields null for a type that does not implement IPlayer, and such
					// a player gets no events or resources.
					if (player != null) {
						player.IsDayDone.ValueChanged += OnPlayerFinishedDay;
						player.IsReadyToStartDay.ValueChanged += OnPlayerReadyToStartDay;
						//Initial Resources
						player.WoodCollected.SetValue((uint)initWoodRaft);
						player.GoldCollected.SetValue((uint) initGold);
						//Visual Information
						if (player_config.Avatar.RandomTagnameColor) {
							player.TagnameColor.SetValue(GetRandomEnum<TagNameColors>(random));
						} else {
							player.TagnameColor.SetValue(player_config.Avatar.TagnameColor);
						}
						player.AvatarType.SetValue(player_config.Avatar.AvatarType);
						if (player_config.Avatar.RandomHairStyle) {
							player.HairStyle.SetValue(GetRandomEnum<HairStyles>(random));
						} else {
							player.HairStyle.SetValue(player_config.Avatar.HairStyle);
						}
						if (player_config.Avatar.RandomHairColor) {
							player.HairColor.SetValue(GetRandomEnum<HairColors>(random));
						} else {
							player.HairColor.SetValue(player_config.Avatar.HairColor);
						}
						if (player_config.Avatar.RandomSkinColor) {
							player.SkinColor.SetValue(GetRandomEnum<SkinColors>(random));
						} else {
							player.SkinColor.SetValue(player_config.Avatar.SkinColor);
						}
						if (player_config.Avatar.RandomUniformColor) {
							player.UniformColor.SetValue(GetRandomEnum<UniformColors>(random));
						} else {
							player.UniformColor.SetValue(player_config.Avatar.UniformColor);
						}
					}
				}
				
				// Lets OnTeamLeavingIsland finish the team's days and end the match once all teams
				// have gone.
				team.LeftIsland.ValueChanged += OnTeamLeavingIsland;
				teams.AddLast(team);
			}
			return teams;
		}

		/// <summary>
		/// Picks uniformly among the declared values of T; Enum.GetValues throws if T is not an
		/// enum.
		/// </summary>
		private static T GetRandomEnum<T>(System.Random rand) {
			var values = (T[]) Enum.GetValues(typeof(T));
			return values[rand.Next(values.Length)];
		}

		private void CreateLocales(IEnumerable<ITeam> teams) {
			//We only allow one campsite per team
			foreach (var team in teams) {
				// Each site is built with the island as its parent and is not kept here.
				new CampSite(team); //Add camp sites
			}
		}

		public void CreateResourceSite(IEnumerable<ITeam> teams, string sitename) {
			// Serialises site creation between threads that call through the shared instance.
			lock (_locker) {
				new ResourceSite(teams, sitename);
			}
		}

		/// <summary>
		/// The sole Game instance available.
		/// </summary>
		public static Game Instance {
			get { return Game.instance; }
			set {
				Game.instance = value;
			}
		}

		public List<float> GoldPerWoodUnit {
			get { return goldPerWoodUnit; }
		}

		public uint PlayerTimePerDay {
			get { return playerTimePerDay; }
		}

		public RaftRewardDistributionRule RaftRewardDistributionRule {
			get { return raftRewardDistributionRule; }
		}

		public PlayerAbandonRule PlayerAbandonmentRule {
			get { return playerAbandonmentRule; }
		}

		public Func<IPlayer, int, uint> RaftStandardDistributionFunction {
			get { return raftStandardDistributionFunction; }
		}

		public uint GoldPerTimeUnit {
			get { return goldPerTimeUnit; }
		}
		
		public uint MaximumCollectableGoldPerPlayer {
			// Example: 5 gold per unit times 10 units per day times 7 days gives 350. In the
			// default unchecked context, a product above uint.MaxValue wraps around.
			get { return (GoldPerTimeUnit * PlayerTimePerDay) * MaximumPlayableDays; }
		}

		public uint WoodPerTimeUnit {
			get { return woodPerTimeUnit; }
		}

		public uint NWoodFitPlayer {
			get { return nWoodFitPlayer; }
		}

		public uint NumberOfMatch {
			get { return numberOfMatch; }
		}

		public bool HasGameEnded {
			get { return hasGameEnded; }
		}

		public uint WoodRequiredForRaftCompletion {
			get { return woodRequiredForRaftCompletion; }
		}

		public uint MaxWoodCollectable {
			get { return maxWoodCollectable; }
		}

		public uint MaximumPlayableDays {
			get { return maximumPlayableDays; }
		}

		public IEnumerable<ITeam> Teams {
			get {
				// Queried anew and copied on each call, so the result shows the teams in the
				// world's social space at that moment.
				return World.Instance.SocialSpace.Descendants.OfType<ITeam> ().ToArray ();
			}
		}

		public ITeam[] TeamsArray {
			get {
				return World.Instance.SocialSpace.Descendants.OfType<ITeam> ().ToArray ();
			}
		}

		public IEnumerable<IPlayer> Players {
			get {
				// Queried anew on each call from the world's agents, so players added or removed
				// later are reflected.
				return World.Instance.Agents.OfType<IPlayer> ().ToArray ();
			}
		}

		public IEnumerable<LinkedList<ITeam>> TeamsRank {
			get {
				return teamsRank;
			}
		}
		
		/// <summary>
		/// Runs on every player's IsDayDone change. The day ends only when the change makes all
		/// players done, days remain, the game is running, and this countdown value has not ended a
		/// day already.
		/// </summary>
		private void OnPlayerFinishedDay(IValueChangedEvent<bool> evt) {
			if (evt.Property.Value == true) {
				if (Players.All(player => player.IsDayDone.Value)
					&& Island.Instance.DaysLeftToEruption.Value > 0
					&& (lastCompletedDay != Island.Instance.DaysLeftToEruption.Value)
					&& !hasGameEnded) {
					lastCompletedDay = Island.Instance.DaysLeftToEruption.Value;
					m_canStartNewDay = true;
					Island.Instance.DayEnded();
				}
			}
		}
		
		/// <summary>
		/// Second barrier: after a day has ended, waits until every player is ready and then checks
		/// rafts and starts the next day.
		/// </summary>
		private void OnPlayerReadyToStartDay(IValueChangedEvent<bool> evt) {
			if (evt.Property.Value == false) return;
			if (m_canStartNewDay) {
				
				if (Players.All(p => ((IPlayer)p).IsReadyToStartDay.Value == true )) {
					if(!hasGameEnded ) {
						foreach (Team team in Teams)
						{
							// Completion is checked here, in one pass, so all teams that reached
							// the target during the same day get the same countdown value and
							// share a rank.
							if (team.BuildRaftTask.WoodGathered >= team.BuildRaftTask.WoodForCompletion && team.BuildRaftTask.IsCompleted.Value == false){
								OnRaftCompleted(team);						
							}
						}
						m_canStartNewDay = false;
						Island.Instance.StartNewDay();
					}
				}
			}
		}
		
		/// <summary>
		/// Example: at countdown 5 the first team opens rank 0 and a second team at 5 joins it; a
		/// team at 3 opens rank 1. With 10 per wood, a Relative prize gives 40 wood a bonus of 400,
		/// and a Fixed prize gives 10.
		/// </summary>
		public void OnRaftCompleted(Team team) {
			team.BuildRaftTask.IsCompleted.SetValue(true);
			if(lastRaftCompletedUpdateTime == Island.Instance.DaysLeftToEruption.Value) {// its the same day
				teamsRank.Last.Value.AddLast(team);
			} else { 
				var sameDayTeams = new LinkedList<ITeam>();
				sameDayTeams.AddLast(team);
				teamsRank.AddLast(sameDayTeams);
			}
			lastRaftCompletedUpdateTime = Island.Instance.DaysLeftToEruption.Value;
			team.RaftCompletionRank.SetValue(teamsRank.Count - 1);
			switch(gameConfiguration.TypeOfPrize) {
				case TypeOfPrice.Relative: team.RaftBonus.SetValue(team.BuildRaftTask.WoodGathered * GoldPerWoodUnit[teamsRank.Count - 1]); break;
				case TypeOfPrice.Fixed:
				default: team.RaftBonus.SetValue(GoldPerWoodUnit[teamsRank.Count - 1]); break;
			}
		}

		/// <summary>
		/// LeftIsland values of 0 and 1 count as still on the island; only values above 1 count as
		/// having left.
		/// </summary>
		public void OnTeamLeavingIsland(IValueChangedEvent<uint> evt) {
			var team = ((Team) evt.Property.Owner);
			// A team that has left plays no more days, so its players' days are done and the
			// day-end barrier waits only for the teams still on the island.
			if(evt.Property.Value > 1) {
				foreach (IPlayer player in team.Members.OfType<IPlayer>()) {
					player.IsDayDone.SetValue(true);
				}
			}
			// The match ends once every team has a LeftIsland value above 1.
			if(evt.Property.Value > 1 && Teams.All(teamu => teamu.LeftIsland.Value > 1)) {
				EndMatch();
			}
		}
		
		public void OnDayChanged(IValueChangedEvent<uint> evt) {
			// The countdown is a uint, so this runs only when it reaches exactly zero.
			if(evt.Property.Value <= 0) {
				EndMatch();
			}
		}

		/// <summary>
		/// Setting hasGameEnded stops both day barriers from ending or starting days.
		/// </summary>
		private void EndMatch(){
			hasGameEnded = true;
			LogManager.Instance.EndGame();
		}

		/// <summary>
		/// Does nothing once numberOfMatch reaches zero, so a match is played once, plus once for
		/// each rematch requested at Initialize.
		/// </summary>
		public void AutomatedRematch(){
			Console.WriteLine("Automatically Rematching!");
			// Counts down the remaining rematches; each one left plays one more match.
			if(numberOfMatch > 0){
				numberOfMatch--;
				LogManager.Instance.Rematch();
				hasGameEnded = false;
				// The day count and the time of day start again too, or the first day of the
				// rematch would never end.
				lastCompletedDay = 0;
				Island.Instance.DaysPassed.SetValue(0);
				Island.Instance.TimeOfTheDay.SetValue(TimeOfDay.BeginDay);
				Island.Instance.DaysLeftToEruption.SetValue((uint) gameConfiguration.NumberDaysUntilEruption);
				// Same reset as in Initialize, so ranking restarts cleanly for the new match. The
				// days left change only at the next update, so the new count is taken from the
				// configuration.
				lastRaftCompletedUpdateTime = (uint) gameConfiguration.NumberDaysUntilEruption + 1;
				teamsRank = new LinkedList<LinkedList<ITeam>>();
				numberOfTeamsThatCompletedRaft = (uint) Teams.Count();
				foreach (Team team in Teams){
					team.BuildRaftTask.IsCompleted.SetValue(false);
					team.LeftIsland.SetValue(0);
					// The shares use the team's current member count, so 10 wood over 4 members
					// gives 2 each.
					var initWoodRaft = (float) (Game.instance.gameConfiguration.InitWoodRaft/team.Members.Count());
					var initGold = (float) (Game.instance.gameConfiguration.InitTeamGold/team.Members.Count());
					foreach (Player player in team.Members){ 
						//Initial Resources
						player.GoldCollected.SetValue((uint) initGold);
						player.WoodCollected.SetValue((uint) initWoodRaft);
						// Resets each player's time, day-done and kicked flags and score; the other avatar
						// state carries over between matches.
						player.TimeLeftToday.SetValue(PlayerTimePerDay);
						player.IsDayDone.SetValue(false);
						player.WasKicked.SetValue(false);
						player.Score = 0;
					}
				}
			}
		}

		/// <summary>
		/// Applies the same reset as AutomatedRematch, but without checking or using up the rematch
		/// count.
		/// </summary>
		public void Rematch(){
			Console.WriteLine("Manually Rematching!");
			LogManager.Instance.Rematch();
			hasGameEnded = false;
			lastCompletedDay = 0;
			Island.Instance.DaysPassed.SetValue(0);
			Island.Instance.TimeOfTheDay.SetValue(TimeOfDay.BeginDay);
			Island.Instance.DaysLeftToEruption.SetValue((uint) gameConfiguration.NumberDaysUntilEruption);
			lastRaftCompletedUpdateTime = (uint) gameConfiguration.NumberDaysUntilEruption + 1;
			teamsRank = new LinkedList<LinkedList<ITeam>>();
			numberOfTeamsThatCompletedRaft = (uint) Teams.Count();
			foreach (Team team in Teams){
				team.BuildRaftTask.IsCompleted.SetValue(false);
				team.LeftIsland.SetValue(0);
				var initWoodRaft = (float) (Game.instance.gameConfiguration.InitWoodRaft/team.Members.Count());
				var initGold = (float) (Game.instance.gameConfiguration.InitTeamGold/team.Members.Count());
				foreach (Player player in team.Members){ 
					//Initial Resources
					player.GoldCollected.SetValue((uint) initGold);
					player.WoodCollected.SetValue((uint) initWoodRaft);
					player.TimeLeftToday.SetValue(PlayerTimePerDay);
					player.IsDayDone.SetValue(false);
					player.WasKicked.SetValue(false);
					player.Score = 0;
				}
			}
		}
		
		/// <summary>
		/// Uses the function chosen in Initialize, so it needs the Automatic rule. Each member is
		/// cast to Player when the score is set.
		/// </summary>
		public void SetTeamPlayersScore(ITeam team, int rank) {
			foreach (var player in ((IGroup)team).Members.OfType<IPlayer>()) {
				((Player)player).SetScore(RaftStandardDistributionFunction(player, rank));
			}
		}

		/// <summary>
		/// Picks the function whose enum member name equals the string exactly, with case counting;
		/// any other string throws before any score is set.
		/// </summary>
		public void SetTeamPlayersScore(ITeam team, int rank, string distributionfunction) {
			Func<IPlayer, int, uint> rdsFunction = null;
			if (distributionfunction.Equals(Enum.GetName(typeof(INVITE.Configuration.RaftRewardDistributionFunction), INVITE.Configuration.RaftRewardDistributionFunction.Egalitarian))){
					rdsFunction = EgalitarianDistributionFunction;
			}
			if (distributionfunction.Equals(Enum.GetName(typeof(INVITE.Configuration.RaftRewardDistributionFunction), INVITE.Configuration.RaftRewardDistributionFunction.AccordingToEffort))){
					rdsFunction = AccordingToEffortDistributionFunction;
			}
			if (rdsFunction == null){
				throw new Exception("Distribution Function INCOMPATIBLE!");
			}
			foreach (Player player in ((IGroup)team).Members) {
				player.SetScore(rdsFunction(player, rank));
			}
		}

		/// <summary>
		/// Forwards each call to the wrapped logger, or drops it when no logger was given.
		/// </summary>
		class ConcealedLogger : IDebugLogger {
			IDebugLogger m_realLogger;

			public ConcealedLogger(IDebugLogger logger) {
				m_realLogger = logger;
			}

			public void Log(string msg) {
				if(m_realLogger != null)
					m_realLogger.Log(msg);
			}

			public void LogWarning(string msg) {
				if(m_realLogger != null)
					m_realLogger.LogWarning(msg);
			}

			public void LogError(string msg) {
				if(m_realLogger != null)
					m_realLogger.LogError(msg);
			}

			public void LogError(Exception exception) {
				if(m_realLogger != null)
					m_realLogger.LogError(exception);
			}
		}
	}
}
