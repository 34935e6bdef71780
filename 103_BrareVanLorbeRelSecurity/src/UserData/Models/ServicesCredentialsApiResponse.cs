/*
 * Outcome of the services credentials request. UserDataRetriever reads ServicesCredentials with a
 * null-forgiving operator once IsSuccess is true and builds the VPN credentials from it.
 */
using System.Net.Http;
using BrareVan.LorbeRel.Infrastructure.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Extensions;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Request;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts;
using BrareVan.LorbeRel.Security.UserData.Contracts;

namespace BrareVan.LorbeRel.Security.UserData.Models;

internal class ServicesCredentialsApiResponse : BaseApiResponse
{
    public ServicesCredentials? ServicesCredentials { get; set; }
}
