/*
 * Outcome of the current-user request, plus the User that the retriever reads after a success.
 */
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts;
using BrareVan.LorbeRel.Security.UserData.Contracts;

namespace BrareVan.LorbeRel.Security.UserData.Models;

internal class CurrentUserApiResponse : BaseApiResponse
{
    public User? User { get; set; }
}
