using System;
using Uri = System.Uri;

namespace BrareVan.LorbeRel.Shell.Abstractions.DeepLinks;

/// <summary>
/// Undefined is the zero default, so a result left unset is not read as Continue.
/// </summary>
public enum ValidationResult
{
    Undefined = 0,
    Continue = 1,
    Stop = 2,

    // Names the deep-link processor (098) and the login validator (148) use for the same two outcomes.
    Success = Continue,
    Failed = Stop,
    CanProceed = Continue,
    Skip = Stop,
}
