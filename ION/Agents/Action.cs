using System;

namespace ION.Agents
{
    /// <summary>
    /// Represents an action which an effector executes.
    /// </summary>
    public interface IAction
    {
    }

    /// <summary>
    /// An action which an effector executes.
    /// </summary>
    public abstract class Action : MarshalByRefObject, IAction
    {
        /// <summary>
        /// Retrieves 'null' as the lifetime service object.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }

    /// <summary>
    /// Tells why an action has been stopped before its end.
    /// </summary>
    [Serializable]
    public class FailInfo
    {
    }
}
