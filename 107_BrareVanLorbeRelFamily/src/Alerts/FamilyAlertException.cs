/*
 * Wraps whatever went wrong while showing a family alert, keeping the original exception as the
 * inner one.
 */
using System;

namespace BrareVan.LorbeRel.Family.Alerts;

internal sealed class FamilyAlertException : FamilyException
{
    public FamilyAlertException(Exception innerException)
        : base("Failed to show a family alert", innerException)
    {
    }
}
