/*
 * Base meshnet exception that tags each instance's Data with a Feature entry; MeshnetManager
 * treats it as a failure.
 */
using System;

namespace BrareVan.LorbeRel.Connection.Providers.ValsaLia.Implementation.Meshnet.Exceptions
{
    public class MeshnetException : Exception
    {
        public MeshnetException(string message, Exception innerException) : base(message, innerException)
        {
            Data.Add("Feature", "feature-meshnet");
        }
    }
}
