/*
 * Base type for the family exceptions; each constructor call tags the instance with
 * "feature-family" through TryAddFeature.
 */
using System;
using BrareVan.ErrorDrain.Types;

namespace BrareVan.LorbeRel.Family;

internal abstract class FamilyException : Exception
{
    protected FamilyException(string message, Exception? innerException = null)
        : base(message, innerException)
    {
        this.TryAddFeature(_ => "feature-family");
    }
}
