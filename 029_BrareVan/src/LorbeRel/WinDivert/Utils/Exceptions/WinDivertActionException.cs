using System;

namespace LorbeRel.WinDivert.Utils.Exceptions
{
    /// <summary>
    /// Wraps any failure of the lock-guarded operations; the cause is in InnerException.
    /// </summary>
    public class WinDivertActionException : Exception
    {
        public WinDivertActionException(string message) : base(message)
        {
        }

        public WinDivertActionException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
