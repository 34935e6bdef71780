using System.Threading;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Security.Contracts.Startup
{
    /// <summary>
    /// Provides a method that is executed when the user status changes.
    /// </summary>
    public interface IOnUserStatusChange
    {
        /// <summary>
        /// Executed when the user status changes.
        /// </summary>
        /// <param name="user">
        /// User object wherein service status changes have been updated.
        /// </param>
        /// <param name="cancellationToken">
        /// Indicating if the operation should be canceled.
        /// </param>
        Task OnUserStatusChanged(User user, CancellationToken cancellationToken);
    }
}
