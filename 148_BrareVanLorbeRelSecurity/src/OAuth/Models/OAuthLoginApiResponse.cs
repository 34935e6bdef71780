/*
 * Result of the login-start call; OAuthFlowHandler reads only LoginContract.Attempt and returns
 * the whole object unchanged, leaving Success, ErrorType and StatusCode to its caller.
 */
using System.Net;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using BrareVan.LorbeRel.Security.OAuth.Models.Contracts;

namespace BrareVan.LorbeRel.Security.OAuth.Models
{
    internal class OAuthLoginApiResponse
    {
        public ErrorType ErrorType { get; set; }
        public HttpStatusCode? StatusCode { get; set; }
        public LoginContract? LoginContract { get; set; }
        public bool Success { get; set; }
    }
}
