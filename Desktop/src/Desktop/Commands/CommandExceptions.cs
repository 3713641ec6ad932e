using System;

namespace Desktop.Commands
{
    /// <summary>
    /// A command was called with arguments, or in a state, it can't work with.
    /// </summary>
    public class CommandArgumentException : ArgumentException
    {
        public CommandArgumentException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// A comparison between contexts ran past its time limit.
    /// </summary>
    public class CompareTimeoutException : TimeoutException
    {
        public CompareTimeoutException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
