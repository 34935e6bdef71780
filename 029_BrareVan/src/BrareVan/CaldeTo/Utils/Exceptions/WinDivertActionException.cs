/*
 * Exception type with a message and an optional inner exception; it adds no members of its own.
 */
namespace BrareVan.CaldeTo.Utils.Exceptions;

public class WinDivertActionException : Exception
{
    public WinDivertActionException(string message) : base(message)
    {
    }

    public WinDivertActionException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
