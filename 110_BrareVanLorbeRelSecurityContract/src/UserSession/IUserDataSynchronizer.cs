using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Security.Contracts.UserSession
{
    /// <summary>
    /// Should be provided by modules needing to be notified with user
    /// credentials change due to tokens renewal process.
    /// </summary>
    public interface IUserDataSynchronizer
    {
        /// <summary>
        /// Validate a user with the assumption they already logged in before.
        /// Ensure the user data is loaded before it's returned.
        /// </summary>
        /// <returns>
        /// - true if user is properly is authenticated
        /// - false if we don't have a valid user
        /// </returns>
        Task<bool> TryAuthenticate(CancellationToken ct = default);
    }
}
