/*
 * Describes a user's billing alert as a value type in which IsValid must be set at initialization.
 */
namespace BrareVan.LorbeRel.Security.Contracts.BillingAlert.Models;

public struct UserBillingAlert
{
    public string ActionPath { get; init; }

    public string Project { get; init; }

    public string AlertUrl { get; init; }

    public AlertType Type { get; init; }

    public required bool IsValid { get; init; }

    /// <summary>
    /// ActionPath, Project and AlertUrl are left null, because unset reference members of a struct
    /// default to null.
    /// </summary>
    public static UserBillingAlert Default() => new() { IsValid = false, };
}
