namespace INVITE
{
    /// <summary>
    /// An action whose target is a site to move to.
    /// </summary>
    public interface IMoveTo
    {
        ISite TargetSite { get; }
    }
}
