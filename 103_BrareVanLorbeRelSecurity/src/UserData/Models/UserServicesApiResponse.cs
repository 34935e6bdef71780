/*
 * Outcome of the user services request, together with the services array.
 */
using BrareVan.LorbeRel.Infrastructure.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Extensions;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Request;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using BrareVan.LorbeRel.Security.UserData.Contracts;

namespace BrareVan.LorbeRel.Security.UserData.Models;

internal class UserServicesApiResponse : BaseApiResponse
{
    /// <summary>
    /// Defaults to an empty array, so code that enumerates it sees no entries rather than null.
    /// </summary>
    public UserService[] UserServices { get; set; } = [];
}
