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
}
