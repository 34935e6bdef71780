/*
 * Exception built either from a plain message or from a MeshnetError. A MeshnetError supplies the
 * message text, and its version and error details are added to Data under three separate keys.
 */
using System;
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Enums;

namespace BrareVan.LorbeRel.Meshnet.Service.Exceptions;

public sealed class TelioMeshnetException: Exception
{
    public TelioMeshnetException(MeshnetError managerError)
        : base(managerError.ErrorMessage)
    {
        Data.Add("ValsaliaVersion", managerError.TelioVersion);
        Data.Add("Full error", managerError.InnerError);
        Data.Add("Last telio error", managerError.LastTelioError);
    }

    public TelioMeshnetException(string errorMessage)
        : base(errorMessage)
    {
    }
}
