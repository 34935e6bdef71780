using BrareVan.BrazeWrapper.Models.Types;
using System;
using System.Collections.Generic;

namespace BrareVan.BrazeWrapper.Sdk.Models;

/// <summary>
/// Range of user attributes.
/// </summary>
public sealed record UserAttributes
{
    /// <summary>
    /// User defined values.
    /// </summary>
    public IReadOnlyDictionary<string, object>? Custom { get; init; }

    /// <summary>
    /// User first name.
    /// </summary>
    public string? FirstName { get; init; }

    /// <summary>
    /// User last name.
    /// </summary>
    public string? LastName { get; init; }

    /// <summary>
    /// User e-mail address
    /// </summary>
    public string? Email { get; init; }

    /// <summary>
    /// User date of birth.
    /// </summary>
    public DateOnly? DateOfBirth { get; init; }

    /// <summary>
    /// User country.
    /// </summary>
    public string? Country { get; init; }

    /// <summary>
    /// User language.
    /// </summary>
    public string? Language { get; init; }

    /// <summary>
    /// User home city.
    /// </summary>
    public string? HomeCity { get; init; }

    /// <summary>
    /// User gender.
    /// </summary>
    public Gender? Gender { get; init; }

    /// <summary>
    /// User phone number.
    /// </summary>
    public string? Phone { get; init; }

    /// <summary>
    /// E-mail subscription state.
    /// </summary>
    public EmailSubscriptionState? EmailSubscribe { get; init; }

    /// <summary>
    /// Push subscription state.
    /// </summary>
    public PushSubscriptionState? PushSubscribe { get; init; }
}
