using System;

namespace BrareVan.LorbeRel.Connection.Telio.Management;

public class TelioException : Exception
{
    public TelioException(string errorMessage)
        : base(errorMessage)
    {
    }
}
