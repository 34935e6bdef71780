/*
 * Signals a disable request on an already-disabled mesh; MeshnetManager.Disable reports it as
 * Success.
 */
using System;

namespace BrareVan.LorbeRel.Connection.Telio.Meshnet.Exceptions;

public class MeshnetAlreadyDisabledException : MeshnetException
{
    public MeshnetAlreadyDisabledException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
