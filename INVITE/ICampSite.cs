using ION.Agents;

namespace INVITE
{
    /// <summary>
    /// A team's camp site
    /// </summary>
    public interface ICampSite : ISite
    {
        /// <summary>
        /// The team this site belongs to.
        /// </summary>
        ITeam Team { get; }
    }
}
