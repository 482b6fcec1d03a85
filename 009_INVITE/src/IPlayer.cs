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
        uint Score { get; }

        /// <summary>
        /// The player's id
        /// </summary>
        String playerID { get; }

        /// <summary>
        /// The player's type
        ///“human” or “agent”
        /// </summary>
        String playerType { get; }

        /// <summary>
        /// Applies a bonus to the player's score. How it is applied is defined by the
        /// implementation.
        /// </summary>
        void SetScore(float bonus);

        /// <summary>
        /// Voter, BonusDistributer and PlayerChooser stop this mover when their action starts.
        /// </summary>
        Mover Mover { get; }

        GoldMiner GoldMiner { get; }
        WoodCutter WoodCutter { get; }

        MiniGamePlayer MiniGamePlayer { get; }

        /// <summary>
        /// Holds the latest vote result in latestchoice after its action stops.
        /// </summary>
        Voter Voter { get; }

        /// <summary>
        /// Exposes bonusdistribution, distribfunc and motive once a distribution action ends.
        /// </summary>
        BonusDistributer BonusDistributer { get; }

        /// <summary>
        /// Exposes the chosen players and the automatic choice once a selection ends.
        /// </summary>
        PlayerChooser PlayerChooser { get; }

        /// <summary>
        /// Emoting is refused while IsEmoting is true.
        /// </summary>
        Emoter Emoter { get; }


    }
}
