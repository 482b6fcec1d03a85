using ION.Agents;

namespace INVITE
{
    /// <summary>
    /// An action whose target is a site to move to.
    /// An action that moves a player to a given site.
    /// </summary>
    public interface IMoveTo : IAction
    {
        ISite TargetSite { get; }
    }
}
