using System;
using ION.Agents;
using INVITE.Configuration;

namespace INVITE
{
    /// <summary>
    /// A player of the game.
    /// </summary>
    public interface IPlayer : IAgent
    {
        /// <summary>
        /// The amount of time the player has until the end of the day.
        /// </summary>
        IResource TimeLeftToday { get; }

        /// <summary>
        /// The amount of wood a player has harvested but ha not yet given to his team.
        /// </summary>
        IResource WoodCollected { get; }

        /// <summary>
        /// The amount of gold a player has harvested but ha not yet given to his team.
        /// </summary>
        IResource GoldCollected { get; }

        /// <summary>
        /// Indicates whether or not the player has finished playing for that day.
        /// </summary>
        IProperty<bool> IsDayDone { get; }

        /// <summary>
        /// Indicates whether or not the player is ready to begin a new day.
        /// </summary>
        IProperty<bool> IsReadyToStartDay { get; }

        /// <summary>
        /// Indicates whether a player was kicked from the islands.
        /// </summary>
        IProperty<bool> WasKicked { get; }


        /// <summary>
        /// This player's skincolor choice.
        /// </summary>
        IProperty<SkinColors> SkinColor { get; }

        /// <summary>
        /// This player's uniform color
        /// </summary>
        IProperty<UniformColors> UniformColor { get; }

        /// <summary>
        /// This player's tagname color.
        /// </summary>
        IProperty<TagNameColors> TagnameColor { get; }

        /// <summary>
        /// This player's hair color.
        /// </summary>
        IProperty<HairColors> HairColor { get; }

        /// <summary>
        /// This player's hair style.
        /// </summary>
        IProperty<HairStyles> HairStyle { get; }

        /// <summary>
        /// This player's avatar type: male or female.
        /// </summary>
        IProperty<AvatarTypes> AvatarType { get; }

        /// <summary>
        /// Whether or not the player is emoting
        /// </summary>
        IProperty<Boolean> IsEmoting { get; }

        /// <summary>
        /// The team this player belongs to.
        /// </summary>
        ITeam Team { get; }

        /// <summary>
        /// player's individually accumulated score.
        /// </summary>
        uint Score { get; set; } //The player's gold score

        /// <summary>
        /// The player's id
        /// </summary>
        String playerID { get; set; }

        /// <summary>
        /// The player's type
        ///“human” or “agent”
        /// </summary>
        String playerType { get; set; }

        /// <summary>
        /// Applies a bonus to the player's score. How it is applied is defined by the
        /// implementation.
        /// The sum is cast to uint, so any fraction of the bonus is dropped.
        /// </summary>
        void SetScore(float bonus); //Called at the end of a minigame to set the player's score after bonuses are distributed

        /// <summary>
        /// Sets the player's score and gold to zero and marks the player as kicked.
        /// </summary>
        void Kicked();

        /// <summary>
        /// Voter, BonusDistributer and PlayerChooser stop this mover when their action starts.
        /// </summary>
        Mover Mover { get; }

        GoldMiner GoldMiner { get; }
        WoodCutter WoodCutter { get; }

        MiniGamePlayer MiniGamePlayer { get; } //Describes the actions the player can take in the Raft Stage

        /// <summary>
        /// Holds the latest vote result in latestchoice after its action stops.
        /// </summary>
        Voter Voter { get; } //Describes the Voting Action the player can take during a minigame

        /// <summary>
        /// Exposes bonusdistribution, distribfunc and motive once a distribution action ends.
        /// </summary>
        BonusDistributer BonusDistributer { get; } //Describes the Distribute bonuses Action the player can take during a minigame

        /// <summary>
        /// Exposes the chosen players and the automatic choice once a selection ends.
        /// </summary>
        PlayerChooser PlayerChooser { get; } //Desribes the Choose a player action to kick the player can take during a minigame

        /// <summary>
        /// Emoting is refused while IsEmoting is true.
        /// </summary>
        Emoter Emoter { get; }


    }
}
