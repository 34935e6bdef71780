using System;

namespace BrareVan.LorbeRel.Connection.Providers.ValsaLia.Exceptions;

public class ValsaLiaException : Exception
{
    public ValsaLiaException(string message)
        : base(message)
    {
    }
}
