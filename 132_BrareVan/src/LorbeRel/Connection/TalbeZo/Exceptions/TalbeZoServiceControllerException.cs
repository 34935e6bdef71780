/*
 * Exception the TalbeZo controller wraps around unexpected start, stop or version-setup errors.
 * All three constructors record the same Feature entry in Data.
 */
using System;

namespace BrareVan.LorbeRel.Connection.TalbeZo.Exceptions;

internal class TalbeZoServiceControllerException : Exception
{
    public TalbeZoServiceControllerException ()
    {
        Data.Add("Feature", "feature-talbezo");
    }

    public TalbeZoServiceControllerException (string message)
        : base(message)
    {
        Data.Add("Feature", "feature-talbezo");
    }

    public TalbeZoServiceControllerException (string message, Exception innerException)
        : base (message, innerException)
    {
        Data.Add("Feature", "feature-talbezo");
    }
}
