/*
 * Result of a token request, either from GetToken or built by OAuthFlowHandler with
 * ValidationFailed, BadRequest, no AccessToken and Success false when its state is incomplete.
 */
using System.Net;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication.Contracts;

namespace BrareVan.LorbeRel.Security.OAuth.Models
{
    internal class OAuthTokenApiResponse
    {
        public ErrorType ErrorType { get; set; }
        public HttpStatusCode? StatusCode { get; set; }
        public AccessToken? AccessToken { get; set; }
        public bool Success { get; set; }
    }
}
