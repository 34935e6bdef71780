/*
 * Authentication outcomes; the zero default is Success, not Unknown.
 */
namespace BrareVan.LorbeRel.Security.Contracts.Models.Authentication;

public enum AuthenticationResultType
{
    Success,
    WrongCredentials,
    ServiceUnreachable,
    Unknown
}
