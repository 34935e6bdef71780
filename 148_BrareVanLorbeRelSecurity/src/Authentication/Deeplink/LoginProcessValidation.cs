/*
 * Decides whether a login deep link may be processed: not while a user is logged in, and each URI
 * only once per instance. Seen URIs are kept as keys of a concurrent dictionary and are never
 * removed.
 */
using System;
using System.Collections.Concurrent;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Shell.Abstractions.DeepLinks;

namespace BrareVan.LorbeRel.Security.Authentication.Deeplink
{
    internal sealed class LoginProcessValidation : ILoginProcessValidation
    {
        private readonly ICurrentUser _currentUser;
        private readonly ConcurrentDictionary<Uri, byte> _processedUris;

        public LoginProcessValidation(ICurrentUser currentUser)
        {
            _currentUser = currentUser;
            _processedUris = new ConcurrentDictionary<Uri, byte>();
        }

        public LoginProcessValidationResult Validate(DeepLink deepLink)
        {
            if (_currentUser.IsLoggedIn())
            {
                return LoginProcessValidationResult.UserIsLoggedIn;
            }

            // TryAdd lets exactly one of several concurrent calls with the same URI through.
            // Logged-in calls return before this point, so their URIs are not recorded.
            if (!_processedUris.TryAdd(deepLink.Uri, 0))
            {
                return LoginProcessValidationResult.UriExpired;
            }

            return LoginProcessValidationResult.CanProcess;
        }
    }
}
