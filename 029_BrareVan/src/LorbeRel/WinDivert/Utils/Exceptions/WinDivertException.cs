using System;

namespace LorbeRel.WinDivert.Utils.Exceptions
{
    /// <summary>
    /// Carries a message and optionally the exception that caused it.
    /// </summary>
    public class WinDivertException : Exception
    {
        public WinDivertException(string message) : base(message) { }
        public WinDivertException(string message, Exception innerException) : base(message, innerException) { }
    }
}
