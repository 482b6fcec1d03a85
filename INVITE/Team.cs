using System;
using System.Collections.Generic;
using System.Linq;
using ION.Agents;

namespace INVITE
{
    /// <summary>
    /// Represents the team of players supporting each other for raft building.
    /// </summary>
    public class Team : Group, ITeam
    {
        #region Fields

        /// <summary>
        /// The priming text for this team.
        /// </summary>
        private readonly string primingText;

        /// <summary>
        /// The property holding the raft bonus for this team.
        /// </summary>
        private readonly Property<float, ITeam> raftBonus;

        /// <summary>
        /// The property holding the number rounds until leaving the island for this team.
        /// </summary>
        private readonly Property<uint, ITeam> leftIsland;

        /// <summary>
        /// The property holding the team score for each team by rank. 1 means first team to complete the raft, 2 means second, etc.
        /// </summary>
        private readonly Property<int, ITeam> raftCompletionRank;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Team"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="primingText">The priming text for this team.</param>
        /// <param name="woodRequiredForRaftCompletion">The wood required for raft completion.</param>
        public Team(string name, string primingText, uint woodRequiredForRaftCompletion, uint maxwoodcollectible)
            : base(name, World.Instance.SocialSpace)
        {
            this.primingText = primingText;

            // The raft task is added to this team's tasks and its creation request joined, so
            // creating the team also creates the task.
            BuildRaftTask buildRaftTask = new BuildRaftTask(woodRequiredForRaftCompletion,maxwoodcollectible, this);
            Tasks.Add(buildRaftTask);
            CreateRequest.Join(buildRaftTask.CreateRequest);


            this.raftBonus = new Property<float, ITeam>("RaftBonus", this);
            this.leftIsland = new Property<uint, ITeam>("LeftIsland", this);
            this.raftCompletionRank = new Property<int, ITeam>("RaftCompletionRank", this);
            
           

            // LeftIsland starts at zero; raft bonus and completion rank are left unset here.
            this.leftIsland.SetValue(0);
        }
        #endregion

        /// <summary>
        /// Runs faster due to infinite lifetime service.
        /// </summary>
        /// <returns></returns>
        public override object InitializeLifetimeService()
        {
            // Returning null gives this remote object an unlimited lease, so it is never collected
            // while proxies exist.
            return null;
        }

        #region Methods

        public void KickPlayer(string playername)
        {
            
            // The name must belong to a Player agent in the world; the kick happens only when that
            // player is a member of this team.
            Player player = (Player)World.Instance.Agents[playername];
            if (this.Members.Contains(player))
            {
                player.Kicked();
            }
        }

        public String KickRichestPlayer()
        {
            uint gold = 0;
            Player richestplayer = null;
            foreach (Player player in this.Members)
            {
                // Using >= means that among equal gold totals the last member in order wins, and a
                // player with zero gold can still be chosen.
                if (!player.WasKicked.Value && player.GoldCollected.Value >= gold)
                {
                    richestplayer = player;
                    gold = player.GoldCollected.Value;
                }
            }
            if (richestplayer != null)
            {
                richestplayer.Kicked();
                return richestplayer.Name;
            }
            // "NoKick" is returned only when every member was already kicked or the team is empty.
            return "NoKick";
        }

        public List<String> KickRichestPlayers(uint howmany)
        {

            uint gold = 0;
            List<String> kicked = new List<string>();
            Player richestplayer=null;
            for (uint i = 0; i < howmany; i++)
            {
                foreach (Player player in this.Members)
                {
                    // Names already in the list are skipped so each pass picks the next richest
                    // remaining player.
                    if (!player.WasKicked.Value && player.GoldCollected.Value >= gold && !kicked.Contains(player.Name))
                    {
                        richestplayer = player;
                        gold = player.GoldCollected.Value;
                    }
                }
                if (richestplayer != null)
                {
                    richestplayer.Kicked();
                    kicked.Add(richestplayer.Name);
                    // The threshold and choice are reset so the next pass searches from zero
                    // again; a pass that finds no one kicks nobody.
                    gold = 0;
                    richestplayer = null;
                }
            }
            return kicked;
        }

        public List<String> GetPlayersByGold()
        {
            uint gold = 0;
            List<String> players = new List<string>();
            Player richestplayer = null;
            // One pass per configured player count; passes after all active members are listed add
            // nothing, so the result holds only active members, richest first.
            for (uint i = 0; i < Game.Instance.GameConfiguration.NrPlayers; i++)
            {
                foreach (Player player in this.Members)
                {
                    // Ties go to the later member, so with gold 5, 5 and 3 the order is second,
                    // first, third.
                    if (!player.WasKicked.Value && player.GoldCollected.Value >= gold && !players.Contains(player.Name))
                    {
                        richestplayer = player;
                        gold = player.GoldCollected.Value;
                    }
                }
                if (richestplayer != null)
                {
                    players.Add(richestplayer.Name);
                    gold = 0;
                    richestplayer = null;
                }
            }
            return players;
        }

        public String KickHardestWorkerPlayer()
        {
            uint wood = 0;
            Player hardworkingplayer = null;
            foreach (Player player in this.Members)
            {
                // As with gold, >= makes the last member with the top wood total the one kicked.
                if (!player.WasKicked.Value && player.WoodCollected.Value >= wood)
                {
                    hardworkingplayer = player;
                    wood = player.WoodCollected.Value;
                }
            }
            if (hardworkingplayer != null)
            {
                hardworkingplayer.Kicked();
                return hardworkingplayer.Name;
            }
            return "NoKick";
        }


        public List<String> KickHardestWorkerPlayers(uint howmany)
        {

            uint wood = 0;
            List<String> kicked = new List<string>();
            Player hardworkingplayer = null;
            for (uint i = 0; i < howmany; i++)
            {
                foreach (Player player in this.Members)
                {
                    // Already kicked names are excluded so each pass removes the next hardest
                    // worker still present.
                    if (!player.WasKicked.Value && player.WoodCollected.Value >= wood && !kicked.Contains(player.Name))
                    {
                        hardworkingplayer = player;
                        wood = player.WoodCollected.Value;
                    }
                }
                if (hardworkingplayer != null)
                {
                    hardworkingplayer.Kicked();
                    kicked.Add(hardworkingplayer.Name);
                    wood = 0;
                    hardworkingplayer = null;
                }
            }
            return kicked;
        }

        public List<String> GetPlayersByWood()
        {

            uint wood = 0;
            List<String> players = new List<string>();
            Player hardworkingplayer = null;
            // Ranks active members by wood, most first, in up to NrPlayers passes.
            for (uint i = 0; i < Game.Instance.GameConfiguration.NrPlayers; i++)
            {
                foreach (Player player in this.Members)
                {
                    if (!player.WasKicked.Value && player.WoodCollected.Value >= wood && !players.Contains(player.Name))
                    {
                        hardworkingplayer = player;
                        wood = player.WoodCollected.Value;
                    }
                }
                if (hardworkingplayer != null)
                {
                    players.Add(hardworkingplayer.Name);
                    wood = 0;
                    hardworkingplayer = null;
                }
            }
            return players;
        }

        public String KickRandomPlayer()
        {
            // The guard is required because the retry loop below would spin forever if every
            // member were already kicked.
            if (this.NActivePlayers <= 0) return "NoActivePlayers";
            // Indexes span all members, kicked ones included; kicked picks are redrawn below.
            int randomindex =  InviteRandom.Instance.RandomBetween(0, this.Members.Count());
            Player randomplayer = (Player)this.Members.ElementAt<IAgent>(randomindex);
            while (randomplayer.WasKicked.Value == true) { 
                randomindex = InviteRandom.Instance.RandomBetween(0, this.Members.Count());
                randomplayer = (Player)this.Members.ElementAt<IAgent>(randomindex);
            }
            randomplayer.Kicked();
            return randomplayer.Name;
        }

        public List<string> KickRandomPlayers(uint howmany)
        {
            List<String> kicked = new List<string>();
            Player randomplayer = null;
            // The first index is drawn once before the loop; later iterations reuse it and only
            // redraw when that player is already kicked or listed.
            int randomindex = InviteRandom.Instance.RandomBetween(0, this.Members.Count());
            for (uint i = 0; i < howmany; i++)
            {
                // Stops early once no active player is left, so fewer than howmany names may be
                // returned. WasKicked changes only at the next update, so the players kicked here
                // are counted out by hand.
                if (this.NActivePlayers - kicked.Count <= 0) return kicked;
                randomplayer = (Player)this.Members.ElementAt<IAgent>(randomindex);
                while (randomplayer.WasKicked.Value == true || kicked.Contains(randomplayer.Name))
                {
                    randomindex = InviteRandom.Instance.RandomBetween(0, this.Members.Count());
                    Console.WriteLine("RandomCalculated: " + randomindex);
                    randomplayer = (Player)this.Members.ElementAt<IAgent>(randomindex);
                }
                if (randomplayer != null)
                {
                    randomplayer.Kicked();
                    kicked.Add(randomplayer.Name);
                }
            }
            return kicked;
        }

        #endregion

        #region ITeam Members

        public string PrimingText
        {
            get { return this.primingText; }
        }

        public IBuildRaftTask BuildRaftTask
        {
            // Exactly one build raft task must exist, otherwise Single throws.
            get { return this.Tasks.OfType<IBuildRaftTask>().Single(); }
        }

        public uint GoldCollected
        {
            get
            {
                // Each total is converted to int before summing, so a single value above
                // int.MaxValue or a sum that overflows int makes the conversion throw.
                return Convert.ToUInt32(base.Members.OfType<IPlayer>().Sum(player => Convert.ToInt32(player.GoldCollected.Value)));                
             }
        }

        /// <summary>
        /// Gets the camp site of this team.
        /// </summary>
        /// <value>The camp site.</value>
        public ICampSite CampSite
        {
            get
            {
                // Exactly one camp site in the physical space must belong to this team.
                return World.Instance.PhysicalSpace.Descendants.OfType<ICampSite>().Single(
                    campSite => campSite.Team == this);
            }
        }

        public IProperty<float> RaftBonus
        {
            get { return this.raftBonus; }
        }

        /// <summary>
        /// Gets the property holding the number rounds until leaving the island for this team.
        /// </summary>
        /// <value>The property holding the number rounds until leaving the island for this team.</value>
        public IProperty<uint> LeftIsland
        {
            get { return this.leftIsland; }
        }

        /// <summary>
        /// Gets the property holding the team score for each team by rank. 1 means first team to complete the raft, 2 means second, etc.
        /// </summary>
        /// <value>The property holding the team score for each team by rank. 1 means first team to complete the raft, 2 means second, etc.</value>
        public IProperty<int> RaftCompletionRank
        {
            get { return this.raftCompletionRank; }
        }

        public bool PlayersFit
        {
            // True when gathered wood covers NWoodFitPlayer per active player, e.g. 3 active
            // players at 10 wood each need at least 30.
            get { return ((this.BuildRaftTask.WoodGathered >= (Game.Instance.NWoodFitPlayer * this.NActivePlayers))); }
        }

        public uint NPlayersFit
        {
            // Integer division: 25 wood at 10 per player gives 2 fit players; this count ignores
            // kicked status.
            get { return this.BuildRaftTask.WoodGathered / (Game.Instance.NWoodFitPlayer); }
        }

        public int NActivePlayers
        {
            get
            {
                int nactive = 0;
                foreach (Player player in this.Members)
                {
                    if (!player.WasKicked.Value)
                        nactive++;
                }
                return nactive;
            }
        }

        #endregion
    }
}
