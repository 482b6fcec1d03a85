using System;
using System.Linq;
using ION.Agents;

namespace INVITE
{
    /// <summary>
    /// Represents the task of building the raft of a team.
    /// </summary>
    public class BuildRaftTask : Task, IBuildRaftTask
    {
        #region Fields

        /// <summary>
        /// The amount of wood need for raft completion.
        /// </summary>
        private readonly uint woodForCompletion;

        /// <summary>
        /// The maximum wood a team can get for the raft
        /// </summary>
        private readonly uint maxWoodCollectible;

        /// <summary>
        /// The property indicating whether the raft has been completed yet.
        /// </summary>
        private readonly Property<bool, BuildRaftTask> isCompleted;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="BuildRaftTask"/> class.
        /// </summary>
        /// <param name="woodForCompletion">The wood needed for raft completion.</param>
        /// <param name="team">The team building the raft.</param>
        public BuildRaftTask(uint woodForCompletion, uint maxwoodcollectible, ITeam team)
            : base("BuildRaft" + team.Name, team)
        {
            this.woodForCompletion = woodForCompletion;
            this.maxWoodCollectible = maxwoodcollectible;
            this.isCompleted = new Property<bool, BuildRaftTask>("IsCompleted", this, false);
            // The completion flag's creation request is joined so it is created together with the
            // task.
            CreateRequest.Join(this.isCompleted.CreateRequest);
        }

        #endregion

        /// <summary>
        /// Runs faster due to infinite lifetime service.
        /// </summary>
        /// <returns></returns>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        #region IBuildRaftTask Members

        /// <summary>
        /// Gets the wood needed by a team for completing the raft.
        /// </summary>
        /// <value>The wood needed to complete the raft.</value>
        public uint WoodForCompletion
        {
            get { return this.woodForCompletion; }
        }

        public uint MaxWoodCollectible {
            get { return this.maxWoodCollectible; }
        }

        /// <summary>
        /// Gets the amount wood gathered by a team so far.
        /// </summary>
        /// <value>The amount of wood gathered so far.</value>
        public uint WoodGathered
        {
            get 
            {
                // Summing includes kicked members' wood, since membership is not filtered here.
                uint woodGathered = Convert.ToUInt32(this.Team.Members.OfType<IPlayer>().Sum(player => Convert.ToInt32(player.WoodCollected.Value)));
                // Capped at MaxWoodCollectible, so with a cap of 100 and 130 gathered this reports
                // 100.
                return (woodGathered > this.MaxWoodCollectible) ? this.MaxWoodCollectible : woodGathered;
            }
        }

        /// <summary>
        /// Gets a property indicating whether the raft has been completed yet.
        /// </summary>
        /// <value>The property indicating whether the raft has been completed yet.</value>
        public IProperty<bool> IsCompleted
        {
            get { return this.isCompleted; }
        }

        /// <summary>
        /// Gets the team the task belongs to.
        /// </summary>
        /// <value>The team.</value>
        public ITeam Team
        {
            // The task must belong to exactly one team group.
            get { return this.Groups.OfType<ITeam>().Single(); }
        }

        #endregion
    }
}
