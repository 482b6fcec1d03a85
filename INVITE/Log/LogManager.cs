/*
 * Keeps a single static instance holding a list of loggers, which the constructor fills with one
 * TimeLogger. Each lifecycle method forwards its call to every logger in list order.
 */
using System.Collections.Generic;

namespace INVITE.Log
{
    public class LogManager : ILogManager
    {
        private List<ILogger> loggerList;
        public static LogManager Instance;

        static LogManager()
        {
            // Runs once, before the type is first used, so Instance is set before any caller reads
            // it.
            Instance = new LogManager();
        }

        public LogManager()
        {
            this.loggerList = new List<ILogger>();
            this.loggerList.Add(new TimeLogger());

        }

        /// <summary>
        /// This finalizer runs whenever the garbage collector reclaims the instance, with no fixed
        /// timing, and tells each logger to prepare to quit.
        /// </summary>
        ~LogManager()
        {
            foreach (ILogger logger in this.loggerList)
            {
                logger.ReadyQuit();
            }
        }

        /// <summary>
        /// Relies on the TimeLogger sitting at index zero; putting another logger first would make
        /// this cast throw InvalidCastException.
        /// </summary>
        public TimeLogger GetTimeLogger()
        {
            return (TimeLogger)this.loggerList[0];
        }

        public void StartLogManager()
        {
            foreach (ILogger logger in this.loggerList)
            {
                logger.EnableLogger();
            }
        }

        public void WriteToFile()
        {
            foreach (ILogger logger in this.loggerList)
            {
                logger.WriteToFile();
            }
        }

        public void EndGame()
        {
            foreach (ILogger logger in this.loggerList)
            {
                logger.MatchEnded();
            }
        }

        public void LoadLOg()
        {
            foreach (ILogger logger in this.loggerList)
            {
                logger.LoadingLog();
            }
        }

        public void Rematch()
        {
            foreach (ILogger logger in this.loggerList)
            {
                logger.Rematch();
            }
        }
    }
}
