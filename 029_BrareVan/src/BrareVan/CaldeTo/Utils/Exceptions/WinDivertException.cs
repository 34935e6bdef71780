/*
 * A second exception type of the same shape: a message plus an optional wrapped cause.
 */
namespace BrareVan.CaldeTo.Utils.Exceptions;

public class WinDivertException : Exception
{
    public WinDivertException(string message) : base(message)
    {
    }

    public WinDivertException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
