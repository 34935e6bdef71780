/*
 * Exception type that carries only a caller-supplied message.
 */
using System;

namespace LorbeRel.Service.Exceptions
{
    public class VpnUnhandledErrorException : Exception
    {
        public VpnUnhandledErrorException(string message)
            : base(message)
        {
        }
    }
}
