/*
 * Reads the user's multifactor authentication status through the token-checked API client with a
 * 30-second limit. It publishes the status as MfaStatusChanged and returns it, falling back to
 * Disabled on a failed result or any exception.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Security.Contracts.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Messages;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.Orders;
using BrareVan.LorbeRel.Security.UserData.Api;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.Security.UserData
{
    internal class MFAInformationProvider : IMfaInformationProvider
    {
        private readonly IUserDataApiClient _userDataApiClient;
        private readonly IEventFacade _eventFacade;

        public MFAInformationProvider(IUserDataApiClient userDataApiClient, IEventFacade eventFacade)
        {
            _userDataApiClient = userDataApiClient;
            _eventFacade = eventFacade;
        }

        public async Task<MultifactorAuthenticationStatus> GetMfaAuthenticationStatus()
        {
            try
            {
                // The 30-second timer runs over the whole token-checked call, retry included.
                // Cancellation surfaces as an exception, which the catch below turns into
                // Disabled.
                using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(30));
                var status = await _userDataApiClient.GetMultifactorAuthenticationStatus(cts.Token)
                    .ConfigureAwait(false);

                // A failed Result is treated as Disabled and is still published, so listeners
                // cannot tell a failure apart from a truly disabled status.
                var result = status.Success ? status.Value.Status : MultifactorAuthenticationStatus.Disabled;
                // SafeIgnore is applied to the publish task, so this method does not await the
                // publish.
                _eventFacade.Publish(new MfaStatusChanged(result)).SafeIgnore();

                return result;
            }
            catch (Exception)
            {
                // Any exception, including a timeout, returns Disabled without publishing
                // MfaStatusChanged.
                return MultifactorAuthenticationStatus.Disabled;
            }
        }
    }
}
