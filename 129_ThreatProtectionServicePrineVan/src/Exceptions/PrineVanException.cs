using System;
using BrareVan.Communication.Pipes;

namespace ThreatProtectionService.PrineVan.Exceptions;

public class PrineVanException : Exception
{
    public PrineVanException(string message) : base(message)
    {
    }

    public PrineVanException(string message, Exception inner) : base(message, inner)
    {
    }
}

/// <summary>
/// A pipe failure while the engine side talks to the app.
/// </summary>
public class PrineVanUnknownException : PrineVanException
{
    public PrineVanUnknownException(string message) : base(message)
    {
    }

    public static Exception FromPipeError(PipeError error) => new PrineVanUnknownException($"Pipe error: {error}");
}
