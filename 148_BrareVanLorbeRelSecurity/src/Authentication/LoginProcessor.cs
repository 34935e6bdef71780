/*
 * Builds the OAuth login request for the login and registration flows and maps the handler's
 * response into a LoginResult. Both public methods pass a preferred-flow string and a
 * redirect-flow string to GetLoginRequestResult, each taken from an enum description. Registration
 * chooses its redirect flow from the affiliate build type and a feature-config switch.
 */
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.OAuth;
using BrareVan.LorbeRel.Security.OAuth.Models;
using BrareVan.LorbeRel.Security.Contracts.Authentication;
using LorbeRel.Core.Interfaces.Affiliates;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Infrastructure.Extensions;
using System;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Security.Authentication
{
    internal class LoginProcessor : ILoginProcessor
    {
        private readonly IAffiliatesRepository _affiliatesRepository;
        private readonly IOAuthFlowHandler _oAuthFlowHandler;
        private readonly IFeatureConfigFacade _featureConfig;

        public LoginProcessor(IAffiliatesRepository affiliatesRepository,
            IOAuthFlowHandler oAuthFlowHandler,
            IUserTokenProvider userTokenProvider,
            IFeatureConfigFacade featureConfig)
        {
            _affiliatesRepository = affiliatesRepository;
            _oAuthFlowHandler = oAuthFlowHandler;
            _featureConfig = featureConfig;
        }

        public async Task<LoginResult> ResolveLogin()
        {
            var preferredFlow = LoginPreferredFlow.Login.GetDescription();

            return await GetLoginRequestResult(preferredFlow, LoginRedirectFlow.Login.GetDescription()).ConfigureAwait(false);
        }

        public async Task<LoginResult> ResolveRegistration()
        {
            var preferredFlow = LoginPreferredFlow.Registration.GetDescription();

            // IsMeshnetBuild is passed as requireDefaultRedirect, so for such builds the feature
            // config is never consulted and registration redirects with the login flow.
            var redirectFlow = await GetRedirectFlow(_affiliatesRepository.IsMeshnetBuild).ConfigureAwait(false);

            return await GetLoginRequestResult(preferredFlow, redirectFlow).ConfigureAwait(false);
        }

        private async Task<LoginResult> GetLoginRequestResult(string preferredFlow, string redirectFlow)
        {
            OAuthLoginApiResponse response = await _oAuthFlowHandler.CreateNewLoginRequest(preferredFlow, redirectFlow).ConfigureAwait(false);

            // On failure only ApiResult and ResultType are filled and Url stays unset. On success
            // the redirect URI becomes Url and UserWasLoggedIn is false.
            return response.Success == false
                ? new LoginResult { ApiResult = response.ErrorType.ToString(), ResultType = response.ErrorType.ToApiResultType() }
                : new LoginResult { Url = response.LoginContract.RedirectUri, UserWasLoggedIn = false };
        }

        /// <summary>Uses default flow setting in FeatureConfig to determine the registration flow method to request to API.</summary>
        private async Task<string> GetRedirectFlow(bool requireDefaultRedirect = true)
        {
            // The || short-circuits, so the feature config is only queried when the default
            // redirect is not required. Example: with requireDefaultRedirect false and the flag
            // disabled, the method returns the Signup description; if either one is true, it
            // returns Login.
            if (requireDefaultRedirect || await _featureConfig.IsDefaultRegisterFlowEnabled().ConfigureAwait(false))
            {
                return LoginRedirectFlow.Login.GetDescription();
            }

            return LoginRedirectFlow.Signup.GetDescription();
        }
    }
}
