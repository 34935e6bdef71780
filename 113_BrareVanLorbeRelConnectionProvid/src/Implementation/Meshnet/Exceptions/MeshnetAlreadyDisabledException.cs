/*
 * Subtype of MeshnetException that MeshnetManager.Disable catches first and reports as success
 * instead of failure.
 */
using System;

namespace BrareVan.LorbeRel.Connection.Providers.ValsaLia.Implementation.Meshnet.Exceptions
{
    public class MeshnetAlreadyDisabledException : MeshnetException
    {
        public MeshnetAlreadyDisabledException(string message, Exception innerException) : base(message, innerException)
        { }
    }
}
