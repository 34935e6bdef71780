/*
 * Deep link validator that lets a link proceed only when a user is logged in and returns Skip
 * otherwise. Both outcomes are already-completed tasks, so the check runs synchronously. Each call
 * writes debug logs through generated LoggerMessage methods.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Shell.Abstractions.DeepLinks;

namespace BrareVan.LorbeRel.Security.Authentication.Deeplink
{
    internal sealed partial class UserStateValidator : IDeepLinkValidator
    {
        private readonly ILogger<UserStateValidator> _logger;
        private readonly ICurrentUser _currentUser;

        public UserStateValidator(ICurrentUser currentUser, ILogger<UserStateValidator> logger)
        {
            _currentUser = currentUser;
            _logger = logger;
        }

        public Task<ValidationResult> Validate(DeepLink deepLink)
        {
            LogValidatingDeeplink(deepLink.Action);
            if (_currentUser.IsLoggedIn())
            {
                return Task.FromResult(ValidationResult.CanProceed);
            }

            LogCannotContinue();
            return Task.FromResult(ValidationResult.Skip);
        }

        /// <summary>
        /// The logging source generator implements these partial methods. Its "deeplink"
        /// placeholder receives the link's Action, not its URI.
        /// </summary>
        [LoggerMessage(LogLevel.Debug, "Validating deeplink '{deeplink}'")]
        private partial void LogValidatingDeeplink(string deeplink);

        [LoggerMessage(LogLevel.Debug, "Not logged in, cannot continue")]
        private partial void LogCannotContinue();
    }
}
