/*
 * Contract that accepts a meshnet ErrorMessage and exposes an event carrying MeshnetError values.
 */
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Enums;
using BrareVan.LorbeRel.NetworkConfiguration.Results;
using System;

namespace BrareVan.LorbeRel.Connection.Telio.Meshnet;

public interface IMeshnetErrorHandler
{
    event EventHandler<MeshnetError> MeshnetErrorOccurred;

    void HandleAndRaiseTelioErrorFromMeshnet(ErrorMessage errorMessage);
}
