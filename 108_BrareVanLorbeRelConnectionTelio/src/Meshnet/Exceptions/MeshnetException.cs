/*
 * Base meshnet exception; every instance is tagged "Feature" = "feature-meshnet" in Data.
 */
using System;

namespace BrareVan.LorbeRel.Connection.Telio.Meshnet.Exceptions
{
    public class MeshnetException : Exception
    {
        public MeshnetException(string message, Exception innerException) : base(message, innerException)
        {
            Data.Add("Feature", "feature-meshnet");
        }
    }
}
