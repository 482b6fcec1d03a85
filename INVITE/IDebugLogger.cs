using System;

namespace INVITE
{
    /// <summary>
    /// Interface exposing a wrapper for the debug tools.
    /// </summary>
    public interface IDebugLogger
    {
        /// <summary>
        /// Logs a message.
        /// </summary>
        /// <param name="msg">Message.</param>
        void Log(string msg);

        /// <summary>
        /// Logs a warning.
        /// </summary>
        /// <param name="msg">Message.</param>
        void LogWarning(string msg);

        /// <summary>
        /// Logs an error.
        /// </summary>
        /// <param name="msg">Message.</param>
        void LogError(string msg);

        /// <summary>
        /// Logs an exception.
        /// </summary>
        /// <param name="exception">The exception.</param>
        void LogError(Exception exception);
    }
}
