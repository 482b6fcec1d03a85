/*
 * Hooks that LogManager forwards to each registered logger at match events.
 */
namespace INVITE.Log
{
    public interface ILogger
    {
        void EnableLogger();

        void WriteToFile();

        void Rematch();

        void MatchEnded();

        void ReadyQuit();

        void LoadingLog();
    }
}
