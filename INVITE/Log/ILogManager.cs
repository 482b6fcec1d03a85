/*
 * A contract for starting all loggers and flushing them to file.
 */
namespace INVITE.Log
{
    public interface ILogManager
    {
        void StartLogManager();

        void WriteToFile();
    }
}
