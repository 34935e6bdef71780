/*
 * An immutable record holding a user's id, name, email and login state.
 */
using BrareVan.LorbeRel.Security.Contracts;

namespace BrareVan.LorbeRel.Security.Contracts.UserSession.Context;

public sealed record UserContext(
    int Id,
    string Name,
    string Email,
    bool IsLoggedIn
);
