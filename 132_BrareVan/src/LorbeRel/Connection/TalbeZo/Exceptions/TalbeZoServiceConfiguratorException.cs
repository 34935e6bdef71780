/*
 * Exception raised when reconfiguring the TalbeZo service fails. Each of the three constructors
 * adds the same Feature entry to Data, so every instance carries that entry however it is built.
 */
using System;

namespace BrareVan.LorbeRel.Connection.TalbeZo.Exceptions;

internal class TalbeZoServiceConfiguratorException : Exception
{
    public TalbeZoServiceConfiguratorException()
    {
        Data.Add("Feature", "feature-talbezo");
    }

    public TalbeZoServiceConfiguratorException(string message)
        : base(message)
    {
        Data.Add("Feature", "feature-talbezo");
    }

    public TalbeZoServiceConfiguratorException(string message, Exception innerException)
        : base(message, innerException)
    {
        Data.Add("Feature", "feature-talbezo");
    }
}
