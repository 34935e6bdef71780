using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;

namespace BrareVan.LorbeRel.Security.Contracts.UserSession
{
    /// <summary>
    /// SetUser, NotifyUserStatusChanged and Clear together own the current user's lifetime; clear
    /// on logout.
    /// </summary>
    public interface ICurrentUserManager
    {
        /// <summary>
        /// Assigns the current user to be retrieved somewhere else.
        /// </summary>
        /// <param name="user">
        /// A new user to be assigned.
        /// </param>
        void SetUser(User user);

        /// <summary>
        /// Notifies that service status has changed.
        /// </summary>
        /// <param name="user">
        /// User object wherein service status changes have been updated.
        /// </param>
        Task NotifyUserStatusChanged(User user);

        /// <summary>
        /// Clears the stored user.
        /// </summary>
        void Clear();
    }
}
