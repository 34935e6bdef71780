using System;
using System.Collections.Generic;
using uniffi.vinis;

namespace BrareVan.LorbeRel.Infrastructure.Pdp;

/// <summary>
/// Represents the result of a public key pinning operation.
/// </summary>
public sealed record DomainPins
{
    /// <summary>
    /// Gets the collection of domain pins.
    /// </summary>
    public IReadOnlyCollection<DomainPin> Domains { get; init; } = [];

    /// <summary>
    /// Gets the collection of warnings that occurred during the pinning operation.
    /// </summary>
    public IReadOnlyCollection<Warning> Warnings { get; init; } = [];
    /// <summary>
    /// Gets the error that occurred during the pinning operation, if any.
    /// </summary>
    public Error? Error { get; init; }
    /// <summary>
    /// Gets the result of the pinning operation.
    /// </summary>
    public PinRequestResult Result => Domains.Count is 0 && Error is null ? PinRequestResult.NoPinsFound : Domains.Count is 0 ? PinRequestResult.Error : PinRequestResult.Success;
    /// <summary>
    /// Gets the version of the library that was used to retrieve the pins.
    /// The native PDP library ships with the Windows app only; elsewhere the version is empty.
    /// </summary>
    public static string Version => OperatingSystem.IsWindows() ? VinisMethods.GetVersion() : string.Empty;

    /// <summary>
    /// Initializes a new instance of <see cref="DomainPins"/>.
    /// </summary>
    public DomainPins()
    {
    }

    /// <summary>
    /// An error result with no domains, so Result reports Error.
    /// </summary>
    internal DomainPins(Error error) : this()
    {
        // Set explicitly even though the initializer already yields an empty collection.
        Domains = [];
        Error = error;
    }
}

/// <summary>
/// Represents an error that occurred during a PDP operation.
/// </summary>
public sealed record Error
{
    /// <summary>
    /// Gets the error message describing the failure.
    /// </summary>
    public required string Message { get; init; }
    /// <summary>
    /// Gets the error code associated with the failure.
    /// </summary>
    public required int Code { get; init; }
    /// <summary>
    /// Gets the type of the error that occurred.
    /// </summary>
    public required DomainPinError Type { get; init; }
}
