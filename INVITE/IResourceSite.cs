using ION.Agents;

namespace INVITE
{
    /// <summary>
    /// A site where players gather wood and gold.
    /// </summary>
    public interface IResourceSite : ISite
    {
    }
}
