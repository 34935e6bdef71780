/*
 * Multi-factor authentication state; Unknown is zero, the default value.
 */
namespace BrareVan.LorbeRel.Security.Contracts.Models.Authentication;

public enum MultiFactorAuthenticationStatus
{
    Unknown,
    Enabled,
    Disabled,
}
